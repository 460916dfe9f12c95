/*
 * Plays an interactive music cue block by block through CRI Atom and spawns characters in time
 * with it. Awake wires the UI and scene objects and loads a CSV table of block transitions from
 * Resources. Start begins a coroutine that plays the cue and only then sets musicStarted, which
 * gates all of Update. Each frame Update reads the current block and schedules the next one:
 * automatically when not looping, with N when looping, and with B at any time. It then detects
 * block changes and loops, and on those events spawns characters for the keys recorded by
 * noteHitByObject; each character is caught after three seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class BLockPlayerFree : MonoBehaviour {
    /// <summary>
    /// Name of a TextAsset under Resources; each of its lines becomes one BlockIndexCSV row.
    /// </summary>
    public string blockIndexCsvFileName;
    /// <summary>
    /// When false, Update requests the ok block every frame unless a backward jump is pending; when
    /// true, the current block repeats until N is pressed.
    /// </summary>
    public bool looping = false;

    CriAtomExPlayback playback;
    CriAtomExAcb acb;
    List<BlockIndexCSV> blockIndexList;
    List<int> okBlockIndexList;
    int blockIndexListCount;
    /// <summary>
    /// Target of the last forward or backward request; once playback reports it as current,
    /// nextBlockisBack is cleared.
    /// </summary>
    int changeTargetIndex = -1;
    CriAtomSource audioSource;
    CriAtomEx.CueInfo cueInfo;
    int currentIndex;
    int lastIndex;
    int loopCount = 0;
    long sequencePos;
    /// <summary>
    /// Starts at -1 so that a first reading of 0 or more is not taken as a wrap.
    /// </summary>
    long lastSequencePos = -1;
    bool musicStarted;
    /// <summary>
    /// Stops the automatic forward request in Update from replacing a pending backward request
    /// before playback reaches it.
    /// </summary>
    bool nextBlockisBack;

    GameObject fwdButtonObject;
    GameObject bwdButtonObject;
    GameObject loopToggleObject;
    GameObject SetupStageObject;
    GameObject LoopCountDispObject;
    GameObject DomeTopObject;
    GameObject characterManager;
    GameObject ParticleManagerObject;

    string CANVAS_OBJ_NAME = "Canvas";
    string FWD_BUTTON_OBJ_NAME = "ButtonFwdOnFreePlay";
    string BWD_BUTTON_OBJ_NAME = "ButtonBwdOnFreePlay";
    string LOOP_TOGGLE_OBJ_NAME = "ToggleLoopOnFreePlay";
    string SETUP_STAGE_OBJ_NAME = "SetupStage";
    string LOOP_COUNT_DISP_OBJ_NAME = "LoopCountDisp";
    string DOME_TOP_OBJ_NAME = "DomeTop";
    string CHARACTER_MANAGER_OBJ_NAME = "CharacterManager";
    string PARTICLE_MANAGER_OBJ_NAME = "ParticleManager";

    CriAtomSource audio;
    /// <summary>
    /// Counts spawned characters; modulo 5 it picks the finger of the next one.
    /// </summary>
    int furusomaDispCount = 0;
    CkeckFreePlayFurusoma[] checkFreePlayFrusomaArray;

    /// <summary>
    /// Up to five key indices waiting to spawn, with -1 marking a free slot.
    /// </summary>
    int[] pushedKeyIndexRecoreder;

    /// <summary>
    /// Every line, including the first, must parse as a row. currentIndex from playback indexes
    /// this list directly, so line n must describe block n.
    /// </summary>
    void LoadBlockIndexCSV() {
        blockIndexListCount = 0;
        blockIndexList = new List<BlockIndexCSV>();
        TextAsset csv = Resources.Load(blockIndexCsvFileName) as TextAsset;
        StringReader reader = new StringReader(csv.text);

        while (reader.Peek() > -1) {
            string lineString = reader.ReadLine();
            BlockIndexCSV blockIndexCSV = new BlockIndexCSV();
            blockIndexCSV.parseLine(lineString);
            blockIndexList.Add(blockIndexCSV);
            blockIndexListCount++;
        }
    }

    /// <summary>
    /// Collects the distinct ok values in first-seen order; for example, ok values 1, 2, 2, -1 give
    /// [1, 2, -1].
    /// </summary>
    void createOkBlockIndexList() {
        okBlockIndexList = new List<int>();

        for (int i = 0; i < blockIndexList.Count; i++) {
            if (okBlockIndexList.Contains(blockIndexList[i].ok) == false) {
                okBlockIndexList.Add(blockIndexList[i].ok);
            }
        }
    }

    /// <summary>
    /// Hides the three named indicator images and ImageWD_0 to ImageWD_9; each of these children
    /// must exist under the canvas.
    /// </summary>
    void deactivateWarusomaAutoRemover(GameObject canvasGameObject) {
        string[] wdImageNameArray = { "Icon", "Tube", "TopLine" };
        foreach (string wdImageName in wdImageNameArray) {
            string settingWarusomaRemoverIndicatorImageName = "ImageWD_" + wdImageName;
            Transform wrImageTransform = canvasGameObject.transform.FindChild(settingWarusomaRemoverIndicatorImageName);
            wrImageTransform.gameObject.SetActive(false);
        }
        
        for (int i = 0; i < 10; i ++) {
            string wrIkatuiImageName = "ImageWD_"+i.ToString();
            Transform wrIkatuiImageTransform = canvasGameObject.transform.FindChild(wrIkatuiImageName);
            wrIkatuiImageTransform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hands this object to both buttons and the toggle, caches the scene objects, hides the
    /// indicators, loads the table, and creates five tracking slots and five key slots at -1.
    /// </summary>
    void Awake() {

        GameObject canvasGameObject = GameObject.Find(CANVAS_OBJ_NAME);

        Transform fwdButtonObjectTransform = canvasGameObject.transform.FindChild(FWD_BUTTON_OBJ_NAME);
        fwdButtonObject = fwdButtonObjectTransform.gameObject;
        fwdButtonObject.SetActive(true);
        fwdButtonObject.GetComponent<FwdBwdOnFreePlayButton>().blockPlayerFreeObject = this.gameObject;

        Transform bwdTransformObject = canvasGameObject.transform.FindChild(BWD_BUTTON_OBJ_NAME);
        bwdButtonObject = bwdTransformObject.gameObject;
        bwdButtonObject.SetActive(true);
        bwdButtonObject.GetComponent<FwdBwdOnFreePlayButton>().blockPlayerFreeObject = this.gameObject;

        Transform loopToggleObjectTransform = canvasGameObject.transform.FindChild(LOOP_TOGGLE_OBJ_NAME);
        loopToggleObject = loopToggleObjectTransform.gameObject;
        loopToggleObject.SetActive(true);
        loopToggleObject.GetComponent<LoopOnFreePlayToggle>().blockPlayerFreeObject = this.gameObject;

        SetupStageObject = GameObject.Find(SETUP_STAGE_OBJ_NAME);
        LoopCountDispObject = GameObject.Find(LOOP_COUNT_DISP_OBJ_NAME);
        DomeTopObject = GameObject.Find(DOME_TOP_OBJ_NAME);
        characterManager = GameObject.Find(CHARACTER_MANAGER_OBJ_NAME);
        ParticleManagerObject = GameObject.Find(PARTICLE_MANAGER_OBJ_NAME);

        deactivateWarusomaAutoRemover(canvasGameObject);
        LoadBlockIndexCSV();
        createOkBlockIndexList();

        checkFreePlayFrusomaArray = new CkeckFreePlayFurusoma[5];
        for (int i=0;i< checkFreePlayFrusomaArray.Length;i ++) {
            checkFreePlayFrusomaArray[i] = new CkeckFreePlayFurusoma();
        }

        pushedKeyIndexRecoreder = new int[5];
        for (int i=0;i< pushedKeyIndexRecoreder.Length;i ++) {
            pushedKeyIndexRecoreder[i] = -1;
        }
    }

    /// <summary>
    /// Waits for the end of the frame, stops the source, then plays the cue and keeps the playback
    /// handle that all block calls use. Setting lastIndex to -1 makes the first polled block count
    /// as a change.
    /// </summary>
    IEnumerator startBGM() {
        yield return new WaitForEndOfFrame();
        audioSource = GetComponent<CriAtomSource>();
        acb = CriAtom.GetAcb(audioSource.cueSheet);
        audioSource.Stop();


        GameObject canvasGameObject = GameObject.Find(CANVAS_OBJ_NAME);
        Transform GameStartTransform = canvasGameObject.transform.FindChild("ImageGameStart");

        playback = audioSource.Play(audioSource.cueName);
        acb.GetCueInfo(audioSource.cueName, out cueInfo);


        SetupStageObject.GetComponent<SetupStage>().setWarusomaRemoverIndicatorValue();

        musicStarted = true;
        lastIndex = -1;
    }

    void Start() {
        musicStarted = false;
        StartCoroutine(startBGM());
        furusomaDispCount = 0;
    }

    /// <summary>
    /// Requests the current block's ok successor. It does nothing while no block is playing or when
    /// ok is -1.
    /// </summary>
    public void setNextIndex() {
        if (currentIndex == -1) {
            return;
        }
        int okIndex = blockIndexList[currentIndex].ok;
        if (okIndex == -1) {
            return;
        }
        playback.SetNextBlockIndex(okIndex);
        changeTargetIndex = okIndex;
    }

    /// <summary>
    /// Like setNextIndex but uses bwd, and it also raises nextBlockisBack so the automatic advance
    /// waits until the jump lands.
    /// </summary>
    public void setBeforeIndex() {
        if (currentIndex == -1) {
            return;
        }
        int bwdIndex = blockIndexList[currentIndex].bwd;
        if (bwdIndex == -1) {
            return;
        }

        playback.SetNextBlockIndex(bwdIndex);
        nextBlockisBack = true;
        changeTargetIndex = bwdIndex;
    }

    /// <summary>
    /// Spawns the recorded keys in slot order and frees every slot; a key is lost if startFurusoma
    /// finds no free tracking slot.
    /// </summary>
    private void spawnFurusoma () {
        for (int i=0;i < pushedKeyIndexRecoreder.Length;i ++) {
            if (pushedKeyIndexRecoreder[i] != -1) {
                startFurusoma (pushedKeyIndexRecoreder[i]);
                pushedKeyIndexRecoreder[i] = -1;
            }
        }
    }

    /// <summary>
    /// Fills the first free slot; a hit is dropped when all five slots are taken.
    /// </summary>
    private void recoredKeyIndex(int index) {
        for (int i = 0; i < pushedKeyIndexRecoreder.Length; i++) {
            if (pushedKeyIndexRecoreder[i] == -1) {
                pushedKeyIndexRecoreder[i] = index;
                break;
            }
        }
    }

    /// <summary>
    /// A position below the previous reading means the block wrapped. For example, readings of 3900
    /// then 120 set loopCount to 1, and the display shows 2, since it is one-based.
    /// </summary>
    private void setSequensePosAndLoopCount() {
        sequencePos = playback.GetSequencePosition();

        if (sequencePos < lastSequencePos) {
            loopCount++;
            LoopCountDispObject.GetComponent<LoopCountDisp>().dispNumber(loopCount + 1);
            spawnFurusoma();
        }
        lastSequencePos = sequencePos;
    }

    private void moveDome() {
        // Never for block 0 or a block without an ok successor; otherwise only when Random.value
        // is at most 0.25.
        if (currentIndex <= 0) { return; }
        if (blockIndexList[currentIndex].ok == -1) { return; }

        // 何回かに1度
        if (Random.value > 0.25f) {
            return;
        }

        DomeTopObject.GetComponent<DomeMovement>().changeMode();
    }

    /// <summary>
    /// Runs on each change of block: it resets the loop count and display to 1, spawns the recorded
    /// keys and may move the dome.
    /// </summary>
    private void blockIndexChanged() {
        loopCount = 0;
        // A jump back to an earlier block drops the sequence position; that is not a loop.
        lastSequencePos = -1;
        LoopCountDispObject.GetComponent<LoopCountDisp>().dispNumber(loopCount + 1);
        spawnFurusoma();
        moveDome();
    }

    void Update() {
        if (musicStarted) {
            currentIndex = playback.GetCurrentBlockIndex();
            if (changeTargetIndex == currentIndex) {
                nextBlockisBack = false;
            }

            // A block index of -1 means nothing is playing, so the level-select scene is loaded.
            if (currentIndex == -1 && musicStarted) {
                SceneManager.LoadScene("LevelSelect");
            }

            if (looping && Input.GetKeyDown (KeyCode.N) ) {
                setNextIndex();
            } 
            if( Input.GetKeyDown (KeyCode.B) ){
                setBeforeIndex();
            }

            // Re-issued every frame in non-looping mode, so playback keeps moving to the ok block.
            if (!looping && !nextBlockisBack) {
                setNextIndex();
            }

            // Handled before the loop check, so that blockIndexChanged can reset lastSequencePos
            // before the new block's position is compared.
            if (currentIndex != lastIndex) {
                blockIndexChanged();
            }
            lastIndex = currentIndex;

            setSequensePosAndLoopCount();
            checkCatchFreeFurusoma();
            characterManager.GetComponent<CharacterManager>().updateFrusomas();
        }
    }
    public void stopBGM () {
        audio = GetComponent<CriAtomSource>();
        audio.Stop();
    }

    /// <summary>
    /// Adds the frame time to each tracked character. After more than 3 seconds, an active one with
    /// MoveFurusoma is caught and fires particles at its position with the one-based finger, and
    /// its slot is freed. An inactive one keeps its slot.
    /// </summary>
    private void checkCatchFreeFurusoma() {
        for (int i = 0; i < checkFreePlayFrusomaArray.Length; i++) {
            if (checkFreePlayFrusomaArray[i].gameObject != null) {
                checkFreePlayFrusomaArray[i].elaspedTime += Time.deltaTime;

                if (checkFreePlayFrusomaArray[i].elaspedTime > 3) {
                    GameObject targetGameObject = checkFreePlayFrusomaArray[i].gameObject;
                    if (targetGameObject.activeSelf == false) {
                        continue;
                    }

                    MoveFurusoma moveFurusoma = targetGameObject.GetComponent<MoveFurusoma>();
                    if (moveFurusoma != null) {
                        moveFurusoma.catchStart();
                        Vector3 furusomaPos = new Vector3(targetGameObject.transform.position.x, targetGameObject.transform.position.y, targetGameObject.transform.position.z);
                        ParticleManagerObject.GetComponent<ParticleManager>().startFire1(checkFreePlayFrusomaArray[i].finger + 1, furusomaPos);
                        checkFreePlayFrusomaArray[i].gameObject = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first slot without a character, or -1 when all five are busy.
    /// </summary>
    private int getEmptyCheckFreeFrusomaIndex() {
        int emptyIndex = -1;

        for (int i = 0; i < checkFreePlayFrusomaArray.Length;i ++) {
            if (checkFreePlayFrusomaArray[i].gameObject == null) {
                emptyIndex = i;
                break;
            }
        }
        return emptyIndex;
    }

    /// <summary>
    /// Indexed by key position 0 to 11 within one pitch range; the value becomes characterShift.
    /// </summary>
    private int[] soundShiftTable = { 1, 2, 1, 2, 1, 1, 2, 1, 2, 1, 2, 1 };

    /// <summary>
    /// Indices 12 and above select pitch 1 and are folded down by 12. For example, index 14 gives
    /// pitch 1, table position 2 and shift 1. The finger cycles 0 to 4.
    /// </summary>
    private void startFurusoma(int index) {
        int emptyIndex = getEmptyCheckFreeFrusomaIndex();
        if (emptyIndex == -1) {
            return;
        }

        //キャラをスポーンする処理
        QuestionCSV characterQestion = new QuestionCSV();
        characterQestion.characterFinger = furusomaDispCount % 5;
        int srcIndex = index;
        if (index >= 12) {
            characterQestion.characterPitch = 1;
            srcIndex -= 12;
        }
        else {
            characterQestion.characterPitch = 0;
        }

        characterQestion.characterShift = soundShiftTable[srcIndex];
        // A sharp is turned into a flat half of the time.
        if (characterQestion.characterShift == CharacterManager.CM_SHIFT_SHARP) {
            if (Random.value > 0.5f) {
                characterQestion.characterShift = CharacterManager.CM_SHIFT_FLAT;
            }
        }

        // Random.Range with int arguments excludes the maximum, so the row is 0 to 3 and the slide
        // below is 0 to 2.
        characterQestion.dispPosYIndex = Random.Range(0, 4);
        GameObject targetFuru = characterManager.GetComponent<CharacterManager>().getNonActiveCharacter(characterQestion);
        if (targetFuru != null) {

            int slide = Random.Range(0,3);

            MoveFurusoma targetMoveFurusoma = targetFuru.GetComponent<MoveFurusoma>();
            targetMoveFurusoma.moveStart(slide, 1f / 0.425f, characterQestion);
            // Advanced only when a character was actually started, so the finger sequence has no
            // gaps.
            furusomaDispCount ++;

            checkFreePlayFrusomaArray[emptyIndex].gameObject = targetFuru;
            checkFreePlayFrusomaArray[emptyIndex].elaspedTime = 0;
            checkFreePlayFrusomaArray[emptyIndex].finger = characterQestion.characterFinger;
        }else{
            Debug.Log("checkStartFurusoma target is null");
        }
    }

    /// <summary>
    /// Maps the hit object to a key index through KeyObjectList and ignores unknown objects (-1). A
    /// known key is stored until the next loop or block change spawns it.
    /// </summary>
    public void noteHitByObject(GameObject gameObject) {
        int index = -1;
        index = KeyObjectList.Instance.getIndex(gameObject);
        Debug.Log("noteHitByObject:" + index.ToString());
        if (index == -1) {
            return;
        }

        recoredKeyIndex (index);
    }
}
