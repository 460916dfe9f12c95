/*
 * Cycles a renderer through tiles of a texture sheet laid out as two columns and three rows. Start
 * builds materials from the renderer's current material, each shifted to one tile's offset. Update
 * swaps the renderer to the next of those materials each time the accumulated frame time passes
 * updateTime, and wraps back to the first.
 */
using UnityEngine;

public class AnimateTileBodyTexture : MonoBehaviour {
	float dispTime;
	public float updateTime = 0.5f;
	
	int index;
	float[] uArray;
	float[] vArray;
	Vector2[] offsetArray;
	Material[] materialArray;
	
	void Start () {
		// UVマッピングの設定
		uArray = new float[2];
		vArray = new float[3];
		uArray[0] = 0.0f;
		uArray[1] = 0.5f;
		vArray[0] = 0.0f;
		vArray[1] = 1.0f / 3.0f;
		vArray[2] = 2.0f / 3.0f;
		
		// uvの指定
		offsetArray = new Vector2[6]; 
		// The x index is ii%2 and the y index is ii/2, so ii=4 gives offset (0, 2/3).
		for( int ii = 0; ii < 6; ii++ ) {
			offsetArray[ii].x = uArray[ii%2]; // u座標の値を取り出す
			offsetArray[ii].y = vArray[ii/2]; // v座標の値を取り出す
		}
		
		// matrialを作成
		if( materialArray == null ) {
			materialArray = new Material[5];
			for( int ii = 0; ii < 5; ii++ ) {
				materialArray[ii] = new Material(Shader.Find("Unlit/Transparent"));
				materialArray[ii].CopyPropertiesFromMaterial(GetComponent<Renderer>().material);
				GetComponent<Renderer>().material.CopyPropertiesFromMaterial(materialArray[ii]);
				materialArray[ii].SetTextureOffset("_MainTex", offsetArray[ii]);
			}
		}
	}
	
	void Update () {
		dispTime += Time.deltaTime;
		if( dispTime > updateTime ) {
			// Resetting to 0 drops whatever time went past updateTime, so each interval runs
			// slightly longer than updateTime.
			dispTime = 0;
			GetComponent<Renderer>().material = materialArray[index];
			// index advances after the assignment, so the first swap shows material 0; it returns
			// to 0 on reaching materialArray.Length (5).
			index++;
			if( index == materialArray.Length ) index = 0;
		}	
	}
}
