/*
 * Starts the GamePlay scene with settings parsed from the button's own GameObject name, split on
 * underscores. A name containing Free turns on free mode and takes the music from the first token.
 * Any other name is read as music, mode and length, with the level in the fifth token; the fourth
 * token is not read. Each setter mirrors its values into SetupStage and StageManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

//------------------
public class LevelToGameButton : MonoBehaviour {

	//------------------
	void Start () {
		//画面ボタン
		Button button =GetComponent<Button>();
		button.onClick.AddListener (onClicked);
	}
	//------------------
	void Update () {
	
	}

	//------------------
	private void setMusic(string music){
		// Unrecognized music names leave the previous indices unchanged.
		if (music=="RUReady") {
			SetupStage.musicIndex=0;
			SetupStage.keySoundIndex=0;
			StageManager.musicIndex=0;
			StageManager.keySoundIndex=0;
		} else if (music=="SpeedFighter") {
			SetupStage.musicIndex=1;
			SetupStage.keySoundIndex=1;
			StageManager.musicIndex=1;
			StageManager.keySoundIndex=1;
		}
	}
	//------------------
	private void setMode(string mode){
		if (mode=="easy") {
			SetupStage.modeIndex=0;
			StageManager.modeIndex=0;
		} else if (mode=="normal") {
			SetupStage.modeIndex=1;
			StageManager.modeIndex=1;
		} else if (mode=="hard") {
			SetupStage.modeIndex=2;
			StageManager.modeIndex=2;
		}
		
		// This runs after setMusic, so it overrides the key sound chosen there: SpeedFighter on
		// normal or hard uses key sound 2.
		if (SetupStage.musicIndex==1 && SetupStage.modeIndex>=1) {
			SetupStage.keySoundIndex=2;
			StageManager.keySoundIndex=2;
		}
		
	}
	//------------------
	private void setLength(string length){
		if (length=="1") {
			SetupStage.lengthIndex=0;
			StageManager.lengthIndex=0;
		} else if (length=="2") {
			SetupStage.lengthIndex=1;
			StageManager.lengthIndex=1;
		} else if (length=="3") {
			SetupStage.lengthIndex=2;
			StageManager.lengthIndex=2;
		} else if (length=="all") {
			SetupStage.lengthIndex=3;
			StageManager.lengthIndex=3;
		}
	}
	//------------------
	private void setLevel(string level){
		if (level=="0") {
			SetupStage.levelIndex=0;
			StageManager.levelIndex=0;
		} else if (level=="1") {
			SetupStage.levelIndex=1;
			StageManager.levelIndex=1;
		} else if (level=="2") {
			SetupStage.levelIndex=2;
			StageManager.levelIndex=2;
		}
	}
	//------------------
	private void setFreeMode(string[] tokens){

		SetupStage.freeMode=true;
		StageManager.freeMode=true;
		// Only SetupStage.levelIndex is reset here; StageManager.levelIndex keeps its previous
		// value.
		SetupStage.levelIndex=0;//fix value

		if (tokens[0]=="RUReady") {
			SetupStage.musicIndex=0;
			SetupStage.keySoundIndex=2;
			StageManager.musicIndex=0;
			StageManager.keySoundIndex=2;
		} else if (tokens[0]=="SpeedFighter") {
			SetupStage.musicIndex=1;
			SetupStage.keySoundIndex=2;
			StageManager.musicIndex=1;
			StageManager.keySoundIndex=2;
		}
	}
	//------------------
	private void setGameMode(string[] tokens){

		SetupStage.freeMode=false;
		StageManager.freeMode=false;

		// Example: a name SpeedFighter_hard_all_x_1 gives music 1, key sound 1 changed to 2 by
		// setMode, mode 2, length 3 and level 1.
		setMusic (tokens[0]);
		setMode  (tokens[1]);
		setLength(tokens[2]);
		setLevel (tokens[4]);
		
		// The remover count comes from WARManager and is copied to both holders.
		int removerNum=WARManager.getWarusomaAutoRemoverCount();
		SetupStage.warusomaRemover=removerNum;
		StageManager.warusomaRemover=removerNum;
	}

	//------------------
	protected virtual void onClicked(){
		
		string[] tokens= name.Split('_');
		
		if (name.IndexOf("Free") != -1) {
			setFreeMode(tokens);
		}else{
			setGameMode(tokens);
		}

		//シーンを遷移
		SceneManager.LoadScene("GamePlay");
	}
}
