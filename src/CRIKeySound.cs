/*
 * Plays one key's note from whichever of two cue sheets is selected, turning a key index from 0 to
 * 23 (C3 to B4) into a cue name built at Start.
 */
using UnityEngine;

public class CRIKeySound : MonoBehaviour {

	CriAtomSource audioSource;
	string[] noteNames = new string[]{ "C3", "C#3", "D3", "D#3",
		"E3", "F3", "F#3", "G3", "G#3", "A3", "A#3", "B3",
		"C4", "C#4", "D4", "D#4", "E4", "F4", "F#4", "G4", "G#4",
		"A4", "A#4", "B4"};

	string[] wurlitzerCueNames;
	string[] rhodesCueNames;

	// Use this for initialization
	void Start () {
		wurlitzerCueNames = new string[24];
		for (int i = 0; i < 24; i++) {
			wurlitzerCueNames [i] = "wurlitzer_" + noteNames [i];
		}
		rhodesCueNames = new string[24];
		for (int i = 0; i < 24; i++) {
			// Rhodes cues carry a two-digit prefix: index 3 gives "03_D#3", while the Wurlitzer
			// one is "wurlitzer_D#3".
			string numStr = string.Format("{0:00}", i);
			rhodesCueNames [i] =  numStr + "_" + noteNames [i];
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void setCueSheetNameByBGMIndex(int index)
	{
		audioSource = GetComponent<CriAtomSource> ();
		// Indexes other than 0 and 1 leave the cue sheet as it was.
		if (index == 0) {
			audioSource.cueSheet = "wurlitzer";
			audioSource.volume = 1.0f;
		}
		else if (index == 1) {
			audioSource.cueSheet = "wah_rhodes";
			audioSource.volume = 0.49f;
		}
	}
	public void playKeySound(int index)
	{
		// audioSource is assigned only by setCueSheetNameByBGMIndex, so that call must come first;
		// any other sheet name plays nothing.
		if (audioSource.cueSheet == "wurlitzer") {
			audioSource.Play (wurlitzerCueNames [index]);
		} else if (audioSource.cueSheet == "wah_rhodes") {
			audioSource.Play (rhodesCueNames [index]);
		}
	}
}
