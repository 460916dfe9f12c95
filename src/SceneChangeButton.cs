using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

// ボタンを押したときの遷移ボタン
public class SceneChangeButton : MonoBehaviour
{
    public string sceneName;

    // Use this for initialization
    void Start()
    {
        Button btn = GetComponent<Button> ();
        btn.onClick.AddListener (onClicked);
    }

    // Update is called once per frame
    void Update () {

    }

    /// <summary>
    /// Loads by scene name, which must be in the build settings.
    /// </summary>
    protected virtual void onClicked()
    {
        Application.LoadLevel (sceneName);
    }
}
