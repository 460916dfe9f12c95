/*
 * Configures the play scene in Awake from static selections made in earlier scenes. It reads a
 * beats CSV, derives bgmIndex from music, mode and length, sets the key colour tempo and beat, and
 * activates the chosen key sound and bgm objects. It then wires those into KeyTouch and KeyMidi.
 * Other methods stop that bgm and turn the selections into display text.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

public class SetupStage : MonoBehaviour {

	/// <summary>
	/// Free-mode bgm slots, one per music, used instead of the mode/length formula.
	/// </summary>
	int RU_READY_FREE_INDEX = 21;
	int SPEED_FIGHTER_FREE_INDEX = 22;
    [HideInInspector]
    public static int bgmIndex;
    [HideInInspector]
    public static int musicIndex;
    [HideInInspector]
    public static int lengthIndex;
    [HideInInspector]
    public static int modeIndex;
    [HideInInspector]
    public static int levelIndex;
    [HideInInspector]
    public static int keySoundIndex;
	[HideInInspector]
	public static bool loop = true;
	[HideInInspector]
	public static int warusomaRemover;
	[HideInInspector]
	public static int midiDeviceLeftEnd = -1;
	[HideInInspector]
	public static bool freeMode;

	public GameObject[] bgmObject;
	public GameObject[] keySoundObject;
	public GameObject keyboardTopObject;
	public GameObject keyTopObject;
	public GameObject domeTopObject;

	GameObject characterManager;
	GameObject warusomaRemoverIndicator;

	//read beats and color data
	List<float []> keyColorBeatList;
	public string keyColorBeatCSV = "CSV/key_color_beats";


    private void LoadKeyColorBeatsCSV()
	{
		keyColorBeatList = new List<float []>();
		
		TextAsset csvFile = Resources.Load(keyColorBeatCSV) as TextAsset; 	// Resourcesフォルダ下のCSV読み込み
		StringReader reader = new StringReader(csvFile.text);
		// Each line becomes one row: column 0 is skipped and columns 1–3 fill the three floats.
		// The row number matches a bgmIndex and the column a levelIndex.
		while (reader.Peek() > -1) {
			string line = reader.ReadLine();
			string[] values = line.Split(',');
			float[] beats = new float[3];
			for(int i=1;i<values.Length;i++)
			{
				beats[i-1] = float.Parse( values[i] );
			}
			keyColorBeatList.Add(beats);
		}
	}


	// Use this for initialization
	void Awake () {

		domeTopObject = GameObject.Find("DomeTop");

		LoadKeyColorBeatsCSV ();

		if (musicIndex == 0) {
			if(freeMode)
			{
				bgmIndex = RU_READY_FREE_INDEX;
			}
			else
			{
				// Example: modeIndex 1, lengthIndex 2 gives bgmIndex 6.
				bgmIndex = 4 * modeIndex + lengthIndex;
			}
			keyTopObject.GetComponent<KeyColor> ().BPM = 102;
		} else if (musicIndex == 1) {
			if(freeMode)
			{
				bgmIndex = SPEED_FIGHTER_FREE_INDEX;
			}
			else
			{
				int keyColorLengthIndex = lengthIndex;
				if(lengthIndex == 3)
				{//to match csv num.
					// Length 3 reuses length 2's row: mode 1, length 3 gives 12 + 3 + 2 = 17.
					keyColorLengthIndex = 2;
				}
				bgmIndex = 12 + 3 * modeIndex + keyColorLengthIndex;
			}
			keyTopObject.GetComponent<KeyColor> ().BPM = 112;
		}

		if (freeMode) {
			keyTopObject.GetComponent<KeyColor>().beat = -1;
		} else {
			keyTopObject.GetComponent<KeyColor>().beat = keyColorBeatList[bgmIndex][levelIndex];
		}

		//choose keySound & put keySounceSource
		GameObject keySoundSource = null;
		for (int i=0; i < keySoundObject.Length; i++) {
						// Only the chosen key sound stays active. An index outside the array
						// leaves all of them inactive and skips the keySoundSource assignments
						// below.
						if (i == keySoundIndex) {
								keySoundObject [i].SetActive (true);
                keySoundSource = keySoundObject [i];
						} else {
								keySoundObject [i].SetActive (false);
				}
		}

		if (keySoundSource != null) {
			keyboardTopObject.GetComponent<KeyTouch> ().keySoundSource = keySoundSource;
			keyboardTopObject.GetComponent<KeyMidi> ().keySoundSource = keySoundSource;
		}

		// The chosen stage's player starts, and key presses are handed to it.
		bgmObject [bgmIndex].SetActive (true);
		keyboardTopObject.GetComponent<KeyTouch> ().blockPlayer = bgmObject [bgmIndex].GetComponent<BlockPlayer> ();
		keyboardTopObject.GetComponent<KeyTouch> ().blockPlayerFree = bgmObject [bgmIndex].GetComponent<BLockPlayerFree> ();
		keyboardTopObject.GetComponent<KeyMidi> ().blockPlayer = bgmObject [bgmIndex].GetComponent<BlockPlayer> ();
		keyboardTopObject.GetComponent<KeyMidi> ().blockPlayerFree = bgmObject [bgmIndex].GetComponent<BLockPlayerFree> ();

		// musicIndex selects the dome's group of four materials.
		domeTopObject.GetComponent<DomeMaterialSet>().setMaterial(musicIndex);
		
		// Holds the note captured by the MIDI setup handlers, or -1 if none was captured.
		keyboardTopObject.GetComponent<KeyMidi> ().midiDeviceLeftEnd = midiDeviceLeftEnd;

	}
	
	void Start () {
	}
	
	void Update () {
	
	}

	public void StopBGM()
	{
        // freeMode picks which player component on the same bgm object is stopped, matching the
        // one used in Awake.
        if(freeMode)
        {
			bgmObject [bgmIndex].GetComponent<BLockPlayerFree>().stopBGM ();
        }
        else
        {
			bgmObject [bgmIndex].GetComponent<BlockPlayer>().stopBGM ();
        }
	}

	public void setWarusomaRemoverIndicatorValue()
	{
		warusomaRemoverIndicator = GameObject.Find("WaruRemoverIndicator");
		warusomaRemoverIndicator.GetComponent<WaruRemoverIndicator>().setValue(warusomaRemover);
	}

	public string getMusicName() {
		if (musicIndex == 0)
			return "R U Ready";
		else
			return "Speed Figter";
	}
	
	public string getLevelString() {
		string modeName = null;
		string lengthString = null;
		string levelString = null;
		
		if (modeIndex == 0)
			modeName = "easy";
		else
			modeName = "hard";

		lengthString = (lengthIndex + 1).ToString();
		levelString = (levelIndex + 1).ToString();
		// For modeIndex 1, lengthIndex 1, levelIndex 2 this returns "1-2-3": mode as stored,
		// length and level 1-based.
		return modeIndex + "-" + lengthString + "-" + levelString;
	}

}
