/*
 * Bobs the object above its start position at moveSpeed radians per second.
 */
using UnityEngine;

public class TopMovement : MonoBehaviour {

	public float yMove;
	public float moveSpeed;


	private Vector3 initPos;

	private float elaspedTime;
	// Use this for initialization
	void Start () {
		initPos = new Vector3 (
			transform.position.x,
			transform.position.y,
			transform.position.z);
	}
	
	// Update is called once per frame
	void Update () {
		elaspedTime += Time.deltaTime;
		// Adding 1 keeps the offset non-negative, so Y ranges from the start height to the start
		// height plus 2 × yMove.
		float value = Mathf.Sin (elaspedTime * moveSpeed) + 1.0f;
		value *= yMove;
		transform.position = new Vector3 (initPos.x, initPos.y + value, initPos.z);

	}
}
