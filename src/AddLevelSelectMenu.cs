/*
 * Builds a horizontally scrolling level-select strip once, in Start. It first decides how many
 * stage columns to show from saved achievement scores, then sizes the content RectTransform to fit
 * them and scrolls it so the last played stage is in view. Each levelNames entry is split on '_'
 * into music, mode and length parts. Each column gets a base image, a length image, three level
 * buttons with new or crown badges, and, for hard/all stages, a free-play button. The sprite and
 * prefab arrays are read by fixed layouts: 3 modes per music, 4 lengths per mode and 9 buttons per
 * music.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class AddLevelSelectMenu : MonoBehaviour 
{
	public	string[]		levelNames;
	public	GameObject		baseImageObj;
	public	GameObject		lengthImageObj;
	public	GameObject[]	buttonObjs;
	public	GameObject[]	freeButtonObjs;
	public	GameObject[]	badgeObjs;
	public	GameObject		badgeNewObj;
	public	Sprite[]		RUReadySprites;
	public	Sprite[]		SppedFighterSprites;
	public	Sprite[]		LengthSprite;
	public	float			hSideMargine = 30.0f;
	public	float			hMargine = 12.0f;
	public	float			elementWidth = 400.0f;
	public	int				elelmentCont = 21;
	public	float			initContentsX = 3360.0f;
	public	float			yPosBaseImage = 280.0f;
	public	float			yPosLength = 230.0f;
	public	float			yPosLevelButton = 119.0f;
	public	float			yStepLevelButton = 132.0f;
	private	int				newStageIndex = -1;
	
	/// <summary>
	/// Set in Start before any column is placed; column x values are shifted by half of it so they
	/// are measured from the strip's centre.
	/// </summary>
	private	float	contentsWidth;	
	
	/// <summary>
	/// RUReadySprites and SppedFighterSprites hold one sprite per mode (easy 0, normal 1, hard 2).
	/// An unknown mode falls back to 0, and an unknown music name leaves the prefab's own sprite.
	/// </summary>
	private void addBaseImage(string levelName, string musicName, string modeName, float x)
	{
		GameObject baseImage = Instantiate(baseImageObj);
		baseImage.name = levelName + "_BaseImage";
		baseImage.transform.SetParent(gameObject.transform, false);
		float	yPos = yPosBaseImage;
		RectTransform  rect = baseImage.GetComponent<RectTransform>();
		rect.anchoredPosition = new Vector2(x, yPosBaseImage);
		int	index = 0;
		if (modeName == "easy") {
			index = 0;
		} else if (modeName == "normal") {
			index = 1;
		} else if (modeName == "hard") {
			index = 2;
		}
		if (musicName == "RUReady") {
			baseImage.GetComponent<Image>().sprite = RUReadySprites[index];
		}
		else if (musicName == "SpeedFighter") {
			baseImage.GetComponent<Image>().sprite = SppedFighterSprites[index];
		}
	}
	
	private void addLengthImage(string levelName, string mode, string length, float x)
	{
		GameObject lengthImage = Instantiate(lengthImageObj);
		lengthImage.name = levelName + "_LengthImage";
		lengthImage.transform.SetParent(gameObject.transform, false);
		RectTransform  rect = lengthImage.GetComponent<RectTransform>();
		rect.anchoredPosition = new Vector2(x, yPosLength);
		// LengthSprite holds 4 sprites per mode (lengths 1, 2, 3, all), so index = mode*4 +
		// length; normal with length "3" gives 4 + 2 = 6. An unknown length adds nothing.
		int	index = 0;
		if (mode == "easy") {
			index = 0;
		} else if (mode == "normal") {
			index = 4;
		} else if (mode == "hard") {
			index = 8;
		}
		if (length == "1") {
		} else if (length == "2") {
			index += 1;
		} else if (length == "3") {
			index += 2;
		} else if (length == "all") {
			index += 3;
		}
		lengthImage.GetComponent<Image>().sprite = LengthSprite[index];
	}
	
	private void addButtons(string levelName, string musicName, string modeName, string lengthName, float x)
	{
		GameObject	buttonObj;
		int	levelIndex = 0;
		
		int	musicIndex = 0;
		int	modeIndex = 0;
		
		// Matching here is by substring (IndexOf), unlike the exact comparisons used for the base
		// image.
		if (musicName.IndexOf("RUReady") >= 0) {
			musicIndex = 0;
		} else if (musicName.IndexOf("SpeedFighter") >= 0) {
			musicIndex = 1;
		}
		
		if (modeName.IndexOf("easy") >= 0) {
			modeIndex = 0;
		} else if (modeName.IndexOf("normal") >= 0) {
			modeIndex = 1;
		} else if (modeName.IndexOf("hard") >= 0) {
			modeIndex = 2;
		}
		
		for (int lev = 0; lev < 3; lev++) {
			// buttonObjs holds 9 prefabs per music, 3 per mode and 1 per level: SpeedFighter,
			// hard, level 2 gives 9 + 6 + 2 = 17.
			int	index = musicIndex * 9 + modeIndex * 3 + lev;
			buttonObj = Instantiate(buttonObjs[index]);
			buttonObj.name = levelName + "_Level_" + levelIndex.ToString() + "_Button";
			buttonObj.transform.SetParent(gameObject.transform, false);			
			// Levels stack downward one step apart; with the defaults they sit at y 119, -13 and
			// -145.
			float	yPos = yPosLevelButton - yStepLevelButton * levelIndex;
			RectTransform  rect = buttonObj.GetComponent<RectTransform>();
			rect.anchoredPosition = new Vector2(x, yPos);

			// バッジの表示
			int		playedTime = ScoreManager.getPlayedFromUserPref(musicName, modeName, lengthName, levelIndex);
			// An unplayed level gets the "new" badge 136 units right of the button; otherwise the
			// saved crown index picks a badge prefab, and a negative index shows none.
			if (playedTime == 0) {
				GameObject		newBadgeObj = Instantiate (badgeNewObj);
				newBadgeObj.transform.SetParent(gameObject.transform, false);			
				RectTransform	rectBadge = newBadgeObj.GetComponent<RectTransform>();
				rectBadge.anchoredPosition = new Vector2(x + 136.0f, yPos);
			} else {
				int	badgeIndex = ScoreManager.getCrownIndexFromUserPref(musicName, modeName, lengthName, levelIndex);
				if (badgeIndex >= 0) {
					GameObject badgeObj = Instantiate(badgeObjs[badgeIndex]);
					badgeObj.transform.SetParent(gameObject.transform, false);			
					RectTransform  badgeRect = badgeObj.GetComponent<RectTransform>();
					badgeRect.anchoredPosition = new Vector2(x + 136.0f, yPos);							
				}
			}
				
			levelIndex++;
		}
	}
	
	private void addFreeButton( string levelName, string musicName, float x )
	{
		int	musicIndex = 0;
		if (musicName.IndexOf("RUReady") >= 0) {
			musicIndex = 0;
		} else if (musicName.IndexOf("SpeedFighter") >= 0) {
			musicIndex = 1;
		}
		
		GameObject	buttonObj;
		buttonObj = Instantiate(freeButtonObjs[musicIndex]);
		buttonObj.name = levelName + "_Free_Button";
		buttonObj.transform.SetParent(gameObject.transform, false);			
		// Takes the fourth row slot below the three level buttons (119 - 3*132 = -277 with the
		// defaults), shifted 126 units left. Its play count is read under mode "hard", length
		// "free", level 0.
		float	yPos = yPosLevelButton - yStepLevelButton * 3;
		RectTransform  rect = buttonObj.GetComponent<RectTransform>();
		rect.anchoredPosition = new Vector2(x - 126.0f, yPos);
		
		int		playedTime = ScoreManager.getPlayedFromUserPref(musicName, "hard", "free", 0);
		if (playedTime == 0) {
			GameObject		newBadgeObj = Instantiate (badgeNewObj);
			newBadgeObj.transform.SetParent(gameObject.transform, false);			
			RectTransform	rectBadge = newBadgeObj.GetComponent<RectTransform>();
			rectBadge.anchoredPosition = new Vector2(x + 136.0f, yPos);
		}
	}
	
	/// <summary>
	/// Returns how far to scroll left so the last played stage is visible. Stages at index 0-2, or
	/// a name not in levelNames, need no offset. Index 5 gives offsetNum 3, so the offset is 3*400
	/// + 2*12 = 1224 with the defaults.
	/// </summary>
	private float calcPositionByLastPlayedStage()
	{
		string	lastPlayedStageName = StageManager.Instance.getLastPlayedStageName();
		int	foundIndex = -1;
		for (int i = 0; i < levelNames.Length; i++) {
			if (lastPlayedStageName == levelNames[i]) {
				foundIndex = i;
				break;
			}
		}
		
		if (foundIndex > 2) {
			int	offsetNum = foundIndex - 2;
			float	offset = offsetNum * elementWidth + (offsetNum - 1) * hMargine;
			return offset;
		}
		
		return 0.0f;
	}
	
	/// <summary>
	/// Returns the number of columns to show. openNum tracks the last stage whose best achievement
	/// over its three levels exceeds 0.5. Stages 0-2 are always checked, but the scan stops at the
	/// first later stage that is not cleared. Clearing stage k shows k + 2 columns: clearing stages
	/// 0 and 1 gives 3 columns. With nothing cleared, -1 is lifted to the minimum of 2. Each
	/// levelName must have at least three '_'-separated parts.
	/// </summary>
	private int calcOpenStageFromAchievement()
	{
		int minStageNum = 2;
		int	num = 0;
		int	openNum = -1;
		
		foreach (string levelName in levelNames)
		{
			string[] splitedName = levelName.Split(new char[]{'_'});
			float	maxAchievement = 0.0f;
			for (int lev = 0; lev < 3; lev++) {
				float	achievement = ScoreManager.getAchievementFromUserPref(splitedName[0], splitedName[1], splitedName[2], lev);
				if (achievement > maxAchievement) maxAchievement = achievement;
			}
			if (maxAchievement > 0.5f) openNum = num;
			else if (num > minStageNum) break;
			num++;
		}
		if (openNum != -1) openNum += minStageNum;
		if (openNum < minStageNum) openNum = minStageNum;
		return openNum;
	}

	// Use this for initialization
	void Start () 
	{
		// 表示するステージ数を決定
		int	stageNum = calcOpenStageFromAchievement();
	
		// 横幅を最終ステージ数から決定する
		RectTransform  rect = gameObject.GetComponent<RectTransform>();
		// With 3 stages and the defaults: 60 + 1200 + 24 = 1284 wide; the height is fixed at 747.
		contentsWidth = hSideMargine * 2.0f + stageNum * elementWidth + (stageNum - 1) * hMargine;
		rect.sizeDelta = new Vector2 (contentsWidth, 747);
		
		// 最後にプレイしたステージから表示位置を決定
		float positionOffset = calcPositionByLastPlayedStage();
		// Recomputed from the width, so the inspector value of initContentsX has no effect; the
		// last-played offset is then subtracted.
		initContentsX = (contentsWidth - 1920.0f - 60.0f) / 2.0f;
		rect.anchoredPosition = new Vector2(initContentsX - positionOffset, 0.0f);
		
		int	stageNo = 0;
		foreach (string levelName in levelNames)
		{
			string[] splitedName = levelName.Split(new char[]{'_'});
			// Left edge of the column: stage 2 gives 30 + 800 + 24 = 854, which becomes 854 - 642
			// + 200 = 412 after centring with a width of 1284.
			float	x = hSideMargine + stageNo * elementWidth;
			if (stageNo > 0) {
				x += stageNo * hMargine;
			}
			// Shifts from a left-edge origin to a centred one and to the column's middle.
			x -= contentsWidth * 0.5f;
			x += elementWidth * 0.5f;
			addBaseImage(levelName, splitedName[0], splitedName[1], x);
			addLengthImage(levelName, splitedName[1], splitedName[2], x);
			addButtons(levelName, splitedName[0], splitedName[1], splitedName[2], x);
			
			if (splitedName[1] == "hard" && splitedName[2] == "all") {
				addFreeButton(levelName, splitedName[0], x);
			}
			
			stageNo++;
			// levelNames may hold more entries than are unlocked; only the first stageNum get
			// columns.
			if (stageNo >= stageNum) break;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
