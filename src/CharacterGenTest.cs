using UnityEngine;

/// <summary>
/// After 5 seconds, activates the antagonist character once.
/// </summary>
public class CharacterGenTest : MonoBehaviour {
	bool generated = false;
	float elaspedTime = 0.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		elaspedTime += Time.deltaTime;

		if( ( elaspedTime > 5 ) && ( !generated ) ) {
			// The CharacterManager must be on the same object and must have run Start already, or
			// the array is not filled.
			GameObject waruObj = this.gameObject.GetComponent<CharacterManager>().getWarusoma();
			waruObj.SetActive( true );
			generated = true;
		}
	}
}
