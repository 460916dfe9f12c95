using UnityEngine;
using UnityEngine.UI;

public class LoopCountDisp : MonoBehaviour {
	
	public GameObject loopCountObj;
	
	public Sprite[] numberSprites;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void dispNumber(int num){
		
		// Only one digit sprite is shown, so counts outside 0..9 leave the image unchanged.
		if (num>9) {return;}
		if (num<0) {return;}
		
		loopCountObj.GetComponent<Image>().sprite=numberSprites[num];
	}
}
