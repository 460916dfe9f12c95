using UnityEngine.UI;
using UnityEngine;

public class SetActiveByButton : MonoBehaviour
{
    public GameObject targetObjects;
    public bool value = false;

    // Use this for initialization
    void Start()
    {
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(onClicked);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Sets the target to the inspector value, so the same script can show or hide.
    /// </summary>
    protected virtual void onClicked()
    {
        targetObjects.SetActive(value);
    }
}
