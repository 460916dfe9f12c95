/*
 * Shows a signed score change of up to three digits as sprites, holds it for dispTime seconds,
 * fades it over fadeTime, then hides itself. dispNumber sets the sign and digit sprites, resets
 * alpha and restarts the timer. Update moves through two states, from display to fade.
 */
using UnityEngine;
using UnityEngine.UI;

public class OneScoreDisp : MonoBehaviour {
	
	public GameObject plusObject;
	public GameObject plus100Object;
	public GameObject plus10Object;
	public GameObject plus1Object;
	
	public Sprite[] numberSprites;
	public Sprite[] plusMinusSprites;
	
	public  float   dispTime  = 1.0f;
	public  float   fadeTime  = 0.5f;
	private float   elaspedTime = 0.0f;
	
	/// <summary>
	/// mode starts in DISP, so Update counts display time even before dispNumber is first called.
	/// </summary>
	private const int SCORE_DISP_MODE_DISP=0;
	private const int SCORE_DISP_MODE_FADE=1;
	private       int mode=SCORE_DISP_MODE_DISP;
	
	// Use this for initialization
	void Start () {
		plusObject.SetActive(false);
		plus100Object.SetActive(false);
		plus10Object.SetActive(false);
		plus1Object.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		
		switch(mode){
		case SCORE_DISP_MODE_DISP:
			elaspedTime+=Time.deltaTime;
			if (elaspedTime>dispTime) {
				mode=SCORE_DISP_MODE_FADE;
				elaspedTime=0.0f;
			}
			break;
			
		case SCORE_DISP_MODE_FADE:
			elaspedTime+=Time.deltaTime;
			
			// Example with fadeTime 0.5: 0.1 seconds into the fade, alpha is 0.8. Once elapsed
			// time passes 0.5, every object is deactivated, which stops Update until dispNumber
			// turns it back on.
			float alpha=(fadeTime - elaspedTime) / fadeTime;
			
			plusObject    .GetComponent <Image>().color=new Color(1.0f, 1.0f, 1.0f, alpha);
			plus100Object .GetComponent <Image>().color=new Color(1.0f, 1.0f, 1.0f, alpha);
			plus10Object  .GetComponent <Image>().color=new Color(1.0f, 1.0f, 1.0f, alpha);
			plus1Object   .GetComponent <Image>().color=new Color(1.0f, 1.0f, 1.0f, alpha);
			
			
			if(elaspedTime > fadeTime){
				plusObject  .SetActive(false);
				plus100Object   .SetActive(false);
				plus10Object    .SetActive(false);
				plus1Object     .SetActive(false);
				gameObject		.SetActive(false);
			}
			break;
		}
		
	}
	
	public void dispNumber(int num){
		int plusMinusIndex=0;
		int dispNum=num;
		if (num<0) {
			plusMinusIndex=1;//MINUSのスプライトを使うためにインデックスを変更
			dispNum=num*-1;
		}

		// Example: num -45 gives dispNum 45 and digits 0, 4, 5. The hundreds image is hidden, so
		// it reads as minus 45. The tens digit always shows, so 5 appears as 05. A value of 1000
		// or more gives a hundreds index of 10.
		int digit100 = dispNum/100 ;
		int digit10  = (dispNum - digit100*100)/10;
		int digit1   = dispNum - digit10*10 - digit100*100;
		
		plusObject    .GetComponent <Image>().color=new Color(1.0f, 1.0f, 1.0f, 1.0f);
		plus100Object .GetComponent <Image>().color=new Color(1.0f, 1.0f, 1.0f, 1.0f);
		plus10Object  .GetComponent <Image>().color=new Color(1.0f, 1.0f, 1.0f, 1.0f);
		plus1Object   .GetComponent <Image>().color=new Color(1.0f, 1.0f, 1.0f, 1.0f);
		
		gameObject    .SetActive(true);
		plusObject    .SetActive(true);
		if (digit100>0) {
			plus100Object .SetActive(true);
		} else {
			plus100Object .SetActive(false);
		}
		plus10Object  .SetActive(true);
		plus1Object   .SetActive(true);
		
		plusObject    .GetComponent <Image>().sprite=plusMinusSprites[plusMinusIndex];
		plus100Object .GetComponent <Image>().sprite=numberSprites[digit100];
		plus10Object  .GetComponent <Image>().sprite=numberSprites[digit10];
		plus1Object   .GetComponent <Image>().sprite=numberSprites[digit1];
		
		elaspedTime=0.0f;
		mode=SCORE_DISP_MODE_DISP;
	}
}
