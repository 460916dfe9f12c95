/*
 * Forwards a Toggle's on/off state to the looping flag of a BLockPlayerFree and a GameManagerFree.
 * Each target is updated independently, so a missing one does not block the other.
 */
using UnityEngine;
using UnityEngine.UI;

//---------------------------------------------------
public class LoopOnFreePlayToggle : MonoBehaviour {
	
	[HideInInspector]
	public　GameObject blockPlayerFreeObject;
	[HideInInspector]
	public　GameObject gameManagerFreeObject;
	//---------------------------------
	void Start () {

		// The listener is added in Start, so only later value changes are forwarded.
		Toggle toggleLoopOnFreePlay = GetComponent<Toggle>();

		//リスナー登録
		toggleLoopOnFreePlay.onValueChanged.AddListener(onValueChanged);

	}
	//----------------------------
	void Update () {
		
	}
	//--------------------------------------
	// Listenerで登録したメソッド
	protected virtual void onValueChanged(bool value) {
	
		// Set from code rather than the inspector; until one is set, toggling does nothing.
		if (blockPlayerFreeObject != null) {
			blockPlayerFreeObject.GetComponent<BLockPlayerFree>().looping=value;
		}
		if (gameManagerFreeObject == null) {return;}
	
		gameManagerFreeObject.GetComponent<GameManagerFree>().looping=value;
	}
}
