/*
 * Animates an eye by showing a random tile from a sheet split into three columns, rescaling the
 * object at random, and spinning it. Start builds three materials from the renderer's current
 * material, each offset to one column. Each time the accumulated time exceeds updateTime, Update
 * assigns a random one of them and picks a new localScale around xScale and yScale. Every frame it
 * also rotates the object about its local y axis while closeCount is zero; otherwise it holds the
 * object at -90 degrees about x.
 */
using UnityEngine;

public class AnimateTileEyeTexture : MonoBehaviour {
	float dispTime;
	public float updateTime = 0.5f;

	int closeFrames = 2;
	int closeCount;
	public int closeRate = 8;

	float[] uArray;
	float[] vArray;
	Vector2[] offsetArray;
	Material material;
	Material[] materialArray;

	public float xScale = -0.04f;
	public float yScale = 0.04f;

	public float rotSpeed = 90f;
	
	void Start () {
		// UVマッピングの設定
		uArray = new float[3];
		vArray = new float[1];
		for( int ii = 0; ii < 3; ii++ ) {
			uArray[ii] = ii / 3.0f;
		}
		for( int ii = 0; ii < 1; ii++ ) {
			// With only one entry, vArray holds just 0, so every tile uses a v offset of 0.
			vArray[ii] = ii / 3.0f;
		}

		// uvの指定
		offsetArray = new Vector2[3]; 
		for( int ii = 0; ii < 3; ii++ ) {
			offsetArray[ii].x = uArray[ii]; // u座標の値を取り出す
			offsetArray[ii].y = vArray[0]; // v座標の値を取り出す
		}
		
		// matrialを作成
		if( materialArray == null ) {
			materialArray = new Material[3];
			for( int ii = 0; ii < 3; ii++ ) {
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
			// Random.Range with int arguments excludes the upper bound, so the index is 0, 1 or 2.
			GetComponent<Renderer>().material = materialArray[ Random.Range( 0,materialArray.Length ) ];
			// random scale
			float x = Random.Range( 0.8f,1.2f ) * xScale;
			float y = Random.Range( 0.8f,1.2f ) * yScale;
			// The y factor goes into z and localScale.y stays 1; with xScale -0.04, x falls
			// between -0.048 and -0.032.
			this.transform.localScale = new Vector3( x,1,y );
		}

		float rot;
		if( closeCount == 0 ) {
			// This is degrees per frame: rotSpeed 90 times 10 gives 900 degrees per second.
			rot = Time.deltaTime * rotSpeed * 10;
			this.transform.Rotate( 0,rot,0 );
		}else {
			this.transform.localRotation = Quaternion.Euler( new Vector3( -90,0,0 ) );
		}
	}
}
