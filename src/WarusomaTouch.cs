/*
 * Turns a drag that starts on a collider named waruBodyB into a swipe on this object's
 * MoveWarusoma. It reads touch when a finger is down and the mouse otherwise. A drag counts once
 * it is longer than swipeLength pixels, and each press yields at most one swipe. While swipes
 * remain, the object shakes in the drag direction; when none remain, it runs away. All input is
 * ignored once the game has ended.
 */
using UnityEngine;

public class WarusomaTouch : MonoBehaviour {

	private float swipeLength = 200;

	private Vector2 touchedPos;
	private bool checkMouseMoveing;
	private Vector3 clickedPos;
	private bool hitWarusoma;

	private GameObject gameManagerObject;
	private GameManager gameManager;
	// Use this for initialization
	void Start () {
		gameManagerObject = GameObject.Find ("GameManager");
		gameManager = gameManagerObject.GetComponent<GameManager> ();
	}
	
	private void detectTouch(){
		Touch touch = Input.GetTouch(0);
		// The start point is recorded only when the touch ray hits a collider named waruBodyB.
		if( touch.phase == TouchPhase.Began ){
			hitWarusoma = false;
			var ray = Camera.main.ScreenPointToRay(touch.position);
			var hit = new RaycastHit();
			if (Physics.Raycast(ray, out hit)) {
				GameObject go = hit.collider.gameObject;
				if( hit.collider.gameObject.name == "waruBodyB" ){
					touchedPos = new Vector2( touch.position.x, touch.position.y );
					hitWarusoma = true;
				}
			}
		} else if (touch.phase == TouchPhase.Moved) {
			if (hitWarusoma) {
				Vector2 diff = touch.position - touchedPos;

				if (diff.magnitude > swipeLength) {
					MoveWarusoma mw = this.gameObject.GetComponent<MoveWarusoma> ();
					if (mw != null) {
						int remaining = mw.swiped ();
						if (remaining <= 0) {
							// A drag toward positive X runs away right; any other drag runs away
							// left.
							int dir = MoveWarusoma.RUN_AWAY_DIR_LEFT;
							if (diff.x > 0.0f) {
								dir = MoveWarusoma.RUN_AWAY_DIR_RIGHT;
							}
							mw.runAwayStart (dir);
						} else {
							if (diff.x < 0.0f) {
								mw.swipedVibrate (MoveWarusoma.SwipeDir.SWIPE_LEFT);
							} else {
								mw.swipedVibrate (MoveWarusoma.SwipeDir.SWIPE_RIGHT);
							}
						}
					}
					hitWarusoma = false;
				}
			}
		}
	}

	private void detectMouse(){
		// The drag is tested before this frame's button events, so it is measured against a press
		// recorded earlier. Releasing the button cancels it.
		if (checkMouseMoveing) {
			Vector3 diff = Input.mousePosition - clickedPos;
			if (diff.magnitude > swipeLength) {
				MoveWarusoma mw = this.gameObject.GetComponent<MoveWarusoma>();
				if (mw != null) {
					int remaining = mw.swiped ();
					if (remaining <= 0) {
						int dir = MoveWarusoma.RUN_AWAY_DIR_LEFT;
						if (diff.x > 0.0f) {
							dir = MoveWarusoma.RUN_AWAY_DIR_RIGHT;
						}
						mw.runAwayStart (dir);
					} else {
						if (diff.x < 0.0f) {
							mw.swipedVibrate (MoveWarusoma.SwipeDir.SWIPE_LEFT);
						} else {
							mw.swipedVibrate (MoveWarusoma.SwipeDir.SWIPE_RIGHT);
						}
					}
				}
				checkMouseMoveing = false;
			}
		}
		if (Input.GetMouseButtonDown(0)) {
			var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			var hit = new RaycastHit();
			if (Physics.Raycast(ray, out hit)) {
				if( hit.collider.gameObject.name == "waruBodyB" ){
					clickedPos = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
					checkMouseMoveing = true;
				}
			}
		}
		if (Input.GetMouseButtonUp(0)) {
			checkMouseMoveing = false;
		}
	}
	// Update is called once per frame
	void Update () {

		if (gameManager != null && gameManager.gameEnded) {
			return;
		}

		if (Input.touchCount > 0) {
			detectTouch ();
		} else { // for debugging touch at PC

			detectMouse ();
		}
	}
}
