using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ResultOKButton : MonoBehaviour
{
    public GameObject resultTop;
    public GameObject highScoreTop;

	// Use this for initialization
	void Start()
    {
        Button btn = GetComponent<Button> ();
		btn.onClick.AddListener (onClicked);
	}

	// Update is called once per frame
	void Update ()
    {
	}

	protected virtual void onClicked()
    {
        // Decides between the high-score entry view and returning to level selection.
        bool isHighScore = false;

        // ハイスコアチェック
        int lowestHighScore = ScoreManager.getMinScoreInHighScoreList();

        // ScoreManagerのハイスコアリストとPlayerPrefsの保存されていたハイスコアリストをマージする
        int lowestScoreInMarged = ScoreManager.getElement(ScoreManager.margeHighScoreList() - 1).score;

        Debug.Log(ScoreManager.totalScore);

        // プレーカウント追加
        PlayCountManager.addCount();

        // 判定
        int highScore = 0;
        // Strictly greater, so a score equal to the lowest score in the merged table does not
        // qualify.
        if (ScoreManager.totalScore > lowestScoreInMarged)
        {
            isHighScore = true;
            highScore = ScoreManager.totalScore;
        }

        if (isHighScore) // ハイスコア登録処理へ
        {
            resultTop.SetActive(false);
            highScoreTop.SetActive(true);

            // ハイスコア処理へ
            highScoreTop.GetComponent<HighScoreInGamePlay>().setScore(highScore);
        }
        else // セレクト画面へ
        {
            // Expects an object named GameManager in the scene; Find returns null otherwise.
            GameObject GameManagerObj = GameObject.Find("GameManager");
            GameManagerObj.GetComponent<GameManager>().StopBGM();
            SceneManager.LoadScene ("LevelSelect");
        }
    }
}
