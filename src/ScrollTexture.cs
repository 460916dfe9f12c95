using UnityEngine;

public class ScrollTexture : MonoBehaviour {
	
	Mesh mesh;
	public Renderer rend;
	public float scrollSpeed = 0.0004f;
	float offset;
	
	// Use this for initialization
	void Start () {
		// スクリプトがアタッチされているRendererを取ってくる
		rend = GetComponent<Renderer>();

		offset = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {    
		scroll ();
	}
	
	
	void scroll(){
		// 速度に合わせて、オフセットを変更する
		offset -= scrollSpeed * Time.deltaTime;
		// もし1を超えたら0に戻す
		if (offset > 1) offset = 0;
		// Offset only decreases, so this wrap is the one that keeps it within 0 to 1.
		if (offset < -0) offset = 1;

		// テクスチャのオフセット値を変更させる
		rend.material.SetTextureOffset("_MainTex", new Vector2(offset, offset));  
		
	}
}
