/*
 * Cycles a hair object through six tiles of a two-column, three-row texture sheet and gives it a
 * fresh random x and z scale on every step. Start derives one material per tile offset from the
 * renderer's current material. Update waits for the accumulated time to reach updateTime, then
 * rescales the object and assigns the next material, wrapping after the last.
 */
using UnityEngine;

public class AnimateTileHairTexture : MonoBehaviour {
	float dispTime;
	public float updateTime = 0.5f;

	int index;
	float[] uArray;
	float[] vArray;
	Vector2[] offsetArray;
	Material[] materialArray;

	public float xScale = -0.03f;
	public float zScale = -0.07f;

	public float xScaleMin = 0.8f;
	public float xScaleMax = 1.2f;
	public float zScaleMin = 0.8f;
	public float zScaleMax = 1.2f;

	Vector3 scaleVec;
	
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
		for( int ii = 0; ii < 6; ii++ ) {
			offsetArray[ii].x = uArray[ii%2]; // u座標の値を取り出す
			offsetArray[ii].y = vArray[ii/2]; // v座標の値を取り出す
		}
		
		// matrialを作成
		if( materialArray == null ) {
			materialArray = new Material[6];
			for( int ii = 0; ii < 6; ii++ ) {
				materialArray[ii] = new Material(Shader.Find("Unlit/Transparent"));
				materialArray[ii].CopyPropertiesFromMaterial(GetComponent<Renderer>().material);
				GetComponent<Renderer>().material.CopyPropertiesFromMaterial(materialArray[ii]);
				materialArray[ii].SetTextureOffset("_MainTex", offsetArray[ii]);
			}
		}
	}

	void Update () {
		dispTime += Time.deltaTime;
		// The < test means a step happens as soon as dispTime equals or exceeds updateTime.
		if( dispTime < updateTime ) return;

		dispTime = 0;
		// With xScale -0.03 and factors from 0.8 to 1.2, x falls between -0.024 and -0.036; z
		// likewise spans -0.056 to -0.084.
		float x = xScale * Random.Range( xScaleMin, xScaleMax );
		float z = zScale * Random.Range( zScaleMin, zScaleMax );
		// The components of the scaleVec field are overwritten on every step, with y reset to 1,
		// and then assigned as localScale.
		scaleVec.x = x;
		scaleVec.y = 1;
		scaleVec.z = z;
		this.transform.localScale = scaleVec;
		GetComponent<Renderer>().material = materialArray[index];
		index++;
		if( index == offsetArray.Length ) index = 0;
	}
}
