using UnityEngine;
using UnityEngine.UI;

public class PlayCountCountInputField : MonoBehaviour {

	// Use this for initialization
	void Start () {

		gameObject.GetComponent <InputField> ().onValueChange.AddListener (
			
			//delegate 	 を使って匿名メソッドを定義
			delegate(string val){
				ValueChangeCheck ();
			}
		);
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	//----------------------------
	public void ValueChangeCheck(){
		
		Debug.Log(gameObject.GetComponent <InputField> ().text);
		
		// Empty or non-numeric text leaves the count as it is.
		int count;
		if (!int.TryParse( gameObject.GetComponent <InputField> ().text, out count )) return;

		PlayCountManager.setCount(count);
	}
}
