/*
 * Animates one object that the player swipes away, with moveMode holding one of the MOVE_MODE
 * constants that Update switches on. moveStart approaches for a fixed 4 s with a sideways sway.
 * The object then hops onto a target point, switches to its dropped body and stays there. Each
 * call to swiped lowers swipeRemain and refreshes a child counter. swipedVibrate adds a short
 * shake on top of whichever mode is running. runAwayStart, called from outside or by the
 * auto-remove timer, flies the object off while flattening it and then deactivates it.
 */
using UnityEngine;

public class MoveWarusoma : MonoBehaviour {

	public enum SwipeDir{
		SWIPE_RIGHT,
		SWIPE_LEFT,
	}

	public const int MOVE_MODE_DEFAULT = 0;
	public const int MOVE_MODE_COMMING = 1;
	public const int MOVE_MODE_JUMPING = 2;
	public const int MOVE_MODE_FRONT = 3;
	public const int MOVE_MODE_RUN_AWAY = 4;

	public const int RUN_AWAY_DIR_RIGHT = 0;
	public const int RUN_AWAY_DIR_LEFT = 1;

	private const string CANVAS_OBJ_NAME = "Canvas";
	private const string SWIPE_COUNT_OBJ_NAME = "PlaneWarusomaSwipeCounter";
	private const string SE_WAR_BEAM_OBJ_NAME = "SEWarBeam";
	private const string SE_WARUSOMA_START_OBJ_NAME = "SEWarusomaStart";

	public Vector3 startPos;
	public Vector3 targetPosLeft;
	public Vector3 targetPosRight;
	public float jumpZ;
	public float jumpHeight; // when come
	public float BPM;
	public float comeBeats;
	public float jumpBeats;
	public float liveTime;
	public float shiftSpeed;
	public float shiftWidth;
	public GameObject bodyStart;
	public GameObject faceStart;
	public GameObject bodyDropped;
	public float leaveZ;
	public float leaveRadius;
	public float leaveSwingSpeed;
	public float leaveSwingRadious;

	[HideInInspector]
	public int moveMode;

	private Vector3 currentPosOnLine;
	private Vector3 comeVec;
	private Vector3 jumpVec;
	private Vector3 frontPos;
	private float beatTime;
	private float comeTime;
	private float jumpTime;
	private float elaspedTime;
	private float swingAngle;
	private float leaveTime;
	private Vector3 leaveVec;

	private GameObject SEObject;
	private GameObject SEWarBeamObject;
	private GameObject SEWarusomaStartObject;
	private GameObject particleManagerObject;
	private bool autoRemove;
	private int swipeRemain = 3;
	public float autoRemoveTime = 3.5f;
	public float swipedVibeTime = 0.2f;
	public float swipedVibeWidth = 1.0f;
	private bool swipedVib;
	private float swipedElaspedTime;
	private SwipeDir swipeDir;
	private GameObject imageSwipeCount;
	private Material[] swipeMaterials;

	/// <summary>
	/// Scene objects are looked up by name once here. The nine counter materials are stored so that
	/// index 0 holds counter 1 and index 8 holds counter 9.
	/// </summary>
	void Awake(){
		SEWarBeamObject = GameObject.Find (SE_WAR_BEAM_OBJ_NAME);
		SEWarusomaStartObject = GameObject.Find (SE_WARUSOMA_START_OBJ_NAME);
		SEObject = GameObject.Find ("SE");
		particleManagerObject = GameObject.Find ("ParticleManager");
		GameObject canvasObject = GameObject.Find (CANVAS_OBJ_NAME);



		//load materils for number

		swipeMaterials = new Material[9];
		for (int i = 0; i < 9; i++) {
			int j = i + 1;
			string path = "Materials/WarusomaSwipe/WarusomaSwipeCounter" + j.ToString ();
			swipeMaterials [i] = Resources.Load (path) as Material;
		}

		Transform trans = transform.gameObject.transform.FindChild (SWIPE_COUNT_OBJ_NAME);
		imageSwipeCount = trans.gameObject;
	}

	// Use this for initialization
	void Start () {
		
	}

	/// <summary>
	/// Returns this frame's X shake and advances its timer: one sine cycle over swipedVibeTime,
	/// mirrored for a left swipe. With a time of 0.2 and a width of 1, a right swipe gives +1 at
	/// 0.05 s. After 0.2 s the method clears the flag and returns 0.
	/// </summary>
	float calcSwipedVib(){
		if (swipedVib) {
			swipedElaspedTime += Time.deltaTime;
			if (swipedElaspedTime < swipedVibeTime) {
				float theta = (swipedElaspedTime / swipedVibeTime) * Mathf.PI * 2;
				float x = Mathf.Sin (theta) * swipedVibeWidth;
				if (swipeDir == SwipeDir.SWIPE_LEFT) {
					x *= -1;
				}
				return x;
			} else {
				swipedVib = false;
				return 0.0f;
			}
		} else {
			return 0.0f;
		}
	}
	
