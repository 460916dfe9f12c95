/*
 * Moves a dome along z between 0 and a random negative depth, and spins it about y while it waits.
 * The shared status field drives everything: each coroutine runs only while status matches its own
 * state. changeMode acts only in the two search states, and setting a new status is what ends the
 * old spin.
 */
using UnityEngine;
using System.Collections;

public class DomeMovement : MonoBehaviour {

	public Vector2 zMoveRange;
	public Vector2 rotRange;
	public float forwardSpeed;
	public float forwardRotSpeed;
	public float backwardSpeed;
	public float backwardRotSpeed;

	public enum DomeStatus{
		FORWARD,
		FORWARD_SEARCH,
		BACKWARD,
		BACKWARD_SEARCH
	}

	float rotDir;

	DomeStatus status;

    IEnumerator SearchRot(float rotSpeed, DomeStatus thisStatus)
    {
		// Random.Range with int bounds excludes the max, so this gives 0 or 1, and 0 becomes -1,
		// making the spin direction ±1.
		int rotDir = Random.Range(0,2);
		if(rotDir==0)
		{
			rotDir = -1;
		}
		
		float rotAngle = rotRange.x + (rotRange.y - rotRange.x) * Random.Range (0.0f, 1.0f);
		
		float rotTarget = rotAngle * rotDir;
		float r = 0.0f;
		while (true) {
			// Only a status change ends this loop. Control then returns to the caller's while
			// check, which also sees the new status and exits.
			if(status != thisStatus)
			{
				yield break;
			}
			
			float yRot = rotDir * rotSpeed * Time.deltaTime;
			
			r = r + yRot;
			this.transform.Rotate (0.0f, yRot, 0.0f);
			
			yield return new WaitForEndOfFrame (); 
		}
	}

	IEnumerator ForwardAndSearch()
	{
		// zTarget example: zMoveRange (2,6) with a random 0.5 gives -(2 + 4*0.5) = -4, so the dome
		// travels from its current z down to -4.
		float zTarget = -1.0f * (zMoveRange.x + (zMoveRange.y - zMoveRange.x) * Random.Range (0.0f, 1.0f));
		
		float z = this.transform.position.z;
		while(z > zTarget)
		{
			z = z + -1.0f * forwardSpeed * Time.deltaTime;
			// x and y are reset to zero on every step, so only z ever moves.
			this.transform.position = new Vector3 (0.0f, 0.0f, z);
			yield return new WaitForEndOfFrame (); 
		}
		
		status = DomeStatus.FORWARD_SEARCH;

		while (status == DomeStatus.FORWARD_SEARCH) {
			yield return StartCoroutine(SearchRot(forwardRotSpeed, DomeStatus.FORWARD_SEARCH));
		}
	}

	IEnumerator BackwardAndSearch()
	{
		float zTarget = 0.0f;
		
		float z = this.transform.position.z;
		while(z < zTarget)
		{
			z = z + backwardSpeed * Time.deltaTime;
			this.transform.position = new Vector3 (0.0f, 0.0f, z);
			yield return new WaitForEndOfFrame (); 
		}

		status = DomeStatus.BACKWARD_SEARCH;
		
		while (status == DomeStatus.BACKWARD_SEARCH) {
			yield return StartCoroutine(SearchRot(backwardRotSpeed, DomeStatus.BACKWARD_SEARCH));
		}
	}

	void rotateRandomOnStart(){
		float randomRotAngle = Random.value * 360;
		this.transform.Rotate (0.0f, randomRotAngle, 0.0f);
	}

	void Start () {
		rotateRandomOnStart ();

		status = DomeStatus.BACKWARD_SEARCH;
		StartCoroutine(SearchRot(backwardRotSpeed, DomeStatus.BACKWARD_SEARCH));
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void StartForward()
	{
		status = DomeStatus.FORWARD;
		StartCoroutine("ForwardAndSearch");
	}
	
	public void StartBackward()
	{
		status = DomeStatus.BACKWARD;
		StartCoroutine("BackwardAndSearch");
	}


	/// <summary>
	/// Calls made while moving (FORWARD or BACKWARD) are ignored, so a move cannot be reversed
	/// partway.
	/// </summary>
	public void changeMode()
	{
		if (status == DomeStatus.FORWARD_SEARCH) {
			StartBackward ();
		} else if (status == DomeStatus.BACKWARD_SEARCH) {
			StartForward ();
		}
	}
}
