/*
 * Plays keys from MIDI note events, subscribing to MIDI.noteEvent in Start and unsubscribing in
 * OnDestroy. Notes within 24 of midiDeviceLeftEnd map to KeyObjectList indexes. A note-down plays
 * the sound, reports the hit to whichever block players are set and pushes the key; a note-up
 * releases it. keyIndexArray tracks up to keyActiveNum held notes, and note-downs beyond that are
 * dropped. When midiDeviceLeftEnd is -1, no key is played and the warning object is shown only
 * while a note is down.
 */
using UnityEngine;

public class KeyMidi : MonoBehaviour
{
	public GameObject		warningObject;
	public GameObject		charactorManagerObject;
	public GameObject 		keySoundSource;
	[HideInInspector] public BlockPlayer blockPlayer;
	[HideInInspector] public BLockPlayerFree blockPlayerFree;
	[HideInInspector] public int midiDeviceLeftEnd;
	public int			keyActiveNum = 4;
	/// <summary>
	/// Key indexes of held notes, with -1 marking a free slot.
	/// </summary>
	private	int[]		keyIndexArray;
	private	GameObject	warusomaObject;
	
	void Awake()
	{
		warningObject.SetActive(false);
		warusomaObject = null;
		keyIndexArray = new int[keyActiveNum];
		for (int i = 0; i < keyActiveNum; i++) {
			keyIndexArray[i] = -1;
		}
	}
	
	void Start () 
	{
		MIDI.noteEvent += OnNoteEvent;
	}
	
	void	OnDestroy()
	{
		MIDI.noteEvent -= OnNoteEvent;
	}
	
	private bool hasKeyIndexEmpty()
	{
		foreach( int index in keyIndexArray ) {
			if (index == -1) return true;
		}
		return false;
	}
	
	/// <summary>
	/// Fills the first free slot; does nothing when all are full. The same index can occupy two
	/// slots.
	/// </summary>
	private void setKeyIndexToKeyIndexArray( int index )
	{
		for (int i = 0; i < keyActiveNum; i++) {
			if (keyIndexArray[i] == -1) {
				keyIndexArray[i] = index;
				break;
			}
		}
	}
	
	/// <summary>
	/// Clears only the first slot holding the index.
	/// </summary>
	private void removeKeyIndexToKeyIndexArray( int index )
	{
		for (int i = 0; i < keyActiveNum; i++) {
			if (keyIndexArray[i] == index) {
				keyIndexArray[i] = -1;
				break;
			}
		}
	}
	
	void OnNoteEvent(bool noteDown, int note) {
		// Fetched lazily on the first event and kept once found.
		if (warusomaObject == null) {
			CharacterManager charMng = charactorManagerObject.GetComponent<CharacterManager>();
			warusomaObject = charMng.getWarusoma();
		}
		
		if (midiDeviceLeftEnd == -1) {
			if (noteDown) {
				warningObject.SetActive(true);
			} else {
				warningObject.SetActive(false);
			}
			return;
		}
		
		Debug.Log(note); // the MIDI note number
		
		GameObject obj = null;
		int keyIndex = -1;
		// With a left end of 48, note 48 maps to key 0 and note 71 to key 23, while note 72 falls
		// outside and the event is ignored.
		if (midiDeviceLeftEnd <= note && note < midiDeviceLeftEnd + 24) {
			keyIndex = note - midiDeviceLeftEnd;
			Debug.Log (keyIndex);
			obj = KeyObjectList.Instance.getGameObject (keyIndex);
		}
		
		if (obj == null) return;
		
		if (noteDown) {
			if (warusomaObject != null && warusomaObject.activeSelf) {
				MoveWarusoma	moveWars = warusomaObject.GetComponent<MoveWarusoma>();
				// While the warusoma sits in front of the keys, note-downs are ignored entirely.
				if (moveWars.moveMode == MoveWarusoma.MOVE_MODE_FRONT) return;
			}
			
			
			// When all slots are held, the note is not played; its later note-up finds no slot but
			// still releases the key.
			if (hasKeyIndexEmpty() == false) return;
			setKeyIndexToKeyIndexArray(keyIndex);
		
			if (keyIndex != -1) {
				keySoundSource.GetComponent<PlaySoundByKey>().playSoundByIndex(keyIndex);
			}
			if (blockPlayer != null) {
				blockPlayer.noteHitByObject(obj);
			}
			if (blockPlayerFree != null) {
				blockPlayerFree.noteHitByObject(obj);
			}
			KeyMovement     move = obj.GetComponent<KeyMovement>();
                    if (move) {
                            move.setPushed();
                    }
		} else {
			removeKeyIndexToKeyIndexArray(keyIndex);
			KeyMovement     move = obj.GetComponent<KeyMovement>();
			if (move) {
				move.setReleased();
			}
		}
	}
}
