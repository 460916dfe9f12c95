/*
 * Highlights one of several page dots according to how far a scrolled content object has moved
 * horizontally. Each frame the content's anchored x is mapped to a page index. The dot sprites are
 * swapped only when that index differs from the last one applied.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetPageIndexImage : MonoBehaviour
{
    public GameObject[] IndexDots;
    public GameObject contentObject;
    public Sprite darkGrayDotSprite;
    public Sprite lightGrayDotSprite;

    RectTransform rt;

    int lastIndex;
    int darkIndex;

    // Use this for initialization
    void Start()
    {
        rt = contentObject.GetComponent<RectTransform>();
        calcDarkIndex();
        lastIndex = darkIndex;
        setImageByDarkIndex();
    }


    // Update is called once per frame
    void Update()
    {
        calcDarkIndex();
        if (darkIndex != lastIndex)
        {
            lastIndex = darkIndex;
            setImageByDarkIndex();
        }
    }


    private void calcDarkIndex()
    {
        // スクロール位置から座標を算出
        if (rt.anchoredPosition.x >= 2850.0f)
        {
            darkIndex = 0;
        }
        else if (930.0f < rt.anchoredPosition.x && rt.anchoredPosition.x < 2850.0f)
        {
            darkIndex = 1;
        }
        else if (-990.0f < rt.anchoredPosition.x && rt.anchoredPosition.x < 930.0f)
        {
            darkIndex = 2;
        }
        else if (-2910.0f < rt.anchoredPosition.x && rt.anchoredPosition.x < -990.0f)
        {
            darkIndex = 3;
        }
        else if (rt.anchoredPosition.x < -2910.0f)
        {
            darkIndex = 4;
        }
    }

    private void setImageByDarkIndex()
    {
        for (int i = 0; i < IndexDots.Length; i++)
        {
            if (i == darkIndex)
            {
                IndexDots[i].GetComponent<Image>().sprite = darkGrayDotSprite;
            }
            else
            {
                IndexDots[i].GetComponent<Image>().sprite = lightGrayDotSprite;                
            }
        }
    }
}
