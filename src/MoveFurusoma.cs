/*
 * Moves one object through a small state machine. moveStart sends it hopping from a random start
 * toward a goal slot, and it rolls in a circle from then on. catchStart makes it rise, swing and
 * shrink until it hides, and leaveStart flies it off toward a random point before hiding it.
 * Update is empty, so the object moves only when updateFurusoma is called. currentPosOnLine is the
 * base point every mode advances, and the drawn position is that point plus a circular offset that
 * depends on the mode.
 */
using UnityEngine;

public class MoveFurusoma : MonoBehaviour {
	public enum MoveMode{
		DEFAULT,
		COMMING,
		AT_FRONT,
		CATCHED,
		LEAVE,
	}
	public Vector3 startPos;
	public Vector3 endOffset;
	public float slideStepX;
	public float slideStepZ;
	public float BPM;
	public float jumpHeight; // when come
	public float rollSpeed;
	public float rollRadious;
	public float catchedUpY;
	public float swingSpeed;
	public float swingRadious;
	public float leaveSwingSpeed;
	public float leaveSwingRadious;
	public float catchedScale;
	public float leaveZ;
	public float leaveRadius;
	public MoveMode moveMode;
	public QuestionCSV questionCSV;
	public bool visible;

	private bool jumping;
	private Vector3 goalPoint;
	private Vector3 questionVec;
	private Vector3 catchUpVec;
	private Vector3 leaveVec;
	private Vector3 currentPosOnLine;
	private Vector3 defaultScale;

	private float beatTime;
	private float harfBeat;
	private float jumpTime;
	private float elaspedTime;
	private float qestionTime;
	private float cycleStep;
	private float rollAngle;
	private float slideAngle;
	private float swingAngle;

	private float catchedUpTime;
	private float leaveTime;
	private bool initialized;

	private float startXRange = 1.0f;
	private float startYMin = -4.0f;
	private float startYMax = 12.0f;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Runs once, and later calls return straight away. It fixes the beat length from BPM: 120 BPM
	/// gives a beatTime of 0.5 s and a harfBeat of 0.25 s. It also captures the scale that
	/// moveStart restores.
	/// </summary>
	public void initialize(){
		if (initialized) {
			return;
		}

		beatTime = 60.0f / BPM;
		harfBeat = beatTime * 0.5f;
		currentPosOnLine = this.transform.position;

		moveMode = MoveMode.DEFAULT;
		initialized = true;
		defaultScale = new Vector3 (this.transform.localScale.x, 
			this.transform.localScale.y, this.transform.localScale.z);
	}

	void renderOnOffToChildlen(GameObject targetObject, bool flag){
		Transform myTransform = targetObject.transform;
		for (int i = 0; i < myTransform.childCount; i++) {
			Transform childTransform = myTransform.GetChild (i);

			Renderer targetRenderer = childTransform.gameObject.GetComponent<Renderer>();
			if (targetRenderer != null) {
				targetRenderer.enabled = flag;
			}
			renderOnOffToChildlen (childTransform.gameObject, flag);
		}
	}

	public void updateFurusoma(){
		
		switch(moveMode){
		case MoveMode.DEFAULT:
		case MoveMode.AT_FRONT:
			// rollSpeed is in turns per second, so the offset traces a circle of radius
			// rollRadious in the X-Y plane.
			rollAngle += rollSpeed * Time.deltaTime * Mathf.PI * 2.0f;
			float x = rollRadious * Mathf.Sin(rollAngle);
			float y = rollRadious * Mathf.Cos(rollAngle);
			this.transform.position = new Vector3 (currentPosOnLine.x + x , 
				currentPosOnLine.y + y,
				currentPosOnLine.z);
			break;
		case MoveMode.COMMING:
			elaspedTime += Time.deltaTime;
			if (jumping) {
				// cycleStep is one turn per beat, and the absolute sine bounces twice per turn,
				// once every half beat. jumpTime is slide half beats, so slide is the hop count.
				// For example, slide 4 at 120 BPM gives four hops in 1.0 s.
				slideAngle += cycleStep * Time.deltaTime * Mathf.PI * 2.0f;
				float height = Mathf.Sin (slideAngle);
				if (height < 0.0f) {
					height *= -1.0f;
				}
				height *= jumpHeight;
				currentPosOnLine += questionVec * Time.deltaTime;
				if (elaspedTime > jumpTime) {
					jumping = false;
					rollAngle = 0.0f;
				}
				this.transform.position = new Vector3 (currentPosOnLine.x, 
					currentPosOnLine.y + height,
					currentPosOnLine.z);
			} else {
				rollAngle += rollSpeed * Time.deltaTime * Mathf.PI * 2.0f;
				x = rollRadious * Mathf.Sin (rollAngle);
				y = rollRadious * Mathf.Cos (rollAngle);
				currentPosOnLine += questionVec * Time.deltaTime;
				// elaspedTime is not reset after the jump, so qestionTime counts from moveStart.
				// At that point the base snaps onto goalPoint.
				if (elaspedTime > qestionTime) {
					moveMode = MoveMode.AT_FRONT;
					currentPosOnLine = goalPoint;
				}
				this.transform.position = new Vector3 (currentPosOnLine.x + x, 
					currentPosOnLine.y + y,
					currentPosOnLine.z);
			}
			break;
		case MoveMode.CATCHED:
			elaspedTime += Time.deltaTime;
			// Once the rise ends, the object is hidden and parked in AT_FRONT, and only a new
			// moveStart shows it again.
			if (elaspedTime > catchedUpTime) {
				questionCSV = null;
				this.gameObject.SetActive (false);
				visible = false;
				moveMode = MoveMode.AT_FRONT;
			}
			// catchUpVec is the rise per second, so over catchedUpTime of one beat it covers the
			// distance once.
			currentPosOnLine += catchUpVec * Time.deltaTime;
			swingAngle += swingSpeed * Time.deltaTime * Mathf.PI * 2.0f;
			float swingx = swingRadious * Mathf.Sin(swingAngle);
			float swingz = swingRadious * Mathf.Cos(swingAngle);
			this.transform.position = new Vector3 (
				currentPosOnLine.x + swingx, 
				currentPosOnLine.y,
				currentPosOnLine.z + swingz);
			// Shrinks X and Z linearly toward catchedScale. With catchedScale 0.5, halfway through
			// gives 0.5 × 0.5 + 0.5 = 0.75.
			float scale = (1.0f -  elaspedTime / catchedUpTime) * (1.0f - catchedScale) + catchedScale;
			this.transform.localScale = new Vector3 (defaultScale.x * scale, defaultScale.y, defaultScale.z * scale);
			break;
		case MoveMode.LEAVE:
			elaspedTime += Time.deltaTime;
			if (elaspedTime > leaveTime) {
				questionCSV = null;
				this.gameObject.SetActive (false);
				visible = false;
			}
			// leaveVec is not divided by leaveTime, so the base reaches its target after one
			// second, whatever leaveTime is.
			currentPosOnLine += leaveVec * Time.deltaTime;
			swingAngle += leaveSwingSpeed * Time.deltaTime * Mathf.PI * 2.0f;
			swingx = leaveSwingRadious * Mathf.Sin(swingAngle);
			float swingy = leaveSwingRadious * Mathf.Cos(swingAngle);
			this.transform.position = new Vector3 (
				currentPosOnLine.x + swingx, 
				currentPosOnLine.y + swingy,
				currentPosOnLine.z);
			break;
		}
	}

