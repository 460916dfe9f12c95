using UnityEngine;

public class ClearPlayerPrefs : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
    
   	/// <summary>
   	/// Wipes all saved preferences and writes that to disk at once, then clears the score list kept
   	/// in memory too.
   	/// </summary>
   	public void deletePlayerPrefs(){
   	   PlayerPrefs.DeleteAll(); // 保存データ全削除
   	   PlayerPrefs.Save();

	   ScoreManager.clearHighScoreList() ;
	   
	}

}
