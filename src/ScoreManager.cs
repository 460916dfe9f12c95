using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

public class ScoreManager : MonoBehaviour {

	/// <summary>
	/// Seconds of answer time that cost nothing. scoreMaxTime is how far past this margin an answer
	/// can be before the points bottom out at minQuestionPoint.
	/// </summary>
	public float scoreMargine = 0.3f;
	public float scoreMaxTime = 6.0f;
	public float oneQuestionPoint = 100.0f;
	public float minQuestionPoint = 10.0f;
	
	/// <summary>
	/// Points subtracted for each wrong key; totalScore is floored at zero.
	/// </summary>
	public int deleteByWrongKey = 10;
	
	public GameObject oneScoreDisp;
	public GameObject totalScoreDisp;
	public GameObject loopCountDisp;

    /// <summary>
    /// Static, so it is shared by all instances. Start resets it to zero.
    /// </summary>
    public static int totalScore;

    // レベルによる得点の倍率
    public float[] ScoreScaleByLevels ;

    // 文字の取得数
    private int[] characterGetCount;

    // ハイスコアリスト
    static string defaultHighScoreCSVName = "CSV/default_high_score";
    private static string HIGH_SCORE_KEY = "HighScoreKey";
    private static string HIGH_SCORE_LIST_KEY = "HighScoreListKey";

    /// <summary>
    /// highScoreList is the merged, sorted and trimmed list. While it is non-null,
    /// loadUserPrefHighScoreList does not re-read the saved string.
    /// </summary>
    static List<HighScoreElement> highScoreList;
    static List<HighScoreElement> defaultHighScoreList;
    static List<HighScoreElement> userPrefHighScoreList;
    static List<DefaultHighScoreCSV> defaultHighScoreCSVList;

    // 達成率。
    int questionCountForlevel;
    int addedCountForlevel;
    /// <summary>
    /// Best possible total for the level, set by calcMaxScoreForLevel. A value of zero or less
    /// makes the achievement zero.
    /// </summary>
    float maxScoreForLevel;

    /// <summary>
    /// レベル毎達成率 
    /// </summary>
    float achievementForLevel;
    /// <summary>
    /// Suffix for the per-level "ac_" and "played_" PlayerPrefs keys.
    /// </summary>
    string currentLevelName;

	// Use this for initialization
	void Start () {
		// 文字ごとの配列を初期化
        characterGetCount = new int[30];
       
        for( int i =0 ; i < 30 ; i ++ )
        {
            characterGetCount[i] = 0;
        }

        totalScore = 0;
        
    }
    
    // Update is called once per frame
    void Update () {
        // Key-press hooks that send fixed numbers to the three displays, apart from any real
        // score.
        if( Input.GetKey(KeyCode.D))
        {
            oneScoreDisp.GetComponent<OneScoreDisp>().dispNumber( 32 );
        }
        if( Input.GetKey(KeyCode.T))
        {
            totalScoreDisp.GetComponent<TotalScoreDisp>().dispNumber( 12345 );
        }
        
        if( Input.GetKey(KeyCode.L))
        {
            loopCountDisp.GetComponent<LoopCountDisp>().dispNumber( 5 );
        }
        
    }

    /// <summary>
    /// レベル名を取得、/を_にして格納
    /// </summary>
    public void setCurrentLevelName(string levelName)
    {
        string[] splitedArray = levelName.Split(new Char[] { '/' });

        int levelIndex = SetupStage.levelIndex + 1;
        // Takes the third '/'-separated segment, so levelName needs at least three segments. For
        // example, "x/y/name" with levelIndex 0 gives "name_1".
        currentLevelName = String.Copy(splitedArray[2]) + "_" + levelIndex;
    }

    /// <summary>
    /// 単語数を設定
    /// </summary>
    public void calcMaxScoreForLevel(int questionCount)
    {
        questionCountForlevel = questionCount;
        addedCountForlevel = 0;
        // For example, 20 questions at 100 points with a multiplier of 1.5 give 3000.
        maxScoreForLevel = questionCount * oneQuestionPoint * ScoreScaleByLevels[SetupStage.levelIndex];
    }
    