	public void moveStart(int slide, float qtime, QuestionCSV q){
		initialize ();
		cycleStep = 1.0f / beatTime;
		jumpTime = slide * harfBeat;
		qestionTime = qtime;
		slideAngle = 0.0f;
		rollAngle = 0.0f;
		elaspedTime = 0.0f;


		float maxOffsetX = 20;
		// Columns sit 4 units apart around 0: characterFinger 0 gives X −10 and 5 gives 10. A
		// jitter of up to startXRange either way is then added. The goal keeps that X and takes
		// its Y in steps of 4 from dispPosYIndex.
		float startPosX = -(maxOffsetX / 2.0f) + (maxOffsetX / 5.0f) * q.characterFinger;
		startPosX += Random.Range (-startXRange, startXRange);
		startPos = new Vector3 (startPosX, Random.Range (startYMin, startYMax), startPos.z);
		goalPoint = new Vector3 (startPosX, 4.0f * q.dispPosYIndex, endOffset.z);
		questionVec = goalPoint - startPos;
		// This turns the start-to-goal distance into a per-second velocity, so the base covers it
		// in exactly qtime.
		questionVec *= 1.0f / qestionTime;
		currentPosOnLine = startPos;

		this.transform.position = new Vector3 (startPos.x, 
			startPos.y,
			startPos.z);
		this.transform.localScale = new Vector3 (defaultScale.x, 
			defaultScale.y, defaultScale.z);

		moveMode = MoveMode.COMMING;
		jumping = true;
		elaspedTime = 0.0f;
		questionCSV = q;
		this.gameObject.SetActive (true);
	}

	public void catchStart(){
		
		// Unlike initialize, this always recomputes the beat timing and recaptures defaultScale.
		// Setting initialized afterwards makes any later initialize call a no-op.
		beatTime = 60.0f / BPM;
		harfBeat = beatTime * 0.5f;
		currentPosOnLine = new Vector3 (
			this.transform.position.x, 
			this.transform.position.y,
			this.transform.position.z);
		defaultScale = new Vector3 (this.transform.localScale.x, 
			this.transform.localScale.y, this.transform.localScale.z);

		moveMode = MoveMode.CATCHED;

		elaspedTime = 0.0f;
		catchedUpTime = beatTime * 1.0f;
		Vector3 catchedUpPos = new Vector3 (
			currentPosOnLine.x,
			catchedUpY,
			currentPosOnLine.z);
		catchUpVec = catchedUpPos - currentPosOnLine;
		catchUpVec *= 1.0f / catchedUpTime;
		swingAngle = 0.0f;
		initialized = true;
	}

	public void leaveStart(int leaveTimeInt){

		currentPosOnLine = new Vector3 (
			this.transform.position.x, 
			this.transform.position.y,
			this.transform.position.z);

		moveMode = MoveMode.LEAVE;

		elaspedTime = 0.0f;
		// leaveTimeInt is in milliseconds, so 1500 becomes 1.5 s.
		leaveTime = leaveTimeInt / 1000.0f;

		float value = Random.value;
		float theta = 0.0f;
		// A value below 0.5 gives an angle between 0° and 30°; any other value gives one between
		// 180° and 210°. For example, 0.25 gives 15° and 0.75 gives 195°. The target lies on a
		// circle of radius leaveRadius around the origin at depth leaveZ.
		if (value < 0.5f) {
			theta = 30.0f - value * 60.0f;
		} else {
			theta = 150.0f + value * 60.0f;
		}
		theta = theta / 360.0f * Mathf.PI * 2.0f;
		float x = leaveRadius * Mathf.Cos (theta);
		float y = leaveRadius * Mathf.Sin (theta);

		Vector3 leavePos = new Vector3 (x, y, leaveZ);
		leaveVec = leavePos - currentPosOnLine;
		swingAngle = 0.0f;
	}


}
