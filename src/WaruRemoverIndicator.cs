/*
 * Drives a ten-block gauge of auto-removers with a warning colour and a top line. setValue redraws
 * at once: it shows blocks up to the count, picks red or green sprites for the bottom three blocks
 * and the icon, and places the top line on the highest shown block. startSetValue instead
 * schedules a wobble of one block: Update waits startTime, shakes that block for animTime, then
 * calls setValue with the stored count. Start must run first, because setValue restores block
 * positions from the layout captured there.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaruRemoverIndicator : MonoBehaviour
{
    public Sprite[] green;
    public Sprite[] red;
    public Sprite[] icon;
    public GameObject[] liquidObjects;
    public GameObject iconObject;
    public GameObject topLine;

    public float startTime;
    public float animTime;
    public float animSpeed;
    public float animWidth;

    enum WRAnimMode
    {
        DEFAULT = 0,
        WAITING = 1,
        MOVING = 2,
    };

    private WRAnimMode animMode;
    private float elaspedTime;

    private int setV;

    private Vector2 basePos;
    private float baseWidth;

    // 外部参照用
    [HideInInspector]
    public int removerNum;

    // Use this for initialization
    void Start()
    {
        animMode = WRAnimMode.DEFAULT;

        // 初期座標を保存
        initPos = new Vector2[liquidObjects.Length];
        for (int i = 0; i < liquidObjects.Length; i++)
        {
            RectTransform rt = liquidObjects[i].GetComponent<RectTransform>();
            initPos[i].x = rt.anchoredPosition.x;
            initPos[i].y = rt.anchoredPosition.y;
        }
    }

    RectTransform targetLiquidRt;

    Vector2[] initPos;

    // Update is called once per frame
    void Update()
    {
        switch (animMode)
        {
        case WRAnimMode.WAITING:
            if (elaspedTime > startTime)
            {
                animMode = WRAnimMode.MOVING;
                elaspedTime = 0.0f;
            }

            break;
        case WRAnimMode.MOVING:
            float time = elaspedTime * animSpeed;

            // A horizontal sine wobble whose amplitude is animWidth times the block's own width;
            // for example, animWidth 0.1 on a 40-wide block swings by ±4 units.
            float x = Mathf.Sin(time)*animWidth * baseWidth;
            targetLiquidRt.anchoredPosition = new Vector2(basePos.x + x, basePos.y);

            if (elaspedTime > animTime)
            {
                animMode = WRAnimMode.DEFAULT;
                elaspedTime = 0;
                // setValue also moves every shown block back to its saved position, which removes
                // the wobble offset.
                setValue(setV);
            }

            break;
        }

        // Time accumulates in every mode, but only the waiting and moving states read it, and each
        // resets it when it ends.
        elaspedTime += Time.deltaTime;
    }

    // 外部からゲージを動かすAPI
    public void setValue(int v)
    {
        if (v > 10)
        {
            removerNum = 10;
        }
        else
        {
            removerNum = v;
        }

        // n is the index of the highest block to show, clamped to 0..9, while removerNum keeps the
        // count capped at 10. Example: v = 5 gives n = 4 and blocks 0 to 4 in green; v = 2 gives n
        // = 1 in red. v = 0 gives n = 0, but block 0 is hidden and removerNum also hides the top
        // line.
        int n = v - 1;
        if (n >= 9)
        {
            n = 9;
        }

        if (n < 0)
        {
            n = 0;
        }

        if (n < 3)
        {
            // 赤色のブロックを設定
            for (int i = 0; i < 3; i++)
            {
                liquidObjects[i].GetComponent<Image>().sprite = red[i];
            }

            iconObject.GetComponent<Image>().sprite = icon[1];
        }
        else
        {
            // 緑色の画像を割り当てる
            for (int i = 0; i < 3; i++)
            {
                liquidObjects[i].GetComponent<Image>().sprite = green[i];
            }

            iconObject.GetComponent<Image>().sprite = icon[0];
        }

        // Needs at least ten liquid objects. Each shown block is moved back to its saved position.
        for (int i = 0; i < 10; i++)
        {
            if (i <= n)
            {
                if (v == 0)
                {
                    liquidObjects[i].SetActive(false);
                }
                else
                {
                    liquidObjects[i].SetActive(true);

                    RectTransform rt = liquidObjects[i].GetComponent<RectTransform>();
                    rt.anchoredPosition = new Vector2(initPos[i].x, initPos[i].y);
                }
            }
            else
            {
                liquidObjects[i].SetActive(false);
            }
        }

        // 上端ラインの位置を設定
        setTopLinePos(n);
    }

    // ゲージが増えているアニメーションを行い始める
    public void startSetValue(int v)
    {
        elaspedTime = 0;
        setV = v;
        animMode = WRAnimMode.WAITING;

        // The wobbling block is liquidObjects[v], so v must be a valid index into that array.
        targetLiquidRt = liquidObjects[v].GetComponent<RectTransform>();
        basePos = new Vector2(targetLiquidRt.anchoredPosition.x, targetLiquidRt.anchoredPosition.y);
        baseWidth = targetLiquidRt.sizeDelta.x;
    }

    private void setTopLinePos(int blocks)
    {
        if (removerNum <= 0)
        {
            topLine.SetActive(false);
            return;
        }
        topLine.SetActive(true);

        GameObject liquidObj = liquidObjects[blocks];
        RectTransform liquidRt = liquidObj.GetComponent<RectTransform>();
        float height = liquidRt.sizeDelta.y;

        RectTransform rt = topLine.GetComponent<RectTransform>();

        // Places the line half a block height above the block's anchored position.
        rt.anchoredPosition = new Vector2(liquidRt.anchoredPosition.x, liquidRt.anchoredPosition.y + height * 0.5f);
    }
}
