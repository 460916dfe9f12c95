using UnityEngine;

/// <summary>
/// Keeps this object at a fixed distance from its parent, on the line from the camera through the
/// parent.
/// </summary>
public class BodyTopCameraPosAdjust : MonoBehaviour {
	float vecLen;
	// Use this for initialization
	void Start () {
		// The starting local z is taken as that distance, so it must be set in the prefab before
		// play.
		vecLen = transform.localPosition.z;
	}
	
	// Update is called once per frame
	void Update () {
		// This needs a parent and a camera tagged MainCamera, or it fails every frame.
		GameObject parentObj = transform.parent.gameObject;
		Vector3 tmpVec = parentObj.transform.position - Camera.main.transform.position;
		tmpVec.Normalize();
		tmpVec = tmpVec * vecLen;
		transform.localPosition = new Vector3( tmpVec.x,tmpVec.y,tmpVec.z );
	}
}
