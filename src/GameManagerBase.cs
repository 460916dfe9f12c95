/*
 * Plays a cue through the CriAtomSource on the same object, loads block-index and question rows
 * from text assets in Resources, and turns screen taps, mouse clicks and MIDI notes into key
 * indices from 0 to 23. A touch or click goes through a raycast, plays the key sound, is recorded
 * in touchedIndex and holds the key pressed for pushTime seconds through a small slot array. A
 * MIDI note is mapped relative to midiDeviceLeftEnd and recorded in midiPushedIndex. Subclasses
 * call InitKeyTouch and InitKeyMidi during setup, then UpdateKey every frame, read both index
 * lists and clear the MIDI list, and call removeMidiCallBack when destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class GameManagerBase : MonoBehaviour {
    [HideInInspector]
    public string blockIndexCsvFileName;
    [HideInInspector]
    public string questionCsvFileName;

    [HideInInspector]
    public string cueSheet;
    [HideInInspector]
    public string cueName;
    [HideInInspector]
    public bool gameEnded;

    /// <summary>
    /// Block index seen on the previous frame; -1 means none yet, so the first block reported after
    /// startCriCue counts as a change.
    /// </summary>
    protected int lastIndex = -1;
    protected int nextBlockIndex = -1;
    /// <summary>
    /// Size of pushedKeyArray: at most this many touched keys are held pressed at once, and a press
    /// while every slot is busy is dropped along with its sound.
    /// </summary>
    protected int pushedKeyNum = 4;
    /// <summary>
    /// Seconds a touched key stays pressed before updateCheckKey releases it.
    /// </summary>
    protected float pushTime = 0.1f;

    protected CriAtomExPlayback playback;
    protected CriAtomExAcb acb;
    protected CriAtomSource audioSource;
    protected CriAtomEx.CueInfo cueInfo;

    // BlockIndex
    protected List<BlockIndexCSV> blockIndexList;
    protected List<int> okBlockIndexList;
    protected int blockIndexListCount;

    // Question
    protected List<QuestionCSV> questionList;
    protected int questionListCount;

    protected int loopCount;

    [HideInInspector]
    public GameObject keySoundSource;
    [HideInInspector]
    public GameObject criKeySound;

    [HideInInspector]
    protected bool checkingRay;
    /// <summary>
    /// Slots pairing a pressed key object with the time since the press; a null gameObject marks a
    /// free slot.
    /// </summary>
    private CheckKeyGameObject[] pushedKeyArray;
    protected bool mouseMoving;
    protected Vector3 clickedPos;
    protected Vector2 touchedPos;

    private float[] keyTouchTime;
    /// <summary>
    /// Keys pressed by touch or mouse this frame: the first touchedCount entries are valid and the
    /// rest are -1.
    /// </summary>
    protected int[] touchedIndex;
    protected int touchedCount;

    /// <summary>
    /// Stays null until InitKeyMidi runs, which is why the clear and add methods check for null
    /// first.
    /// </summary>
    protected int[] midiPushedIndex;
    protected int midiPushedCount;

    protected string SCORE_MANAGER_OBJ_NAME = "ScoreManager";
    protected GameObject scoreManager;

    [HideInInspector]
    public int midiDeviceLeftEnd = 0;
    /// <summary>
    /// Number of MIDI keys that can be held at once in keyIndexArray.
    /// </summary>
    private int keyActiveNum = 4;
    private int[] keyIndexArray;

    private GameObject warningObject;
    private GameObject warusomaObject;
    private GameObject charactorManagerObject;

    /// <summary>
    /// cueSheet and cueName must be set before this call, because the acb is looked up from the
    /// sheet. It stops any current sound, starts the cue, and keeps the playback handle that
    /// subclasses use to read and steer blocks. It also resets block tracking and the loop count.
    /// </summary>
    public void startCriCue() {
        audioSource = GetComponent<CriAtomSource>();
        audioSource.cueSheet = cueSheet;
        audioSource.cueName = cueName;
        acb = CriAtom.GetAcb(audioSource.cueSheet);
        audioSource.Stop();
        playback = audioSource.Play(audioSource.cueName);
        acb.GetCueInfo(audioSource.cueName,out cueInfo);
        nextBlockIndex = 0;
        lastIndex = -1;
        loopCount = 0;
    }

    /// <summary>
    /// Fetches the component again, so this works even if startCriCue never ran.
    /// </summary>
    public void StopBGM(){
        audioSource = GetComponent<CriAtomSource>();
        audioSource.Stop();
    }

    /// <summary>
    /// Each line of the text asset becomes one BlockIndexCSV. The list position equals the line
    /// number, which is the block index that playback reports.
    /// </summary>
    protected void LoadBlockIndexCSV()
    {
        blockIndexListCount = 0;
        blockIndexList = new List<BlockIndexCSV>();

        TextAsset blockIndextCsv = Resources.Load (blockIndexCsvFileName) as TextAsset;
        StringReader reader = new StringReader (blockIndextCsv.text);

        // Peek returns -1 only at the end of the text, so "a\nb\n" yields two rows and no empty
        // third row.
        while (reader.Peek() > -1) {
            string line = reader.ReadLine ();
            BlockIndexCSV indexListCsv = new BlockIndexCSV ();
            indexListCsv.parseLine (line);
            blockIndexList.Add (indexListCsv);
            blockIndexListCount++;
        }
    }


    protected void LoadQuestionCSV()
    {
        questionListCount = 0;
        questionList = new List<QuestionCSV>();
        // A null file name leaves an empty list with a count of 0.
        if (questionCsvFileName == null){
            return;
        }

        TextAsset questionCsv = Resources.Load (questionCsvFileName) as TextAsset;
        StringReader reader = new StringReader (questionCsv.text);

        while (reader.Peek() > -1) {
            string line = reader.ReadLine ();
            QuestionCSV questionCsvData = new QuestionCSV ();
            questionCsvData.parseLine (line);
            questionList.Add (questionCsvData);
            questionListCount++;
        }
    }


    /// <summary>
    /// Requires touchedIndex to have been allocated by InitKeyTouch. The count is logged only when
    /// the previous frame had presses.
    /// </summary>
    private void clearTouchedIndex(){
        if (touchedCount > 0) {
            Debug.Log ("clearTouchedIndex touchedCount:"+touchedCount);
        }
        touchedCount = 0;
        for (int i = 0; i < 24; i++) {
            touchedIndex [i] = -1;
        }
    }

    protected void clearMidiPushedIndex(){
        if (midiPushedIndex == null){
            return;
        }
        if (midiPushedCount > 0) {
            Debug.Log ("clearMidiPushedIndex midiPushedCount:"+midiPushedCount);
        }
        midiPushedCount = 0;
        for (int i = 0; i < 24; i++) {
            midiPushedIndex [i] = -1;
        }
    }

    private void addTouchedIndex(int index){
        touchedIndex [touchedCount] = index;
        touchedCount++;
    }

    private void addMidiPushedIndex(int index){
        if (midiPushedIndex == null){
            return;
        }
        midiPushedIndex [midiPushedCount] = index;
        midiPushedCount++;
    }


    /// <summary>
    /// Must run before UpdateKey. It loads the key tables in KeyObjectList that getIndex and
    /// getGameObject rely on, creates the empty press slots, stamps every key's touch time with the
    /// current time and resets the touched list.
    /// </summary>
    protected void InitKeyTouch () {
        KeyObjectList.Instance.LoadKeyObjectCSV ();
        KeyObjectList.Instance.LoadWhiteKeyObjectCSV ();

        pushedKeyArray = new CheckKeyGameObject[pushedKeyNum];
        for (int i = 0; i < pushedKeyNum; i++) {
            pushedKeyArray [i] = new CheckKeyGameObject (null, new Vector2 (0, 0));
        }

        keyTouchTime = new float[24];
        float nowTime = Time.time;
        for (int i = 0; i < 24; i++) {
            keyTouchTime [i] = nowTime;
        }

        touchedIndex = new int[24];
        clearTouchedIndex ();
    }

    private bool hasEnptySlotInCheckKey () {
        foreach (CheckKeyGameObject check in pushedKeyArray) {
            if ( check.gameObject == null ) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Takes the first free slot; callers check hasEnptySlotInCheckKey first.
    /// </summary>
    private void setCheckKey(GameObject _gameObject, Vector2 _pos){
        foreach (CheckKeyGameObject check in pushedKeyArray) {
            if ( check.gameObject == null ) {
                check.gameObject = _gameObject;
                check.elaspedTime = 0;
                check.pos = _pos;
                break;
            }
        }
    }

    /// <summary>
    /// The free-slot check comes before the raycast, so a press made while all slots are busy plays
    /// nothing and records nothing. A hit counts only if the object has a KeyMovement and
    /// KeyObjectList knows its index. It then plays the sound, records the index and touch time,
    /// shows the key pressed and occupies a slot.
    /// </summary>
    private void checkRayAndResigtKeyPush (Vector2 pos) {
        if (!hasEnptySlotInCheckKey()) {
            return;
        }
        checkingRay = true;
        Ray ray = Camera.main.ScreenPointToRay (pos);
        RaycastHit hit = new RaycastHit ();

        if (Physics.Raycast (ray, out hit)) {
            GameObject hitObject = hit.collider.gameObject;
            KeyMovement keyMovementScriptinstance = hitObject.GetComponent<KeyMovement>();
            if (keyMovementScriptinstance) {
                int index = KeyObjectList.Instance.getIndex (hit.collider.gameObject);

                if (index != -1) {
                    float playTime = Time.time;

                    criKeySound.GetComponent<CRIKeySound> ().playKeySound (index);
                    addTouchedIndex (index);
                    keyTouchTime [index] = playTime;

                    keyMovementScriptinstance.setPushed();
                    setCheckKey (hitObject, pos);
                }
            }
        }
    }

    /// <summary>
    /// Adds deltaTime to each held key and releases it once more than pushTime has passed, which
    /// takes about six or seven frames at 60 fps. A slot whose object lacks KeyMovement stays
    /// occupied.
    /// </summary>
    private void updateCheckKey () {
        foreach (CheckKeyGameObject check in pushedKeyArray) {
            if ( check.gameObject != null ) {
                check.elaspedTime += Time.deltaTime;
                if (check.elaspedTime > pushTime) {
                    KeyMovement keyMovementScriptinstance = check.gameObject.GetComponent<KeyMovement>();
                    if (keyMovementScriptinstance != null) {
                        keyMovementScriptinstance.setReleased();
                        check.gameObject = null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only touches in the Began phase count, so a held finger does not retrigger, while several
    /// new fingers in one frame each cast their own ray.
    /// </summary>
    private void detectTouch () {
        checkingRay = false;
        for (int i = 0; i < Input.touchCount; i++) {
            Touch touch = Input.GetTouch (i);
            if (touch.phase == TouchPhase.Began){
                checkRayAndResigtKeyPush (touch.position);
            }
        }
        checkingRay = false;
    }

    /// <summary>
    /// Used only on frames with no touches; it reacts to a left-button press, not to a held button.
    /// </summary>
    private void detectMouse () {
        if(Input.GetMouseButtonDown(0)){
            checkingRay = false;
            checkRayAndResigtKeyPush (Input.mousePosition);
            checkingRay = false;
        }
    }

    /// <summary>
    /// Once gameEnded is set, no new input is read, but updateCheckKey still runs so keys pressed
    /// earlier are released.
    /// </summary>
    protected void UpdateKey()
    {
        if (!gameEnded) {
            clearTouchedIndex ();
            if (Input.touchCount > 0) {
                detectTouch ();
            } 
            else {
                detectMouse ();
            }
        }
        updateCheckKey ();
    }

    /// <summary>
    /// Needs a Canvas child named TextMidiDeviceLeftEnd and a CharacterManager object in the scene.
    /// It subscribes OnNoteEvent, which stays subscribed until removeMidiCallBack runs.
    /// </summary>
    protected void InitKeyMidi () {
        keyIndexArray = new int[keyActiveNum];
        for (int i = 0; i < keyActiveNum; i++) {
            keyIndexArray [i] = -1;
        }

        GameObject canvas = GameObject.Find ("Canvas");
        Transform warningObjectTransform = canvas.transform.FindChild ("TextMidiDeviceLeftEnd");
        warningObject = warningObjectTransform.gameObject;

        charactorManagerObject = GameObject.Find ("CharacterManager");

        MIDI.noteEvent += OnNoteEvent;
        midiPushedIndex = new int[24];
        midiPushedCount = 0;
    }

    protected void removeMidiCallBack(){
        MIDI.noteEvent -= OnNoteEvent;
    }

    private bool hasKeyIndexEmpty(){
        foreach (int index in keyIndexArray) {
            if ( index == -1 ) {
                return true;
            }
        }
        return false;
    }

    private void setKeyIndexToKeyIndexArray(int index){
        for (int i = 0; i < keyActiveNum; i++) {
            if (keyIndexArray [i] == -1) {
                keyIndexArray [i] = index;
                break;
            }
        }
    }

    /// <summary>
    /// Clears only the first slot that holds the index; if no slot holds it, nothing changes.
    /// </summary>
    private void removeKeyIndexToKeyIndexArray(int index){
        for (int i = 0; i < keyActiveNum; i++) {
            if (keyIndexArray [i] == index) {
                keyIndexArray [i] = -1;
                break;
            }
        }
    }
    /// <summary>
    /// Example: with midiDeviceLeftEnd 48, note 60 gives index 12, and note 72 gives 24, which is
    /// out of range and ignored. The warusoma object is fetched lazily, since it may not exist at
    /// setup. A note-on is dropped while the warusoma is in front mode, when all keyActiveNum slots
    /// are in use, or after the game ends. A note-off always frees the slot and releases the key.
    /// </summary>
    private void OnNoteEvent (bool noteDown, int note) {
        if (warusomaObject == null) {
            warusomaObject = charactorManagerObject.GetComponent<CharacterManager> ().getWarusoma ();
        }
        if (midiDeviceLeftEnd == -1) {
            if (noteDown) {
                warningObject.SetActive (true);
            } else {
                warningObject.SetActive (false);
            }
            return;
        }

        Debug.Log (note);

        GameObject targetFingerObject = null;
        int index = -1;

        if (midiDeviceLeftEnd <= note && note < (midiDeviceLeftEnd + 24)) {
            index = note - midiDeviceLeftEnd;
            Debug.Log (index);
            targetFingerObject = KeyObjectList.Instance.getGameObject (index);
        }
        if (targetFingerObject == null) {
            return;
        }
        if (noteDown) {
            if (warusomaObject != null && warusomaObject.activeSelf) {
                MoveWarusoma warusoma = warusomaObject.GetComponent<MoveWarusoma> ();
                // Key presses are ignored while the warusoma sits in front of the keys.
                if (warusoma.moveMode == MoveWarusoma.MOVE_MODE_FRONT) {
                    return;
                }
            }
            if (!hasKeyIndexEmpty ()) {
                return;
            }
            if (!gameEnded) {
                setKeyIndexToKeyIndexArray (index);

                if (index != -1) {
                    criKeySound.GetComponent<CRIKeySound> ().playKeySound (index);
                    addMidiPushedIndex (index);
                }

                KeyMovement keyMovementScriptinstance = targetFingerObject.GetComponent<KeyMovement> ();
                if (keyMovementScriptinstance) {
                    keyMovementScriptinstance.setPushed ();
                }
            }
        } else {
            // A note-off for a note whose note-on was dropped matches no slot and leaves the array
            // as it is.
            removeKeyIndexToKeyIndexArray (index);
            KeyMovement keyMovementScriptinstance = targetFingerObject.GetComponent<KeyMovement>();
            if (keyMovementScriptinstance) {
                keyMovementScriptinstance.setReleased();
            }
        }
    }

    /// <summary>
    /// Sends a press at a fixed screen position through the same raycast path that touches use.
    /// </summary>
    protected void testTouch(){
        Vector2 pos = new Vector2 (119.5f, 65.2f);
        checkRayAndResigtKeyPush (pos);
    }
}
