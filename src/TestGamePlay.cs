/*
 * Pressing Z ends play for testing. It stops the stage bgm, stores the inspector score as the
 * total and shows the in-game high score panel with it.
 */
using UnityEngine;

public class TestGamePlay : MonoBehaviour {

	public GameObject highScoreTop;
	public int score;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Z))
		{
			GameObject setupStage = GameObject.Find("SetupStage");
			SetupStage setupStageCode = setupStage.GetComponent<SetupStage>();
			
			setupStageCode.StopBGM();
			
			ScoreManager.totalScore = score;
			
			highScoreTop.SetActive(true);
			
			highScoreTop.GetComponent<HighScoreInGamePlay> ().setScore (ScoreManager.totalScore);
		}
	}
}
