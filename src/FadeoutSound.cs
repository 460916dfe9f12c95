/*
 * Fades this object's AudioSource volume linearly to zero over fadeTime seconds after startFade is
 * called, then stops changing it.
 */
using UnityEngine;

public class FadeoutSound : MonoBehaviour {

	public float fadeTime;


	bool fading;
	float elaspedTime;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (fading) {
			elaspedTime += Time.deltaTime;

			float currentVol = fadeTime - elaspedTime;
			// Example: fadeTime 2 and elapsed 0.5 give volume 0.75; once elapsed passes fadeTime,
			// the ratio is clamped to 0.
			float currentVolRatio = currentVol / fadeTime;
			if(currentVolRatio < 0.0f)
			{
				currentVolRatio = 0.0f;
			}
			gameObject.GetComponent<AudioSource>().volume = currentVolRatio;

			if(elaspedTime >= fadeTime)
			{
				fading = false;
			}
		}
	}

	public void startFade(){
		fading = true;
	}
}
