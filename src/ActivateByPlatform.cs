using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ActivateByPlatform : MonoBehaviour
{
	public	bool	iOS;
	public	bool	Android;
	
	// Use this for initialization
	void Start () 
	{
	     // The object stays active only on a platform whose flag is set.
	     if ((Android && Application.platform == RuntimePlatform.Android) || (iOS && Application.platform == RuntimePlatform.IPhonePlayer)) {
		     this.gameObject.SetActive(true);        
	     } else {
	         this.gameObject.SetActive(false);
	     }

	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
