/*
 * Singleton that turns the static menu selections (musicIndex, modeIndex, lengthIndex, levelIndex
 * and freeMode) into a bgmIndex. SetupStage then uses bgmIndex to fill in the game manager's cue
 * names and CSV paths and the keyboard's color beat, so those statics must be set before it runs.
 * bgmIndex indexes criCueNames, blockIndexCSVFiles, questionIndexCSVFiles and the rows of the
 * key-color CSV, so those tables share one order. getLevelString and getLastPlayedStageName turn
 * the same selections into display and record strings.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class StageManager
{
    public static bool loop = true;
    public static int midiDeviceLeftEnd = -1;
    public static int bgmIndex;

    /// <summary>
    /// Resource path of a CSV with one row per bgmIndex. The first column is ignored, and the next
    /// three give the beats for levelIndex 0 to 2.
    /// </summary>
    public string keyColorBeatCSV = "CSV/key_color_beats";
    List<float[]> keyColorBeatList;

    public static int musicIndex;
    public static int lengthIndex;
    public static int modeIndex;
    public static int levelIndex;

    public static int keySoundIndex;
    public static int warusomaRemover;

    /// <summary>
    /// bgmIndex values used in free mode, which are the last two entries of the name tables.
    /// </summary>
    private int RU_READY_FREE_INDEX = 21;
    private int SPEED_FIGHTER_FREE_INDEX = 22;

    // フリーモードフラグ
    public static bool freeMode;

    string[] criCueSheetNames = 
    {
        "r_u_ready_r_u_sure", 
        "speed_fighter"
    };

    /// <summary>
    /// 23 cue names in bgmIndex order. Entries 0 to 11 are musicIndex 0 at mode*4 + length, entries
    /// 12 to 20 are musicIndex 1 at 12 + mode*3 + length, and the two free-mode entries come last.
    /// </summary>
    string[] criCueNames =
    {
        "r_u_ready_easy_1", 
        "r_u_ready_easy_2", 
        "r_u_ready_easy_3", 
        "r_u_ready_easy_all",
        "r_u_ready_normal_1",
        "r_u_ready_normal_2",
        "r_u_ready_normal_3",
        "r_u_ready_normal_all",
        "r_u_ready_hard_1",
        "r_u_ready_hard_2",
        "r_u_ready_hard_3",
        "r_u_ready_hard_all",
        "speed_fighter_easy_1", 
        "speed_fighter_easy_2", 
        "speed_fighter_easy_all",
        "speed_fighter_normal_1",
        "speed_fighter_normal_2",
        "speed_fighter_normal_all",
        "speed_fighter_hard_1",
        "speed_fighter_hard_2",
        "speed_fighter_hard_all",
        // R_U_Ready_Free  index:21
        "r_u_ready_hard_all_free",
        "speed_fighter_hard_all_free"
    };

    /// <summary>
    /// Parallel to criCueNames and questionIndexCSVFiles, so an entry added to one must go at the
    /// same index in the others.
    /// </summary>
    string[] blockIndexCSVFiles =
    { 
        // R_U_Ready
        "R_U_Ready_Easy_1",
        "R_U_Ready_Easy_2",
        "R_U_Ready_Easy_3",
        "R_U_Ready_Easy_all",
        // R_U_Ready_Easy_all
        "R_U_Ready_Easy_1",
        "R_U_Ready_Easy_2",
        "R_U_Ready_Easy_3",
        "R_U_Ready_Easy_all",
        // R_U_Ready_Easy_all
        "R_U_Ready_Easy_1",
        "R_U_Ready_Easy_2",
        "R_U_Ready_Easy_3",
        "R_U_Ready_Easy_all",
        // Speed_Fighter
        "Speed_Fighter_Easy_1",
        "Speed_Fighter_Easy_2",
        "Speed_Fighter_Easy_All",
        // Speed_Fighter
        "Speed_Fighter_Normal_1",
        "Speed_Fighter_Normal_2",
        "Speed_Fighter_Normal_All",
        // Speed_Fighter
        "Speed_Fighter_Hard_1",
        "Speed_Fighter_Hard_2",
        "Speed_Fighter_Hard_All",
        
        // R_U_Ready_Free
        "R_U_Ready_Free",
        "Speed_Fighter_Free"
    };

    string[] questionIndexCSVFiles =
    { 
        // R_U_Ready
        "r_u_ready_easy_1",
        "r_u_ready_easy_2",
        "r_u_ready_easy_3",
        "r_u_ready_easy_all",
        // R_U_Ready_Normal
        "r_u_ready_normal_1",
        "r_u_ready_normal_2",
        "r_u_ready_normal_3",
        "r_u_ready_normal_all",
        // R_U_Ready_Hard
        "r_u_ready_hard_1",
        "r_u_ready_hard_2",
        "r_u_ready_hard_3",
        "r_u_ready_hard_all",
        // Speed_Fighter
        "speed_fighter_easy_1",
        "speed_fighter_easy_2",
        "speed_fighter_easy_all",
        // Speed_Fighter
        "speed_fighter_normal_1",
        "speed_fighter_normal_2",
        "speed_fighter_normal_all",
        // Speed_Fighter
        "speed_fighter_hard_1",
        "speed_fighter_hard_2",
        "speed_fighter_hard_all",

        // R_U_Ready_Free
        "r_u_ready_hard_free",
        "speed_fighter_hard_free"
    };

    string[] keySoundObjectNames =
    {
        "KeySoundWulizer",
        "KeySoundRhodes",
        "KeySoundRhodesShort"
    };

    private static StageManager mInstance;
    /// <summary>
    /// Created on first access and reused after that.
    /// </summary>
    public static StageManager Instance
    {
        get{
            if(mInstance == null){
                mInstance = new StageManager();
            }
            return mInstance;
        }
    }

    private void LoadKeyColorBeatsCSV()
    {
        keyColorBeatList = new List<float[]>();

        var csv = Resources.Load(keyColorBeatCSV) as TextAsset;
        StringReader reader = new StringReader(csv.text);

        while (reader.Peek() > -1)
        {
            string line = reader.ReadLine();
            string[] beats = line.Split(',');
            float[] beatArray = new float[3];

            // Each line may have at most four comma-separated fields. The first is ignored, the
            // rest fill beatArray in order, and any slot left unfilled stays 0.
            for (int i = 1; i < beats.Length; i++)
            {
                beatArray[i-1] = float.Parse(beats[i] );
            }
            keyColorBeatList.Add(beatArray);
        }
    }

    void SetBgmIndexByMusicIndex()
    {
        if (musicIndex == 0)
        {
            // For example, mode 2 and length 1 give 9.
            bgmIndex = (modeIndex * 4) + lengthIndex;
        }
        else if( musicIndex == 1 )
        {
            // musicIndex 1 has three lengths, so length index 3 maps to slot 2. For example, mode
            // 1 and length 3 give 12 + 3 + 2 = 17. Any other musicIndex leaves bgmIndex unchanged.
            int _lengthIndex = lengthIndex;
            if (lengthIndex == 3)
            {
                _lengthIndex = 2;
            }

            bgmIndex = 12 + (modeIndex * 3) + _lengthIndex;
        }
    }

    void SetBgmIndexByMusicIndexFree()
    {
        // フリーモードの場合はそれぞれのインデックス
        if (musicIndex == 0)
        {
            bgmIndex = RU_READY_FREE_INDEX;
        }
        else if (musicIndex == 1)
        {
            bgmIndex = SPEED_FIGHTER_FREE_INDEX;
        }
    }

    // cue IndexとCSVのファイル名をGameManagerに設定
    public void SetupStage(GameManagerBase gameManager)
    {
        GameObject domeTopObj = GameObject.Find("DomeTop");
        GameObject keyboardTopObj = GameObject.Find("KeyboardTop");

        LoadKeyColorBeatsCSV();

        if (freeMode)
        {
            SetBgmIndexByMusicIndexFree(); // musicIndexに基づいたbgmIndexを決定
            // A beat of -1 makes KeyColor.setKeyColor return without coloring.
            keyboardTopObj.GetComponent<KeyColor>().beat = -1.0f;
        }
        else
        {
            SetBgmIndexByMusicIndex(); // musicIndexに基づいたbgmIndexを決定
            // Row is chosen by bgmIndex and column by levelIndex, so levelIndex must be 0 to 2.
            keyboardTopObj.GetComponent<KeyColor>().beat = keyColorBeatList[bgmIndex][levelIndex];
        }

        // The cue sheet follows musicIndex, while the cue name and both CSV paths follow bgmIndex.
        gameManager.cueSheet = criCueSheetNames[musicIndex];
        gameManager.cueName = criCueNames[bgmIndex];

        gameManager.criKeySound = GameObject.Find("CRIKeySound");
        gameManager.criKeySound.GetComponent<CRIKeySound>().setCueSheetNameByBGMIndex( musicIndex );

        gameManager.blockIndexCsvFileName = "CSV/SequenceIndex/" + blockIndexCSVFiles[bgmIndex];
        gameManager.questionCsvFileName = "CSV/Question/" + questionIndexCSVFiles[bgmIndex];

        // add 2014 1/21 ドームのマテリアルを音楽（wallpaperの選択に使うインデックス;musicIndex）によって指定
        domeTopObj = GameObject.Find("DomeTop");
        domeTopObj.GetComponent<DomeMaterialSet>().setMaterial(musicIndex);

        // add 20141118-3(最終リハに合わせて微調整)
        gameManager.midiDeviceLeftEnd = midiDeviceLeftEnd;
    }

    public string getMusicName()
    {
        if (musicIndex == 0)
        { 
            return "forest in aomori";
        }
        else
        {
            return "city in tokyo";
        }
    }

    public string getLevelString()
    {
        string modeString = null;
        string lengthString = null;
        string levelString = null;

        if( modeIndex == 0 )
        {
            modeString = "e";
        }
        else if( modeIndex == 1 )
        {
            modeString = "n";
        }
        else
        {
            modeString = "h";
        }

        // Any modeIndex other than 0 or 1 shows as "h". For example, mode 1, length 3 and level 0
        // give "n-all-1".
        if( lengthIndex == 3)
        {
            lengthString = "all";
        }

        if( lengthString == null)
        {
            lengthString = (lengthIndex+1).ToString();
        }

        levelString = (levelIndex + 1).ToString();

        return modeString + "-" + lengthString + "-" + levelString;
    }

    public string getLastPlayedStageName()
    {
        string musicName = null;
        string mode = null;
        string length = null;
   
        string levelName = null;

        // Free mode gives a fixed hard/all name for musicIndex 0 or 1 and null for any other
        // value. Otherwise, for example, musicIndex 0, mode 0 and length 1 give "RUReady_easy_2",
        // with no level part.
        if (freeMode)
        {
            // フリーモードの場合は決められた名前で返す
            if (musicIndex == 0)
            {
                levelName = "RUReady_hard_all";
            }
            else if (musicIndex == 1)
            {
                levelName = "SpeedFighter_hard_all";
            }
        }
        else
        {
            if (musicIndex == 0)
            { 
                musicName = "RUReady";
            }
            else if (musicIndex == 1)
            {
                musicName = "SpeedFighter";
            }

            if( modeIndex == 0 )
            {
                mode = "easy";
            }
            else if( modeIndex == 1 )
            {
                mode = "normal";
            }
            else
            {
                mode = "hard";
            }

            if( lengthIndex == 3)
            {
                length = "all";
            }

            if( length == null)
            {
                length = (lengthIndex+1).ToString();
            }

            levelName = musicName + "_" + mode + "_" + length;
        }
        return levelName;
    }
   
}
