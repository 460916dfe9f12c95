/*
 * On click, writes its levelIndex to both SetupStage and StageManager and shows levelName in the
 * linked Text, so both holders agree on the chosen level.
 */
using UnityEngine;
using UnityEngine.UI;

//-------------
public class LevelSelectButton : MonoBehaviour {
	
	public GameObject textObject;
	public string     levelName;
	public int        levelIndex;
	
	//---------------
	// Use this for initialization
	void Start () {

		//画面ボタン
		Button button =GetComponent<Button>();
		button.onClick.AddListener (onClicked);	
	}

	//---------------
	// Update is called once per frame
	void Update () {
	
	}

	//---------------
	protected virtual void onClicked(){
		SetupStage.levelIndex=levelIndex;
		StageManager.levelIndex=levelIndex;
		
		textObject.GetComponent<Text> ().text = levelName;
	}
}
