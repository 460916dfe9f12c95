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
	     // Only the Android flag is checked; iOS has no effect on whether the object stays active.
	     if (Android) {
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
