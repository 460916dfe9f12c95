/*
 * Scales this RectTransform from a 1920x1080 design to the current screen and moves it to a spot
 * given in design pixels measured from the top-left.
 */
using UnityEngine;

public class FitToScreen : MonoBehaviour {
	// オリジナルの解像度
	public int originalWidth = 1920;
	public int originalHeight = 1080;

	// 初期位置は画像の左下になっているので、左上の座標をもっておくことにした
	public Vector2 originalPos;

	// Use this for initialization
	void Start () {

		
		// 本来の画面比率
		float targetAspect = (float)originalHeight/originalWidth;

		// 現在の画面比率
		float screenAspect = (float)Screen.height / Screen.width;

		RectTransform myRect = GetComponent<RectTransform>();

		float screenRatio = 1.0f;
		// A screen taller than the design fits by width, otherwise by height, so the whole design
		// stays visible. Example: 1280x720 gives 720/1080, about 0.667.
		if(screenAspect > targetAspect){
			// レターボックス（上下に黒帯が入る）
			screenRatio = (float)Screen.width / originalWidth ;

		} else{
			// ピラーボックス（左右に黒帯が入る）
			screenRatio = (float)Screen.height / originalHeight ;

		}
		myRect.sizeDelta = new Vector2(myRect.sizeDelta.x * screenRatio , myRect.sizeDelta.y * screenRatio ); 

		int wid = Screen.width /2;
		int hei = Screen.height /2;

		// まずスケール
		float dx =  screenRatio * (originalPos.x - originalWidth / 2f );
		// originalPos y counts downward, so it is flipped and both axes are centred. At a ratio of
		// 0.667, originalPos (0,0) gives (-640, 360).
		float dy =  screenRatio * (originalHeight - originalPos.y - originalHeight / 2f);

		myRect.anchoredPosition = new Vector2(dx,dy); 
		
	}
	
	// Update is called once per frame
	void Update () {
	}

}
