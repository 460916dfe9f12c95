/*
 * Runs free play and works only when StageManager.freeMode is set; otherwise it deactivates its
 * own GameObject. Awake wires up the keys, MIDI, the forward, back and loop controls and the
 * needed scene objects, and loads the block table. Start begins the cue one frame later in a
 * coroutine. On each frame after that, Update reads the current block from playback and asks for
 * the next one, advancing on its own unless looping is set or a backward jump is pending. It
 * detects block changes and loops within a block, and at those moments turns keys pressed since
 * the previous change into characters that are tracked for three seconds and then caught with
 * particles. When playback reports block -1, it saves the played state and loads LevelSelect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

/// <summary>
/// Tracking slot for a spawned character: the time since it was spawned and its finger number; a
/// null gameObject marks the slot as free.
/// </summary>
class CkeckFreePlayFurusoma {
    public GameObject gameObject;
    public float elaspedTime;
    public int finger;
};

public class GameManagerFree : GameManagerBase {
    private int currentIndex;
    private long sequencePos;
    private bool musicStarted;
    /// <summary>
    /// When true, Update stops requesting the next block on its own, and only the N key moves
    /// forward.
    /// </summary>
    public bool looping;
    /// <summary>
    /// Set by setBeforeIndex and cleared once playback reaches changeTargetIndex. Without it, the
    /// automatic forward request on the next frame would replace the backward jump.
    /// </summary>
    private bool nextBlockisBack;
    private int changeTargetIndex = -1;
    private string CANVAS_OBJ_NAME = "Canvas";
    private string FWD_BUTTON_OBJ_NAME = "ButtonFwdOnFreePlay";
    private string BWD_BUTTON_OBJ_NAME = "ButtonBwdOnFreePlay";
    private string LOOP_TOGGLE_OBJ_NAME = "ToggleLoopOnFreePlay";
    private string LOOP_COUNT_DISP_OBJ_NAME = "LoopCountDisp";
    private string DOME_TOP_OBJ_NAME = "DomeTop";
    private string CHARACTER_MANAGER_OBJ_NAME = "CharacterManager";
    private string PARTICLE_MANAGER_OBJ_NAME = "ParticleManager";

    private GameObject fwdButtonObject;
    private GameObject bwdButtonObject;
    private GameObject loopToggleObject;
    private GameObject LoopCountDispObject;
    private GameObject DomeTopObject;
    private GameObject characterManager;
    private GameObject ParticleManagerObject;

    private int furusomaDispCount;
    /// <summary>
    /// Starts at -1, so the first position read can never look like a loop.
    /// </summary>
    private long lastSequencePos = -1;

    private CkeckFreePlayFurusoma[] checkFreePlayFrusomaArray;
    /// <summary>
    /// Keys pressed since the last spawn, at most five; recoredKeyIndex drops any further presses.
    /// </summary>
    private int[] pushedKeyIndexRecoreder;

    /// <summary>
    /// Shift value for each key position within a group of 12; startFurusoma reads it with the key
    /// index reduced below 12.
    /// </summary>
    int[] soundShiftTable = new int[] {1,2,1,2,1,1, 2,1,2,1,2,1};

    /// <summary>
    /// Collects the distinct ok values in first-seen order; ok values 1, 2, 2, -1 give [1, 2, -1].
    /// </summary>
    private void createOkBlockIndexList()
    {
        okBlockIndexList = new List<int> ();
        for (int i = 0; i < blockIndexList.Count; i++) {
            if (!okBlockIndexList.Contains (blockIndexList [i].ok)) {
                okBlockIndexList.Add (blockIndexList [i].ok);
            }
        }
    }


    /// <summary>
    /// Hides the ImageWD_Icon, ImageWD_Tube and ImageWD_TopLine images and ImageWD_0 to ImageWD_9
    /// under the canvas; each one must exist.
    /// </summary>
    private void deactivateWarusomaAutoRemover(GameObject canvasGameObject){
        string[] targets = {"Icon","Tube","TopLine"};
        foreach (string target in targets) {
            string warusomaName = "ImageWD_" + target;
            Transform warusomaImageTransform = canvasGameObject.transform.FindChild (warusomaName);
            GameObject warusomaImageObject = warusomaImageTransform.gameObject;
            warusomaImageObject.SetActive (false);

        }

        for (int i = 0; i < 10; i++) {
            string warusomaName = "ImageWD_" + i.ToString();
            Transform warusomaImageTransform = canvasGameObject.transform.FindChild (warusomaName);
            GameObject warusomaImageObject = warusomaImageTransform.gameObject;
            warusomaImageObject.SetActive (false);
        }

    }
    // Use this for initialization
    void Awake () {
        if (StageManager.freeMode){
            StageManager.Instance.SetupStage(this);
        } else {
            // 通常プレイの時は何もしない
            gameObject.SetActive(false);
            return;
        }
        // 鍵盤の制御
        InitKeyTouch ();
        InitKeyMidi ();

        // ボタンの制御
        GameObject canvasObject = GameObject.Find (CANVAS_OBJ_NAME);

        // Each control is made active and given this object so that its script can reach this
        // manager.
        Transform fwdButtonTransform = canvasObject.transform.FindChild (FWD_BUTTON_OBJ_NAME);
        fwdButtonObject = fwdButtonTransform.gameObject;
        fwdButtonObject.SetActive (true);
        FwdBwdOnFreePlayButton fwdButtonScriptIns = fwdButtonObject.GetComponent<FwdBwdOnFreePlayButton>();
        fwdButtonScriptIns.gameManagerFreeObject = this.gameObject;

        Transform bwdButtonTransform = canvasObject.transform.FindChild (BWD_BUTTON_OBJ_NAME);
        bwdButtonObject = bwdButtonTransform.gameObject;
        bwdButtonObject.SetActive (true);
        FwdBwdOnFreePlayButton bwdButtonScriptIns = bwdButtonObject.GetComponent<FwdBwdOnFreePlayButton>();
        bwdButtonScriptIns.gameManagerFreeObject = this.gameObject;

        Transform LoopToggleTransform = canvasObject.transform.FindChild (LOOP_TOGGLE_OBJ_NAME);
        loopToggleObject = LoopToggleTransform.gameObject;
        loopToggleObject.SetActive (true);
        LoopOnFreePlayToggle loopScriptIns = loopToggleObject.GetComponent<LoopOnFreePlayToggle>();
        loopScriptIns.gameManagerFreeObject = this.gameObject;

        LoopCountDispObject = GameObject.Find (LOOP_COUNT_DISP_OBJ_NAME);
        DomeTopObject = GameObject.Find (DOME_TOP_OBJ_NAME);
        characterManager = GameObject.Find (CHARACTER_MANAGER_OBJ_NAME);
        ParticleManagerObject = GameObject.Find (PARTICLE_MANAGER_OBJ_NAME);

        deactivateWarusomaAutoRemover (canvasObject);

        LoadBlockIndexCSV ();
        createOkBlockIndexList ();

        // Five tracking slots: while all are busy, startFurusoma spawns nothing.
        checkFreePlayFrusomaArray = new CkeckFreePlayFurusoma[5];
        for (int i = 0; i < checkFreePlayFrusomaArray.Length; i++) {
            checkFreePlayFrusomaArray [i] = new CkeckFreePlayFurusoma ();
        }

        pushedKeyIndexRecoreder = new int[5];
        for (int i = 0; i < pushedKeyIndexRecoreder.Length; i++) {
            pushedKeyIndexRecoreder [i] = -1;
        }
        scoreManager = GameObject.Find (SCORE_MANAGER_OBJ_NAME);
    }

    /// <summary>
    /// Waits until the end of the first frame before starting the cue. Setting musicStarted
    /// afterwards is what lets Update begin its work. The question file name is passed to the score
    /// manager as the level name.
    /// </summary>
    private IEnumerator startBGM(){
        // 曲の開始
        yield return new WaitForEndOfFrame();
        startCriCue ();
        musicStarted = true;
        ScoreManager scoreManagerInstance = scoreManager.GetComponent<ScoreManager>();
        scoreManagerInstance.setCurrentLevelName (questionCsvFileName);
    }

    void Start () {
        if (!StageManager.freeMode){
            return;

        }
        musicStarted = false;
        gameEnded = false;

        StartCoroutine (startBGM ());

        furusomaDispCount = 0;
    }

    /// <summary>
    /// Asks playback to move to the current block's ok block at the next block change. It does
    /// nothing when there is no current block or the ok value is -1. Update calls it on every frame
    /// while not looping, which repeats the same request.
    /// </summary>
    public void setNextIndex(){
        if (currentIndex == -1) {
            return;
        }
        int nextIndex = blockIndexList [currentIndex].ok;
        if ( nextIndex == -1 ) {
            return;
        }
        playback.SetNextBlockIndex (nextIndex);

        changeTargetIndex = nextIndex;
    }

    /// <summary>
    /// Same as setNextIndex but uses the bwd block, and sets nextBlockisBack so the automatic
    /// forward request waits until playback reaches that block.
    /// </summary>
    public void setBeforeIndex(){
        if (currentIndex == -1) {
            return;
        }
        int nextIndex = blockIndexList [currentIndex].bwd;
        if (nextIndex == -1) {
            return;
        }
        playback.SetNextBlockIndex (nextIndex);
        nextBlockisBack = true;

        changeTargetIndex = nextIndex;
    }

    /// <summary>
    /// Spawns one character for each recorded key in slot order and empties the recorder.
    /// </summary>
    private void spawnFurusoma () {
        for ( int i = 0 ; i < pushedKeyIndexRecoreder.Length ; i++) {
            if ( pushedKeyIndexRecoreder[i] != -1 ) {
                startFurusoma ( pushedKeyIndexRecoreder[i] );
                pushedKeyIndexRecoreder[i] = -1;
            }
        }
    }

    // pushedKeyIndexRecorederにindexを記録する
    private void recoredKeyIndex(int index){
        for (int i = 0; i < pushedKeyIndexRecoreder.Length; i++){
            if ( pushedKeyIndexRecoreder[i] == -1 ){
                pushedKeyIndexRecoreder[i] = index;
                break;
            }
        }
    }

    /// <summary>
    /// A sequence position lower than on the previous frame means the block looped: 3900 then 120
    /// raises loopCount by one. The display shows loopCount + 1, so the first pass shows 1.
    /// </summary>
    private void setSequensePosAndLoopCount () {
        sequencePos = playback.GetSequencePosition ();
        if (sequencePos < lastSequencePos  && !gameEnded) {
            loopCount++;
            LoopCountDispObject.GetComponent<LoopCountDisp> ().dispNumber (loopCount + 1);

            spawnFurusoma ();
        }
        lastSequencePos = sequencePos;
    }

    /// <summary>
    /// Skipped on block 0, on no block, and on blocks with no ok block. Otherwise Random.value is
    /// at most 0.25 about a quarter of the time, and only then does the dome change mode.
    /// </summary>
    private void moveDome(){
        if (currentIndex <= 0) {
            return;
        }
        if (blockIndexList [currentIndex].ok == -1) {
            return;
        }
        if (UnityEngine.Random.value > 0.25f) {
            return;
        }
        DomeMovement domeMovementScriptInstance = DomeTopObject.GetComponent<DomeMovement>();
        domeMovementScriptInstance.changeMode ();
    }

    /// <summary>
    /// The game ends when the new block has neither an ok block nor a loop block once music has
    /// started. Each block change resets the loop display to 1, spawns the pending characters and
    /// may move the dome.
    /// </summary>
    private void blockIndexChanged () {
        if ( currentIndex != -1 
            && blockIndexList [currentIndex].ok == -1
            && blockIndexList [currentIndex].loop == -1
            && musicStarted ) {
            gameEnded = true;
        }

        loopCount = 0;
        // A jump back to an earlier block drops the sequence position; that is not a loop.
        lastSequencePos = -1;
        LoopCountDispObject.GetComponent<LoopCountDisp> ().dispNumber (loopCount + 1);

        spawnFurusoma ();
        moveDome ();
    }

    // Update is called once per frame
    void Update () {
        if (musicStarted) {
            currentIndex = playback.GetCurrentBlockIndex ();

            if (changeTargetIndex == currentIndex ) {
                nextBlockisBack = false;
            }
            if (currentIndex == -1 && musicStarted) {
                ScoreManager scoreManagerInstance = scoreManager.GetComponent<ScoreManager>();
                scoreManagerInstance.savePlayedForLevel ();
                SceneManager.LoadScene("LevelSelect");
            }
            if (looping && Input.GetKeyDown (KeyCode.N)) {
                setNextIndex ();
            }
            if (Input.GetKeyDown (KeyCode.B)) {
                setBeforeIndex ();
            }
            if (!looping && !nextBlockisBack) {
                setNextIndex ();
            }

            if (currentIndex != lastIndex) {
                blockIndexChanged ();
            }
            lastIndex = currentIndex;

            setSequensePosAndLoopCount ();

            checkCatchFreeFurusoma ();

            UpdateKey ();
            checkHitByKeyIndex ();
            clearMidiPushedIndex ();

            CharacterManager characterManagerScript = characterManager.GetComponent<CharacterManager> ();
            characterManagerScript.updateFrusomas ();
        }
    }

    /// <summary>
    /// A character whose object is inactive or lacks MoveFurusoma keeps its slot and is checked
    /// again on every frame.
    /// </summary>
    private void checkCatchFreeFurusoma(){
        // 計上対象としてしばらく保持しているフリー演奏モードのチューリップを監視します。
        // パーティクルを生成させ、ターゲットリストから削除します。
        for (int i = 0; i < checkFreePlayFrusomaArray.Length; i++) {
            if ( checkFreePlayFrusomaArray[i].gameObject != null) {
                checkFreePlayFrusomaArray [i].elaspedTime += Time.deltaTime;

                // 3秒まち（フルソマ描写ループ２回分）
                if ( checkFreePlayFrusomaArray[i].elaspedTime > 3f){
                    GameObject gameObject2Catch = checkFreePlayFrusomaArray[i].gameObject;
                    if ( gameObject2Catch.activeSelf){
                        MoveFurusoma tmpMoveFurusoma = gameObject2Catch.GetComponent<MoveFurusoma> ();
                        if (tmpMoveFurusoma != null) {
                            tmpMoveFurusoma.catchStart ();

                            Vector3 pos = new Vector3 (gameObject2Catch.transform.position.x
                                                    , gameObject2Catch.transform.position.y
                                                    , gameObject2Catch.transform.position.z);
                            ParticleManager particleManaerInstance 
                                = ParticleManagerObject.GetComponent<ParticleManager>();
                            // フリー演奏モードでは通常のCATCH1を使用する
                            particleManaerInstance.startFire1 (checkFreePlayFrusomaArray [i].finger + 1 , pos);

                            checkFreePlayFrusomaArray [i].gameObject = null;
                        }
                    }
                }
            }
        }
    }

    // FreePlayチューリップを計上対象確認リストから空いているインスタンスを探す。
    // （フリー演奏でも計上が発生するので、計上対象とそうでないものを区別するのが目的。）
    private int getEmptyCheckFreeFrusomaIndex(){
        int result = -1;
        for (int i = 0; i < checkFreePlayFrusomaArray.Length; i++) {
            if (checkFreePlayFrusomaArray [i].gameObject == null) {
                result = i;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Example: key 15 gives pitch 1, table position 3 and shift 2. Finger numbers cycle 0 to 4
    /// through furusomaDispCount, which grows only when a character is actually spawned, so a
    /// failed spawn does not advance the cycle. A shift equal to CM_SHIFT_SHARP is changed to
    /// CM_SHIFT_FLAT whenever Random.value exceeds 0.5. The row index is 0 to 3 and the slide is 0
    /// to 2, because Random.Range with integers excludes its maximum.
    /// </summary>
    private void startFurusoma(int index){
        int emptyIndex = getEmptyCheckFreeFrusomaIndex ();
        // 空きリストが無かった場合は、処理を終える。
        if (emptyIndex == -1) {
            return;
        }

        QuestionCSV questionCsv = new QuestionCSV ();

        questionCsv.characterFinger = furusomaDispCount % 5;
        int targetIndex = index;
        if (index >= 12 ) {
            questionCsv.characterPitch = 1;
            targetIndex = index - 12;
        } else {
            questionCsv.characterPitch = 0;
        }

        questionCsv.characterShift = soundShiftTable [targetIndex];

        // ランダムでシャープに変換
        if (questionCsv.characterShift == CharacterManager.CM_SHIFT_SHARP && UnityEngine.Random.value > 0.5f) {
            questionCsv.characterShift = CharacterManager.CM_SHIFT_FLAT;
        }


        questionCsv.dispPosYIndex = UnityEngine.Random.Range (0, 4);

        GameObject targetGameObject 
            = characterManager.GetComponent<CharacterManager> ().getNonActiveCharacter (questionCsv);
        if (targetGameObject != null) {
            int slide = UnityEngine.Random.Range (0, 3);
            MoveFurusoma tmpMoveFurSoma = targetGameObject.GetComponent<MoveFurusoma> ();
            // AwakeされてないとcharactorがsetされてないためError落ち。
            tmpMoveFurSoma.moveStart (slide, 20.0f/8.5f, questionCsv);

            furusomaDispCount++;

            checkFreePlayFrusomaArray [emptyIndex].gameObject = targetGameObject;
            checkFreePlayFrusomaArray [emptyIndex].elaspedTime = 0f;
            checkFreePlayFrusomaArray [emptyIndex].finger = questionCsv.characterFinger;
        } else {
            Debug.Log ("checkStartFurusoma target is null");
        }
    }

    // pushedKeyIndexRecoreder[]にキーが押された値->indexを記録する
    private void checkHitByKeyIndex(){
        for (int i = 0; i < touchedCount; i++) {
            recoredKeyIndex (touchedIndex [i]);
        }
        for (int i = 0; i < midiPushedCount; i++) {
            recoredKeyIndex (midiPushedIndex [i]);
        }
    }

    /// <summary>
    /// Removing a handler that was never added, as in non-free mode, leaves the event unchanged.
    /// </summary>
    private void OnDestroy () {
        removeMidiCallBack ();
    }
}
