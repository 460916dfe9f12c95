/*
 * Pulses a UI element's scale after startMove: each pulse starts at 1 + ScaleAdd and shrinks
 * linearly toward 1 over shrinkTime. After shrinkNumTimes pulses the scale resets to 1.
 */
using UnityEngine;
using UnityEngine.UI;

//---------------------------------------------------
public class KeySlideButtonScaleAnim : MonoBehaviour {
	
	public float  ScaleAdd = 0.5f;
	public float  shrinkTime = 0.3f;
	public int    shrinkNumTimes=2;
	private float elaspedTime = 0.0f;
	private bool  moving=false;
	private int   shrinkCount=0;
	private RectTransform rt;
	
	//---------------------------------
	void Start () {
		rt =this.GetComponent <RectTransform>();
	}
	
	//---------------------------------
	void Update () {
		if (moving==false) {
			return;
		}
		
		elaspedTime+=Time.deltaTime;
		
		if(elaspedTime > shrinkTime){
			elaspedTime = 0;
			shrinkCount++;
			
			if (shrinkCount>=shrinkNumTimes) {
				moving  =false;
				rt.localScale=new Vector3(1.0f,1.0f,1.0f);
				return;
			}
		}
		
		// With the defaults, a pulse starts with ratio near 1, giving a scale near 1.5, and
		// reaches 1.0 at 0.3 seconds.
		float ratio=(shrinkTime-elaspedTime)/shrinkTime;
		float shrinkRatio = 1.0f+ScaleAdd*ratio;
		
		rt.localScale=new Vector3(shrinkRatio,shrinkRatio,1.0f);	
	}
	
	//-----------------------------
	public void startMove(){
		moving=true;
		elaspedTime=0.0f;
		shrinkCount=0;
	}
}
//---------------------------------------------------
