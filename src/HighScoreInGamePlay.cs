/*
 * Shows a score during play as five digit images.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScoreInGamePlay : MonoBehaviour {
	public GameObject[] gameObjectImageNumber ;
	public Sprite[] SpriteNumber ;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Logs the value, then ignores anything outside 0..99999 and leaves the old digits. Each place
	/// is found by subtracting the higher places: 30807 gives 3,0,8,0,7, and leading zeros are
	/// drawn. gameObjectImageNumber needs five entries and SpriteNumber ten, ordered by digit.
	/// </summary>
	public void setScore(int num){
		Debug.Log(num);
	if(num > 99999){
			return ;
		}
		if(num < 0){
			return ;
		}
		
		
		//各桁を取り出す
		int num10000 = num / 10000;
		int num1000 = (num - (10000 * num10000)) / 1000 ;
		int num100 = (num - (10000 * num10000) - (1000 * num1000)) /100 ;
		int num10 = (num - (10000 * num10000) - (1000 * num1000) -(100*num100) )/10;
		int num1 = (num - (10000 * num10000) - (1000 * num1000) -(100*num100) -(10*num10)  ) ;

		Sprite spriteNum1 = SpriteNumber[num10000];
		Sprite spriteNum2 = SpriteNumber[num1000];
		Sprite spriteNum3 = SpriteNumber[num100];
		Sprite spriteNum4 = SpriteNumber[num10];
		Sprite spriteNum5 = SpriteNumber[num1];
		
		gameObjectImageNumber[0].GetComponent<Image>().sprite = spriteNum1 ;
		gameObjectImageNumber[1].GetComponent<Image>().sprite = spriteNum2 ;
		gameObjectImageNumber[2].GetComponent<Image>().sprite = spriteNum3 ;
		gameObjectImageNumber[3].GetComponent<Image>().sprite = spriteNum4 ;
		gameObjectImageNumber[4].GetComponent<Image>().sprite = spriteNum5 ;

	}
}
