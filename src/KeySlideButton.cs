/*
 * A screen button that asks the KeySlide on keyRoot to slide the keyboard the opposite way from
 * its own dir: a right button (dir 1) slides left and a left button (dir 0) slides right. Presses
 * are ignored while a slide is moving or while the KeyboardTop object's KeyTouch reports
 * checkingRay.
 */
using UnityEngine;
using UnityEngine.UI;

//---------------------------------------------------
public class KeySlideButton : MonoBehaviour {
	
	private const int KEY_SLIDE_BUTTON_DIR_LEFT	 =0;	
	private const int KEY_SLIDE_BUTTON_DIR_RIGHT =1;	
	
	public int dir;
	public GameObject keyRoot;
	private GameObject keyTopObject;

	//---------------------------------
	void Start () {
		//画面ボタン
		Button b = GetComponent <Button>();
		b.onClick.AddListener (onClicked);		
		
		// Looked up by name once; if it is not found, the checkingRay check is skipped on every
		// click.
		keyTopObject=GameObject.Find("KeyboardTop");
	}
	
	//---------------------------------
	void Update () {
	
	}
	
	//-----------------------------
	protected virtual void onClicked(){
		
		if (dir == KEY_SLIDE_BUTTON_DIR_RIGHT) {
			KeySlide keySlide=keyRoot.GetComponent<KeySlide>();
			
			if (keySlide!=null && keySlide.moving==false) {

				if(keyTopObject!=null && keyTopObject.GetComponent<KeyTouch>().checkingRay==true){
					return;
				}

				keySlide.slideStart(KeySlide.SLIDE_DIR_LEFT);
			}			
		} else if (dir == KEY_SLIDE_BUTTON_DIR_LEFT) {
			KeySlide keySlide=keyRoot.GetComponent<KeySlide>();
			
			if (keySlide!=null && keySlide.moving==false) {

				if(keyTopObject!=null && keyTopObject.GetComponent<KeyTouch>().checkingRay==true){
					return;
				}

				keySlide.slideStart(KeySlide.SLIDE_DIR_RIGHT);
			}			
		}
		
	}
}
//---------------------------------------------------
