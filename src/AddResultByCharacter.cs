/*
 * Builds the result screen's tally by character. For each character type whose count in the
 * scene's ScoreManager is above zero, it instantiates an icon, a cross and two digit images. It
 * wraps them in a ResultByCharacter and lays the entries out three to a column, left to right.
 * Start first sizes this object's RectTransform from the number of entries, which also sets
 * xStart. It then places each entry and shows the five-digit total score. An object named
 * ScoreManager must exist when Start runs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class AddResultByCharacter : MonoBehaviour {
	/// <summary>
	/// Layout values in this object's local units: sideMargine pads both ends, xStep is the column
	/// width, yStep the row height and yStart the top row's y.
	/// </summary>
	public float sideMargine = 239;
	public float xStep = 430;
	public float yStep = 242;
	public float yStart = 400;

	public GameObject[] totalScoreObj;
	public Sprite[] totalScoreNumberSprite;
	public Sprite[] furusomaCountSprite;
	public Sprite[] resultCharaSprite;
	public GameObject charaImageObject ;
	public GameObject crossImageObject ;
	public GameObject numberImageObject ;

	/// <summary>
	/// Left edge of the content in local x. setContentWidth sets it to minus half the width, and
	/// every entry position adds to it.
	/// </summary>
	private float xStart ;

	private float contentsWidth;
	private float initContentsX;

	private List<ResultByCharacter> charaCountResultList ;

	/// <summary>
	/// x is the column and y the row (0 to 2). With the default fields, x=1 and y=1 give initX =
	/// xStart+239+430 and initY = 400-242 = 158. The entry is positioned even when count is outside
	/// 0..99, but in that case no digit sprites are set.
	/// </summary>
	void createCharaCountResultWithCount(Sprite charaSprite,int x,int y,int count){
		// オブジェクトを作成
		GameObject charaImage = Instantiate (charaImageObject) ;
		GameObject crossImage = Instantiate (crossImageObject) ;
		GameObject countNumberImage = Instantiate (numberImageObject) ;
		GameObject countNumberImage1 = Instantiate (numberImageObject) ;

		ResultByCharacter resultCharacter =
			new ResultByCharacter (gameObject,
		                       charaSprite,
		                       charaImage,
			                   crossImage,
			                   countNumberImage,
			                   countNumberImage1) ;

		// 位置決め
		float initX = xStart+sideMargine + xStep * x ;
		float initY = yStart - yStep * y;

		resultCharacter.setPos( initX, initY);

		// カウントのためスプライト設定
		if( count > 99) {
			return ;
		}
		if( count < 0 ) {
			return ;
		}

		// まずは二桁
		int num10 = count / 10 ;
		int num1;
		num1 = (count - num10*10);

		Sprite spriteCountNumber10 = null;
		Sprite spriteCountNumber1 = null;

		if( num10 != 0) {
			spriteCountNumber10 = furusomaCountSprite [num10];
		} 
		spriteCountNumber1 = furusomaCountSprite [num1];

		resultCharacter.setNumberSprite (spriteCountNumber10, spriteCountNumber1); 
	}
	
	void setTestCountByCharacter(){
		GameObject resultObiject = GameObject.Find("ScoreManager");
		
		resultObiject.GetComponent<ScoreManager>().addCountByCharacterType(0);
		resultObiject.GetComponent<ScoreManager>().addCountByCharacterType(1);
		resultObiject.GetComponent<ScoreManager>().addCountByCharacterType(1);
		resultObiject.GetComponent<ScoreManager>().addCountByCharacterType(1);
		resultObiject.GetComponent<ScoreManager>().addCountByCharacterType(1);
		resultObiject.GetComponent<ScoreManager>().addCountByCharacterType(1);
		resultObiject.GetComponent<ScoreManager>().addCountByCharacterType(1);
		resultObiject.GetComponent<ScoreManager>().addCountByCharacterType(1);
		resultObiject.GetComponent<ScoreManager>().addCountByCharacterType(1);
		resultObiject.GetComponent<ScoreManager>().addCountByCharacterType(1);
		resultObiject.GetComponent<ScoreManager>().addCountByCharacterType(1);
		resultObiject.GetComponent<ScoreManager>().addCountByCharacterType(1);
		resultObiject.GetComponent<ScoreManager>().addCountByCharacterType(1);
		

		resultObiject.GetComponent<ScoreManager>().addCountByCharacterType(2);
		resultObiject.GetComponent<ScoreManager>().addCountByCharacterType(2);
		resultObiject.GetComponent<ScoreManager>().addCountByCharacterType(3);
		resultObiject.GetComponent<ScoreManager>().addCountByCharacterType(4);
	}

	/// <summary>
	/// Must run before any entry is placed, because it sets xStart. It counts the types with a
	/// positive count using the same loop as Start, so the width matches the entries placed later.
	/// </summary>
	void setContentWidth(){
		GameObject resultObiject = GameObject.Find("ScoreManager");
		int countCharacter = 0;
		
		// ベスト10順に並ぶようにしている
		for(int i=0;i<10;i++){
			for(int j=2;j>=0; j--){
				int character = i * 3 + j;

				
				int count = resultObiject.GetComponent<ScoreManager>().getCountByCharacterType(character);
				if( count > 0){
					countCharacter++;
				}
				
			}
		}

		// Example with defaults: 7 entries give 7/3+1 = 3 columns and a width of 239*2+3*430 =
		// 1768, which is raised to the 1920 minimum. 13 entries give 5 columns and a width of
		// 2628.
		int row = countCharacter / 3 + 1;
		
		RectTransform myRect = gameObject.GetComponent<RectTransform>();
		contentsWidth = sideMargine * 2 + row * xStep ;
		if( contentsWidth < 1920){
			contentsWidth = 1920 ;
		}
		// The height fits three rows plus 30.
		myRect.sizeDelta = new Vector2(contentsWidth,(yStep*3)+30) ;
		// Example: a width of 2628 gives xStart -1314 and an anchored x of +1314.
		xStart = contentsWidth *(-0.5f);
		initContentsX = contentsWidth *(0.5f);
		myRect.anchoredPosition = new Vector2(initContentsX,0 );

	}

	void Start () {
		setContentWidth() ;
		charaCountResultList = new List<ResultByCharacter>() ;

		GameObject resultObiject = GameObject.Find("ScoreManager");

		int x =0,y =0;
		// ベスト10順に並ぶようにしている
		int cntCharacter = 0 ;
		// Visits types 2,1,0, then 5,4,3, and so on up to 29, so within each group of three the
		// higher index comes first. resultCharaSprite therefore needs 30 entries.
		for(int i=0;i<10;i++){
			for(int j=2;j>=0; j--){
				int character = i * 3 + j;

				
				int count = resultObiject.GetComponent<ScoreManager>().getCountByCharacterType(character);
				if(count > 0){
					// Fills each column top to bottom before moving right. The fourth entry
					// (cntCharacter 3) lands at column 1, row 0.
					x = cntCharacter / 3;
					y = cntCharacter - (x * 3); // 調整あり,yは0 ,1 , 2

					Sprite charaSprite = resultCharaSprite[character];

					createCharaCountResultWithCount(charaSprite,x,y,count);

					cntCharacter++;
				}
				
			}
		}

		dispTotalScore(ScoreManager.totalScore);

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Values above 99999 or below zero are ignored and leave the previous sprites in place. Every
	/// place is drawn, including leading zeros: 4250 gives 0,4,2,5,0. totalScoreObj needs five
	/// entries and totalScoreNumberSprite ten, ordered by digit.
	/// </summary>
	public void dispTotalScore(int num){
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


		totalScoreObj[0].GetComponent<Image>().sprite = totalScoreNumberSprite[num10000] ;
		totalScoreObj[1].GetComponent<Image>().sprite = totalScoreNumberSprite[num1000] ;
		totalScoreObj[2].GetComponent<Image>().sprite = totalScoreNumberSprite[num100] ;
		totalScoreObj[3].GetComponent<Image>().sprite = totalScoreNumberSprite[num10] ;
		totalScoreObj[4].GetComponent<Image>().sprite = totalScoreNumberSprite[num1] ;




	}
}
