/*
 * Shows an indicator that slides along x from startKeyX to goalKeyX. startSlide sets its material,
 * resets the timer and activates it. Update moves it linearly over slideTime, fades its alpha in
 * over fadeinTime, and deactivates it once the time is up.
 */
using UnityEngine;

public class KeyPositionSlideIndicator : MonoBehaviour 
{
	public	Material[]		materialList;
	
	Vector3 defaultPos;
	float	startX;
	float	goalX;
	float	moveX;
	float	moveTime;
	float	elaspedTime;
	public	float	fadeinTime = 0.5f;
	
	// Use this for initialization
	void Start () 
	{
		defaultPos = new Vector3( transform.position.x, transform.position.y, transform.position.z );
	}
	
	// Update is called once per frame
	void Update () 
	{
		elaspedTime += Time.deltaTime;
		if (elaspedTime > moveTime) {
			gameObject.SetActive(false);
		} else {
			transform.position = new Vector3(startX + moveX * elaspedTime, defaultPos.y, defaultPos.z);
		}
		
		if (elaspedTime < fadeinTime) {
			// Alpha rises linearly: with fadeinTime 0.5 and 0.2 s elapsed, the alpha is 1 - 0.6 =
			// 0.4. After the fade-in the colour is no longer written.
			float rate = (fadeinTime - elaspedTime) / fadeinTime;
			rate = 1.0f - rate;
			gameObject.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, rate);
		}
	}
	
	public void startSlide( int materialIndex, float startKeyX, float goalKeyX, float slideTime ) 
	{
		elaspedTime = 0.0f;
		startX = startKeyX;
		goalX = goalKeyX;
		moveX = goalX - startX;
		moveX /= slideTime;
		moveTime = slideTime;
		gameObject.GetComponent<Renderer>().material = materialList[materialIndex];
		gameObject.SetActive(true);
	}
}