	// Update is called once per frame
	void Update () {


		Vector3 pos;
		float x;
		float y;
		float vib;
		switch (moveMode) {
		case MOVE_MODE_DEFAULT:
			break;
		case MOVE_MODE_COMMING:
			elaspedTime += Time.deltaTime;
			// The jump velocity is measured from wherever the approach ended, so the object lands
			// on frontPos after exactly jumpTime.
			if (elaspedTime > comeTime) {
				moveMode = MOVE_MODE_JUMPING;
				elaspedTime = 0.0f;
				jumpVec = frontPos - currentPosOnLine;
				jumpVec /= jumpTime;
			} else {
				currentPosOnLine += comeVec * Time.deltaTime;
				// shiftSpeed counts half sways over the whole approach, so a value of 2 gives one
				// full left-right sway in 4 s.
				float theta = (elaspedTime / comeTime) * Mathf.PI *  shiftSpeed;
				float offsetX = Mathf.Sin(theta) * shiftWidth;
				vib = calcSwipedVib ();
				this.transform.position = new Vector3 (
					currentPosOnLine.x + offsetX + vib,
					currentPosOnLine.y,
					currentPosOnLine.z);
				// Auto-remove can fire only during the approach. With the default 3.5 s it
				// triggers before the 4 s approach ends. It stops the beam sound and picks
				// direction 0 or 1 at random.
				if (autoRemove && elaspedTime > autoRemoveTime) {
					int dir = Random.Range (0, 2);
					SEWarBeamObject.GetComponent<AudioSource>().Stop ();
					runAwayStart (dir);
				}
			}
			break;
		case MOVE_MODE_JUMPING:
			elaspedTime += Time.deltaTime;
			if (elaspedTime > jumpTime) {
				moveMode = MOVE_MODE_FRONT;
				elaspedTime = 0.0f;
				this.transform.position = new Vector3 (
					frontPos.x,
					frontPos.y,
					frontPos.z);
				bodyStart.SetActive (false);
				faceStart.SetActive (false);
				bodyDropped.SetActive (true);
				SEObject.GetComponent<SEPlayer> ().playSoundByIndex (SEPlayer.SE_WARUSOMA_ON_KEYBOARD);
				currentPosOnLine = frontPos;
			} else {
				currentPosOnLine += jumpVec * Time.deltaTime;
				// A single arc that peaks at jumpHeight halfway through the jump.
				float theta = (elaspedTime / jumpTime) * Mathf.PI;
				y = Mathf.Sin (theta) * jumpHeight;
				vib = calcSwipedVib ();

				this.transform.position = new Vector3 (
					currentPosOnLine.x + vib,
					currentPosOnLine.y + y,
					currentPosOnLine.z);
			}
			break;
		case MOVE_MODE_FRONT:
			elaspedTime += Time.deltaTime;
			vib = calcSwipedVib ();
			this.transform.position = new Vector3 (
				currentPosOnLine.x + vib,
				currentPosOnLine.y,
				currentPosOnLine.z);
			break;
		case MOVE_MODE_RUN_AWAY:
			elaspedTime += Time.deltaTime;
			if (elaspedTime > leaveTime) {
				this.gameObject.SetActive (false);
			}
			// leaveVec is per second, so the object reaches the exit point after 1 s but stays
			// active until leaveTime has passed.
			currentPosOnLine += leaveVec * Time.deltaTime;
			swingAngle += leaveSwingSpeed * Time.deltaTime * Mathf.PI * 2.0f;
			x = leaveSwingRadious * Mathf.Sin(swingAngle);
			y = leaveSwingRadious * Mathf.Cos(swingAngle);
			this.transform.position = new Vector3 (
				currentPosOnLine.x + x, 
				currentPosOnLine.y +y,
				currentPosOnLine.z);
			// Height falls with the square of the remaining time. With leaveTime 2, the Y scale is
			// 0.25 at 1 s.
			float scale = (leaveTime - elaspedTime) / leaveTime;
			scale *= scale;
			this.transform.localScale = new Vector3(1.0f, scale, 1.0f);
			break;
		}

	}

	/// <summary>
	/// Shows the counter for swipeRemain. Values outside 1 to 9 keep the current material.
	/// </summary>
	void setNumberMaterialToSwipeCount(){
		int index = swipeRemain - 1;
		if (index < 0) {
			return;
		}
		if (index >= swipeMaterials.Length) {
			return;
		}
		imageSwipeCount.GetComponent<Renderer> ().material = swipeMaterials [index];
	}

