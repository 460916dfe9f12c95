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
		
		// Throws on empty or non-numeric text, so clearing the field raises an error on each edit.
		int count=int.Parse( gameObject.GetComponent <InputField> ().text );

		PlayCountManager.setCount(count);
	}
}
