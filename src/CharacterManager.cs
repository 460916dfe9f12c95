/*
 * Pools the character prefabs. Start loads from Resources five inactive copies of each finger,
 * pitch and shift combination, each given a MoveFurusoma set from this component's mf fields. It
 * also loads one copy of each listed warusoma, with MoveWarusoma and WarusomaTouch added. Callers
 * take a free copy with getNonActiveCharacter, find the copy bound to a QuestionCSV with
 * getCharacterByQuestionCSV, and drive the copies through leaveActiveFrusomas, updateFrusomas and
 * clearAllFrusomas. These calls need Start to have run first.
 */
using UnityEngine;

public class CharacterManager : MonoBehaviour {
	/// <summary>
	/// This is the number of copies pooled per combination, and it forms the second dimension of
	/// characters.
	/// </summary>
	static int CHARCTER_LOAD_NUM = 5;

	private string[] fingerNames = new string[]{ "Thumb","Index","Middle","Ring","Little"};
	private string[] pichNames = new string[]{ "0","1"};
	private string[] shiftNames = new string[]{"Flat","Normal","Sharp"};
	private string[] warusomaNames = new string[]{"WarusomaKuro"};

	public static int CM_FINGER_THUMB = 0;
	public static int CM_FINGER_INDEX = 1;
	public static int CM_FINGER_MIDDLE = 2;
	public static int CM_FINGER_RING = 3;
	public static int CM_FINGER_LITTLE = 4;

	public static int CM_PITCH_0 = 0;
	public static int CM_PITCH_1 = 1;

	public static int CM_SHIFT_FLAT = 0;
	public static int CM_SHIFT_NORMAL = 1;
	public static int CM_SHIFT_SHARP = 2;

	public static int CM_WARU_BLACK = 1;
	public static int CM_WARU_VIOLET = 0;

	public Vector3 mfStartPos = new Vector3( 0,0,30 );
	public Vector3 mfEndOffset = new Vector3( 0,2,12 );
	public float mfSlideStepX = 4;
	public float mfSlideStepZ;
	public float mfBPM = 102;
	public float mfJumpHeight = 4;
	public float mfRollSpeed = 1; 
	public float mfRollRadious = 1;
	public float mfCatchedUpY = 15;
	public float mfSwingSpeed = 5;
	public float mfSwingRadious = 0.5f;
	public float mfLeaveSwingSpeed = 2;
	public float mfLeaveSwingRadious = 0.5f;
	public float mfCatchedScale = 0.2f;
	public float mfLeaveZ = 30;
	public float mfLeaveRadius = 30;
	
	public Vector3 mwStartPos = new Vector3( 0,0,30 );
	public Vector3 mwTargetPosRight = new Vector3( 4,0,3 );
	public Vector3 mwTargetPosLeft = new Vector3( -4,0,3 );
	public float mwJumpZ = 20;
	public float mwJumpHeight = 10;
	public float mwComeBeats = 1;
	public float mwJumpBeats = 1;
	public float mwLiveTime = 2;
	public float mwShiftSpeed = 5f;
	public float mwShiftWidth = 2f;

	public float defaultScale = 3.0f;
	public float defaultScaleW = 1.5f;

	[HideInInspector]
	public GameObject[,] characters;
	[HideInInspector]
	public string[] characterNames;

	[HideInInspector]
	public GameObject[] warusomas;

	/// <summary>
	/// Copies the inspector's mf values onto the object's MoveFurusoma and clears its questionCSV;
	/// it does nothing if the object has no MoveFurusoma.
	/// </summary>
	void setParametersToMoveFurusoma( GameObject gameObject ) {
		MoveFurusoma mf = gameObject.GetComponent<MoveFurusoma>();
		if( mf == null ) return;

		mf.startPos = new Vector3( mfStartPos.x,mfStartPos.y,mfStartPos.z );
		mf.endOffset = new Vector3( mfEndOffset.x,mfEndOffset.y,mfEndOffset.z );
		mf.slideStepX = mfSlideStepX;
		mf.slideStepZ = mfSlideStepZ;
		mf.BPM = mfBPM;
		mf.jumpHeight = mfJumpHeight;
		mf.rollSpeed = mfRollSpeed;
		mf.rollRadious = mfRollRadious;
		mf.catchedUpY = mfCatchedUpY;
		mf.swingSpeed = mfSwingSpeed;
		mf.swingRadious = mfSwingRadious;
		mf.leaveSwingSpeed = mfLeaveSwingSpeed;
		mf.leaveSwingRadious = mfLeaveSwingRadious;
		mf.catchedScale = mfCatchedScale;
		mf.leaveZ = mfLeaveZ;
		mf.leaveRadius = mfLeaveRadius;
		mf.questionCSV = null;
	}

