/*
 * Holds the UI objects of one high-score row: two rank digits, a name, a five-digit score with a
 * separator, a date of two-digit year, month and day with two separators, a stage image and a
 * level text. The constructor takes objects created elsewhere and parents them all under one
 * object. setPos then places them on a shared y, and the setters fill in sprites and text. It is a
 * plain class rather than a component, so it has no Start or Update and does only what its caller
 * asks.
 */
using UnityEngine;
using UnityEngine.UI;

public class HighScoreLine {

	/// <summary>
	/// The constructor sets these fields once. The setters then fetch each object's Image or Text
	/// component, which must be present.
	/// </summary>
	public GameObject ImageBlueLine ;
	public GameObject ImageNumberRank10 ;
	public GameObject ImageNumberRank1 ;
	public GameObject TextName;
	public GameObject ImageNumberScore10000 ;
	public GameObject ImageNumberScore1000 ;
	public GameObject ImageNumberScoreCommna ;
	public GameObject ImageNumberScore100 ;
	public GameObject ImageNumberScore10 ;
	public GameObject ImageNumberScore1 ;
	public GameObject ImageDateYear10 ;
	public GameObject ImageDateYear1 ;
	public GameObject ImageDateYearSlash ;
	public GameObject ImageDateMonth10 ;
	public GameObject ImageDateMonth1 ;
	public GameObject ImageDateMonthSlash ;
	public GameObject ImageDateDate10 ;
	public GameObject ImageDateDate1 ;
	public GameObject ImageStage;
	public GameObject TextLevel ;

    /// <summary>
    /// Passing false to SetParent keeps each object's local position, rotation and scale rather
    /// than its world ones, so prefab values carry over unchanged. Any null argument throws when it
    /// is reparented.
    /// </summary>
    public HighScoreLine(GameObject parent,
	                     GameObject _ImageBlueLine,
	                     GameObject _ImageNumberRank10,
	                     GameObject _ImageNumberRank1,
	                     GameObject _TextName,
	                     GameObject _ImageNumberScore10000,
	                     GameObject _ImageNumberScore1000,
	                     GameObject _ImageNumberScoreCommna,
	                     GameObject _ImageNumberScore100,
	                     GameObject _ImageNumberScore10,
	                     GameObject _ImageNumberScore1,
	                     GameObject _ImageDateYear10,
	                     GameObject _ImageDateYear1,
	                     GameObject _ImageDateYearSlash,
	                     GameObject _ImageDateMonth10,
	                     GameObject _ImageDateMonth1,
	                     GameObject _ImageDateMonthSlash,
	                     GameObject _ImageDateDate10,
	                     GameObject _ImageDateDate1,
	                     GameObject _ImageStage,
	                     GameObject _TextLevel) {
		this.ImageBlueLine = _ImageBlueLine ;
		this.ImageNumberRank10 = _ImageNumberRank10 ;
		this.ImageNumberRank1 = _ImageNumberRank1 ;
		this.TextName = _TextName ;
		this.ImageNumberScore10000 = _ImageNumberScore10000 ;
		this.ImageNumberScore1000 = _ImageNumberScore1000 ;
		this.ImageNumberScoreCommna = _ImageNumberScoreCommna ;
		this.ImageNumberScore100 = _ImageNumberScore100 ;
		this.ImageNumberScore10 = _ImageNumberScore10 ;
		this.ImageNumberScore1 = _ImageNumberScore1 ;
		this.ImageDateYear10 = _ImageDateYear10 ;
		this.ImageDateYear1 = _ImageDateYear1 ;
		this.ImageDateYearSlash = _ImageDateYearSlash ;
		this.ImageDateMonth10 = _ImageDateMonth10 ;
		this.ImageDateMonth1 = _ImageDateMonth1 ;
		this.ImageDateMonthSlash = _ImageDateMonthSlash ;
		this.ImageDateDate10 = _ImageDateDate10;
		this.ImageDateDate1 = _ImageDateDate1;
		this.ImageStage = _ImageStage ;
		this.TextLevel = _TextLevel ;

		this.ImageBlueLine.transform.SetParent(parent.transform, false);
		this.ImageNumberRank10.transform.SetParent(parent.transform, false);
		this.ImageNumberRank1.transform.SetParent(parent.transform, false);
		this.TextName.transform.SetParent(parent.transform, false);
		this.ImageNumberScore10000.transform.SetParent(parent.transform, false);
		this.ImageNumberScore1000.transform.SetParent(parent.transform, false);
		this.ImageNumberScoreCommna.transform.SetParent(parent.transform, false);
		this.ImageNumberScore100.transform.SetParent(parent.transform, false);
		this.ImageNumberScore10.transform.SetParent(parent.transform, false);
		this.ImageNumberScore1.transform.SetParent(parent.transform, false);
		this.ImageDateYear10.transform.SetParent(parent.transform, false);
		this.ImageDateYear1.transform.SetParent(parent.transform, false);
		this.ImageDateYearSlash.transform.SetParent(parent.transform, false);
		this.ImageDateMonth10.transform.SetParent(parent.transform, false);
		this.ImageDateMonth1.transform.SetParent(parent.transform, false);
		this.ImageDateMonthSlash.transform.SetParent(parent.transform, false);
		this.ImageDateDate10.transform.SetParent(parent.transform, false);
		this.ImageDateDate1.transform.SetParent(parent.transform, false);
		this.ImageStage.transform.SetParent(parent.transform, false);
		this.TextLevel.transform.SetParent(parent.transform, false);
		
	}

