/*
 * A button that loads the scene named in sceneName when clicked, using Application.LoadLevel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

//------------------
public class LoadLevelButton : MonoBehaviour {

    public string sceneName;
	//------------
	void Start () {
		//画面ボタン
		Button b = GetComponent <Button>();
		b.onClick.AddListener (onClicked);
	}

	//------------
	void Update () {
	
	}

	//------------
	protected virtual void onClicked(){
		Application.LoadLevel(sceneName);
    }
}