	/// <summary>
	/// Depth-first search that starts at target itself and returns the first Transform whose name
	/// matches, or null if none does.
	/// </summary>
	Transform SearchChild(Transform target, string name) {
		if (target.name == name) return target;
		
		for( int i = 0; i < target.childCount; i++ ) {
			Transform ret = SearchChild( target.GetChild(i), name );
			if( ret != null ) return ret;
		}

		return null;
	}
	
	GameObject getGameObjectFromChild( GameObject obj,string name ) {
		Transform tr = SearchChild( obj.transform,name );
		if( tr != null ) {
			return tr.gameObject;
		} 
		return null;
	}

	/// <summary>
	/// Also binds the body, dropped-body and face children by name, and each stays null if no
	/// descendant has that name. BPM comes from mfBPM, so both kinds of character share one tempo.
	/// </summary>
	void setParametersToMoveWarusoma( GameObject gameObject ) {
		MoveWarusoma mw = gameObject.GetComponent<MoveWarusoma>();
		if( mw == null ) return;

		mw.startPos = new Vector3( mwStartPos.x,mwStartPos.y,mwStartPos.z );
		mw.jumpZ = mwJumpZ;
		mw.jumpHeight = mwJumpHeight;
		mw.comeBeats = mwComeBeats;
		mw.jumpBeats = mwJumpBeats;
		mw.liveTime = mwLiveTime;
		mw.shiftSpeed = mwShiftSpeed;
		mw.shiftWidth = mwShiftWidth;
		mw.BPM = mfBPM;

		mw.bodyStart = getGameObjectFromChild( gameObject,"waruBody");
		mw.bodyDropped = getGameObjectFromChild( gameObject,"waruBodyB");
		mw.faceStart = getGameObjectFromChild( gameObject,"FaceTop");

		mw.targetPosLeft = new Vector3( mwTargetPosLeft.x,mwTargetPosLeft.y,mwTargetPosLeft.z );
		mw.targetPosRight = new Vector3( mwTargetPosRight.x,mwTargetPosRight.y,mwTargetPosRight.z );
	}

	/// <summary>
	/// Recurses through every descendant, but not targetObject itself, and sets enabled on each
	/// Renderer it finds.
	/// </summary>
	void renderOnOffToChildlen( GameObject targetObject,bool flag ) {
		Transform trans = targetObject.transform;
		for( int ii = 0; ii < trans.childCount; ii++ ) {
			Transform tc = trans.GetChild(ii);
			Renderer renderer = tc.gameObject.GetComponent<Renderer>();
			if( renderer != null ) {
				renderer.enabled = flag;
			}
			renderOnOffToChildlen( tc.gameObject,flag );
		}
	}

	void LoadCharacters() {
		// 5 fingers × 2 pitches × 3 shifts = 30 rows, each with CHARCTER_LOAD_NUM columns.
		characters = new GameObject[ fingerNames.Length * pichNames.Length * shiftNames.Length,CHARCTER_LOAD_NUM ];
		characterNames = new string[ fingerNames.Length * pichNames.Length * shiftNames.Length ];

		int count = 0;
		for( int ii = 0; ii < fingerNames.Length; ii++ ) {
			for( int jj = 0; jj < pichNames.Length; jj++ ) {
				for( int kk = 0; kk < shiftNames.Length; kk++ ) {
					// For example, finger Index, pitch 1 and shift Sharp load
					// Prefabs/Characters/Index1Sharp into row 1 * 6 + 1 * 3 + 2 = 11.
					string charname = fingerNames[ii] + pichNames[jj] + shiftNames[kk];
					string resourceName = "Prefabs/Characters/" + charname;
					characterNames[count] = charname;

					for( int ll = 0; ll < CHARCTER_LOAD_NUM; ll++ ) {
						characters[count,ll] = Instantiate( Resources.Load( resourceName ) as GameObject );
						// Copies start inactive because the pool treats an inactive copy as free;
						// they are named charname_0 to charname_4.
						characters[count ,ll].SetActive( false );
						string objname = charname + "_" + ll.ToString();
						characters[count ,ll].name = objname;
						// The component is added before setParametersToMoveFurusoma runs, so that
						// call always finds a MoveFurusoma.
						characters[count,ll].AddComponent<MoveFurusoma>();

						setParametersToMoveFurusoma( characters[count ,ll] );
						characters[count,ll].transform.localScale = new Vector3( defaultScale,defaultScale,defaultScale );
					}
					count++;
				}
			}
		}

	}

