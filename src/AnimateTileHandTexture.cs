/*
 * Plays a hand animation from a sheet of five columns and three rows, stepping through one row's
 * five frames at a time while orienting itself to the main camera. size selects the row and index
 * selects the frame. After each full row, size drops by one toward 0, and a random draw can send
 * it back to row 2. Every frame the object is re-aimed from the camera's rotation.
 */
using UnityEngine;

public class AnimateTileHandTexture : MonoBehaviour {
	float dispTime;
	public float updateTime = 0.5f;

	public int shiftRate = 7;

	int size;
	int index;
	float[] uArray;
	float[] vArray;
	Vector2[] offsetArray;
	Material[] materialArray;
	
	void Start () {
		// UVマッピングの設定
		uArray = new float[5];
		vArray = new float[3];
		for( int ii = 0; ii < 5; ii++ ) {
			uArray[ii] = ii / 5.0f;
		}
		for( int ii = 0; ii < 3; ii++ ) {
			vArray[ii] = ii / 3.0f;
		}
		
		// uvの指定
		offsetArray = new Vector2[15]; 
		for( int ii = 0; ii < 15; ii++ ) {
			offsetArray[ii].x = uArray[ii%5]; // u座標の値を取り出す
			offsetArray[ii].y = vArray[ii/5]; // v座標の値を取り出す
		}
		
		// matrialを作成
		if( materialArray == null ) {
			materialArray = new Material[15];
			for( int ii = 0; ii < 15; ii++ ) {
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
			// The material index is row * 5 + frame; for example, size 2 with index 3 gives 13,
			// which is u offset 3/5 and v offset 2/3.
			GetComponent<Renderer>().material = materialArray[size * 5 + index];
			index++;
			if( index >= 5 ) {
				index = 0;
				if( size > 0 ) size--;
				// Random.Range(0,10) returns 0 to 9, so with shiftRate 7 the row resets to 2 when
				// 8 or 9 is drawn, two chances in ten; this happens after the decrement.
				if( shiftRate < Random.Range( 0,10 ) ) size = 2;
			}
		}	
		// Points the object's forward axis along the camera's down direction, with the camera's
		// back direction as up, so its orientation follows the camera rather than its own
		// position.
		this.transform.LookAt( transform.position + ( Camera.main.transform.rotation * Vector3.down ) ,
			Camera.main.transform.rotation * Vector3.back );
	}
}