	/// <summary>
	/// Only stores the count. The shown number changes at the next moveStart or swipe.
	/// </summary>
	public void setSwipeRemain(int num){
		swipeRemain = num;
	}
	public void moveStart(Vector3 targetPos){
		
		beatTime = 60.0f / BPM;
		currentPosOnLine = startPos;

		// The approach always lasts 4 s and moves jumpZ units toward lower Z. The jump length
		// comes from the beat.
		comeTime = 4.0f;
		jumpTime = beatTime * jumpBeats;
		elaspedTime = 0.0f;
		Vector3 comePos = new Vector3 (startPos.x, 
			startPos.y,
			startPos.z - jumpZ);
		comeVec = comePos - startPos;
		comeVec /= comeTime;

		frontPos = targetPos;


		this.transform.position = new Vector3 (startPos.x, 
			startPos.y,
			startPos.z);
		this.transform.localScale = new Vector3 (1.0f, 
			1.0f, 1.0f);
		bodyStart.SetActive (true);
		faceStart.SetActive (true);
		bodyDropped.SetActive (false);

		moveMode = MOVE_MODE_COMMING;
		swipedVib = false;

		this.gameObject.SetActive (true);

		imageSwipeCount.SetActive (true);
		setNumberMaterialToSwipeCount ();
	}

	public void moveStartByRandomTarget(bool _autoRemove){
		autoRemove = _autoRemove;
		Vector3 diffVec = targetPosRight - targetPosLeft;
		float randomValue = Random.value;
		// Picks a point on the segment between the two targets. A random value of 0.25 lands a
		// quarter of the way from targetPosLeft.
		Vector3 randomTarget = targetPosLeft + randomValue * diffVec;
		moveStart (randomTarget);
		if (autoRemove) {
			SEWarBeamObject.GetComponent<AudioSource> ().Play ();
		} else {
			SEWarusomaStartObject.GetComponent<AudioSource> ().Play ();
		}
	}


	public void runAwayStart(int dir){


		imageSwipeCount.SetActive (false);
		SEObject.GetComponent<SEPlayer> ().playSoundByIndex (SEPlayer.SE_WARUSOMA_SWIPE);
		// These fixed values replace any set in the inspector.
		leaveRadius = 30.0f;
		leaveSwingSpeed = 4.0f;
		leaveSwingRadious = 0.5f;
		
		currentPosOnLine = new Vector3 (
			this.transform.position.x, 
			this.transform.position.y,
			this.transform.position.z);
		
		elaspedTime = 0.0f;
		leaveTime = 2.0f;
		
		float value = Random.value;
		// Right maps the random value into 0 to 0.5, giving 15° to 30°. Left maps it into 0.5 to
		// 1, giving 165° to 180°. The exit point keeps the current Z.
		if (dir == RUN_AWAY_DIR_RIGHT) {
			value *= 0.5f;
		} else if (dir == RUN_AWAY_DIR_LEFT) {
			value = value * 0.5f + 0.5f;
		}
		float theta = 0.0f;
		if (value < 0.5f) {
			theta = 30.0f - value * 30.0f;
		} else {
			theta = 150.0f + value * 30.0f;
		}
		theta = theta / 360.0f * Mathf.PI * 2.0f;
		float x = leaveRadius * Mathf.Cos (theta);
		float y = leaveRadius * Mathf.Sin (theta);
		
		Vector3 leavePos = new Vector3 (x, y, currentPosOnLine.z);
		leaveVec = leavePos - currentPosOnLine;
		swingAngle = 0.0f;
		moveMode = MOVE_MODE_RUN_AWAY;

		particleManagerObject.GetComponent<ParticleManager>().startWarusomaHit (this.gameObject);
	}

	/// <summary>
	/// Returns the count after the decrement. Below 1, the counter keeps its last material.
	/// </summary>
	public int swiped(){
		swipeRemain--;
		setNumberMaterialToSwipeCount ();
		return swipeRemain;
	}

	public int getSwipeRemain(){
		return swipeRemain;
	}

	/// <summary>
	/// Restarts the shake from zero even if one is already running.
	/// </summary>
	public void swipedVibrate(SwipeDir _swipeDir){
		swipedVib = true;
		swipedElaspedTime = 0.0f;
		swipeDir = _swipeDir;
		SEObject.GetComponent<SEPlayer> ().playSoundByIndex (SEPlayer.SE_WARUSOMA_ON_KEYBOARD);
	}
}
