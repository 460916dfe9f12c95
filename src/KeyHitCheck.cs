/*
 * Turns touches and mouse clicks into key presses. A raycast from the main camera finds the hit
 * object, which is pushed down through KeyMovement; if the object is in KeyObjectList, its sound
 * is played by index and the hit is passed to blockPlayer when one is set. Touch presses are kept
 * in a list with their touch-down position, and each later move or end of any touch releases the
 * pushed key whose recorded position is nearest. Mouse input is read only when there are no
 * touches, and it tracks a single pushed object. Awake fills the shared KeyObjectList from both
 * key CSVs.
 */
using UnityEngine;
using System.Collections.Generic;

public class KeyHitCheck : MonoBehaviour
{
	public GameObject keySoundSource;
	public GameObject charactorManagerObject;
	[HideInInspector] public BlockPlayer blockPlayer;
	[HideInInspector] public int midiDeviceLeftEnd;
	private GameObject	currentPushed = null;
	/// <summary>
	/// Entries are added only for hit objects that have a KeyMovement, and removed on the first
	/// Moved or Ended event whose position is nearest to them.
	/// </summary>
	private 	List<CheckGameObject> pushedKeys = null;
	private bool		mouseMoving;
	private Vector3		clickedPos;
	private Vector2		touchedPos;
	private GameObject warusomaObject;
	
	void Awake()
	{
		KeyObjectList.Instance.LoadKeyObjectCSV();
		KeyObjectList.Instance.LoadWhiteKeyObjectCSV();
		pushedKeys = new List<CheckGameObject>();
		warusomaObject = null;		
	}
	
	// Use this for initialization
	void Start () 
	{

	}
	
	void	OnDestroy()
	{
	}

	// Update is called once per frame
	void Update () 
	{

		if (Input.touchCount > 0) {
			for (int i = 0; i < Input.touchCount; i++)
			{
				// Touches past the fifth in a frame are ignored.
				if (i >= 5) break;
				Touch	touch = Input.GetTouch(i);
			
				if (touch.phase == TouchPhase.Began)
				{
					Ray ray = Camera.main.ScreenPointToRay(touch.position);
					RaycastHit hit = new RaycastHit();
					if (Physics.Raycast(ray, out hit))
					{
						GameObject hitObject = hit.collider.gameObject;
						KeyMovement move =  hitObject.GetComponent<KeyMovement>();
						if (move) {
							move.setPushed();
							CheckGameObject	checkObj = new CheckGameObject(hitObject, new Vector2(touch.position.x, touch.position.y));
							pushedKeys.Add(checkObj);
						}
						// Sound and note hit depend only on membership in the key list, not on
						// having a KeyMovement.
						int index = KeyObjectList.Instance.getIndex(hit.collider.gameObject);
						if (index != -1) {
							keySoundSource.GetComponent<PlaySoundByKey>().playSoundByIndex(index);
							if (blockPlayer != null) {
								blockPlayer.noteHitByObject(hit.collider.gameObject);
							}
						}
					}
					
				} else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Moved)
				{
					// Matching is by distance, not by finger, so a finger merely moving also
					// releases its key, and a key recorded 9999 pixels or more away is never
					// matched.
					float		minDist = 9999.0f;
					int			pushIndex = -1;
					for (int j = 0; j < pushedKeys.Count; j++) {
						float	dist = pushedKeys[j].dist(touch.position);
						if (dist < minDist) {
							minDist = dist;
							pushIndex = j;
						}
					}
					
					if (pushIndex != -1) {
						GameObject key = pushedKeys[pushIndex].gameObject;
						KeyMovement move =  key.GetComponent<KeyMovement>();
						if (move) {
							move.setReleased();
						}
						// Removing the entry stops the same key from being released again by a
						// later event.
						pushedKeys.Remove(pushedKeys[pushIndex]);
					}
					
				}
			}
		} else {
			if (Input.GetMouseButtonDown(0)) {
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit = new RaycastHit();
				if (Physics.Raycast(ray, out hit))
				{
					currentPushed = hit.collider.gameObject;
					KeyMovement move =  currentPushed.GetComponent<KeyMovement>();
					if (move) {
						move.setPushed();
					}
					int index = KeyObjectList.Instance.getIndex(hit.collider.gameObject);
					if (index != -1) {
						keySoundSource.GetComponent<PlaySoundByKey>().playSoundByIndex(index);
						if (blockPlayer != null) {
							blockPlayer.noteHitByObject(hit.collider.gameObject);
						}
					}
				}
			}
			
			if (Input.GetMouseButtonUp(0)) {
				if (currentPushed) {
					KeyMovement move =  currentPushed.GetComponent<KeyMovement>();
					if (move) {
						move.setReleased();
						currentPushed = null;
					}
				}
			}
		}		
	}
}
