/*
 * Whenever the slider changes, its value is truncated to an integer and copied into the slide
 * field of the StartMoveTestButton on the jump start button; for example, 3.7 becomes 3.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

// スライド回数を変更するスライダー
public class SlideCountSlider : MonoBehaviour
{
    public GameObject jumpStartButton;

    // Use this for initialization
    void Start ()
    {
        Slider slider = GetComponent<Slider> ();
        slider.onValueChanged.AddListener (onValueChanged);
    }

    // Update is called once per frame
    void Update () {

    }

    private void onValueChanged(float value)
    {
        Debug.Log("onValueChanged:" + value);
        jumpStartButton.GetComponent<StartMoveTestButton>().slide = (int)(value);
    }
}
