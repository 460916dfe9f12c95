/*
 * On the first click or touch, moves the camera in a straight line toward moveTarget over moveTime
 * seconds. It then hides the canopy, stops the robot's animator, waits stopTime and loads
 * nextSceneName. moveStatus works as -1 idle, 0 moving, 1 waiting.
 */
using UnityEngine;

public class LaunchCameraAnimate : MonoBehaviour {

	public GameObject canopyObject;
	public GameObject penguinRobotObject;
	public GameObject forwardSoundSource;
	public GameObject reverseSoundSource;
	
	public Vector3 moveTarget;
	public float moveTime;
	public float stopTime;
	
	public string nextSceneName;

	float elaspedTime;
	Vector3 moveVec;
	bool moveStarted;

	int moveStatus = -1;

	// Use this for initialization
	void Start () {

		moveVec = moveTarget - transform.position;
		// Per-second velocity: a 6-unit gap over 2 seconds gives 3 units/s, applied each frame as
		// moveVec * deltaTime.
		moveVec = moveVec / moveTime;
		canopyObject.SetActive (true);
		
	}
	
	// Update is called once per frame
	void Update () {
		// Only the mouse path plays the launch sound and fades the two loops; a touch start below
		// skips them.
		if (Input.GetMouseButtonDown (0) && !moveStarted) {
			moveStatus = 0;
			moveStarted = true;
			
			gameObject.GetComponent<AudioSource>().PlayOneShot(gameObject.GetComponent<AudioSource>().clip);
			forwardSoundSource.GetComponent<FadeoutSound>().startFade();
			reverseSoundSource.GetComponent<FadeoutSound>().startFade();
		}

		if (Input.touchCount > 0) {
			for(int i=0;i<Input.touchCount; i++)
			{
				if(Input.GetTouch(i).phase == TouchPhase.Began && !moveStarted)
				{
					moveStatus = 0;
					moveStarted = true;
				}
			}
		}

		switch (moveStatus) {
		case 0:
			elaspedTime += Time.deltaTime;
			transform.position = new Vector3(transform.position.x + (moveVec.x * Time.deltaTime),
			                                 transform.position.y + (moveVec.y * Time.deltaTime),
			                                 transform.position.z + (moveVec.z * Time.deltaTime));

			// Movement runs before this check, so the final frame can carry the camera slightly
			// past moveTarget.
			if(elaspedTime > moveTime)
			{
				elaspedTime = 0;
				moveStatus = 1;
				canopyObject.SetActive(false);
				Animator animator = penguinRobotObject.GetComponent<Animator>();
				animator.Stop();
			}
			break;
		case 1:
			elaspedTime += Time.deltaTime;

			if(elaspedTime > stopTime)
			{
				moveStatus = -1;
				Application.LoadLevel(nextSceneName);
			}
			break;

		}
	}
}
