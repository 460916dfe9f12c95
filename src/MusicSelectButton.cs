/*
 * On click, stores its musicIndex and soundIndex in SetupStage as the chosen music and key sound,
 * and shows musicName in textObject's Text. A later mode choice can still replace the key sound
 * with 2.
 */
using UnityEngine;
using UnityEngine.UI;

//-----------------------------------------------
public class MusicSelectButton : MonoBehaviour {
	
	public GameObject textObject;
	public string     musicName;
	public int        musicIndex;
	public int        soundIndex;

	//-----------------------------------------------
	// Use this for initialization
	//-----------------------------------------------
	void Start () {
		//画面ボタン
		Button button =GetComponent<Button>();
		button.onClick.AddListener (onClicked);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	//-----------------------------------------------
	protected virtual void onClicked(){
		SetupStage.musicIndex=musicIndex;
		SetupStage.keySoundIndex=soundIndex;
		
		textObject.GetComponent<Text> ().text = musicName;
	}
}