    public void calcAchievementForLevel()
    {
        if( maxScoreForLevel <= 0 )
        {
            achievementForLevel = 0;
            return;
        }
        // totalScore is an int and maxScoreForLevel a float, so this is float division; for
        // example, 2400 / 3000 = 0.8. Wrong-key penalties lower the ratio, and nothing caps it at
        // 1.
        achievementForLevel = totalScore / maxScoreForLevel;
    }

    public void saveAchievementForLevel()
    {
        string keyForPref = "ac_" + currentLevelName;
        Debug.Log("saveAchievementForLevel keyForPref:" + keyForPref + " achievementForLevel:" + achievementForLevel);
        Debug.Log("saveAchievementForLevel addedCountForlevel:" + addedCountForlevel + " questionCountForlevel:" + questionCountForlevel);

        // The value is written only when it beats the saved one (default 0), so the key holds the
        // best ratio for the level.
        float currentHighScore = PlayerPrefs.GetFloat(keyForPref, 0.0f);

        if (achievementForLevel > currentHighScore)
        {
            PlayerPrefs.SetFloat(keyForPref, achievementForLevel);
            PlayerPrefs.Save();
        }

    }

    /// <summary>
    /// プレイしたことを記録 
    /// </summary>
    public void savePlayedForLevel()
    {
        string keyForPref = "played_" + currentLevelName;
        // Written as 1 and read back by getPlayedFromUserPref with a default of 0.
        PlayerPrefs.SetInt(keyForPref, 1);
        PlayerPrefs.Save();
    }

    public void addScoreByTimeFromStart( float t )
    {
        // Time within the margin counts as zero, and the clamps below keep score between 0 and 1.
        float effectiveTime = t - scoreMargine;

        if( effectiveTime < 0.0 )
            effectiveTime = 0.0f;

        float score = (scoreMaxTime - effectiveTime) / scoreMaxTime;

        if( score > 1.0f )
            score = 1.0f;

        if( score < 0.0f )
            score = 0.0f;

        int finalPoint = 0;

        // Full points need score to reach about 1, which happens only when the answer came within
        // the margin. Otherwise score is mapped onto minQuestionPoint up to oneQuestionPoint.
        if (score >= (0.9999f) )
        {
            finalPoint = (int)(oneQuestionPoint * ScoreScaleByLevels[SetupStage.levelIndex]);
        }
        else
        {
            // With the defaults (margin 0.3, max 6, 100 and 10 points, multiplier 1), t = 3.3
            // gives effective time 3.0 and score 0.5. That scales to 0.45, so the result is 45 +
            // 10 = 55 points. A t of 6.3 or more gives 10 points. The int cast truncates.
            score *= (oneQuestionPoint - minQuestionPoint) / oneQuestionPoint;
            finalPoint = (int)( ((score * oneQuestionPoint) + minQuestionPoint) * ScoreScaleByLevels[SetupStage.levelIndex] );
        }
        totalScore += finalPoint;
        // Logged by saveAchievementForLevel next to questionCountForlevel.
        addedCountForlevel += 1;

        // 正解の通知(点数の表示)
        oneScoreDisp.GetComponent<OneScoreDisp>().dispNumber( finalPoint );
        // 合計点の表示
        totalScoreDisp.GetComponent<TotalScoreDisp>().dispNumber( totalScore );
    }

    public void deleteScoreByWrongKey()
    {
        // For example, a totalScore of 5 with a penalty of 10 becomes 0, while the display still
        // shows -10.
        totalScore -= deleteByWrongKey;

        if (totalScore < 0)
        {
            totalScore = 0;
        }
        // 不正解の通知(点数の表示)
        oneScoreDisp.GetComponent<OneScoreDisp>().dispNumber( deleteByWrongKey * -1 );
        // 合計点の表示
        totalScoreDisp.GetComponent<TotalScoreDisp>().dispNumber(totalScore);
    }
	
	
    // 文字が取れたときの処理
    public void addCountByCharacterType(QuestionCSV q)
    {
        // characterTypeIndex must lie in 0..29, the size of characterGetCount.
        int typeIndex = q.characterTypeIndex;

        characterGetCount[typeIndex]++;
    
    }

    public void addCountByCharacterType(int typeIndex)
    {
        characterGetCount[typeIndex]++;

    }

    public int getCountByCharacterType( int index )
    {
        return characterGetCount[index];
    }

