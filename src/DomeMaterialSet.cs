using UnityEngine;

public class DomeMaterialSet : MonoBehaviour {

	/**
	 * 0:R U Ready
	 * 1:Speed Fighter
	 */
	public Material[] materials;
	public GameObject[] domeParts;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void setMaterial(int type)
	{
		// Each type owns four consecutive materials, one per dome part, so type 1 uses materials 4
		// to 7.
		int j = 4 * type;
		for (int i = 0; i < 4; i++) {
			domeParts [i].GetComponent<Renderer> ().material = materials [j];
			j++;
		}
	}
}
