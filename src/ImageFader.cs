/*
 * Fades a UI Image in over fadeTime seconds, holds it fully opaque for stopTime, then fades it out
 * and deactivates its object. StartFade runs the whole sequence as a coroutine, and Start makes
 * the image transparent first; the color stays white and only alpha changes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public enum Fade {
	In,
	Out
}

public class ImageFader : MonoBehaviour {

    public float fadeTime = 1.0f;
    public float stopTime = 1.0f;

    //-------------
	IEnumerator coroutine() {		
		GetComponent<Image> ().color = new Vector4 (1f, 1f, 1f, 0f);
		yield return StartCoroutine (FadeGUITexture (fadeTime,Fade.In));
		
		GetComponent<Image> ().color = new Vector4 (1f, 1f, 1f, 1.0f);
		yield return new WaitForSeconds (stopTime);
		yield return StartCoroutine (FadeGUITexture (fadeTime,Fade.Out));
	}
	
	// Use this for initialization
	void Start () {
		GetComponent<Image> ().color = new Vector4 (1f, 1f, 1f, 0f);		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void StartFade() {
		StartCoroutine ("coroutine");
	}
		
	IEnumerator FadeGUITexture(float  timer, Fade fadeType) {
		float start = 0.0f;
		float end = 0.0f;
		
		if(fadeType == Fade.In) {
			start = 0.0f;
			end = 1.0f;
		}else if(fadeType == Fade.Out) {
			start = 1.0f;
			end = 0.0f;
		}
		
		float i = 0.0f;
		// step is progress per second, so with fadeTime 0.5 i grows by 2 × deltaTime each frame
		// and the loop ends after about half a second.
		float step = 1.0f / timer;
		while (i < 1) {
			i += step * Time.deltaTime;
			
			float alpha = Mathf.Lerp(start, end, i);
			
			GetComponent<Image> ().color = new Vector4 (1f, 1f, 1f, alpha);
			
			// Deactivating the object also stops the coroutines running on it, so the sequence
			// ends here.
			if(fadeType == Fade.Out && alpha <= 0.0f) {
				gameObject.SetActive(false);
			}

			yield return new WaitForEndOfFrame();
		}
	}
}
