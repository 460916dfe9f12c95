/*
 * Plays AudioClips by key index or by key name, with two limits. A clip does not restart within
 * playTime (1 second) of its last start, and no sound starts once five clips have started within
 * the last playTime. Awake sets every clip's last start time to the current time, so no sound
 * plays during the first second.
 */
using UnityEngine;

public class PlaySoundByKey : MonoBehaviour 
{
	public AudioClip[] sounds;
	
	private float[]	playTimes;
	private float	playTime;
	/// <summary>
	/// playTime is the window used both for the per-clip repeat block and for the five-clip limit.
	/// </summary>
	public	PlaySoundByKey() { playTime = 1.0f; }
	
	void Awake()
	{
		playTimes = new float[sounds.Length];
		float currentTime = Time.time;
		for (int i = 0; i < playTimes.Length; i++) {
			playTimes[i] = currentTime;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
		
	private bool hasEmpty()
	{
		float currentTime = Time.time;
		int   num = 0;
		for (int i = 0; i < sounds.Length; i++) {
			float diff = currentTime - playTimes[i];
			if (diff < playTime) {
				num++;
			}
		}
		
		// For example, with 4 clips started in the last second a new one may play; with 5 it may
		// not.
		if (num < 5) return true;
		return false;
	}
	
	public void playSoundByKeyName(string keyName)
	{
		if (keyName.IndexOf("key") == 0) {
			string[] split = keyName.Split(new char[]{'_'});
			// A name such as "key_7" gives index 7. The part after the first '_' must parse as an
			// integer, or int.Parse throws.
			int index = int.Parse(split[1]);
			if (index >= 0 && index < sounds.Length && hasEmpty() == true) {
				float currentTime = Time.time;
				float diff = currentTime - playTimes[index];
				if (diff > playTime) {
					playTimes[index] = currentTime;
					GetComponent<AudioSource>().PlayOneShot(sounds[index]);
				}
			}
		}
	}
	
	public void playSoundByIndex(int index)
	{
		if (index >= 0 && index < sounds.Length && hasEmpty() == true) {
			float currentTime = Time.time;
			float diff = currentTime - playTimes[index];
			// The strict > means a clip started exactly playTime ago is still blocked.
			if (diff > playTime) {
				playTimes[index] = currentTime;
				GetComponent<AudioSource>().PlayOneShot(sounds[index]);
			}
		}
	}
}
