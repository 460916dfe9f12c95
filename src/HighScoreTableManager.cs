//---------------------------------------------------
//---------------------------------------------------

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//---------------------------------------------------
//---------------------------------------------------
public class HighScoreLineManager : MonoBehaviour {

	/// <summary>
	/// Row prefabs: the Odd and Even blue lines alternate as row backgrounds. ImageNumberObject is
	/// cloned for every rank, score and date character, including the date slashes. The two Text
	/// prefabs supply the name and level text.
	/// </summary>
	public GameObject ImageBlueLineOddObject;
	public GameObject ImageBlueLineEvenObject;
	public GameObject ImageNumberObject;
	public GameObject ImageCommaObject;
	public GameObject ImageStageObject;
	public GameObject Text52PtObject;
	public GameObject Text44PtObject;
	/// <summary>
	/// Indices 0-9 are used as digits, 10 as the comma and 11 as the slash, so the array needs at
	/// least twelve entries. StageNameSprits uses 0 for a stage name containing aomori and 1 for
	/// tokyo.
	/// </summary>
	public Sprite[]   SpriteNumber;
	public Sprite[]   StageNameSprits;
	
	/// <summary>
	/// Set in Start: the content height (at least seven rows of yStep), its initial anchored y, and
	/// the y of row 0. yStep is the vertical distance between rows.
	/// </summary>
	private float contentsHight;
	private float initContentsY;
	private float yStart;
	public  float yStep=132.0f;

