using UnityEngine;

public class StartPlaySoundWithDelay : MonoBehaviour {

	public float deleyTime;
	float elaspedTime;
	bool started;

	// Use this for initialization
	void Start () {
		elaspedTime = 0;
		started = false;
	}
	
	// Update is called once per frame
	void Update () {
		elaspedTime += Time.deltaTime;

		// started makes Play fire once, on the first frame after deleyTime seconds.
		if(elaspedTime > deleyTime && started == false)
		{			
			gameObject.GetComponent<AudioSource>().Play();
			started = true;
		}
	}
}
