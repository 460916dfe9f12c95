/*
 * Runs one play session of a keyboard game. Each frame it reads the current block index and
 * sequence position from `playback`, and when the block changes it rebuilds that block's question
 * list, resets per-block state and randomly starts side events. Touch and MIDI key presses are
 * then matched against the current questions, with hits and wrong keys scored. Once every question
 * in the block is hit, playback jumps to the block's `ok` index. A backwards jump in sequence
 * position counts as a loop, and the loop count drives when loop-only blocks release or skip their
 * characters. Awake has to load the CSVs and build the derived lists before Update reads them, and
 * in freeMode the whole object is deactivated.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameManager : GameManagerBase
{
    private GameObject keyboardTopObject;
    private GameObject characterManager;
    private GameObject SEObject;
    private GameObject KeySlideButtonToLeftObject;
    private GameObject KeySlideButtonToRightObject;
    private GameObject WarusomaRemoverIndicatorObject;
    private GameObject ParticleManagerObject;
    private GameObject ResultTopObject;
    private GameObject ResultContentObject;
    private GameObject LoopCountDispObject;
    private GameObject DomeTopObject;
    /// <summary>
    /// Block index read from playback every Update. It is compared with the inherited lastIndex to
    /// detect block changes, and the value -1 stops the BGM.
    /// </summary>
    private int currentIndex;
    /// <summary>
    /// Set by GetAisacControlInfo when the cue has a control named QuestionVolume1, and stays 0
    /// otherwise.
    /// </summary>
    private uint aisacIDQuestionVolume1 = 0;
    private uint aisacIDQuestionVolume2 = 0;
    private List<CriAtomEx.AisacControlInfo> aisacControlInfoList = new List<CriAtomEx.AisacControlInfo>();    
    private CriAtomSource          audio = null;
    /// <summary>
    /// Starts at -1 so that the first frame's position can never compare lower and be counted as a
    /// loop.
    /// </summary>
    private long lastSequencePos = -1;
    private long lastMoveStartSequencePos = 0;
    private float particleTime = 0;
    /// <summary>
    /// Recorded at each block change. It is the start reference for the leave timing in
    /// functionByLoopCount.
    /// </summary>
    private long blockTopSequencePos = 0;
    /// <summary>
    /// The last position seen before the sequence position jumped backwards, which serves as the
    /// end of the looping block.
    /// </summary>
    private long blockEndSequencePos = 0;
    private float timeFromLoopStart;
    private bool skipped;
    private long sequencePos;
    /// <summary>
    /// True only for a block after block 0 whose blockType is 3. While it is set, the question list
    /// is not rebuilt and no characters or key colours are started.
    /// </summary>
    private bool onlyLoopBlock;
    private List<QuestionCSV> currentQuestionList;
    private List<SlideIndicator> slideIndicatorList;
    private List<int> onlyLoopBlockIndexList;
    /// <summary>
    /// Characters launched in the current block. A key hit finds its character here through
    /// MoveFurusoma.questionCSV, and the list is cleared whenever a non-loop block's questions are
    /// rebuilt.
    /// </summary>
    private List<GameObject> startedFurusomaObjectList;


    private Rect[] questionRects;
    private Rect[] keyPushRects;
    private List<string> keyPushString;
    private bool musicStarted;


    /// <summary>
    /// Names used with GameObject.Find and FindChild. Find returns null for a missing or inactive
    /// object, so the later GetComponent calls on these objects would throw.
    /// </summary>
    private string CHARACTER_MANAGER_OBJ_NAME = "CharacterManager";
    private string SE_OBJ_NAME = "SE";
    private string KEY_SLIDE_BUTTON_TO_LEFT_OBJ_NAME = "KeySlideButtonToLeft";
    private string KEY_SLIDE_BUTTON_TO_RIGHT_OBJ_NAME = "KeySlideButtonToRight";
    private string WARU_REMOVER_INDICATOR_OBJ_NAME = "WaruRemoverIndicator";
    private string PARTICLE_MANAGER_OBJ_NAME = "ParticleManager";
    private string RESULT_TOP_OBJ_NAME = "ResultTop";
    private string CANVAS_OBJ_NAME = "Canvas";
    private string SCROLL_VIEW_OBJ_NAME = "ScrollView";
    private string CONTENT_OBJ_NAME = "Content";
    private string KEYBOARD_TOP_OBJ_NAME = "KeyboardTop";
    private string LOOP_COUNT_DISP_OBJ_NAME = "LoopCountDisp";
    private string DOME_TOP_OBJ_NAME = "DomeTop";
    
    
    /// <summary>
    /// A block i is collected when the block before it has loop == i. For example,
    /// blockIndexList[2].loop == 3 adds index 3. The loop starts at 1 because block 0 has no
    /// predecessor.
    /// </summary>
    private void pickupOnlyLoopBlockIndex() {
        onlyLoopBlockIndexList = new List<int>();
        for (int i = 1; i < blockIndexList.Count; i++) {
            if (blockIndexList[i - 1].loop == i) {
                onlyLoopBlockIndexList.Add(i);
            }
        }
    }
    
    /// <summary>
    /// Only questions with a nonzero movement outside loop-only blocks get an indicator. Each
    /// loop-only index is checked by a linear scan.
    /// </summary>
    private void pickupSlideIndicater() {
        slideIndicatorList = new List<SlideIndicator>();
        for (int i = 0; i < questionList.Count; i++) {
            if (questionList[i].movement != 0) {
                bool inLoopBlock = false;
                for (int j = 0; j < onlyLoopBlockIndexList.Count; j++) {
                    if (questionList[i].blockIndex == onlyLoopBlockIndexList[j]) {
                        inLoopBlock = true;
                        break;
                    }
                }
                if (! inLoopBlock) {
                    var si = new SlideIndicator();
                    // The indicator fires 500 units before the note. For example, noteStart 2000
                    // gives startTime 1500.
                    si.startTime = questionList[i].noteStart - 500;
                    si.keyIndex = questionList[i].keyIndex;
                    si.finger = questionList[i].finger;
                    si.movement = questionList[i].movement;
                    si.blockIndex = questionList[i].blockIndex;
                    si.started = false;
                    slideIndicatorList.Add(si);
                }
            }
        }                
    }
    
    private void Awake()
    {
        // Start also returns early in freeMode, so neither Start nor Update runs on the
        // deactivated object.
        if (StageManager.freeMode)
        {
            // フリーモードの場合にはゲーム画面なしを起動することで、
            // このスクリプトからのメモリー参照を除き、処理負荷を減らす
            gameObject.SetActive(false);
            return;
        }
        
        // The order matters: pickupSlideIndicater reads onlyLoopBlockIndexList, so
        // pickupOnlyLoopBlockIndex has to run first, and both need the loaded CSV lists.
        StageManager.Instance.SetupStage(this);
        InitKeyTouch();
        InitKeyMidi();
        //ブロックインデックスCSV読み込み
        LoadBlockIndexCSV();
        //問題CSV読み込み
        LoadQuestionCSV();
        pickupOnlyLoopBlockIndex();
        pickupSlideIndicater();
        // These objects must be active in the scene at Awake, because GameObject.Find skips
        // inactive ones.
        scoreManager = GameObject.Find(SCORE_MANAGER_OBJ_NAME);
        keyboardTopObject = GameObject.Find(KEYBOARD_TOP_OBJ_NAME);
        characterManager = GameObject.Find(CHARACTER_MANAGER_OBJ_NAME);
        SEObject = GameObject.Find(SE_OBJ_NAME);
        KeySlideButtonToLeftObject = GameObject.Find(KEY_SLIDE_BUTTON_TO_LEFT_OBJ_NAME);
        KeySlideButtonToRightObject = GameObject.Find(KEY_SLIDE_BUTTON_TO_RIGHT_OBJ_NAME);
        WarusomaRemoverIndicatorObject = GameObject.Find(WARU_REMOVER_INDICATOR_OBJ_NAME);
        ParticleManagerObject = GameObject.Find(PARTICLE_MANAGER_OBJ_NAME);
        LoopCountDispObject = GameObject.Find(LOOP_COUNT_DISP_OBJ_NAME);
        DomeTopObject = GameObject.Find(DOME_TOP_OBJ_NAME);
        currentQuestionList = new List<QuestionCSV>();
        startedFurusomaObjectList = new List<GameObject>();
        
        // The rectangles are stacked 10 pixels apart starting at y 100, so index 19 sits at y 290.
        // keyPushRects uses the same spacing at x 300.
        questionRects = new Rect[20];
        for (int i = 0; i < 20; i++) {
            questionRects[i] = new Rect(10,100+10*i, 400, 50);
        }
        keyPushRects = new Rect[20];
        for (int i = 0; i < 20; i++) {
            keyPushRects[i] = new Rect(300,100+10*i, 400, 50);
        }
        keyPushString = new List<string>();
        
        // The swipe-count table is loaded before setupSwipeCount. Both run before any block change
        // can reach startWakusoma, which reads getSwipeCount.
        WarusomaSwipeCountManager.loadCSVTable();
        WarusomaSwipeCountManager.setupSwipeCount();
    }
    

    /// <summary>
    /// Asks acb for the AISAC controls usable by the source's cue, refills aisacControlInfoList
    /// from scratch and keeps the id of the control named QuestionVolume1.
    /// </summary>
    private void GetAisacControlInfo()
    {
        CriAtomEx.AisacControlInfo[] aisacControlInfoArray = acb.GetUsableAisacControlList(audio.cueName);
        //AISACコントロール情報のリストをクリアする
        aisacControlInfoList.Clear();
                
        //リストコントロールの情報を抽出し、リストに追加
        foreach (CriAtomEx.AisacControlInfo aisacControlInfo in aisacControlInfoArray) {
            //コントロール情報をリストに追加
            aisacControlInfoList.Add(aisacControlInfo);
            //各コントロールの情報を指定して、そのIDを抽出
            if (aisacControlInfo.name == "QuestionVolume1") {
                aisacIDQuestionVolume1 = aisacControlInfo.id;
            }
            if (aisacControlInfo.name == "QuestionVolume2") {
            }
        }
    }
    
    /// <summary>
    /// FindChild locates the start image even while it is inactive, which GameObject.Find could not
    /// do. The image is then activated and faded.
    /// </summary>
    private void dispStartImage() {
        GameObject canvasObj = GameObject.Find(CANVAS_OBJ_NAME);
        Transform StartImageTransform = canvasObj.transform.FindChild("ImageGameStart");
        GameObject StartImageObject = StartImageTransform.gameObject;
        StartImageObject.SetActive(true);
        StartImageObject.GetComponent<ImageFader>().StartFade();
    }
    
    /// <summary>
    /// Shows the remover count kept in StageManager on the indicator object.
    /// </summary>
    private void setWarusomaRemoverIndicatorValue() {
        GameObject warusomaRemoverIndicatorObject = GameObject.Find("WaruRemoverIndicator");
        warusomaRemoverIndicatorObject.GetComponent<WaruRemoverIndicator>().setValue(StageManager.warusomaRemover);
    }
    
    /// <summary>
    /// Counts questions whose block is not type 3, so repeats of loop-only blocks do not raise the
    /// maximum score. For example, 10 questions with 2 in a type-3 block gives 8.
    /// </summary>
    private int countUniqueQuestion() {
        int count = 0;
        foreach (var q in questionList) {
            var blockIndex = blockIndexList[q.blockIndex];
            if (blockIndex.blockType != 3) {
                count = count + 1;
            }
        }
        return count;
    }
    private IEnumerator startTestTouch() {
        yield return new WaitForSeconds(6.3f);
        testTouch();
    }
    
    /// <summary>
    /// Resumes after the first frame has rendered. Resetting lastIndex to -1 makes the next Update
    /// treat whatever block playback reports as a change.
    /// </summary>
    private IEnumerator startBGM() {
        yield return new WaitForEndOfFrame();
        lastIndex = -1;
        currentIndex = 0;
        startCriCue();
        dispStartImage();
        setWarusomaRemoverIndicatorValue();
        // From here on, key input is judged, and block index -1 or a final block ends the music
        // and the game.
        musicStarted = true;
        scoreManager.GetComponent<ScoreManager>().setCurrentLevelName(questionCsvFileName);
        var questionCount = countUniqueQuestion();
        scoreManager.GetComponent<ScoreManager>().calcMaxScoreForLevel(questionCount);
    }
    
    private void Start()
    {
        if (StageManager.freeMode)
        {
            return;
        }
      
        
        // Input is ignored until startBGM resumes and sets this flag.
        musicStarted = false;
        gameEnded = false;
        StartCoroutine(startBGM());
    }

    /// <summary>
    /// The question's finger is 1-based and is passed to KeyColor as 0-based, so finger 1 becomes
    /// 0. The scale is replaced only when the question carries one.
    /// </summary>
    private void setKeyColor(QuestionCSV q) {
        var keyColor = keyboardTopObject.GetComponent<KeyColor>();
        if (keyColor != null) {
            if (q.scaleDispIndex != null) {
                keyColor.setScaleIndex(q.scaleDispIndex);
            }
            keyColor.setKeyColor(q.keyIndex, q.movement, q.finger - 1);
        }
    }

    
    private void clearKeyColor() {
        KeyColor keyColor = keyboardTopObject.GetComponent<KeyColor>();
        if (keyColor != null) {
            keyColor.clear();
        }
    }

    private void keyColorSlideTest() {
		int[] kaidan = {0,2,4,5,7};
		KeyColor keyColor = keyboardTopObject.GetComponent<KeyColor>();
		keyColor.setScaleIndex(kaidan);
		keyColor.setKeyColor(6, 2, 0);
	}

    /// <summary>
    /// Does nothing after the game ends, on block 0 or earlier, and on a block with no ok
    /// successor. Otherwise it proceeds only when Random.value is at most 0.25, which is about one
    /// block change in four. It reuses the single Warusoma object only while that object is
    /// inactive.
    /// </summary>
    private void startWakusoma() {
        if (gameEnded) return;
        if (currentIndex <= 0)return;
        if (blockIndexList[currentIndex].ok == -1) return;
        if (UnityEngine.Random.value > 0.25f) return;
        GameObject wakusomaObject = characterManager.GetComponent<CharacterManager>().getWarusoma();
        if (! wakusomaObject.activeSelf) {
            MoveWarusoma wmw = wakusomaObject.GetComponent<MoveWarusoma>();
            wmw.setSwipeRemain(WarusomaSwipeCountManager.getSwipeCount());
            var remainAutoRemover = WARManager.getWarusomaAutoRemoverCount();
            var useKeyRemover = false;
            // When auto removers remain, one is spent and a particle trail is aimed at the
            // character. The indicator is updated only when 10 or fewer remain, and it shows the
            // count after spending, so 5 shows 4.
            if (remainAutoRemover > 0) {
                if (remainAutoRemover <= 10)
                    WarusomaRemoverIndicatorObject.GetComponent<WaruRemoverIndicator>().startSetValue(remainAutoRemover - 1);
                useKeyRemover = true;
                Vector3 particlePos = new Vector3(0, -3, 3);
                ParticleManagerObject.GetComponent<ParticleManager>().startWarusomaTrail(particlePos, wakusomaObject);
                WARManager.addWarusomaAutoRemover(-1);
            }               
            wmw.moveStartByRandomTarget(useKeyRemover);
        }
    }

    /// <summary>
    /// Uses the same gating as startWakusoma but makes its own random roll, so the dome and the
    /// Warusoma are triggered independently.
    /// </summary>
    private void moveDome() {
        if (currentIndex <= 0)return;
        if (blockIndexList[currentIndex].ok == -1) return;
        if (UnityEngine.Random.value > 0.25f) return;
         DomeTopObject.GetComponent<DomeMovement>().changeMode();       
    }

    private void getQuestionsInBlock() {
        // On a loop-only block the previous block's questions, including their hit flags, are kept
        // for the repeats.
        if (onlyLoopBlock) return;
            currentQuestionList.Clear();
            for (int i = 0; i < questionList.Count; i++) { //現在のインデックスに該当するの問題のリストを作る。
                if (questionList[i].blockIndex == currentIndex) {
                    questionList[i].hit = false;
                    currentQuestionList.Add(questionList[i]);
                }
            }
            startedFurusomaObjectList.Clear();
    }

    /// <summary>
    /// Gives each question a vertical slot counted separately per characterFinger in list order.
    /// For example, fingers 1, 1, 2 get slots 0, 1, 0. characterFinger must be in 0 to 4 to index
    /// the array of 5.
    /// </summary>
    private void setCharacterPositionToQuestionCSV() {
        int[] positionCount = new int[5];
        for (int i = 0; i < currentQuestionList.Count; i++) {
            currentQuestionList[i].dispPosYIndex = positionCount[currentQuestionList[i].characterFinger];
            positionCount[currentQuestionList[i].characterFinger]++;
        }
    }
    
    /// <summary>
    /// A block with no questions jumps straight to its ok block. On loop-only blocks the list still
    /// holds the previous block's questions, so those blocks are not skipped here.
    /// </summary>
    private void setAutoSkipAtNoQuestionBlock() {
        if (currentQuestionList.Count > 0) {
            return;
        }
        if (currentIndex < 0) return;
        if (currentIndex >= blockIndexList.Count) return;
        int blockOkIndex = blockIndexList[currentIndex].ok;
        if (blockOkIndex == -1) return;
        playback.SetNextBlockIndex(blockOkIndex);
    }
    
    /// <summary>
    /// Marks the game as ended for KeyTouch, then computes and saves the level's achievement and
    /// played state before showing the results. FindChild walks Canvas, ResultTop, ScrollView and
    /// Content, which may be inactive.
    /// </summary>
    private void displayResult() {
        keyboardTopObject.GetComponent<KeyTouch>().gameEnd = true;
        scoreManager.GetComponent<ScoreManager>().calcAchievementForLevel();
        scoreManager.GetComponent<ScoreManager>().saveAchievementForLevel();        
        scoreManager.GetComponent<ScoreManager>().savePlayedForLevel();        
        GameObject canvasObj = GameObject.Find(CANVAS_OBJ_NAME);
        Transform resultTopTransform = canvasObj.transform.FindChild(RESULT_TOP_OBJ_NAME);
        ResultTopObject = resultTopTransform.gameObject;
        resultTopTransform = resultTopTransform.FindChild(SCROLL_VIEW_OBJ_NAME);
        resultTopTransform = resultTopTransform.FindChild(CONTENT_OBJ_NAME);
        ResultContentObject = resultTopTransform.gameObject;
        ResultTopObject.SetActive(true);
    }    
    
    private void showClear() {
        GameObject canvasObj = GameObject.Find(CANVAS_OBJ_NAME);
        Transform gameClearTransform = canvasObj.transform.FindChild("ImageGameClear");
        GameObject gameClearObject = gameClearTransform.gameObject;
        gameClearObject.SetActive(true);
        gameClearObject.GetComponent<ImageFader>().StartFade();
    }

    /// <summary>
    /// Holds the results back for 4 seconds after the clear image. blockIndexChanged starts this
    /// coroutine by its name string, so a rename must change both places.
    /// </summary>
    private IEnumerator coroutinedisplayResult() {
        yield return new WaitForSeconds(4.0f);
        displayResult();
    }    
    
    /// <summary>
    /// Index -1 stops the music. A block whose ok and loop are both -1 is the last block, so
    /// reaching it shows the clear image and then the results.
    /// </summary>
    private void blockIndexChanged() {
        if (currentIndex == -1 && musicStarted) {
            StopBGM();
        }
        // The -1 test comes first, so the short-circuit keeps blockIndexList from being indexed
        // with -1.
        if (currentIndex != -1 && blockIndexList[currentIndex].ok == -1 && blockIndexList[currentIndex].loop == -1 && musicStarted) {
            gameEnded = true;
            showClear();
            StartCoroutine("coroutinedisplayResult");
        }
        onlyLoopBlock = false;
        if (currentIndex > 0 && blockIndexList[currentIndex].blockType == 3) {
            onlyLoopBlock = true;
        }
        // Entering a loop-only block counts one pass, and any other block resets the count. The
        // display adds 1, so the first pass shows 1.
        if (onlyLoopBlock) {
            loopCount++;
        } else {
            loopCount = 0;
        }
        LoopCountDispObject.GetComponent<LoopCountDisp>().dispNumber(loopCount + 1);
        // Marks where this block started, for the leave timing in functionByLoopCount.
        blockTopSequencePos = playback.GetSequencePosition();
        startWakusoma();
        moveDome();
        timeFromLoopStart = 0;
        skipped = false;
        keyPushString.Clear();
        // Key colours stay lit through a loop-only block so that the repeats keep the same keys
        // shown.
        if (! onlyLoopBlock) {
            clearKeyColor();
        }
    }
    
    /// <summary>
    /// A drop in position means playback wrapped around. For example, last 4800 and now 120 gives
    /// blockEndSequencePos 4800 and adds 1 to loopCount. No loop is counted after the game ends,
    /// but the display is still refreshed.
    /// </summary>
    private void setSequensePosAndLoopCount() {
        sequencePos = playback.GetSequencePosition();
        if (sequencePos < lastSequencePos) {
            blockEndSequencePos = lastSequencePos;
            if (! gameEnded) {
                loopCount++;
            }
            LoopCountDispObject.GetComponent<LoopCountDisp>().dispNumber(loopCount + 1);
        }
        lastSequencePos = sequencePos;
    }
    
    /// <summary>
    /// At loop 2, once the position passes 100 before the block top, the characters are told to
    /// leave over twice the block length minus 100. For example, top 1000 and end 3000 gives 3900.
    /// At loop 3, within 100 of the block end, playback advances and all characters are cleared.
    /// </summary>
    private void functionByLoopCount() {
        if (loopCount == 2) {
            if (sequencePos > blockTopSequencePos - 100) {
                // The cast applies to the difference before the doubling, and the subtraction of
                // 100 happens last.
                int leaveInterval = (int) (blockEndSequencePos - blockTopSequencePos) * 2 - 100;
                characterManager.GetComponent<CharacterManager>().leaveActiveFrusomas(leaveInterval);
            }
        } else if (loopCount == 3) {
            if (sequencePos > blockEndSequencePos - 100) {
                setNextBlock();
                characterManager.GetComponent<CharacterManager>().clearAllFrusomas();
            }
        }
    }

    /// <summary>
    /// Characters start only on the first pass of a non-loop block. go() is called on a question
    /// only when a character was available for it.
    /// </summary>
    private void checkStartFurusoma() {
        if (loopCount != 0) {
            return;
        }
        if (onlyLoopBlock) {
            return;
        }
        for (int i = 0; i < currentQuestionList.Count; i++) {
            if (currentQuestionList[i].isTimeToGo(sequencePos)) {
                GameObject furusomaObject = characterManager.GetComponent<CharacterManager>().getNonActiveCharacter(currentQuestionList[i]);
                if (furusomaObject != null) {
                    MoveFurusoma mf = furusomaObject.GetComponent<MoveFurusoma>();
                    mf.initialize();
                    // The speed argument is 20/8.5, which is about 2.35.
                    mf.moveStart(currentQuestionList[i].movement, 20.0f/8.5f, currentQuestionList[i]);
                    currentQuestionList[i].go();
                    startedFurusomaObjectList.Add(furusomaObject);
                } else {
                    UnityEngine.Debug.Log("checkStartFurusoma target is null");
                }
            }
        }
    }
    
    /// <summary>
    /// Uses the same first-pass gating as the characters. keyColorSet, which checkHitByKeyHitArray
    /// requires, depends on this step.
    /// </summary>
    private void checkStartKeyColor() {
        if (loopCount != 0) {
            return;
        }
        if (onlyLoopBlock) {
            return;
        }
        for (int i = 0; i < currentQuestionList.Count; i++) {
            if (currentQuestionList[i].checkTimeToKeySet(sequencePos)) {
                setKeyColor(currentQuestionList[i]);
                currentQuestionList[i].goKey();
            }
        }
    }
    
    /// <summary>
    /// Unlike the characters, this runs on every pass. Movement 7 animates the right slide button,
    /// -7 the left one, and any other movement shows nothing.
    /// </summary>
    private void checkStartSlideIndicator() {
        for (int i = 0; i < slideIndicatorList.Count; i++) {
            if (slideIndicatorList[i].isTimeToGo(sequencePos)) {
                if (slideIndicatorList[i].movement == 7) {
                    KeySlideButtonToRightObject.GetComponent<KeySlideButtonScaleAnim>().startMove();
                } else if (slideIndicatorList[i].movement == -7) {
                    KeySlideButtonToLeftObject.GetComponent<KeySlideButtonScaleAnim>().startMove();
                }
            }
        }
        
    }

    /// <summary>
    /// Does nothing on a block with no ok successor. Clearing moving on every question makes
    /// checkHitByKeyHitArray reject any hits that arrive before the new block's list is built.
    /// </summary>
    public void setNextBlock() {
        int blockOkIndex = blockIndexList[currentIndex].ok;
        if (blockOkIndex == -1) {
            return;
        }
        playback.SetNextBlockIndex(blockOkIndex);
        for (int i = 0; i < questionList.Count; i++) {
            questionList[i].moving = false;
        }
    }

    /// <summary>
    /// Returns the first launched character whose questionCSV is this same question object, or null
    /// if there is none.
    /// </summary>
    private GameObject getObjectFromStartedList(QuestionCSV q) {
        for (int i = 0; i < startedFurusomaObjectList.Count; i++) {
            if (startedFurusomaObjectList[i].GetComponent<MoveFurusoma>().questionCSV == q) {
                return startedFurusomaObjectList[i];
            }
        }
        return null;
    }
    
    /// <summary>
    /// Scans the whole list and removes only the last match.
    /// </summary>
    private void deleteObjectFromStartedList(QuestionCSV q) {
        int deleteTargetIndex = -1;
        for (int i = 0; i < startedFurusomaObjectList.Count; i++) {
            if (startedFurusomaObjectList[i].GetComponent<MoveFurusoma>().questionCSV == q) {
                deleteTargetIndex = i;
            }
        }
        if (deleteTargetIndex >= 0) {            
            startedFurusomaObjectList.RemoveAt(deleteTargetIndex);
        }                
    }

    /// <summary>
    /// Removes only the last reference-equal match from currentQuestionList.
    /// </summary>
    private void deleteObjectFromQuestionList(QuestionCSV q) {
        int deleteTargetIndex = -1;
        for (int i = 0; i < currentQuestionList.Count; i++) {
            if (currentQuestionList[i] == q) {
                deleteTargetIndex = i;
            }
        }
        if (deleteTargetIndex >= 0) {            
            currentQuestionList.RemoveAt(deleteTargetIndex);
        }               
     }
    
    
    /// <summary>
    /// True only for an active character that is still approaching or at the front.
    /// </summary>
    private bool checkFurusomaStarted(QuestionCSV q) {
        GameObject furusomaObject = getObjectFromStartedList(q);
        if (furusomaObject == null) {
            return false;
        }
        if (! furusomaObject.activeSelf) {
            return false;
        }
        MoveFurusoma mf = furusomaObject.GetComponent<MoveFurusoma>();
        if (mf == null) {
            return false;
        }
        if (mf.moveMode == MoveFurusoma.MoveMode.COMMING || mf.moveMode == MoveFurusoma.MoveMode.AT_FRONT) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// When the character is missing or inactive, nothing is scored. The caller still marks the
    /// question hit.
    /// </summary>
    private void hitFurusomaAndPlayEffect(QuestionCSV q) {
        GameObject furusomaObject = getObjectFromStartedList(q);
        if (furusomaObject == null) {
            return;
        }
        if (!furusomaObject.activeSelf) {
            return;
        }
        MoveFurusoma mf = furusomaObject.GetComponent<MoveFurusoma>();
        if (mf == null) {
            return;
        }
        mf.catchStart();
        // Dropping the character from the started list keeps the same question from finding it
        // again.
        deleteObjectFromStartedList(q);
        // The score depends on the time since the question started.
        float t = q.getTimeFromStartTime();
        scoreManager.GetComponent<ScoreManager>().addScoreByTimeFromStart(t);
        scoreManager.GetComponent<ScoreManager>().addCountByCharacterType(q);
        Vector3 flameEffectStartPosition = new Vector3(furusomaObject.transform.position.x, furusomaObject.transform.position.y, furusomaObject.transform.position.z);
        ParticleManagerObject.GetComponent<ParticleManager>().startFire1(q.finger, flameEffectStartPosition);
    }
    
    
    private void clearKeyByHit(QuestionCSV q) {
        KeyColor keyColor = keyboardTopObject.GetComponent<KeyColor>();
        if (keyColor != null) {
            keyColor.clearByKeyIndex(q.keyIndex);
        }
    }
    
    /// <summary>
    /// Each of the first count pressed keys hits at most one question: the first unhit, lit and
    /// moving question on that key. For example, one press on key 5 with two questions on key 5
    /// hits only the first. A press that matches nothing deducts score.
    /// </summary>
    private void checkHitByKeyHitArray(int[] hitArray, int count) {
        for (int i = 0; i < count; i++) {
            bool keyWasNotUsed = true;
            for (int j = 0; j < currentQuestionList.Count; j++) {
                if (currentQuestionList[j].keyIndex == hitArray[i] && ! currentQuestionList[j].hit && currentQuestionList[j].keyColorSet && currentQuestionList[j].moving) {
                    hitFurusomaAndPlayEffect(currentQuestionList[j]);
                    clearKeyByHit(currentQuestionList[j]);
                    currentQuestionList[j].hit = true;
                    keyWasNotUsed = false;
                    break;
                }
            }
            if (keyWasNotUsed) { //この分岐を通ると間違えて打鍵したのでスコアを減点する。
                scoreManager.GetComponent<ScoreManager>().deleteScoreByWrongKey();
            }
        }
    }
    
    /// <summary>
    /// Touch presses are judged first, then MIDI presses, against the same list, so a key pressed
    /// both ways in one frame can hit two questions on it.
    /// </summary>
    private void checkHitByKeyIndex() { //キーに対応するきゅうり目がけて使用者が打鍵したか判定
        if (! musicStarted) {
            return;
        }
        if (gameEnded) {
            return;
        }
        if (touchedCount > 0) {
            UnityEngine.Debug.Log("checkHitByKeyIndex checking");
        }
        checkHitByKeyHitArray(touchedIndex, touchedCount);
        checkHitByKeyHitArray(midiPushedIndex, midiPushedCount);
        // This guard keeps an empty list from passing as fully hit, since 0 equals 0.
        if (currentQuestionList.Count > 0) {
            int keyHitCount = 0;
            for (int i = 0; i < currentQuestionList.Count; i++) {
                if (currentQuestionList[i].hit) {
                    keyHitCount++;
                }
            }
            if (keyHitCount == currentQuestionList.Count) {
                setNextBlock(); //ブロック内の全鍵盤に打鍵で次のブロックへ
            }
        }
    }
    
    /// <summary>
    /// Block changes are processed before input so that hits are judged against the new block's
    /// list. UpdateKey fills the input arrays before the hit checks, and MIDI presses are cleared
    /// last, after every check has read them.
    /// </summary>
    private void Update()
    {
        currentIndex = playback.GetCurrentBlockIndex();
        if (currentIndex != lastIndex) {
            blockIndexChanged();
            getQuestionsInBlock();
            setCharacterPositionToQuestionCSV();
            setAutoSkipAtNoQuestionBlock();
        }
        lastIndex = currentIndex;
        
        UpdateKey(); //キー入力状態を配列に取得
        checkHitByKeyIndex();
        
        setSequensePosAndLoopCount();
        functionByLoopCount();
        checkStartSlideIndicator();
        checkStartFurusoma();     
        characterManager.GetComponent<CharacterManager>().updateFrusomas();
        checkStartKeyColor();                 
        clearMidiPushedIndex();
    }
    
    private void OnGUI() {
    }

    /// <summary>
    /// Removes the MIDI callback when this object is destroyed.
    /// </summary>
    private void OnDestroy() {
        removeMidiCallBack();
    }
    
}
