/*
 * Shows a count from 0 to 9 as one digit sprite; other values leave the current sprite unchanged.
 */
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine;

// ワルソマを動かせる残り回数を表示取るオブジェクト
public class WarusomaSwipeCount : MonoBehaviour
{
    public Sprite[] numberSprites;

    public void dispNumber(int num)
    {
        if (num >= 10) { return; }
        if (num <  0) { return; }

        this.gameObject.GetComponent<Image>().sprite = numberSprites[num];
    }
}