    // ハイスコアのやり取り
    /// <summary>
    /// v:スコアの値
    /// </summary>
    public static int setHighScore(int v)
    {
        // Overwrites the single stored high score with v without comparing it to the old value.
        PlayerPrefs.SetInt(HIGH_SCORE_KEY, v);
        PlayerPrefs.Save();

        return v;
    }


    public static int getHighScore()
    {
        int v = PlayerPrefs.GetInt(HIGH_SCORE_KEY, 0);

        Debug.Log( v );

        return v;
    }

    public static int getMinScoreInHighScoreList(){

        // Rebuilds the default list from the CSV on every call before loading user scores. Both
        // lists are sorted in descending order, so the last entry of each is its lowest.
        LoadDefaultHighScoreCSV();
        createDefaultHighScoreList();
        sortDefaultHighScore();

        loadUserPrefHighScoreList();
        sortUserPrefHighScore();

        // The CSV has to yield at least one data row, or this index is -1.
        int score_def = ScoreManager.defaultHighScoreList[ScoreManager.defaultHighScoreList.Count-1].score;
        // With no saved user scores the lowest default score is the result.
        int score_up = score_def;
        if (userPrefHighScoreList.Count > 0) 
        {
            score_up = userPrefHighScoreList[userPrefHighScoreList.Count - 1].score;
        }
        // Returns the smaller of the two lowest scores. For example, defaults ending at 500 and
        // user scores ending at 320 give 320.
        if (score_def > score_up)
        {
            return score_up;
        }
        else
        {
            return score_def;
        }
    }

    // 1(フリーモード)の時にハイスコアを見られなかったことを直すため、関数化
    public static int loadUserPrefHighScoreList()
    {
        // Once a merged list exists, the saved string is not read again, and the merged count is
        // returned instead of the user count. clearHighScoreList resets this.
        if (highScoreList != null)
        {
            return highScoreList.Count;
        }

        userPrefHighScoreList= new List<HighScoreElement>();
        
        string v = PlayerPrefs.GetString(HIGH_SCORE_LIST_KEY, null);
        if (v == null)
        {
            return 0;
        }
        string[] sa = v.Split('\u0001');

        // load
        foreach (string s in sa)
        {
            if (s.Length > 0)
            {
                HighScoreElement hsElem = new HighScoreElement(s);
                Debug.Log(hsElem);
                // Elements whose score comes out as -1 are left out.
                if (hsElem.score != -1)
                {
                    userPrefHighScoreList.Add(hsElem);
                }
            }
        }

        return userPrefHighScoreList.Count;
    }

    /// <summary>
    /// ハイスコアを追加
    /// </summary>
    public static int addHighScore(int score, string name, string stageName, string levelName)
    {
        Debug.Log(score);

        string year = DateTime.Now.Year.ToString();
        string month = DateTime.Now.Month.ToString();
        string day = DateTime.Now.Day.ToString();

        // ハイスコア要素を新規作成
        HighScoreElement highscoreElem = new HighScoreElement(score, name, year, month, day, stageName, levelName);
        // Adds to the user list only. Nothing is stored until saveHighScore, and the merged list
        // changes only when margeHighScoreList runs again.
        userPrefHighScoreList.Add(highscoreElem);

        return userPrefHighScoreList.Count;
    }

    public static void sortHighScore()
    {
        highScoreList.Sort(
            delegate(HighScoreElement scoreElem0, HighScoreElement scoreElem1){
                // The comparer returns the second score minus the first, which gives descending
                // order. For example, 300 and 500 yield 200, which puts 500 first.
                return scoreElem1.score - scoreElem0.score;
        });
    }

    public static void sortUserPrefHighScore()
    {
        userPrefHighScoreList.Sort(
            delegate(HighScoreElement scoreElem0, HighScoreElement scoreElem1){
                return scoreElem1.score - scoreElem0.score;
        });
    }

    public static void sortDefaultHighScore()
    {
        defaultHighScoreList.Sort(
            delegate(HighScoreElement scoreElem0, HighScoreElement scoreElem1){
                return scoreElem1.score - scoreElem0.score;
        });
    }

    /// <summary>
    /// リストのサイズを15件に規定 
    /// </summary>
    public static void deleteHighScoreOverLimit()
    {
        // Keeps the 15 highest, because margeHighScoreList sorts the list in descending order
        // before calling this.
        while (highScoreList.Count > 15)
        {
            highScoreList.RemoveAt( highScoreList.Count - 1 );
        }
    }

