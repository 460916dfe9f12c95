/*
 * Lazily created singleton over two static lists, so every caller shares them. Each line of the
 * text assets CSV/key_names and CSV/key_names_white is looked up with GameObject.Find; names not
 * found are logged and skipped. A key's position in the full list is the index used for sounds and
 * MIDI keys, and get3rdShiftGameObject steps along the white-key list. The load methods must run
 * before any lookup, otherwise lookups return -1 or null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class KeyObjectList
{
	static	KeyObjectList instance;
	static	List<GameObject>		keyObjectList;
	static	List<GameObject>		whiteKeyObjectList;
	
	KeyObjectList()
	{
	}

	public static KeyObjectList Instance {
		get {
			if (instance == null) {
				instance = new KeyObjectList();
			}
			return instance;
		}
	}
	
	public void LoadKeyObjectCSV () 
	{
		keyObjectList = new List<GameObject>();
		
		TextAsset  textAsset = Resources.Load("CSV/key_names") as TextAsset;
		StringReader reader = new StringReader (textAsset.text);
		while (reader.Peek () > -1) {
			string line = reader.ReadLine ();
			GameObject obj = GameObject.Find(line);
			// A skipped name shifts every later key down one index, so key order depends on which
			// names are present in the scene.
			if (obj == null) {
				Debug.Log("GameObject :" + line + " not found!!");						
			} else {
				keyObjectList.Add(obj);
			}
        }		
	}

	public void LoadWhiteKeyObjectCSV () 
	{
		whiteKeyObjectList = new List<GameObject>();
		
		TextAsset  textAsset = Resources.Load("CSV/key_names_white") as TextAsset;
		StringReader reader = new StringReader (textAsset.text);
		while (reader.Peek () > -1) {
			string line = reader.ReadLine ();
			GameObject obj = GameObject.Find(line);
			if (obj == null) {
				Debug.Log("GameObject :" + line + " not found!!");						
			} else {
				whiteKeyObjectList.Add(obj);
			}
        }		
	}	
	
	public int getIndex( GameObject obj ) 
	{
		if (keyObjectList == null) return -1;
		
		int index = -1;
		for (int i = 0; i < keyObjectList.Count; i++) {
			if (obj == keyObjectList[i]) {
				index = i;
				break;
			}
		}
		return index;
	}
	
	public GameObject getGameObject( int index ) 
	{
		if (keyObjectList == null) return null;
		// The index is not range-checked.
		return keyObjectList[index];
	}

	/// <summary>
	/// Finds where the key at goalIndex sits in the white-key list (the last match wins), then
	/// steps by shift, clamped to the list ends. With 14 white keys, position 12 and a shift of 3
	/// clamps to 13. A key that is not white counts as position -1, so a shift of 3 gives 2.
	/// </summary>
	public GameObject get3rdShiftGameObject( int goalIndex, int shift ) 
	{
		if (keyObjectList == null) return null;
		if (whiteKeyObjectList == null) return null;
		
		int index = -1;
		for (int i = 0; i < whiteKeyObjectList.Count; i++) {
			if (whiteKeyObjectList[i] == keyObjectList[goalIndex]) {
				index = i;
			}
		}
		
		int shiftedIndex = index + shift;
		if (shiftedIndex < 0) shiftedIndex = 0;
		if (shiftedIndex >= whiteKeyObjectList.Count) shiftedIndex = whiteKeyObjectList.Count - 1;
		return whiteKeyObjectList[shiftedIndex];
	}	
}
