using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

// MIDIデバイスを再検索する送りボタン
public class ScanMidiDeviceButton : MonoBehaviour
{
    public GameObject textObject;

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
    /// Only changes the on-screen prompt; no device scan is started from here.
    /// </summary>
    protected virtual void onClicked()
    {
        textObject.GetComponent<Text>().text = "Push Setup Midi button";
    }
}