    /// <summary>
    /// Drops the merged list, so the next loadUserPrefHighScoreList reads the saved scores again.
    /// </summary>
    public static void clearHighScoreList()
    {
        highScoreList = null;
    }

    public static int addDefaultHighScore(int score, string name, string stageName, string levelName, string year, string month, string day)
    {
        Debug.Log(score);

        // ハイスコア要素を新規作成
        HighScoreElement highscoreElem = new HighScoreElement(score, name, year, month, day, stageName, levelName);
        // Appends to the merged list, not to defaultHighScoreList, so highScoreList must already
        // exist.
        highScoreList.Add(highscoreElem);

        return highScoreList.Count;
    }

    public static int saveHighScore()
    {
        string v = string.Empty;
        foreach( HighScoreElement oneElem in userPrefHighScoreList  )
        {
            string saveString = oneElem.createSaveString();
            v += saveString;
            v += '\u0001';
        }

        Debug.Log(v);

        PlayerPrefs.SetString(HIGH_SCORE_LIST_KEY, v);
        PlayerPrefs.Save();

        // The returned count is of the merged list, so highScoreList must exist here.
        return highScoreList.Count;
    }

    public static HighScoreElement getElement(int index)
    {
        // An index at or past Count yields null.
        if (index < highScoreList.Count)
        {
            return highScoreList[index];
        }
        else
        {
            return null;
        }

    }

    public static int testAddHighScore()
    {
        // Creates the merged list if it is missing so that saveHighScore can count it. Then nine
        // user scores from 100 to 108 are added and saved.
        if (highScoreList == null)
        {
            highScoreList = new List<HighScoreElement>();
        }

        for (int i = 0; i < 9; i++)
        {
            ScoreManager.addHighScore(100 + i, "test_" + i, "city in tokyo", "level");
        }

        ScoreManager.saveHighScore();
        
        return highScoreList.Count;
    }

    public static void LoadDefaultHighScoreCSV()
    {
        int i = 0;
        defaultHighScoreCSVList = new List<DefaultHighScoreCSV>();

        var csv = Resources.Load(defaultHighScoreCSVName) as TextAsset;
        StringReader reader = new StringReader(csv.text);

        while (reader.Peek() > -1)
        {
            string line = reader.ReadLine();

            // The first line is treated as a header and skipped; each later line becomes one
            // DefaultHighScoreCSV. The resource must exist, since csv is used without a check.
            if (i > 0)
            {
                DefaultHighScoreCSV csvElem = new DefaultHighScoreCSV();
                csvElem.parseLine(line);
                defaultHighScoreCSVList.Add(csvElem);
            }
            i++;
        }
    }

    public static void createDefaultHighScoreList()
    {
        defaultHighScoreList = new List<HighScoreElement>();

        // Converts the CSV rows to high-score elements in file order; sorting is a separate call.
        foreach (DefaultHighScoreCSV elem in ScoreManager.defaultHighScoreCSVList)
        {
            HighScoreElement hsElem = new HighScoreElement(elem);
            defaultHighScoreList.Add(hsElem);
        }
    }