	//-------------------------------
	//-------------------------------
	private HighScoreLine createHighScoreLine(int y){
	
		// The row index picks the stripe: even indexes (the first, third, ... rows) use the Odd
		// prefab and odd indexes use the Even prefab.
		GameObject imageBlueLineObject=null;
		if (y%2==0) {
			imageBlueLineObject=Instantiate(ImageBlueLineOddObject);
		} else {
			imageBlueLineObject=Instantiate(ImageBlueLineEvenObject);
		}
		// Each clone is made separately, so a row has twenty objects: background, two rank digits,
		// name text, five score digits and a comma, eight date characters, stage image and level
		// text.
		GameObject imageRankHighNumberObject=Instantiate(ImageNumberObject);
		GameObject imageRankLowNumberObject=Instantiate(ImageNumberObject);
		GameObject textNameObject		   =Instantiate(Text52PtObject);
		GameObject imageScoreDigit5Object  =Instantiate(ImageNumberObject);
		GameObject imageScoreDigit4Object  =Instantiate(ImageNumberObject);
		GameObject imageScorecommaObject   =Instantiate(ImageCommaObject);
		GameObject imageScoreDigit3Object  =Instantiate(ImageNumberObject);
		GameObject imageScoreDigit2Object  =Instantiate(ImageNumberObject);
		GameObject imageScoreDigit1Object  =Instantiate(ImageNumberObject);
		
		GameObject imageDateYearHighObject  =Instantiate(ImageNumberObject);
		GameObject imageDateYearLowObject   =Instantiate(ImageNumberObject);
		GameObject imageDateSlash1Object    =Instantiate(ImageNumberObject);
		GameObject imageDateMonthHighObject =Instantiate(ImageNumberObject);
		GameObject imageDateMonthLowObject  =Instantiate(ImageNumberObject);
		GameObject imageDateSlash2Object    =Instantiate(ImageNumberObject);
		GameObject imageDateDayHighObject   =Instantiate(ImageNumberObject);
		GameObject imageDateDayLowObject    =Instantiate(ImageNumberObject);
		
		GameObject imageStageObject			=Instantiate(ImageStageObject);
		GameObject textLevelObject		    =Instantiate(Text44PtObject);

		HighScoreLine hsLine=new HighScoreLine(gameObject,
			imageBlueLineObject,
			imageRankHighNumberObject,
			imageRankLowNumberObject,
			textNameObject,
			imageScoreDigit5Object,
			imageScoreDigit4Object,
			imageScorecommaObject,
			imageScoreDigit3Object,
			imageScoreDigit2Object,
			imageScoreDigit1Object,
			imageDateYearHighObject,
			imageDateYearLowObject,
			imageDateSlash1Object,
			imageDateMonthHighObject,
			imageDateMonthLowObject,
			imageDateSlash2Object,
			imageDateDayHighObject,
			imageDateDayLowObject,
			imageStageObject,
			textLevelObject);

		// Rows run downward from yStart; with yStart 422 and yStep 132, row 2 sits at 422 - 264 =
		// 158.
		float yPos=yStart-y*yStep;
		hsLine.setPos(yPos);
		return hsLine;
	}
	//-------------------------------
	private void createHighScoreLineOnlyBG(int y){
		// A filler row with only the stripe, using the same alternation and position rule as a
		// full row, to pad the table to seven rows. The wrapper object is not kept after
		// positioning.
		GameObject imageBlueLineObject=null;
		if (y%2==0) {
			imageBlueLineObject=Instantiate(ImageBlueLineOddObject);
		} else {
			imageBlueLineObject=Instantiate(ImageBlueLineEvenObject);
		}
		HighScoreLineOnlyBG hsOnlyBG=new HighScoreLineOnlyBG(gameObject,
		                                                     imageBlueLineObject);
		
		float yPos=yStart-y*yStep;
		hsOnlyBG.setPos(yPos);
	}
	//-------------------------------
	//-------------------------------
	private void setRankingToHighScoreLine(HighScoreLine hsLine,int num){
		// Ranks outside 0-99 leave the rank sprites unset. Example: 7 gives digits 0 and 7, shown
		// as 07.
		if (num>99) {return;}
		if (num<0 ) {return;}

		int digit1 = num/10 ;
		int digit0 = num - 10*digit1;

		Sprite imageRankHigh=SpriteNumber[digit1];
		Sprite imageRankLow =SpriteNumber[digit0];
		hsLine.setImageToRankNumber(imageRankHigh,imageRankLow);
	}
	//-------------------------------
	private void setScoreToHighScoreLine(HighScoreLine hsLine,int num){

		Debug.Log (num);
		// Only 0-99999 is drawn; any other value leaves the score images as they are. Example:
		// 12345 splits into 1, 2, 3, 4, 5 and shows as 12,345, while 950 shows as 00,950 because
		// leading zeros are kept.
		if (num>99999) {return;}
		if (num<0 ) {return;}
		
		int D4=num/10000 ;
		int D3=(num-D4*10000)/1000 ;
		int D2=(num-(D4*10000+D3*1000))/100;
		int D1=(num-(D4*10000+D3*1000+D2*100))/10;
		int D0=num-(D4*10000+D3*1000+D2*100+D1*10);

		Sprite imageD4=SpriteNumber[D4];
		Sprite imageD3=SpriteNumber[D3];
		Sprite imageD2=SpriteNumber[D2];
		Sprite imageD1=SpriteNumber[D1];
		Sprite imageD0=SpriteNumber[D0];
		Sprite imageComma=SpriteNumber[10];

		Debug.Log (D4);
		Debug.Log (D3);
		Debug.Log (D2);
		Debug.Log (D1);
		Debug.Log (D0);

		hsLine.setImageToScoreNumber(imageD4,
			                         imageD3,
			                         imageComma,
			                         imageD2,
			                         imageD1,
			                         imageD0);
	}
	//-------------------------------
	private void calcDigitFromNumber(int num,int[] digit){
		// Writes the tens into digit[0] and the units into digit[1]. A value outside 0-99 leaves
		// the array untouched, so the fresh zeroed arrays below then show 00.
		if (num>99) {return;}
		if (num<0 ) {return;}
		
		digit[0] = num/10 ;
		digit[1] = num - 10*digit[0];
	}
	//-------------------------------
	private void setDateToHighScoreLine(HighScoreLine hsLine,
	                                    int year,int month,int day){
		int[] digitYear =new int[2];
		int[] digitMonth=new int[2];
		int[] digitDay  =new int[2];
		
		calcDigitFromNumber(year ,digitYear );
		calcDigitFromNumber(month,digitMonth);
		calcDigitFromNumber(day  ,digitDay  );

		// The layout is year, slash, month, slash, day, with two digits each; both slashes use
		// sprite 11.
		hsLine.setImageToDateNumber(SpriteNumber[digitYear[0] ],
			                        SpriteNumber[digitYear[1] ],
				                    SpriteNumber[11],//slash sprite

			                        SpriteNumber[digitMonth[0]],
			                        SpriteNumber[digitMonth[1]],
				                    SpriteNumber[11],//slash sprite

			                        SpriteNumber[digitDay[0]]  ,
			                        SpriteNumber[digitDay[1]]  );
	}
	//-------------------------------
	private void createHighScoreLineAndSetValue(int index,
	                                            int rank,int score,
	                                            int year,int month,int day,
	                                            string lineName,string stageName,string level){
		// Builds the row first, then fills in rank, score, date, texts and stage, since each
		// setter works on the row's objects.
		HighScoreLine hsLine=createHighScoreLine(index);
		
		setRankingToHighScoreLine(hsLine,rank);
		setScoreToHighScoreLine(hsLine,score);
		setDateToHighScoreLine(hsLine,year,month,day);

		hsLine.setTexts(lineName,level);

		Sprite stageNameSprite=null;
		// No match leaves the stage sprite null.
		if (stageName.IndexOf("aomori")>=0) {
			stageNameSprite=StageNameSprits[0];	
		} else if (stageName.IndexOf("tokyo")>=0) {
			stageNameSprite=StageNameSprits[1];	
		}
		hsLine.setStageImage(stageNameSprite);

	}
	//-------------------------------
	void Start () {

		// The default list is loaded and built only once per run. User preferences are reloaded
		// and merged on every Start, and the count returned by the merge decides how many rows are
		// drawn.
		if (ScoreManager.isDefaultHighScoreLoaded()==false) 
		{
			//ロード
			ScoreManager.LoadDefaultHighScoreCSV();
		
			//登録リストを作成
			ScoreManager.createDefaultHighScoreList();
		}

		//ユーザープリファレンスをロード
		int num=ScoreManager.loadUserPrefHighScoreList();


		num=ScoreManager.margeHighScoreList();
		Debug.Log(num);	

		RectTransform rtContents=gameObject.GetComponent<RectTransform>();

		// Content is sized for at least seven rows. Example: 3 entries give a height of 7 × 132 =
		// 924, yStart 462 - 40 = 422 and an initial y of -462.
		if (num < 7) {
			contentsHight = (7)*yStep;
			yStart=contentsHight/2.0f -40; //40 補正値 タイトル分 最初の行を下にシフト
		}else{
			contentsHight = (num)*yStep;
			yStart=contentsHight/2.0f -40; //40 補正値 タイトル分 最初の行を下にシフト
		}
		rtContents.sizeDelta=new Vector2(1920.0f,contentsHight);

		initContentsY=-1.0f*contentsHight/2.0f;
		rtContents.anchoredPosition=new Vector2(0.0f,initContentsY);

		for (int i=0;i<num;i++) {
			// The rank shown is the list position plus one, so the order after the merge is the
			// ranking order.
			HighScoreElement hse=ScoreManager.getElement(i);

			createHighScoreLineAndSetValue(i,i+1,
			                               hse.score,
			                               hse.year,hse.month,hse.day,
			                               hse.name,hse.stageName,hse.levelName);
		}
		// Padding uses indexes num to 6, so the stripes keep alternating after the last entry.
		if (num<7){
			for(int i=num;i<7;i++){
				createHighScoreLineOnlyBG(i);
			}
		}
	}
	//-------------------------------
	void Update () {
	
	}
}
//---------------------------------------------------
//---------------------------------------------------
public class HighScoreLineOnlyBG {
	
