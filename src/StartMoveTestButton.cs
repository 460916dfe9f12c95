/*
 * Holds test parameters for moving a furusoma, including the slide value that SlideCountSlider
 * writes, and registers a click handler on its Button that looks up MoveFurusoma on the test
 * object.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

public class StartMoveTestButton : MonoBehaviour
{
    public GameObject testObject;
    public int goalIndex = 2;
    public int slide = 3;
    public float qtimeCount = 8.0f;

    // Use this for initialization
    void Start()
    {
        Button btn = GetComponent<Button> ();
        btn.onClick.AddListener (onClicked);
    }

    // Update is called once per frame
    void Update () {

    }

    protected virtual void onClicked()
    {
        // フルーソマを取得
        MoveFurusoma moveFurs = testObject.GetComponent<MoveFurusoma>();
    }
}
