/*
 * Flips a renderer through six tiles of a two-column, three-row texture sheet while jittering its
 * scale. Start derives one material per tile from the renderer's current material. Whenever the
 * accumulated time passes updateTime (0.05 s by default), Update sets a random x and z scale and
 * then assigns the next material in order, wrapping after the sixth.
 */
using UnityEngine;

public class AnimateTileEyeTextureWaru : MonoBehaviour {
	float dispTime;
	public float updateTime = 0.05f;

	int index;
	float[] uArray;
	float[] vArray;
	Vector2[] offsetArray;
	Material[] materialArray;

	public float xScale = -0.048f;
	public float zScale = -0.036f;

	public float xScaleMin = 0.8f;
	public float xScaleMax = 1.2f;
	public float zScaleMin = 0.6f;
	public float zScaleMax = 1.4f;
	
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
		if( dispTime > updateTime ) {
			dispTime = 0;
			// Each axis gets its own factor: x is xScale times 0.8 to 1.2, and z is zScale times
			// 0.6 to 1.4, e.g. -0.036 * 1.4 = -0.0504; y stays 1.
			float x = xScale * Random.Range( xScaleMin, xScaleMax );
			float z = zScale * Random.Range( zScaleMin, zScaleMax );
			this.transform.localScale = new Vector3( x,1,z );
			GetComponent<Renderer>().material = materialArray[index];
			index++;
			// Wrapping on offsetArray.Length matches materialArray, since both hold six entries.
			if( index == offsetArray.Length ) index = 0;
		}	
	}
}
