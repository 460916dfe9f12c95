/*
 * On click, copies this button's BGM and key-sound indexes into SetupStage's static fields, which
 * outlive the scene change, then loads the GamePlay scene.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class BGMSelectButton : MonoBehaviour {
    public int bgmIndex;
    public int soundIndex;
	private string stageName = "GamePlay";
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
        SetupStage.bgmIndex = bgmIndex;
        SetupStage.keySoundIndex = soundIndex;
		// シーンの切り替え（遷移先のシーン名を指定）
		Application.LoadLevel(stageName);
        
    }
}