    public static bool isDefaultHighScoreLoaded()
    {
        if (defaultHighScoreList != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public static int margeHighScoreList()
    {
        // Builds a fresh list on each call from the defaults plus the user scores, so both lists
        // must be loaded first. For example, 10 defaults and 8 user scores sort and trim down to
        // the top 15.
        highScoreList = new List<HighScoreElement>();

        foreach (HighScoreElement elem in defaultHighScoreList)
        {
            highScoreList.Add(elem);
        }
        foreach (HighScoreElement elem in userPrefHighScoreList)
        {
            highScoreList.Add(elem);
        }

        sortHighScore();
        deleteHighScoreOverLimit();


        return highScoreList.Count;
    }

    // テスト用
    public static void saveTestAchievementForLevel()
    {
        string[] strarr = {"r_u_ready", "speed_fighter"};
        string[] diff = { "easy", "normal", "hard" };
        string[] length = {"1", "2", "3", "all"};

        int i, j, k, level;

        string keyForPref;
        
        for (i = 0; i < 2; i++)
        {
            for (j = 0; j < 3; j++)
            {
                for (k = 0; k < 4; k++)
                {
                    // Skips length "3" for the second name, so no key of the form
                    // "ac_speed_fighter_*_3_*" is written. Over 2 names, 3 modes, 4 lengths and 3
                    // levels that gives 72 - 9 = 63 keys, each set to 0.
                    if (i.Equals(1) && k.Equals(2))
                    {
                        continue;
                    }

                    for (level = 0; level < 3; level++)
                    {
                        int leveltemp = level + 1;

                        keyForPref = "ac_" + strarr[i] + "_" + diff[j];
                        keyForPref += "_" + length[k] + "_" + leveltemp;

                        PlayerPrefs.SetFloat(keyForPref, 0.0f);
                        PlayerPrefs.Save();
                    }

                }
            }
        }
    }

    public static int getCrownIndexFromUserPref(string musicName, string mode, string length, int level)
    {
        string ac_keyForPref = "ac_";

        if (musicName == "RUReady")
        {
            ac_keyForPref += "r_u_ready";
        }
        else if (musicName == "SpeedFighter")
        {
            ac_keyForPref += "speed_fighter";
        }

        ac_keyForPref += "_" + mode + "_" + length;
        int levelTemp = level + 1;
        // Level is zero-based here and one-based in the key; for example, mode "easy", length "1"
        // and level 0 give the suffix "_easy_1_1". A musicName other than the two listed leaves
        // the name part empty.
        ac_keyForPref += "_" + levelTemp;

        // crown of index
        int crownIndex = -1;
        float achievementFromPref;

        // get from UserPref
        achievementFromPref = PlayerPrefs.GetFloat(ac_keyForPref, 0.0F);

        // Maps the saved ratio to a crown: 0.96 gives 0, 0.9 gives 1 and 0.85 gives 2. Anything
        // below 0.80, including a key that was never saved, gives -1.
        if (achievementFromPref >= 0.95f)
        {
            crownIndex = 0;
        }
        else if (achievementFromPref >= 0.876f)
        {
            crownIndex = 1;
        }
        else if (achievementFromPref >= 0.80f)
        {
            crownIndex = 2;
        }

        return crownIndex;
    }

    public static float getAchievementFromUserPref(string musicName, string mode, string length, int level)
    {
        string ac_keyForPref = "ac_";

        if (musicName == "RUReady")
        {
            ac_keyForPref += "r_u_ready";
        }
        else if (musicName == "SpeedFighter")
        {
            ac_keyForPref += "speed_fighter";
        }

        ac_keyForPref += "_" + mode + "_" + length;
        int levelTemp = level + 1;
        ac_keyForPref += "_" + levelTemp;

        float achievementFromPref;
        achievementFromPref = PlayerPrefs.GetFloat(ac_keyForPref, 0.0F);

        return achievementFromPref;
    }

    /// <summary>
    /// プレイしたことがあるか取得
    /// </summary>
    public static int getPlayedFromUserPref(string musicName, string mode, string length, int level)
    {
        string keyForPref = "played_";
        if (musicName == "RUReady")
        {
            keyForPref += "r_u_ready";
        }
        else if (musicName == "SpeedFighter")
        {
            keyForPref += "speed_fighter";
        }

        // Free-play keys use level 1, whatever level is passed in.
        if (length == "free")
        {
            // フリーモードの場合はlevelの値を1に設定する
            keyForPref += "_" + mode + "_" + length + "_" + 1;
        }
        else
        {
            keyForPref += "_" + mode + "_" + length;
            int levelTemp = level + 1;
            keyForPref += "_" + levelTemp;
        }
        Debug.Log(keyForPref);
        int playedFromPref;
        playedFromPref = PlayerPrefs.GetInt(keyForPref, 0);

        return playedFromPref;
    }




    // Test
    public static void testHexSpliter()
    {

        string[] testStrings = { "AAA", "BBB", "CCC" };
        string v = null;

        for (int i = 0; i < 3; i++)
        {

            v += testStrings[i];
            v += '\u0001';
        }
        string[] sa = v.Split('\u0001');

        for (int i = 0; i < sa.Length; i++)
        {
            if (sa[i].Length > 0)
            {
                Debug.Log(sa[i]);
            }
        }
    }

}
