using UnityEngine;

public class SetScreenPositionFrom3DObject : MonoBehaviour
{
    public GameObject targetObject;

	// Use this for initialization
	void Start()
    {
        // Screen pixels are written as anchored position, which matches only when the anchor sits
        // at the screen's lower left and the canvas is unscaled.
        Vector3 gamen_pos = Camera.main.WorldToScreenPoint(targetObject.transform.position);
        RectTransform rt = this.gameObject.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(gamen_pos.x, gamen_pos.y);
    }

	// Update is called once per frame
	void Update ()
    {

	}
}
