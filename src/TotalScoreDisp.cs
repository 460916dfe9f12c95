/*
 * Shows a number from 0 to 99999 as five digit sprites, one GameObject per place, with
 * numberSprites indexed by digit value.
 */
using UnityEngine;
using UnityEngine.UI;

public class TotalScoreDisp : MonoBehaviour {

    public GameObject score10000Obj;
    public GameObject score1000Obj;
    public GameObject score100Obj;
    public GameObject score10Obj;
    public GameObject score1Obj;

    public Sprite[] numberSprites;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void dispNumber(int num)
    {
        // Out-of-range values return early and leave the old digits shown. Each digit is what
        // remains after subtracting the higher places: 4072 gives 0, 4, 0, 7, 2, so leading zeros
        // are drawn.
        if (num > 99999) { return; }
        if (num <     0) { return; }

        int i10000 = num / 10000;
        int i1000 = (num - 10000 * i10000) / 1000;
        int i100 = (num - (10000 * i10000 + 1000 * i1000)) / 100;
        int i10 = (num - (10000 * i10000 + 1000 * i1000 + 100 * i100)) / 10;
        int i1 = num - (10000 * i10000 + 1000 * i1000 + 100 * i100 + 10 * i10);

        score10000Obj.GetComponent<Image>().sprite = numberSprites[i10000];
        score1000Obj.GetComponent<Image>().sprite = numberSprites[i1000];
        score100Obj.GetComponent<Image>().sprite = numberSprites[i100];
        score10Obj.GetComponent<Image>().sprite = numberSprites[i10];
        score1Obj.GetComponent<Image>().sprite = numberSprites[i1];
    }
}
