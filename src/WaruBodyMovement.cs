/*
 * Makes the object pulse in scale, with each axis a quarter cycle apart, while it spins about Y.
 */
using UnityEngine;

public class WaruBodyMovement : MonoBehaviour {


	public float scaleSpeed = 12.0f;
	public float scaleRange = 0.15f;
	public float xScale = 0.9f;
	public float yScale = 0.9f;
	public float zScale = 0.9f;
	public float ySpeed;

	private float yRot;
	private float rot;
	private float scaleRangeAlt;

	// Use this for initialization
	void Start () {
		// Each factor swings between 1 − 2 × scaleRange and 1. With 0.15 that is 0.7 to 1.0 times
		// the axis scale. The value is computed once here.
		scaleRangeAlt = 1.0f - scaleRange;
	}
	
	// Update is called once per frame
	void Update () {
		rot += Time.deltaTime * scaleSpeed;
		float x = xScale * (scaleRangeAlt + scaleRange * Mathf.Sin (rot));
		float y = yScale * (scaleRangeAlt + scaleRange * Mathf.Sin (rot + Mathf.PI * 0.5f));
		float z = zScale * (scaleRangeAlt + scaleRange * Mathf.Sin (rot - Mathf.PI * 0.5f));
		transform.localScale = new Vector3 (x, y, z);

		// ySpeed is in degrees per second.
		yRot = Time.deltaTime * ySpeed;
		transform.Rotate (0.0f, yRot, 0.0f);
	}
}
