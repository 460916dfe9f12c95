/*
 * Handles the MIDI setup button. A click asks the MidiEventHandler on the manager object to create
 * its MIDI object, then asks a native function how many devices are connected. With at least one
 * device, the setup, message and waiting displays are shown, and the rescan button and this button
 * itself are hidden. With none, nothing on screen changes.
 */
using System.Runtime.InteropServices;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

public class SetupMidiButton : MonoBehaviour
{
    public GameObject midiManagerObject;
    public GameObject textObject;

    public GameObject imageSetupDeviceBaseObject;
    public GameObject imageSetupDeviceObject;

    public GameObject imageMessageBaseObject;
    public GameObject imageMessageObject;

    public GameObject imageResultBaseObject;
    public GameObject textWaitingObject;

    public GameObject scanButtonObject;

    /// <summary>
    /// The "__Internal" library name resolves this function from native code linked into the player
    /// build itself.
    /// </summary>
    [DllImport("__Internal")]
    private static extern int getMidiConnectedCount();

    // Use this for initialization
    void Start()
    {
        Button btn = GetComponent<Button> ();
        btn.onClick.AddListener (onClicked);
    }

    // Update is called once per frame
    void Update () {

    }

    // 前準備として、MIDI検出後にはインフォメーション用のオブジェクトを表示させる
    private void changeDisplayModeToMidiSetup()
    {
        imageSetupDeviceBaseObject.SetActive(true);
        imageSetupDeviceObject.SetActive(true);

        imageMessageBaseObject.SetActive(true);
        imageMessageObject.SetActive(true);

        imageResultBaseObject.SetActive(true);
        textWaitingObject.SetActive(true);

        // デバイス再認識用ボタン
        scanButtonObject.SetActive(false);

        // ボタンオブジェクトを非表示にする
        this.gameObject.SetActive(false);
    }

    protected virtual void onClicked()
    {
        // MidiEventHandlerにMIDIデバイスの認識を指示する
        midiManagerObject.GetComponent<MidiEventHandler>().createMidiObject();

        // MIDI接続状況の確認
        int count = getMidiConnectedCount();

        // 一つでも接続できたことが確認出来たならば、MIDI設定画面へ表示を変更する
        if (count > 0)
        {
            // MIDI設定中の表示
            changeDisplayModeToMidiSetup();
        }
    }
}
