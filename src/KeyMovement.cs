/*
 * Moves a key visually: setPushed shifts it back along local z by pushLength from the rest
 * position recorded in Start, and setReleased puts it back only if it is below that rest z.
 */
using UnityEngine;

public class KeyMovement : MonoBehaviour 
{
	Vector3		initLocalPos;
	float		initY;
	float		pushLength = 0.2f;

	// Use this for initialization
	void Start () 
	{
		initLocalPos = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);	
		initY = initLocalPos.y;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void setPushed()
	{
		transform.localPosition = new Vector3(initLocalPos.x, initLocalPos.y, initLocalPos.z - pushLength);
	}
	
	public void setReleased()
	{
		if (transform.localPosition.z < initLocalPos.z) {
			transform.localPosition = new Vector3(initLocalPos.x, initLocalPos.y, initLocalPos.z);
		}
	}
}
