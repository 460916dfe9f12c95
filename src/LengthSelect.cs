/*
 * A button that stores its inspector-set lengthIndex in the shared SetupStage.lengthIndex when
 * clicked and shows lengthName in textObject's Text. It writes only SetupStage, not StageManager.
 */
using UnityEngine;
using UnityEngine.UI;

//-------------------------------------------------
public class LengthSelect : MonoBehaviour {
	
	public GameObject textObject;
	public string lengthName;
	public int lengthIndex;
	
	//-------------------------------------------------
	// Use this for initialization
	//-------------------------------------------------
	void Start () {
		//画面ボタン
		Button button =GetComponent<Button>();
		button.onClick.AddListener (onClicked);
	}

	//-------------------------------------------------
	// Update is called once per frame
	//-------------------------------------------------
	void Update () {

	}

	//-------------------------------------------------
	protected virtual void onClicked(){
		
		SetupStage.lengthIndex=lengthIndex;
		
		textObject.GetComponent<Text> ().text = lengthName;
		
	}
}
//-------------------------------------------------
