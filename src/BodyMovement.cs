/*
 * Makes a body pulse and tumble. Each frame it advances a phase that scales the three axes by sine
 * waves a quarter turn apart, and it rotates the body about x and z at set speeds.
 */
using UnityEngine;

public class BodyMovement : MonoBehaviour {
	public float xSpeed;
	public float zSpeed;
	float xRot;
	float zRot;

	public float scaleSpeed = 12.0f;
	public float scaleRange = 0.15f;
	float rot;
	float scaleRangeAlt;

	public float xScale = 0.9f;
	public float yScale = 0.9f;
	public float zScale = 0.9f;

	void Start() {
		scaleRangeAlt = 1f - scaleRange;
	}

	void Update () {
		rot += Time.deltaTime * scaleSpeed;
		// Each factor is (1 - scaleRange) + scaleRange * sin, so with 0.15 it spans 0.7 to 1.0 of
		// the base scale.
		float scaleX = xScale * ( scaleRangeAlt + scaleRange * Mathf.Sin( rot ) );
		float scaleY = yScale * ( scaleRangeAlt + scaleRange * Mathf.Sin( rot + Mathf.PI / 2 ) );
		float scaleZ = zScale * ( scaleRangeAlt + scaleRange * Mathf.Sin( rot - Mathf.PI / 2 ) );
		transform.localScale = new Vector3( scaleX,scaleY,scaleZ );

		xRot = Time.deltaTime * xSpeed;
		zRot = Time.deltaTime * zSpeed;
		transform.Rotate( xRot,0,zRot );
	}
}
