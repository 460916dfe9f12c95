/*
 * Plays keys from touches or mouse clicks with a fixed-length press. On each new touch or click, a
 * raycast checks the hit object; if it has a KeyMovement and is in KeyObjectList, the key's sound
 * plays, the hit goes to whichever block players are set, and the key is pushed and recorded in a
 * free slot of pushedKeyArray. updateCheckKey releases each recorded key once it has been held
 * longer than pushTime, whether or not the finger has lifted. No more than pushedKeyNum keys can
 * be held at once, and presses with no free slot are ignored. Setting gameEnd stops both input and
 * releases.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckKeyGameObject
{
	public GameObject	gameObject;
	public Vector2		pos;
	public	float		elaspedTime;
	
	
	public CheckKeyGameObject( GameObject _gameObject, Vector2 _pos )
	{
		gameObject = _gameObject;
		pos = _pos;
	}
	
	public float dist(Vector2 target )
	{
		return (target - pos).magnitude;
	}	
}

public class KeyTouch : MonoBehaviour
{
	public GameObject keySoundSource;
	public GameObject charactorManagerObject;
	[HideInInspector] public BlockPlayer blockPlayer;
	[HideInInspector] public BLockPlayerFree blockPlayerFree;
	[HideInInspector] public int midiDeviceLeftEnd;
	[HideInInspector] public bool gameEnd;
	[HideInInspector] public bool checkingRay;
	private		GameObject	currentPushed = null;
	/// <summary>
	/// Time of the last hit for each key index, sized for 24 keys.
	/// </summary>
	private 	float[]		keyTouchTime;
	private 	List<CheckKeyGameObject> pushedKeys = null;
	private 	CheckKeyGameObject[] pushedKeyArray;
	private 	bool		mouseMoving;
	private 	Vector3		clickedPos;
	private 	Vector2		touchedPos;
	public	 	int			pushedKeyNum = 4;
	public 		float		pushTime = 0.1f;
	
	void Awake()
	{
		KeyObjectList.Instance.LoadKeyObjectCSV();
		KeyObjectList.Instance.LoadWhiteKeyObjectCSV();
		pushedKeys = new List<CheckKeyGameObject>();
		// Slots are reused; a null gameObject marks a free slot.
		pushedKeyArray = new CheckKeyGameObject[pushedKeyNum];
		for (int i = 0; i < pushedKeyNum; i++) {
			pushedKeyArray[i] = new CheckKeyGameObject(null, new Vector2(0.0f, 0.0f));
		}
		keyTouchTime = new float[24];
		float currentTime = Time.time;
		for (int i = 0; i < 24; i++) {
			keyTouchTime[i] = currentTime;
		}
	}
	
	private bool hasEnptySlotInCheckKey()
	{
		foreach (CheckKeyGameObject check in pushedKeyArray) {
			if (check.gameObject == null) {
				return true;
			}
		}
		return false;
	}
	
	private void setCheckKey(GameObject _gameObject, Vector2 _pos)
	{
		foreach (CheckKeyGameObject check in pushedKeyArray) {
			if (check.gameObject == null) {
				check.gameObject = _gameObject;
				check.elaspedTime = 0.0f;
				check.pos = _pos;
				return;
			}
		}
		return;
	}
	
	private void checkRayAndResigtKeyPush(Vector2	pos)
	{
		if (hasEnptySlotInCheckKey() == false) return;
		
		// detectTouch and detectMouse clear this both before and after the call, so it reads true
		// only while a raycast is being processed.
		checkingRay = true;
		Ray ray = Camera.main.ScreenPointToRay(pos);
		RaycastHit hit = new RaycastHit();
		if (Physics.Raycast(ray, out hit))
		{
			GameObject hitObject = hit.collider.gameObject;
			KeyMovement move =  hitObject.GetComponent<KeyMovement>();
			// Unlike KeyHitCheck, a hit on an object with no KeyMovement does nothing, not even
			// play a sound.
			if (move) {
				int index = KeyObjectList.Instance.getIndex(hit.collider.gameObject);
				Debug.Log("checkRayAndResigtKeyPush:" + index.ToString());
				if (index != -1) {
					float	currentTime = Time.time;
					
					keySoundSource.GetComponent<PlaySoundByKey>().playSoundByIndex(index);
					if (blockPlayer != null) {
						Debug.Log("checkRayAndResigtKeyPush: calling noteHitByObject");
						blockPlayer.noteHitByObject(hit.collider.gameObject);
					}
					if (blockPlayerFree != null) {
						Debug.Log("checkRayAndResigtKeyPush: calling Free noteHitByObject");
						blockPlayerFree.noteHitByObject(hit.collider.gameObject);
					}
					keyTouchTime[index] = currentTime;
					move.setPushed();
					setCheckKey(hitObject, pos);
				}
			}
		}		
	}
	
	private	void	updateCheckKey()
	{
		foreach (CheckKeyGameObject check in pushedKeyArray) {
			if (check.gameObject != null) {
				check.elaspedTime += Time.deltaTime;
				// The press frame already adds its deltaTime, so with pushTime 0.1 at 60 fps a key
				// is released after about seven frames.
				if (check.elaspedTime > pushTime) {
					KeyMovement move =  check.gameObject.GetComponent<KeyMovement>();
					if (move != null) {
						move.setReleased();
						check.gameObject = null;
					}
				}
			}
		}
	}
	
	private void	detectTouch()
	{
		checkingRay = false;
		for (int i = 0; i < Input.touchCount; i++) {
			Touch	touch = Input.GetTouch(i);
			if (touch.phase == TouchPhase.Began)
			{
				checkRayAndResigtKeyPush(touch.position);
			}
		}
		checkingRay = false;
	}
	
	private void	detectMouse()
	{
		if (Input.GetMouseButtonDown(0)) {
			checkingRay = false;
			checkRayAndResigtKeyPush(Input.mousePosition);
			checkingRay = false;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (gameEnd) return;
		
		// The mouse is read only when there are no touches.
		if (Input.touchCount > 0) {
			detectTouch();		
		} else {
			detectMouse();
		}
		
		updateCheckKey();
	}
}
