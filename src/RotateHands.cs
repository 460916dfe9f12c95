using UnityEngine;

/// <summary>
/// Wobbles by adding a small rotation every frame, so the orientation accumulates instead of
/// oscillating around a rest pose.
/// </summary>
public class RotateHands : MonoBehaviour {

	public float rotSpeed;

	private float rot;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		rot += Time.deltaTime * 0.3f;
		transform.Rotate (Mathf.Sin (rot * 0.5f + (Mathf.PI / 3.0f)) * rotSpeed / 10.0f, 0.0f, Mathf.Cos (rot) * rotSpeed / 10.0f);
	}
}
