using UnityEngine;

/// <summary>
/// Scales the element's size to the screen while keeping the 1920x1080 aspect; its position is left
/// alone.
/// </summary>
public class FItToScreenSizeOnly : MonoBehaviour {
	// オリジナルの解像度
	public int originalWidth = 1920;
	public int originalHeight = 1080;

	// Use this for initialization
	void Start () {

		// 本来の画面比率
		float targetAspect = (float)originalHeight/originalWidth;

		// 現在の画面比率
		float screenAspect = (float)Screen.height / Screen.width;

		RectTransform myRect = GetComponent<RectTransform>();

		float screenRatio = 1.0f;
		// Taller screen than 16:9 means width limits; e.g. 1080 wide gives ratio 0.5625.
		if(screenAspect > targetAspect){
			// レターボックス（上下に黒帯が入る）
			screenRatio = (float)Screen.width / originalWidth ;

		} else{
			// ピラーボックス（左右に黒帯が入る）
			screenRatio = (float)Screen.height / originalHeight ;

		}
		myRect.sizeDelta = new Vector2(myRect.sizeDelta.x * screenRatio , myRect.sizeDelta.y * screenRatio ); 
	}
	
	// Update is called once per frame
	void Update () {
	}

}