	/// <summary>
	/// Resizes the target by screenScale and turns a top-left design coordinate into an anchored
	/// position from the centre. With scale 0.5, width 1920 and height 1080, the point (0,0) gives
	/// (-480, 270). The size is multiplied each time, so a second call shrinks it again.
	/// </summary>
	private void posAndSizeToInstanciatedObject(GameObject target , float xPos,float yPos , float screenScale,float originalWidth,float originalHeight){
		// サイズ
		RectTransform myRect = target.GetComponent<RectTransform>();
		myRect.sizeDelta = new Vector2(myRect.sizeDelta.x * screenScale , myRect.sizeDelta.y * screenScale ); 
		
		// 位置
		float dx =  screenScale * (xPos - originalWidth / 2 );
		float dy =  screenScale * (originalHeight - yPos - originalHeight / 2); // オリジナルの座標は左上指定なので変換	
		myRect.anchoredPosition = new Vector2(dx,dy); 

	}

	/// <summary>
	/// Multiplies the current font size, so a second call scales it again. The cast truncates: 40
	/// at a scale of 0.667 becomes 26.
	/// </summary>
	private void setFontSizeByScreenScale(GameObject target , float screenScale){
		Text myText = target.GetComponent<Text>();
		myText.fontSize = (int)(screenScale * myText.fontSize);
	}
 
	/// <summary>
	/// Sets the anchored position directly, with no scaling or flipping.
	/// </summary>
	private void setPosToObject(GameObject target , float xPos,float yPos){
		RectTransform myRect = target.GetComponent<RectTransform>();
		
		// 位置
		myRect.anchoredPosition = new Vector2(xPos,yPos); 

	}

	/// <summary>
	/// Takes sprites rather than numbers, so the caller chooses which digit sprites to show.
	/// </summary>
	public void setImageToRankNumber(Sprite Rank10Sprite,Sprite Rank1Sprite) {
		this.ImageNumberRank10.GetComponent<Image>().sprite = Rank10Sprite;
		this.ImageNumberRank1.GetComponent<Image>().sprite = Rank1Sprite ;
	}

