/*
 * Shows each MIDI note-down number on this object's Text and stores it as the keyboard's left-end
 * note in both SetupStage and StageManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetMidiDeviceLeftEnd : MonoBehaviour {

	// Use this for initialization
	void Start () {
			MIDI.noteEvent += OnNoteEvent;
	}

	void OnDestroy () {
			MIDI.noteEvent -= OnNoteEvent;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnNoteEvent (bool noteDown, int note) {
		if (noteDown) {
						gameObject.GetComponent<Text>().text = "Got note:" + note.ToString ();
						SetupStage.midiDeviceLeftEnd = note;
						StageManager.midiDeviceLeftEnd = note;

						Debug.Log (note);
				}
    }
}
