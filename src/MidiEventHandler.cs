using UnityEngine;

public class MidiEventHandler : MonoBehaviour {

	public GameObject textObject;
	public GameObject textResultObject;
	public GameObject textDoneObject;
	public GameObject textWaitingObject;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void createMidiObject(){
		gameObject.GetComponent<MIDIManager>().createMidiObject ();
		// Subscribes once the MIDI object exists, once however often this is called; OnDestroy
		// removes the handler so a destroyed object is not called.
		MIDI.noteEvent -= OnNoteEvent;
		MIDI.noteEvent += OnNoteEvent;
	}

	/// <summary>
	/// Only note-down events count, and the note is stored for both stage kinds.
	/// </summary>
	void OnNoteEvent (bool noteDown, int note) {
		if (noteDown) {
			
			textWaitingObject.SetActive(false);
			textResultObject.SetActive(true);
			textResultObject.GetComponent<UnityEngine.UI.Text>().text = "Got note:" + note.ToString ();
			textDoneObject.SetActive(true);
			SetupStage.midiDeviceLeftEnd = note;
			StageManager.midiDeviceLeftEnd = note;

			Debug.Log (note);
		}
	}

	void OnDestroy () {
		MIDI.noteEvent -= OnNoteEvent;
	}
}
