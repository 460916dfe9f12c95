/*
 * Drives three effects. Pooled fire1 particles rise for fire1LifeTime, a trail homes toward a
 * target object for trailTime, and a hit effect shows at a target for warusomaHitTime. Update
 * moves the trail and lifts every active fire1 object each frame. The start methods place and
 * activate objects, and coroutines hide them after fixed delays.
 */
using UnityEngine;
using System.Collections;

public class ParticleManager : MonoBehaviour {

	public float fire1LifeTime;
	public float fire1UpSpeed;
	public GameObject[] fire1Objects;

	public GameObject warusomaTrail;
	public GameObject warusomaHit;
	public float trailSpeed;
	public float trailTime;
	public float warusomaHitTime;

	Vector3 trailStart;
	GameObject trailTarget;
	bool trailMoving;
	float elaspedTime;

	// Use this for initialization
	void Start () {
		//initialize fire1Objects
		for(int i=0;i<fire1Objects.Length;i++)
		{
			// Active state marks a pool slot as in use, so every slot must start hidden.
			fire1Objects[i].SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(trailMoving)
		{
			elaspedTime += Time.deltaTime;
			// After trailTime the trail is hidden, but this frame still moves it once more.
			if(elaspedTime > trailTime)
			{
				trailMoving = false;
				warusomaTrail.SetActive(false);
			}
			// Aims 2 units short of the target in z, the same offset the hit effect uses.
			Vector3 target = new Vector3 (trailTarget.transform.position.x, 
			                              trailTarget.transform.position.y,
			                              trailTarget.transform.position.z - 2f);

			Vector3 dir = target - warusomaTrail.transform.position;
			// Normalizing makes the trail travel at trailSpeed units/s regardless of distance.
			dir.Normalize ();

			Vector3 speed = dir * (trailSpeed * Time.deltaTime);

			warusomaTrail.transform.position = new Vector3(warusomaTrail.transform.position.x + speed.x,
			                                               warusomaTrail.transform.position.y + speed.y,
			                                               warusomaTrail.transform.position.z + speed.z);
		}


		//fire1Object move
		for(int i=0;i<fire1Objects.Length;i++)
		{
			if(fire1Objects[i].activeSelf)
			{
				float moveVal = fire1UpSpeed * Time.deltaTime;
				fire1Objects[i].transform.position = new Vector3(fire1Objects[i].transform.position.x, fire1Objects[i].transform.position.y + moveVal,
				                                                 fire1Objects[i].transform.position.z);
			}

		}
	}

	IEnumerator coroutine(GameObject targetObject) 
	{
		yield return new WaitForSeconds(fire1LifeTime); 
		targetObject.SetActive (false);
	}

	public void startFire1(int colorIndex, Vector3 pos){
		// colorIndex is 1-based. Slot colorIndex-1 is tried first and slot colorIndex+4 second,
		// e.g. color 2 uses slot 1, then slot 6.
		int targetIndex = colorIndex - 1;
		GameObject targetObject = null;
		if (!fire1Objects [targetIndex].activeSelf) {
			//active objectlist nothing
			//use looked index
			targetObject = fire1Objects [targetIndex];
		} else {
			//active objectlist exist
			//use uplook index
			if(!fire1Objects[targetIndex+5].activeSelf)
			{
				targetObject = fire1Objects[targetIndex+5];
			}
		}
		
		if(targetObject != null)
		{
			targetObject.SetActive(true);
			targetObject.transform.position = new Vector3(pos.x, pos.y, pos.z);
			
			StartCoroutine (coroutine(targetObject)); 
		}
		else
		{
			// Both slots for this color are busy, so the request is dropped.
			Debug.Log("startFire1 called targetObject is null");
		}
	}

	public void startWarusomaTrail(Vector3 start, GameObject target){
		trailTarget = target;
		//update warusomaTrail
		warusomaTrail.transform.position = new Vector3 (start.x, start.y, start.z);
		
		warusomaTrail.SetActive (true);
		trailMoving = true;
		// Resetting the timer lets a new trail replace one already running.
		elaspedTime = 0;
	}

	IEnumerator deactiveWarusomaHit() 
	{
		yield return new WaitForSeconds(warusomaHitTime); 
		warusomaHit.SetActive (false);
	}

	public void startWarusomaHit(GameObject target){
		//update warusomaHit
		warusomaHit.transform.position = new Vector3 (target.transform.position.x, 
                                                      target.transform.position.y,
                                                      target.transform.position.z - 2f);
		warusomaHit.SetActive (true);

		// A second hit before this delay ends is still hidden when the first coroutine finishes.
		StartCoroutine ("deactiveWarusomaHit");

	}


}