	void LoadWarusomas() {
		warusomas = new GameObject[ warusomaNames.Length ];
		int count = 0;
		for( int ii = 0; ii < warusomaNames.Length; ii++ ) {
			string resourceName = "Prefabs/Characters/" + warusomaNames[ii];
			// The single warusoma row is built the same way, but with one copy per name and the
			// smaller defaultScaleW.
			warusomas[count] = Instantiate( Resources.Load( resourceName ) as GameObject );
			warusomas[count].SetActive( false );
			warusomas[count].AddComponent<MoveWarusoma>();
			warusomas[count].AddComponent<WarusomaTouch>();
			
			setParametersToMoveWarusoma( warusomas[count] );
			warusomas[count].transform.localScale = new Vector3( defaultScaleW,defaultScaleW,defaultScaleW );
			count++;
		}
	}

	// Use this for initialization
	void Start () {
		// Characters load before warusomas, and both pools must exist before any accessor below is
		// called.
		LoadCharacters();
		LoadWarusomas();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Finds the row with the same layout as LoadCharacters, so finger must be 0-4, pitch 0-1 and
	/// shift 0-2. It returns the first inactive copy with questionCSV cleared, or null when all
	/// five are active. The copy is left inactive.
	/// </summary>
	public GameObject getNonActiveCharacter( QuestionCSV q ) {
		int nameIndex = q.characterFinger * pichNames.Length * shiftNames.Length;
		nameIndex += q.characterPitch  * shiftNames.Length;
		nameIndex += q.characterShift;

		for( int ii = 0; ii < CHARCTER_LOAD_NUM; ii++ ) {
			if( !characters[nameIndex,ii].activeSelf ) {
				characters[nameIndex,ii].GetComponent<MoveFurusoma>().questionCSV = null;
				return characters[nameIndex,ii];
			}
		}

		return null;
	}

	/// <summary>
	/// Matches by reference on questionCSV, among active copies in the question's row only, and
	/// returns null if none matches.
	/// </summary>
	public GameObject getCharacterByQuestionCSV( QuestionCSV q ) {
		int nameIndex = q.characterFinger * pichNames.Length * shiftNames.Length;
		nameIndex += q.characterPitch  * shiftNames.Length;
		nameIndex += q.characterShift;

		for( int jj = 0; jj < CHARCTER_LOAD_NUM; jj++ ) {
			if( characters[nameIndex,jj].activeSelf ) {
				MoveFurusoma mf = characters[nameIndex,jj].GetComponent<MoveFurusoma>();
				if( ( mf != null ) &&( mf.questionCSV == q )) {
					 return characters[nameIndex,jj];
				}
			}
		}
		
		return null;
	}

	public GameObject getWarusoma() {
		// This is always the first warusoma; with one name listed, it is the only one.
		return warusomas[0];
	}

	/// <summary>
	/// Only active copies in AT_FRONT mode start leaving, with fadeTime passed through; other
	/// active copies are left alone.
	/// </summary>
	public void leaveActiveFrusomas( int fadeTime ) {
		int elementCount = characterNames.Length;
		for( int ii = 0; ii < elementCount; ii++ ) {
			for( int jj = 0; jj < CHARCTER_LOAD_NUM; jj++ ) {
				if( characters[ii,jj].activeSelf ) {
					MoveFurusoma mf = characters[ii,jj].GetComponent<MoveFurusoma>();
					if( mf.moveMode == MoveFurusoma.MoveMode.AT_FRONT ) {
						mf.leaveStart( fadeTime );
					}
				}
			}
		}
	}

	/// <summary>
	/// Deactivating every copy returns the whole pool to the free state that getNonActiveCharacter
	/// looks for.
	/// </summary>
	public void clearAllFrusomas(  ) {
		int elementCount = characterNames.Length;
		for( int ii = 0; ii < elementCount; ii++ ) {
			for( int jj = 0; jj < CHARCTER_LOAD_NUM; jj++ ) {
				characters[ii,jj].SetActive( false );
			}
		}
	}

	/// <summary>
	/// Steps each active copy by calling its updateFurusoma; inactive copies are skipped.
	/// </summary>
	public	void updateFrusomas() {
		int elementCount = characterNames.Length;
		for( int ii = 0; ii < elementCount; ii++ ) {
			for( int jj = 0; jj < CHARCTER_LOAD_NUM; jj++ ) {
				if( characters[ii,jj].activeSelf ) {
					characters[ii,jj].GetComponent<MoveFurusoma>().updateFurusoma();
				}
			}
		}
	}
}
