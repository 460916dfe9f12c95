/*
 * Slides the object between its starting x and the mirror of that x (-x). slideStart picks the
 * goal and the per-second step and ignores a request toward the side it already sits on, and
 * Update moves it each frame until slideTime has passed.
 */
using UnityEngine;

public class KeySlide : MonoBehaviour 
{
	public	static	int	SLIDE_DIR_LEFT = 0;
	public	static	int	SLIDE_DIR_RIGHT = 1;
	
	[HideInInspector]
	public	bool	moving;
	public	float	slideTime = 0.5f;
	float			leftX;
	float			rightX;
	float			slideLen;
	float			slideStep;
	float			elaspedTime;
	float			goalX;
	Vector3			startPos;
	
	// Use this for initialization
	void Start () 
	{
		slideLen = transform.position.x;
		leftX = transform.position.x;
		rightX = leftX * -1.0f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (moving) {
			elaspedTime += Time.deltaTime;
			// Snaps exactly to the goal on the last frame, since frame-time steps rarely land on
			// it.
			if (elaspedTime > slideTime) {
				moving = false;
				Vector3	pos = new Vector3(goalX, startPos.y, startPos.z);
				transform.position = pos;
			} else {
				Vector3 pos = new Vector3(startPos.x + slideStep * elaspedTime, startPos.y, startPos.z);
				transform.position = pos;
			}
		}
	}
	
	public void slideStart( int direction )
	{
		if (direction == SLIDE_DIR_LEFT) {
			// A tolerance of 0.01 absorbs float error in the stored positions.
			if (transform.position.x <= rightX + 0.01) return;
		}
		if (direction == SLIDE_DIR_RIGHT) {
			if (transform.position.x >= leftX - 0.01) return;
		}
		
		// Speed covers the full distance between the sides: a start x of 3 and a slideTime of 0.5
		// give 12 units per second, negated when moving toward rightX (-3).
		slideStep = slideLen * 2.0f / slideTime;
		if (direction == SLIDE_DIR_LEFT) {
			slideStep *= -1.0f;
			goalX = rightX;
		} else {
			goalX = leftX;
		}
		moving = true;
		elaspedTime = 0.0f;
		startPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
	}
}
