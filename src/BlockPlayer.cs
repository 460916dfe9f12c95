/*
 * Drives a rhythm game from a block-based music cue: block-transition rows and question (note)
 * rows are read from CSV text assets, and each frame the playback's current block and sequence
 * position decide which characters start moving, which keys are coloured and when playback jumps
 * to another block. Update polls the playback, resets per-block state when the block changes,
 * counts loop passes by spotting the sequence position going backwards, then fires the timed
 * events. noteHitByObject, called from outside, matches key touches against the current block's
 * questions and advances the block once all of them are hit. QuestionCSV holds one parsed note
 * with its timing flags and derived character indices, and SlideIndicator is a one-shot timed cue
 * for the slide buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class BlockPlayer : MonoBehaviour {

	/// <summary>
	/// Resource path handed to Resources.Load; each line of the asset becomes one BlockIndexCSV, so
	/// a block's index is its zero-based line number.
	/// </summary>
	public string blockIndexCsvFileName;
	/// <summary>
	/// An empty or null name leaves the question list empty, so every block then has no questions.
	/// </summary>
	public string questionCsvFileName;
	/// <summary>
	/// Scene object names resolved with GameObject.Find in Awake, startBGM, displayResult and
	/// showClear.
	/// </summary>
	string SCORE_MANAGER_OBJ_NAME = "ScoreManager";
	string CHARACTER_MANAGER_OBJ_NAME = "CharacterManager";
	string SE_OBJ_NAME = "SE";
	string KEY_SLIDE_BUTTON_TO_LEFT_OBJ_NAME = "KeySlideButtonToLeft";
	string KEY_SLIDE_BUTTON_TO_RIGHT_OBJ_NAME = "KeySlideButtonToRight";
	string WARU_REMOVER_INDICATOR_OBJ_NAME = "WaruRemoverIndicator";
	string SETUP_STAGE_OBJ_NAME = "SetupStage";
	string PARTICLE_MANAGER_OBJ_NAME = "ParticleManager";
	string RESULT_TOP_OBJ_NAME = "ResultTop";
	string CANVAS_OBJ_NAME = "Canvas";
	string SCROLL_VIEW_OBJ_NAME = "ScrollView";
	string CONTENT_OBJ_NAME = "Content";
	string KEYBOARD_TOP_OBJ_NAME = "KeyboardTop";
	string LOOP_COUNT_DISP_OBJ_NAME = "LoopCountDisp";
	string DOME_TOP_OBJ_NAME = "DomeTop";

	GameObject keyboardTopObject;
	GameObject characterManager;
	GameObject SEObject;
	GameObject KeySlideButtonToLeftObject;
	GameObject KeySlideButtonToRightObject;
	GameObject WarusomaRemoverIndicatorObject;
	GameObject SetupStageObject;
	GameObject ParticleManagerObject;
	GameObject ResultTopObject;
	GameObject ResultContentObject;
	GameObject LoopCountDispObject;
	GameObject DomeTopObject;
	CriAtomExPlayback playback;
	CriAtomExAcb acb;
	CriAtomEx.CueInfo cueInfo;

	int nextBlockIndex;
	List<BlockIndexCSV> blockIndexList;
	int blockIndexListCount;

	List<QuestionCSV> questionList;
	int questionListCount;

	/// <summary>
	/// Block index read from the playback at the top of each Update; -1 after the music has started
	/// makes blockIndexChanged stop the source.
	/// </summary>
	int currentIndex;

	uint aisacIDQuestionVolume1;
	uint aisacIDQuestionVolume2;

	/// <summary>
	/// Set to -1 in startBGM so the first Update, even at block 0, counts as a block change.
	/// </summary>
	int lastIndex;

	CriAtomSource audio;

	long lastMoveStartSequencePos;

	float particleTime;

	/// <summary>
	/// Position captured when a block begins; with blockEndSequencePos it gives the span that
	/// functionByLoopCount works from.
	/// </summary>
	long blockTopSequencePos;
	/// <summary>
	/// Last position seen before the sequence position jumped backwards, that is, where the loop
	/// ended.
	/// </summary>
	long blockEndSequencePos;

	GameObject scoreManager;

	float timeFromLoopStart;

	bool skipped;
	long sequencePos;

	List<CriAtomEx.AisacControlInfo> aisacControlInfoList = new List<CriAtomEx.AisacControlInfo> ();

	/// <summary>
	/// Starts at -1 so the first position read can never look like a backward jump.
	/// </summary>
	long lastSequencePos = -1;
	/// <summary>
	/// Passes through the current loop, shown to the player as loopCount + 1; it stays -1 until
	/// startBGM sets it to 0.
	/// </summary>
	int loopCount = -1;

	/// <summary>
	/// True when the current block has blockType 3 and index above 0; it keeps the previous
	/// question list and key colours in place.
	/// </summary>
	bool onlyLoopBlock;

	List<QuestionCSV> currentQuestionList;

	List<SlideIndicator> slideIndicatorList;

	List<int> onlyLoopBlockIndexList;

	/// <summary>
	/// Debug label slots for OnGUI, 20 rows 10 pixels apart from y = 100, with questions at x = 10
	/// and key touches at x = 300.
	/// </summary>
	Rect[] questionRects;
	Rect[] keyPushRects;

	/// <summary>
	/// One line per key touch since the last block change, cleared in blockIndexChanged.
	/// </summary>
	List<string> keyPushString;
	
	bool musicStarted;
	bool gameEnded;

	/// <summary>
	/// True while Update runs, so noteHitByObject ignores any touch reported during it.
	/// </summary>
	bool updating;

	void LoadBlockIndexCSV()
	{
		blockIndexListCount = 0;
		blockIndexList = new List<BlockIndexCSV> ();
		// A resource that is missing or not a TextAsset leaves csv null, and reading csv.text then
		// throws.
		TextAsset csv = Resources.Load (blockIndexCsvFileName) as TextAsset;
		StringReader reader = new StringReader(csv.text);
		while (reader.Peek () > -1) {
			string line = reader.ReadLine ();
			BlockIndexCSV b = new BlockIndexCSV ();
			b.parseLine (line);
			blockIndexList.Add (b);
			blockIndexListCount++;
		}
	}
	void LoadQuestionCSV()
	{
		questionListCount = 0;
		questionList = new List<QuestionCSV> ();
		if (string.IsNullOrEmpty(questionCsvFileName)) {
			return;
		}
		TextAsset csv = Resources.Load (questionCsvFileName) as TextAsset;
		StringReader reader = new StringReader(csv.text);
		while (reader.Peek () > -1) {
			string line = reader.ReadLine ();
			QuestionCSV q = new QuestionCSV ();
			q.parseLine (line);
			questionList.Add (q);
			questionListCount++;
		}
	}

	// ループしかしないブロックを探してリストに追加しておく
	// 最後のブロックは除く（返すのは最後のブロックのインデックスなので）
	void pickupOnlyLoopBlockIndex()
	{
		onlyLoopBlockIndexList = new List<int> ();
		for (int i = 1; i < blockIndexList.Count; i++) {
			// Block i is loop-only when the previous block's loop target is i; for example, if
			// block 3 loops to 4, index 4 is added. Index 0 can never be added.
			if (blockIndexList [i - 1].loop == i) {
				onlyLoopBlockIndexList.Add (i);
			}
		}
	}

	// スライドケトルをスライドインディケータに表示する要素を選んでリストに追加しておく
	// スライド指示していて、ループしないブロックのものだけ
	void pickupSlideIndicater()
	{
		slideIndicatorList = new List<SlideIndicator> ();
		for (int i = 0; i < questionList.Count; i++) {
			// Only questions that ask for a slide, meaning a nonzero movement, become indicators.
			if (questionList [i].movement != 0) {
				bool isLoopOnly = false;
				for (int j = 0; j < onlyLoopBlockIndexList.Count; j++) {
					if (questionList [i].blockIndex == onlyLoopBlockIndexList [j]) {
						isLoopOnly = true;
						break;
					}
				}
				if (!isLoopOnly) {
					SlideIndicator s = new SlideIndicator ();
					// The indicator window opens 500 sequence units before the note, so a note at
					// 2000 gives a start of 1500.
					s.startTime = questionList [i].noteStart - 500;
					s.keyIndex = questionList [i].keyIndex;
					s.finger = questionList [i].finger;
					s.movement = questionList [i].movement;
					s.blockIndex = questionList [i].blockIndex;
					s.started = false;
					slideIndicatorList.Add (s);
				}
			}
		}
	}
	// Use this for initialization
	void Awake () {
		// Order matters here: the loop-only list needs the block list, and the slide indicators
		// need both the questions and the loop-only list.
		LoadBlockIndexCSV ();
		LoadQuestionCSV ();
		pickupOnlyLoopBlockIndex ();
		pickupSlideIndicater ();
		scoreManager = GameObject.Find (SCORE_MANAGER_OBJ_NAME);
		keyboardTopObject = GameObject.Find (KEYBOARD_TOP_OBJ_NAME);
		characterManager = GameObject.Find (CHARACTER_MANAGER_OBJ_NAME);
		SEObject = GameObject.Find (SE_OBJ_NAME);
		KeySlideButtonToLeftObject = GameObject.Find (KEY_SLIDE_BUTTON_TO_LEFT_OBJ_NAME);
		KeySlideButtonToRightObject = GameObject.Find (KEY_SLIDE_BUTTON_TO_RIGHT_OBJ_NAME);
		WarusomaRemoverIndicatorObject = GameObject.Find (WARU_REMOVER_INDICATOR_OBJ_NAME);
		SetupStageObject = GameObject.Find (SETUP_STAGE_OBJ_NAME);
		ParticleManagerObject = GameObject.Find (PARTICLE_MANAGER_OBJ_NAME);
		LoopCountDispObject = GameObject.Find (LOOP_COUNT_DISP_OBJ_NAME);
		DomeTopObject = GameObject.Find (DOME_TOP_OBJ_NAME);
		
		currentQuestionList = new List<QuestionCSV> ();

		questionRects = new Rect[20];
		for (int i = 0; i < 20; i++) {
			questionRects[i] = new Rect (10, 100+(i*10), 400, 50);
		}
		keyPushRects = new Rect[20];
		for (int i = 0; i < 20; i++) {
			keyPushRects[i] = new Rect (300, 100+(i*10), 400, 50);
		}
		
		keyPushString = new List<string> ();
		
		WarusomaSwipeCountManager.loadCSVTable ();
		WarusomaSwipeCountManager.setupSwipeCount ();
	}
	
	void GetAisacControlInfo() {
		CriAtomEx.AisacControlInfo[] aisacControlInfoArray;
		// Needs acb and audio, so startBGM calls it only after assigning both.
		aisacControlInfoArray = acb.GetUsableAisacControlList(audio.cueName);
		
		aisacControlInfoList.Clear ();
		foreach (CriAtomEx.AisacControlInfo item in aisacControlInfoArray) {
			aisacControlInfoList.Add(item);
			// If no control has this name, aisacIDQuestionVolume1 keeps whatever value it held
			// before.
			if (item.name == "QuestionVolume1") {
				aisacIDQuestionVolume1 = item.id;
			}
		}

	}
	// 黒画面を抜けるタイミングを調整するためこんな実装になってる
	IEnumerator startBGM()
	{
		// Waits for the end of the current frame before the music and start image begin.
		yield return new WaitForEndOfFrame ();
		audio = GetComponent<CriAtomSource> ();
		acb = CriAtom.GetAcb (audio.cueSheet);

		audio.Stop ();

		GameObject canvasObj = GameObject.Find (CANVAS_OBJ_NAME);
		Transform startImageTransform = canvasObj.transform.FindChild ("ImageGameStart");
		GameObject gameObj = startImageTransform.gameObject;
		gameObj.SetActive (true);
		gameObj.GetComponent<ImageFader> ().StartFade ();

		// This playback handle is what Update polls for the block index and sequence position.
		playback = audio.Play (audio.cueName);

		acb.GetCueInfo (audio.cueName, out cueInfo);
		nextBlockIndex = 0;

		// Forces the next Update to run block-change handling.
		lastIndex = -1;

		loopCount = 0;

		GetAisacControlInfo ();
		SetupStageObject.GetComponent<SetupStage> ().setWarusomaRemoverIndicatorValue ();
	
	}
	// Use this for initialization
	void Start () {
		musicStarted = false;
		gameEnded = false;
		StartCoroutine (startBGM ());
	}

	// 例えばmovement7だったらi7からi-7までを16ステップで色塗りする
	void setKeyColor(QuestionCSV q)
	{
		KeyColor keyColor = keyboardTopObject.GetComponent<KeyColor> ();	
		if (keyColor != null) {
			if (q.scaleDispIndex != null) {
				keyColor.setScaleIndex(q.scaleDispIndex);
			}
			q.dump ();
			// CSV fingers are 1 to 5; KeyColor is given them zero-based, 0 to 4.
			keyColor.setKeyColor (q.keyIndex, q.movement, (q.finger - 1));
		}
	}

	void clearKeyColor()
	{
		KeyColor keyColor = keyboardTopObject.GetComponent<KeyColor> ();	
		if (keyColor != null) {
			keyColor.clear();
		}
	}
	void keyColorSlideTest()
	{
		int[] scaleDisp = new int[5]{0, 2, 4, 5, 7};
		KeyColor keyColor = keyboardTopObject.GetComponent<KeyColor> ();	
		keyColor.setScaleIndex (scaleDisp);

		keyColor.setKeyColor(6, 2, 0);
	}
	void startWakusoma()
	{
		if (gameEnded) {
			return;
		}
		// No characters appear at block 0 or earlier, or in a block with no ok successor.
		if (currentIndex <= 0) {
			return;
		}
		if (blockIndexList [currentIndex].ok == -1) {
			return;
		}
		// Random.value lies in [0, 1], so the character is sent out on roughly one block change in
		// four.
		if (Random.value > 0.25f) {
			return;
		}
		GameObject target = characterManager.GetComponent<CharacterManager> ().getWarusoma ();
		// Only a character that is currently inactive is launched.
		if (!target.activeSelf) {
			MoveWarusoma m = target.GetComponent<MoveWarusoma> ();
			m.setSwipeRemain (WarusomaSwipeCountManager.getSwipeCount ());
			Debug.Log ("startWakusoma");
			Debug.Log (WarusomaSwipeCountManager.getSwipeCount ());
			int removerNum = WarusomaRemoverIndicatorObject.GetComponent<WaruRemoverIndicator> ().removerNum;
			bool autoRemove = false;
			// With remover stock left, one is used up: the indicator drops to removerNum - 1, a
			// trail flies from a fixed point to the character, and WARManager's count is lowered
			// by one.
			if (removerNum > 0) {
				WarusomaRemoverIndicatorObject.GetComponent<WaruRemoverIndicator> ().startSetValue (removerNum-1);
				autoRemove = true;
				Vector3 trailStart = new Vector3 (0.0f, -3.0f, 3.0f);
				ParticleManagerObject.GetComponent<ParticleManager> ().startWarusomaTrail(trailStart, target);
				WARManager.addWarusomaAutoRemover(-1);
			}
			m.moveStartByRandomTarget (autoRemove);
		}
	}
	void moveDome()
	{
		if (currentIndex <= 0) {
			return;
		}
		if (blockIndexList [currentIndex].ok == -1) {
			return;
		}
		if (Random.value > 0.25f) {
			return;
		}
		DomeTopObject.GetComponent<DomeMovement> ().changeMode ();
	}
	void getQuestionsInBlock()
	{
		// A loop-only block keeps the previous block's list, so its questions carry over.
		if (onlyLoopBlock) {
			return;
		}
		currentQuestionList.Clear ();
		for (int i = 0; i < questionList.Count; i++) {
			if (questionList [i].blockIndex == currentIndex) {
				// Only hit is reset here; moving and keyColorSet keep their earlier values.
				questionList[i].hit = false;
				currentQuestionList.Add (questionList [i]);
			}
		}
	}

	// ひとつのフィンガーにふたつ以上の質問スライドがある場合があるのでだぶらないよう座標をセットする
	void setCharacterPositionToQuestionCSV()
	{
		int[] posYIndexNums = new int[5]{0,0,0,0,0};
		for (int i = 0; i < currentQuestionList.Count; i++) {
			// Counts per finger, so two questions on characterFinger 1 get dispPosYIndex 0 and
			// then 1. characterFinger must lie in 0 to 4 or the array index throws.
			currentQuestionList[i].dispPosYIndex = posYIndexNums[currentQuestionList[i].characterFinger];
			posYIndexNums[currentQuestionList[i].characterFinger]++;
		}
	}
	// 質問スライドがないブロックに来た時は次のブロックにスキップする
	// assemの仕様では、BT//で打鍵している（サウンドあり）がスキップされたように見えてしまうケースが還俗あるので、
	// 注意が必要（時間圃場には無いのでスキップされて当たり前だから）
	void setAutoSkipAtNoQuestionBlock()
	{
		// Runs after getQuestionsInBlock because it decides from the list just built; in a
		// loop-only block that is the carried-over list.
		if (currentQuestionList.Count > 0) {
			return;
		}
		if (currentIndex < 0) {
			return;
		}
		if (currentIndex >= blockIndexList.Count) {
			return;
		}
		int nextBlockIndex = blockIndexList [currentIndex].ok;
		if (nextBlockIndex == -1) {
			return;
		}
		// Sends playback to the block's ok target when the block has nothing to play.
		playback.SetNextBlockIndex (nextBlockIndex);
	}

	private void displayResult()
	{
		// Finds ResultTop under Canvas and then its ScrollView/Content child; only ResultTop is
		// switched on.
		keyboardTopObject.GetComponent<KeyTouch> ().gameEnd = true; // キー操作禁止  
		GameObject canvasObj = GameObject.Find (CANVAS_OBJ_NAME);
		Transform scrollViewTransform = canvasObj.transform.FindChild (RESULT_TOP_OBJ_NAME);
		ResultTopObject = scrollViewTransform.gameObject;
		scrollViewTransform = scrollViewTransform.FindChild (SCROLL_VIEW_OBJ_NAME);
		scrollViewTransform = scrollViewTransform.FindChild (CONTENT_OBJ_NAME);
		ResultContentObject = scrollViewTransform.gameObject;
		ResultTopObject.SetActive (true);
	}
	private void showClear(){
		GameObject canvasObj = GameObject.Find (CANVAS_OBJ_NAME);
		Transform gameClearTransform = canvasObj.transform.FindChild ("ImageGameClear");
		GameObject gameObj = gameClearTransform.gameObject;
		gameObj.SetActive (true);
		gameObj.GetComponent<ImageFader> ().StartFade ();
	}
	IEnumerator coroutinedisplayResult()
	{
		// Leaves the clear image four seconds on screen before the results appear.
		yield return new WaitForSeconds(4.0f);
		displayResult ();
	}
	void blockIndexChanged()
	{
		if (currentIndex == -1 && musicStarted) {            
			audio = GetComponent<CriAtomSource> ();
			audio.Stop ();

		}
		// A block with neither an ok nor a loop successor is the final one: the game ends, the
		// clear image shows, and the results follow.
		if (currentIndex != -1 && blockIndexList [currentIndex].ok == -1
		    && blockIndexList [currentIndex].loop == -1 && musicStarted) {
			gameEnded = true;
			showClear ();
			StartCoroutine ("coroutinedisplayResult");
		}

		onlyLoopBlock = false;
		// Entering a loop-only block adds one to loopCount, and any other block resets it to 0;
		// coming from a question block therefore gives 1, shown as 2.
		if ((currentIndex > 0) && (blockIndexList [currentIndex].blockType == 3)) {
			onlyLoopBlock = true;
		}
		if (onlyLoopBlock) {
			loopCount++;
		}
		else {
			loopCount = 0;
		}
		LoopCountDispObject.GetComponent<LoopCountDisp> ().dispNumber (loopCount + 1); // 0スタートではなく1スタートで表示する
		
		// Start position of this block, used by functionByLoopCount.
		blockTopSequencePos = playback.GetSequencePosition ();
		startWakusoma ();
		moveDome ();
		timeFromLoopStart = 0.0f;
		skipped = false;

		keyPushString.Clear ();
		// Key colours stay lit through loop-only blocks.
		if (!onlyLoopBlock) {
			clearKeyColor();
		}
	}
	// シーケンスポジションとループカウントの設定
	void setSequensePosAndLoopCount()
	{
		sequencePos = playback.GetSequencePosition ();
		// A backward jump means the loop restarted: for positions 900 then 100,
		// blockEndSequencePos becomes 900 and loopCount goes up by one.
		if (sequencePos < lastSequencePos) {
			blockEndSequencePos = lastSequencePos;
			// After the game ends the count is frozen, but the display is still refreshed.
			if (!gameEnded) {
				loopCount++;
			}

			LoopCountDispObject.GetComponent<LoopCountDisp> ().dispNumber (loopCount + 1); // 0スタートではなく1スタートで表示する
			
		}
		lastSequencePos = sequencePos;
	}
	void functionByLoopCount()
	{
		// ２回目ループ
		if (loopCount == 2) {
			// Runs every frame while the condition holds. Only the difference is cast to int
			// before doubling: top 1000 and end 3000 give (2000) * 2 - 100 = 3900.
			if (sequencePos > blockTopSequencePos + (-100)) {
				int length = (int)(blockEndSequencePos - blockTopSequencePos) * 2 - 100;
				characterManager.GetComponent<CharacterManager>().leaveActiveFrusomas(length);
			}
		}
		// ３回目ループ
		else if (loopCount == 3) {
			// On the third pass, 100 units before the recorded loop end, playback is sent to the
			// next block and all characters are cleared.
			if (sequencePos > blockEndSequencePos + (-100)) {
				setNextBlock();
				characterManager.GetComponent<CharacterManager>().clearAllFrusomas();
			}
		}


	}
	
	void checkStartFurusoma()
	{
		// Characters start only on the first pass of a block that is not loop-only.
		if (loopCount != 0) {
			return;
		}
		if (onlyLoopBlock) {
			return;
		}
		for (int i = 0; i < currentQuestionList.Count; i++) {
			if (currentQuestionList[i].isTimeToGo(sequencePos)) {
				// フルソマ表示
				GameObject target = characterManager.GetComponent<CharacterManager>().getNonActiveCharacter(currentQuestionList[i]);
				// With no free character the question stays not moving and is tried again next
				// frame.
				if (target != null) {
					MoveFurusoma moveFurusoma = target.GetComponent<MoveFurusoma> ();
					// go() records Time.time, which the timing score in hitFurusomaAndPlayEffect
					// later measures from.
					moveFurusoma.moveStart (currentQuestionList [i].movement, 20.0f/8.5f, currentQuestionList[i]);
					// キー表示開始
					currentQuestionList [i].go ();
				}
				else {
					Debug.Log("checkStartFurusoma target is null");
				}
			}
		}
	}
	void checkStartKeyColor()
	{
		if (loopCount != 0) {
			return;
		}
		if (onlyLoopBlock) {
			return;
		}
		for (int i = 0; i < currentQuestionList.Count; i++) {
			// checkTimeToKeySet turns false once goKey sets keyColorSet, so each question colours
			// its key once.
			if (currentQuestionList[i].checkTimeToKeySet(sequencePos)) {
				// キーの色塗りをセットする
				setKeyColor(currentQuestionList[i]);
				currentQuestionList[i].goKey();
			}
		}
	}
	// キー表示開始
	void checkStartSlideIndicator()
	{
		// This runs in every block. Indicators in loop-only blocks are left out when the list is
		// built, and each one fires once only, because started is never reset.
		for (int i = 0; i < slideIndicatorList.Count; i++) {
			if (slideIndicatorList[i].isTimeToGo(sequencePos)) {
				// Only movements of 7 and -7 animate a button; other nonzero movements do nothing
				// here.
				if (slideIndicatorList[i].movement == 7) {
					KeySlideButtonToRightObject.GetComponent<KeySlideButtonScaleAnim> ().startMove ();
				}
				else if (slideIndicatorList[i].movement == -7) {
					KeySlideButtonToLeftObject.GetComponent<KeySlideButtonScaleAnim> ().startMove ();
				}
			}
		}
	}
	void Update () {
		updating = true;
		currentIndex = playback.GetCurrentBlockIndex ();

		// Block 0 does not count as the music having started, so a -1 seen before any later block
		// does not stop the source.
		if (currentIndex > 0) {
			musicStarted = true;
		}

		// ブロックが変化した時の処理、getQuestionsInBlockの呼び出し
		if (currentIndex != lastIndex) {
			Debug.Log (currentIndex);
			blockIndexChanged();
			getQuestionsInBlock ();
			setCharacterPositionToQuestionCSV ();
			setAutoSkipAtNoQuestionBlock();
		}
		lastIndex = currentIndex;

		// The position and loop count are refreshed first because every check below reads
		// sequencePos and loopCount.
		setSequensePosAndLoopCount ();
		functionByLoopCount ();
		checkStartSlideIndicator ();
		checkStartFurusoma ();
		characterManager.GetComponent<CharacterManager> ().updateFrusomas ();
		checkStartKeyColor ();

		updating = false;
        
	}
	void OnGUI()
	{
		string name = "block index:" + currentIndex.ToString ();
		GUI.Label(questionRects[0], name );
		for (int i = 0; i < currentQuestionList.Count; i++) {
			string s = currentQuestionList[i].dumpString();
			// Row 0 holds the block index, so at most 19 questions are listed.
			if (i + 1 < questionRects.Length) {
				GUI.Label(questionRects[i+1], s );
			}
		}
		// キータッチ検出
		for (int i = 0; i < keyPushString.Count; i++) {
			if (i < 20) {
				GUI.Label(keyPushRects[i], keyPushString[i] );
			}
		}
        
	}
	public void setNextBlock()
	{
		// Uses the current block's ok target; -1 means there is none, and nothing changes.
		int nextBlockIndex = blockIndexList [currentIndex].ok;
		if (nextBlockIndex == -1) {
			return;
		}
		playback.SetNextBlockIndex (nextBlockIndex);
        
		Debug.Log ("setNextBlock nextIndex:" + nextBlockIndex);
		// ブロックターン終了時に質問の状態をリセットして、次のループに進んだら動き出すようにする
		for (int i = 0; i < questionList.Count; i++) {
			questionList[i].moving = false;
		}
         
	}
	void hitFurusomaAndPlayEffect(QuestionCSV q) {

		GameObject target = characterManager.GetComponent<CharacterManager> ().getCharacterByQuestionCSV(q);
		if (target == null) {
			return;
		}
		// Nothing scores unless the question's character is active and has a MoveFurusoma.
		if (!target.activeSelf) {
			return;
		}
		MoveFurusoma moveFurusoma = target.GetComponent<MoveFurusoma> ();
		if (moveFurusoma == null) {
			return;
		}
		moveFurusoma.catchStart ();

		// ScoreCalc : Time
		float time = q.getTimeFromStartTime();
		scoreManager.GetComponent<ScoreManager> ().addScoreByTimeFromStart (time);
		scoreManager.GetComponent<ScoreManager> ().addCountByCharacterType (q);

		Vector3 targetPos = new Vector3(target.transform.position.x, target.transform.position.y, target.transform.position.z);
		ParticleManagerObject.GetComponent<ParticleManager> ().startFire1 (q.finger, targetPos);

	}

	void clearKeyByHit(QuestionCSV q) {
		KeyColor keyColor = keyboardTopObject.GetComponent<KeyColor> ();	
		if (keyColor != null) {
			keyColor.clearByKeyIndex (q.keyIndex);
		}
	}

	// each time note hits to any key
	public void noteHitByObject(GameObject gameObject)
	{
		if (gameEnded) {
			return;
		}
		if (updating) {
			return;
		}
        
		int keyIndex = -1;
		keyIndex = KeyObjectList.Instance.getIndex (gameObject);
		Debug.Log ("noteHitByObject:" + keyIndex.ToString ());
		// Objects that KeyObjectList does not know return -1 and are ignored without any penalty.
		if (keyIndex == -1) {
			return;
		}
		string s;
		s = "key index:" + keyIndex.ToString ();
		bool foundKeyIndex = false;
		for (int i = 0; i < currentQuestionList.Count; i++) {
			// The first match in list order wins: same key, not yet hit, key coloured and
			// character moving, so one touch scores at most one question.
			if ((currentQuestionList[i].keyIndex == keyIndex) && (!currentQuestionList[i].hit) && (currentQuestionList[i].keyColorSet) && (currentQuestionList[i].moving) ) {
				hitFurusomaAndPlayEffect(currentQuestionList[i]);
				clearKeyByHit(currentQuestionList[i]);
				currentQuestionList[i].hit = true;
				foundKeyIndex = true;
				s += " hit";
				break;
			}
		}
		// A touch matching no question is counted as a wrong key.
		if (!foundKeyIndex) {
			scoreManager.GetComponent<ScoreManager> ().deleteScoreByWrongKey();
			s += " out";
		}
		keyPushString.Add (s);
        
		int hitCount = 0;
		for (int i = 0; i < currentQuestionList.Count; i++) {
			if (currentQuestionList[i].hit) {
				hitCount++;
			}
		}
        
		// With an empty question list, hitCount 0 equals the count, so any touch advances the
		// block.
		if ( hitCount == currentQuestionList.Count ) {
			setNextBlock ();
		}
	}
	
	public void stopBGM()
	{
		audio = GetComponent<CriAtomSource> ();
		audio.Stop ();

	}
	void testFunc(){
		audio.cueSheet = "hoge";
		audio.cueName = "hoge";
	}
}

/// <summary>
/// One question row: note, finger, slide movement, start position and block, plus the moving,
/// keyColorSet and hit flags that gate when it starts, colours and scores.
/// </summary>
public class QuestionCSV
{
	public string noteName;
	public int keyIndex;
	public int finger;
	public int movement;
	public int blockIndex;
	public long noteStart;
	public bool moving;
	public bool keyColorSet;

	public bool hit;

	public string scaleDisp;
	public int[] scaleDispIndex;

	public bool mute;
	
	// For Characters
	public int characterFinger; // 0がサム
	public int characterPitch;
	public int characterShift;

	public float startTime;

	public int dispPosYIndex;
	public int characterTypeIndex;
	
	/// <summary>
	/// Two octaves, C3 to B4; a name's position here (0 to 23) becomes keyIndex.
	/// </summary>
	string[] noteNamesSharp =  new string[] {"C3","Cs3","D3","Ds3","E3","F3","Fs3","G3","Gs3","A3","As3","B3",
		"C4","Cs4","D4","Ds4","E4","F4","Fs4","G4","Gs4","A4","As4","B4"};

	string[] noteNamesFlat =  new string[] {"C3","Df3","D3","Ef3","E3","F3","Gf3","G3","Af3","A3","Bf3","B3",
		"C4","Df4","D4","Ef4","E4","F4","Gf4","G4","Af4","A4","Bf4","B4"};

	string[] matNameArray = new string[]{"KeyThamb","KeyIndex","KeyMiddle","KeyRing","KeyLittle"};

	int getIndexFromNoteName(string name)
	{
		// Sharp names are checked first, then flat names; natural names appear in both at the same
		// index, and unknown names give -1.
		int index = -1;
		for ( int i = 0; i < noteNamesSharp.Length; i++ ) {		
			if (name == noteNamesSharp [i]) {		
				index = i;		
			}	
		}
		if (index == -1) {
			for ( int i = 0; i < noteNamesFlat.Length; i++ ) {
				if (name == noteNamesFlat [i]) {
					index = i;
				}
			}
		}
		return index;
	}

	// For Character
	public void calcIndex()
	{
		keyIndex = getIndexFromNoteName (noteName);
		characterFinger = finger - 1;

		characterPitch = 0;
		// Indices 12 and above are the upper octave.
		if (keyIndex >= 12) {
			characterPitch = 1;
		}

		characterShift = CharacterManager.CM_SHIFT_NORMAL;
		// Naturals contain neither letter; if a name had both, the 'f' check runs last and wins.
		if (noteName.Contains ("s")) {
			characterShift = CharacterManager.CM_SHIFT_SHARP;
		}
		if (noteName.Contains ("f")) {
			characterShift = CharacterManager.CM_SHIFT_FLAT;
		}

		// フルソマのプレハブ番号
		int c = (characterFinger + characterPitch * 5);
		int s = 0;
		// Maps shift values 0, 1, 2 to 2, 1, 0. With fingers 1 to 5, the result spans 0 to 29:
		// finger 2 in the upper octave with shift 1 gives (1 + 5) * 3 + 1 = 19.
		switch (characterShift) {
		case 0: s = 2; break;
		case 1: s = 1; break;
		case 2: s = 0; break;
		}

		characterTypeIndex = c * 3 + s;

	}
	public void dump()
	{
		Debug.Log ("QuestionCSV dump");
		Debug.Log ("noteName:" + noteName + " finger:" + finger + " movement:" 
		            + movement + " noteStart:" + noteStart + " blockIndex:" + blockIndex);
		if (scaleDispIndex != null) {
			for (int i = 0; i < scaleDispIndex.Length; i++) {
				Debug.Log ("scaleDispIndex:" + scaleDispIndex[i]);
			}
		}
	}
	public string dumpString()
	{
		string s = "note:" + noteName  
		+ " f:" + finger.ToString() 
		+ " e:" + movement.ToString() 
		+ " s:" + noteStart.ToString() 
		+ " b:" + blockIndex.ToString()
		+ " hit:" + hit.ToString()
		+ " keyColorSet:" + keyColorSet.ToString();
		return s;
	}
	
	void parseScaleIndexDisp(string line)
	{
		string[] noteNames = line.Split('_');
		// QuadRhythmのcsvでは鍵盤表示に５つ選べない例があるので、その時はこの処理を行わず
		// キートップ押下時にはq.scaleDispIndexがnull判定になり音も時も色付け表示も行わない
		if (noteNames.Length != 5) {
			return;
		}
		scaleDispIndex = new int[5];
		for (int i = 0; i < noteNames.Length; i++) {
			string matchString;
			// A leading 's' is stripped, so "sC3" looks up "C3"; an empty token makes Substring
			// throw.
			if (noteNames[i].Substring(0,1) == "s") {
				matchString = noteNames[i].Substring(1);
			} else {
			    matchString = noteNames[i];
			}
				
			scaleDispIndex[i] = getIndexFromNoteName(matchString);
		}
	}

	public void parseLine(string line)
	{
		// Columns are note, finger, movement, start and block, plus an optional sixth that is
		// either "M" for mute or a scale display list. Fewer than five columns throws.
		string[] values = line.Split(',');
		noteName = values[0];
		finger = int.Parse(values[1]);
		movement = int.Parse(values[2]);
		noteStart = System.Convert.ToInt64(values[3]);
		blockIndex = int.Parse(values[4]);
		if (values.Length >= 6) {
			if (values[5] == "M") {
				mute = true;
			} else {
				mute = false;
				scaleDisp = values[5];
				parseScaleIndexDisp(scaleDisp);
			}
		} else {
			mute = false;
		}
		// Runs last because it reads noteName and finger.
		calcIndex();
		moving = false;
		keyColorSet = false;
	}

	// 色塗りや音を聞くだけのとき（キー押下でもスコア関係ないメッセージ出さず無視）
	public bool checkTimeToGoOnly (long t)
	{
		// Open window of 60 units after the note: a note at 1000 matches positions 1001 to 1059.
		if ( (t > noteStart) && (t < noteStart + 60) ) {
			return true;
		}
		else {
			return false;
		}
	}
	public bool checkTimeToKeySet(long t)
	{
		// True from the first position strictly after noteStart until goKey is called.
		if ((keyColorSet == false) && (noteStart < t)) {
			return true;
		}
		else {
			return false;
		}		
	}
	public bool isTimeToGo (long t)
	{
		// Stays true once past noteStart until go() sets moving or the question is hit.
		if ( (moving == false) && (hit == false) && (noteStart < t) ) {
			return true;
		}
		else {
			return false;
		}
	}
	public void go()
	{
		moving = true;
		startTime = Time.time;
	}
	public void goKey()
	{
		keyColorSet = true;
	}
	public void stop()
	{
		moving = false;
	}
	public float getTimeFromStartTime()
	{
		return Time.time - startTime;
	}

		
	public bool checkFingerByMaterialName(string matName)
	{
		int finger = -1;
		for (int i = 0; i < matNameArray.Length; i++) {
			// Compares each name against a prefix of the same length, so "KeyIndex_Mat" matches
			// index 1 and passes for finger 2. A material name shorter than the name being
			// compared makes Substring throw.
			string s = matName.Substring(0,matNameArray[i].Length);
			if (matNameArray[i].Equals(s)) {
				finger = i;
				break;
			}
		}
		if (finger + 1 == this.finger) { // 指位置が合っていれば true を返す
			return true;
		}
		
		return false;
	}
}

/// <summary>
/// One-shot slide cue: isTimeToGo returns true once, then started stays set for good.
/// </summary>
public class SlideIndicator {
	public long startTime;
	public int keyIndex;
	public int finger;
	public int movement; // 7 か -7
	public int blockIndex;
	public bool started;

	public bool isTimeToGo(long sequencePos) {
		if (started) {
			return false;
		}

		// Same 60-unit open window as checkTimeToGoOnly: a start of 1500 fires for positions 1501
		// to 1559.
		if ( (startTime < sequencePos) && (sequencePos < startTime + 60) ) {
			started = true;
			return true;
		}
		return false;
	}
}