	/// <summary>
	/// Sprites are given in left-to-right display order, with the separator between the thousands
	/// and hundreds digits.
	/// </summary>
	public void setImageToScoreNumber(Sprite SpriteNumberScore10000,
	                                  Sprite SpriteNumberScore1000,
	                                  Sprite SpriteNumberScoreCommna,
	                                  Sprite SpriteNumberScore100,
	                                  Sprite SpriteNumberScore10,
	                                  Sprite SpriteNumberScore1) {
		this.ImageNumberScore10000.GetComponent<Image>().sprite = SpriteNumberScore10000;
		this.ImageNumberScore1000.GetComponent<Image>().sprite = SpriteNumberScore1000 ;
		this.ImageNumberScoreCommna.GetComponent<Image>().sprite = SpriteNumberScoreCommna ;
		this.ImageNumberScore100.GetComponent<Image>().sprite = SpriteNumberScore100 ;
		this.ImageNumberScore10.GetComponent<Image>().sprite = SpriteNumberScore10 ;
		this.ImageNumberScore1.GetComponent<Image>().sprite = SpriteNumberScore1 ;
	}

	/// <summary>
	/// Same pattern for the date: eight sprites in left-to-right order, two digits per field with a
	/// separator after year and month.
	/// </summary>
	public void setImageToDateNumber(Sprite SpriteDateYear10,
	                                 Sprite SpriteDateYear1,
	                                 Sprite SpriteDateYearSlash,
	                                 Sprite SpriteMonth10,
	                                 Sprite SpriteMonth1,
	                                 Sprite SpriteMonthSlash,
	                                 Sprite SpriteDate10,
	                                 Sprite SpriteDate1) {
		this.ImageDateYear10.GetComponent<Image>().sprite = SpriteDateYear10 ;
		this.ImageDateYear1.GetComponent<Image>().sprite = SpriteDateYear1 ;
		this.ImageDateYearSlash.GetComponent<Image>().sprite = SpriteDateYearSlash ;
		this.ImageDateMonth10.GetComponent<Image>().sprite = SpriteMonth10 ;
		this.ImageDateMonth1.GetComponent<Image>().sprite = SpriteMonth1 ;
		this.ImageDateMonthSlash.GetComponent<Image>().sprite = SpriteMonthSlash ;
		this.ImageDateDate10.GetComponent<Image>().sprite = SpriteDate10 ;
		this.ImageDateDate1.GetComponent<Image>().sprite = SpriteDate1 ;

	}

	/// <summary>
	/// Sets both strings exactly as given, with no formatting or checks.
	/// </summary>
	public void setTexts(string name, string level) {
		this.TextName.GetComponent<Text>().text = name ;
		this.TextLevel.GetComponent<Text>().text = level;
	}
	
	public void setStageImage(Sprite SpriteStage) {
		this.ImageStage.GetComponent<Image>().sprite = SpriteStage;
	}

	/// <summary>
	/// The x offsets are fixed values in the parent's local space and only y varies, so the caller
	/// spaces the rows. Score and date digits sit 46 apart, and the score separator sits between
	/// the thousands and hundreds digits at -78.
	/// </summary>
	public void setPos( float y){

		setPosToObject(ImageBlueLine, 0f  , y);
		setPosToObject(ImageNumberRank10, -887f, y);
		setPosToObject(ImageNumberRank1, -841f, y);
		// The name text sits 9 below the row's y so it lines up with the digit images.
		setPosToObject(TextName, -500, y-9f);
		setPosToObject(ImageNumberScore10000, -159, y);
		setPosToObject(ImageNumberScore1000, -113, y);
		setPosToObject(ImageNumberScoreCommna, -78, y);
		setPosToObject(ImageNumberScore100, -43, y);
		setPosToObject(ImageNumberScore10, 3 , y );
		setPosToObject(ImageNumberScore1, 49 , y );
		setPosToObject(ImageDateYear10, 146 , y);
		setPosToObject(ImageDateYear1, 192 , y);
		setPosToObject(ImageDateYearSlash, 238 , y);
		setPosToObject(ImageDateMonth10, 284 , y);
		setPosToObject(ImageDateMonth1, 330 , y);
		setPosToObject(ImageDateMonthSlash, 376 , y);
		setPosToObject(ImageDateDate10, 422 , y);
		setPosToObject(ImageDateDate1, 468 , y);
		// The stage image and level text share x 729, stacked 20 above and 28 below the row's y.
		setPosToObject(ImageStage ,729,y + 20f );
		setPosToObject(TextLevel ,729,y - 28f );

		
	}
}
