/*
 * On click, stops the BGM through GameManagerFree when StageManager.freeMode is set, or through
 * GameManager otherwise, each found by object name. It then loads the LevelSelect scene, so the
 * matching manager object must exist in the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
 
public class BackToStageSelectButton : MonoBehaviour {
   void Start()
    {
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(onClicked);
        
    }
    
    void Update()
    {
    }
 
    protected virtual void onClicked()
    {
        if(StageManager.freeMode){
            GameObject gManage =GameObject.Find("GameManagerFree");
            gManage.GetComponent<GameManagerFree>().StopBGM();
        } else {
            GameObject gManage =GameObject.Find("GameManager");
            gManage.GetComponent<GameManager>().StopBGM();
        }
        // シーンの切り替え
        SceneManager.LoadScene("LevelSelect");
 
        
    }
}
