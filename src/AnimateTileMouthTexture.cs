/*
 * Animates a mouth by stepping through six tiles of a two-column, three-row texture sheet and
 * jittering its scale on each step. Start builds one material per tile offset from the renderer's
 * current material. When the accumulated time exceeds updateTime, Update sets a random x and z
 * scale, assigns the next material, and wraps after the last. Update also stores the renderer's
 * material in the material field on the first call where that field is null.
 */
using UnityEngine;

public class AnimateTileMouthTexture : MonoBehaviour {
	float dispTime;
	public float updateTime = 0.5f;
	
	public int openFrames = 3;
	public int openRate = 8;

	int index;
	float[] uArray;
	float[] vArray;
	Vector2[] offsetArray;
	Material material;
	Material[] materialArray;

	public float xScale = -0.03937116f;
	public float zScale = 0.03247446f;

	public float xScaleMin = 0.6f;
	public float xScaleMax = 1.2f;
	public float zScaleMin = 0.6f;
	public float zScaleMax = 1.2f;
	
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
		if( material == null ) {
			// This runs before the timed swap in the same call, so it captures the renderer's
			// starting material, not a tile material.
			material = GetComponent<Renderer>().material;
		}
		if( dispTime > updateTime ) {
			dispTime = 0;
			// random scale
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
