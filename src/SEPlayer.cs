using UnityEngine;

public class SEPlayer : MonoBehaviour {

	public AudioClip[] sounds;
	/// <summary>
	/// These constants are indexes into sounds, so the array order must match them.
	/// </summary>
	public const int SE_WARUSOMA_ON_KEYBOARD = 0;
	public const int SE_WARUSOMA_SWIPE = 1;
	public const int SE_WARUSOMA_ZAXIS = 2;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void playSoundByIndex(int index){
		// Out-of-range indexes are ignored; a new sound cuts off the current one because one
		// source is shared.
		if (index >= 0 && index < sounds.Length) {
						GetComponent<AudioSource>().Stop ();
						GetComponent<AudioSource>().clip = sounds [index];
						GetComponent<AudioSource>().Play ();
				}
	}
}
