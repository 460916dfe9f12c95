/*
 * Lays out a scrollable grid of thirty per-character result entries plus a five-digit total score,
 * and fills them with digit sprites. Start must compute the screen scale first, then create the
 * entries in index order row × 3 + column. Only then does it record the scroll limits, which read
 * entries 0 and 29. Update turns horizontal mouse drags into shifts of every entry, and refuses a
 * shift when either end would pass its limit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ResultByCharacterManager : MonoBehaviour
{
    // 画像
    public GameObject[] totalScoreObj;    // 総得点用
    public Sprite[] totalScoreNumberSprite;
    public Sprite[] furusomaCountSprite;
    public Sprite[] resultCharaSprite;

    public GameObject charaImageObject;
    public GameObject crossImageObject;
    public GameObject numberImageObject;

    private List<ResultByCharacter> charaCountResultList;

    private Vector2 mousePos;

    public int originalWidth  = 1920; // 参照するキャンバスの大きさ
    public int originalHeight = 1080; // 参照するキャンバスの大きさ

    // 30枚絵の座標
    public float xStart =  239;
    public float xStep  =  430;
    public float yStart =  403;
    public float yStep  =  202;

    // 画面端で止まるために使うもの
    private GameObject leftEndObject;  // 左端の位置決定用なのでスクロール対象にはしない
    private GameObject rightEndObject; // 右端の位置決定用なのでスクロール対象にはしない
    private float leftEnd;  // 左端座標
    private float rightEnd; // 右端座標

    // スケール
    private float screenScale = 1;

    // 最初に拡縮率を計算
    private void calcScale()
    {
        // アスペクト比を計算
        float viewAspect = (float)originalHeight / originalWidth;

        // 表示画面のアスペクト比を計算
        float aspect = (float)Screen.height / Screen.width;

        RectTransform rt = GetComponent<RectTransform>();

        screenScale = 1.0f; // 戻す
        // The scale fits the whole reference canvas on screen. Example: a 1080×2340 portrait
        // screen has aspect 2.17 > 0.5625, so the scale is 1080 / 1920 = 0.5625; a 2560×1080
        // screen has aspect 0.42, so the scale is 1080 / 1080 = 1.
        if (aspect > viewAspect) // 表示画面の方が縦長
        {
            screenScale = (float)Screen.width/originalWidth;
        }
        else
        {
            screenScale = (float)Screen.height/originalHeight;
        }
    }

    private void createCharaCountResult(Sprite charaSprite, int x, int y)
    {
        // 生成
        GameObject charaImage = Instantiate(charaImageObject);
        GameObject crossImage = Instantiate(crossImageObject);
        // The same number prefab is instantiated twice, once for each digit.
        GameObject number10Image = Instantiate(numberImageObject);
        GameObject number1Image = Instantiate(numberImageObject);

        ResultByCharacter obj = new ResultByCharacter(
            gameObject, charaSprite, charaImage, crossImage, number10Image, number1Image
        );

        // The first index steps x and the second steps y. Because Start passes row as x, the ten
        // rows spread horizontally and the three columns stack vertically. Example: row 2, column
        // 1 gives (239 + 860, 403 + 202) = (1099, 605).
        float xpos = xStart + xStep * x;
        float ypos = yStart + yStep * y;

        obj.setPos(
            xpos, ypos, screenScale, originalWidth, originalHeight
        );

        charaCountResultList.Add(obj);
    }

    private void moveObjectsInList(float xmove)
    {
        // 両端を超えないかチェックする(超える場合はキャンセル)
        RectTransform rt;

        // Both end objects belong to entries in the list, so they move with every accepted scroll
        // and their current positions follow it.
        rt = leftEndObject.GetComponent<RectTransform>();
        float leftEnd_tmp = rt.anchoredPosition.x + xmove;
        // A move that would overshoot is refused whole, not clamped, so such a drag step moves
        // nothing. The first character may not go right of its starting x, and the last ones digit
        // may not go left of rightEnd.
        if (leftEnd_tmp > leftEnd)
        {
            return;
        }

        rt = rightEndObject.GetComponent<RectTransform>();
        float rightEnd_tmp = rt.anchoredPosition.x + xmove;
        if (rightEnd_tmp < rightEnd)
        {
            return;
        }

        foreach (ResultByCharacter obj in charaCountResultList)
        {
            obj.moveX(xmove);
        }
    }

    private void setObjectForScrollEnd()
    {
        leftEndObject = charaCountResultList[0].characterImage;
        rightEndObject = charaCountResultList[29].number1Image;

        RectTransform rt;

        rt = leftEndObject.GetComponent<RectTransform>();
        leftEnd = rt.anchoredPosition.x;

        // Example: on a 1920-wide screen at scale 1, rightEnd is 960 − 80 = 880.
        rightEnd = Screen.width * 0.5f - 80 * screenScale; // 80はキャラ表示の幅の半分
    }

    private void testDisplayNumbers()
    {
        dispTotalScore(12345);

        // Gives every entry its own index as its count, 0 to 29, in the same order that Start
        // created them.
        int objIndex = 0;
        for (var row = 0; row < 10;row++)
        {
            for (var column = 0; column < 3; column++)
            {
                dispCharaCount(objIndex, row, column);
                objIndex++;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        charaCountResultList = new List<ResultByCharacter>();

        calcScale();

        // キャラクタとフルーソマの枚数表示を30枚生成
        for (int row = 0; row < 10; row++)
        {
            for (int column = 0; column < 3; column++)
            {
                Sprite charaSprite = resultCharaSprite[row*3 + column];
                createCharaCountResult(charaSprite, row, column);
            }
        }

        setObjectForScrollEnd();
    }

    // Update is called once per frame
    void Update()
    {
        if ( Input.GetMouseButtonDown(0) )
        {
            // スワイプを開始
            mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        }
        if ( Input.GetMouseButton(0) ) // スワイプ中
        {
            // GetMouseButtonDown and GetMouseButton are both true on the press frame, so the first
            // delta is zero. After that, each frame moves by the distance the mouse travelled
            // since the previous frame.
            float moveX = Input.mousePosition.x - mousePos.x;
            mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            moveObjectsInList(moveX);
        }
    }

    // 総得点の表示
    public void dispTotalScore(int num)
    {
        // Values outside 0 to 99999 leave the display unchanged. For values inside that range all
        // five slots are set, so leading zeros show; for example, 345 shows as 00345.
        if (num > 99999) { return; }
        if (num <     0) { return; }

        int i10000 = num / 10000;
        int i1000  = (num - 10000 * i10000)/1000;
        int i100   = (num - (10000 * i10000 + 1000 * i1000))/100;
        int i10    = (num - (10000 * i10000 + 1000 * i1000 + 100 * i100))/10;
        int i1     = num - (10000 * i10000 + 1000 * i1000 + 100 * i100 + 10 * i10);

        totalScoreObj[0].GetComponent<Image>().sprite = totalScoreNumberSprite[i10000];
        totalScoreObj[1].GetComponent<Image>().sprite = totalScoreNumberSprite[i1000];
        totalScoreObj[2].GetComponent<Image>().sprite = totalScoreNumberSprite[i100];
        totalScoreObj[3].GetComponent<Image>().sprite = totalScoreNumberSprite[i10];
        totalScoreObj[4].GetComponent<Image>().sprite = totalScoreNumberSprite[i1];
    }

    // 1キャラクターの得点表示
    public void dispCharaCount(int count, int xIndex, int yIndex)
    {
        if (count > 99) { return; }
        if (count <  0) { return; }

        int i10 = count/10;
        int i1  = count - 10 * i10;

        Sprite sp10 = null;
        Sprite sp1 = null;

        // A zero tens digit stays null, which tells setNumberSprite to show a single digit. So 7
        // shows only 7 and 0 shows 0, while 23 uses sprites 2 and 3.
        if (i10 != 0)
        {
            sp10 = furusomaCountSprite[i10];
        }
        sp1  = furusomaCountSprite[i1];

        // xIndex * 3 + yIndex matches the creation order row * 3 + column, so xIndex is the row
        // and yIndex is the column.
        charaCountResultList[xIndex * 3 + yIndex].setNumberSprite(sp10, sp1);
    }
}