	public GameObject ImageBlueLine;
	//-------------------------------
	public HighScoreLineOnlyBG(GameObject parent,
	                           GameObject _ImageBlueLine){
		// SetParent with worldPositionStays false keeps the prefab's local layout under the table
		// content, and setPos then changes only y, with x fixed at 0.
		ImageBlueLine=_ImageBlueLine;
		
		ImageBlueLine.transform.SetParent(parent.transform,false);
	}
	//-------------------------------
	private void setPosToObject(GameObject target,float xPos,float yPos){
		RectTransform rt=target.GetComponent<RectTransform>();
		rt.anchoredPosition=new Vector2(xPos,yPos);
	}
	//-------------------------------
	public void setPos(float y){
		setPosToObject(ImageBlueLine,0.0f,y);
	}
}
//---------------------------------------------------
//---------------------------------------------------
public class HighScoreOkButton : MonoBehaviour {
	public GameObject highScoreTop;
	/// <summary>
	/// highScoreNameInput must hold an InputField; highScoreNameTooLong is shown when the name is
	/// too long.
	/// </summary>
	public GameObject highScoreNameInput;
	public GameObject highScoreNameTooLong;
    //------------------
    void Start()
    {

    }

    //------------------
    // Update is called once per frame
    void Update()
    {

    }

    //------------------
    public void onClicked()
    {

        string chkName = highScoreNameInput.GetComponent<InputField>().text;
        // An empty name is not saved; the field asks for one instead.
        if (string.IsNullOrEmpty(chkName))
        {
            highScoreNameInput.GetComponent<InputField>().text = "Input Your Name";
            return;
        }

        // A name of 11 or more characters shows the warning and returns without saving; exactly 10
        // characters is accepted.
        if (chkName.Length > 10)
        {
            highScoreNameTooLong.SetActive(true);
            return;
        }

        // The music name and level string are stored along with the score.
        string music = StageManager.Instance.getMusicName();
        string level = StageManager.Instance.getLevelString();

        Debug.Log(ScoreManager.totalScore);
        ScoreManager.addHighScore(ScoreManager.totalScore,
            highScoreNameInput.GetComponent<InputField>().text,
            music, level);

        ScoreManager.saveHighScore();

        GameObject gameMan = GameObject.Find("GameManager");
        gameMan.GetComponent<GameManager>().StopBGM();

        // Loading the HighScore scene is the last step, after the score is added and saved and the
        // BGM is stopped through the GameManager object found by name.
        SceneManager.LoadScene("HighScore");
    }

}
