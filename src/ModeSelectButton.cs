/*
 * On click, records the chosen mode and related options in SetupStage, then loads GamePlay
 * directly. It finds the optional ToggleSkipLoop toggle and the InputFieldWarusomaRemover field by
 * name to set the loop flag and the remover count.
 */
using UnityEngine;
using UnityEngine.UI;

//------------------
public class ModeSelectButton : MonoBehaviour {
	
	public GameObject textObject;
	public string modeName;
	public int modeIndex;
	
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
	protected virtual void onClicked(){
		
		Debug.Log("ModeSelectButton onClicked");
		
		SetupStage.modeIndex=modeIndex;
		
		//曲がSPEED FIGHTER かつ 難易度がNORMAL以上の場合はキーボードの音は初期値を難易度７月に
		if (SetupStage.musicIndex==1 && SetupStage.modeIndex>=1) {
			SetupStage.keySoundIndex=2;
		}
		
		textObject.GetComponent<Text> ().text = modeName;
		
		// ---------------------------------------------- 
		//ループ再生のスキップ設定のトグルがあれば設定
		GameObject obj_toggle = GameObject.Find ("ToggleSkipLoop");
		if (obj_toggle != null) {
			if(obj_toggle.GetComponent<Toggle>().isOn){
				SetupStage.loop=true;
			}else{
				SetupStage.loop=false;
			}
		}

		// ---------------------------------------------- 
		GameObject obj_input = GameObject.Find ("InputFieldWarusomaRemover");
		// int.Parse throws on empty or non-numeric text, and the catch falls back to 10. For
		// example, "7" gives 7 and "" gives 10.
		if(obj_input.GetComponent<InputField>().text!=null){
			try{
				SetupStage.warusomaRemover=int.Parse(obj_input.GetComponent<InputField>().text);
			}catch{
				SetupStage.warusomaRemover=10;//デフォルト値
			}
		}else{
			SetupStage.warusomaRemover=10;//デフォルト値
		}
		Debug.Log (SetupStage.warusomaRemover);

		// StageManager is not updated here; only SetupStage holds these choices when GamePlay
		// loads.
		Application.LoadLevel("GamePlay");
	}

}
