/*
 * Loads the swipe-count table when this component starts.
 */
using UnityEngine;

public class WarusomaSwipeCountCSVLoader : MonoBehaviour {

	void Start () 
	{
        WarusomaSwipeCountManager.loadCSVTable();
	}
	
	void Update () {
	
	}
}
