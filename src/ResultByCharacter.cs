/*
 * Builds and positions one result entry made of four UI images: a character picture, a cross mark,
 * and a tens and a ones digit for a count. The caller instantiates the objects and passes them in;
 * the constructor sets the character sprite and parents all four under one parent. After that, a
 * setPos overload places them, moveX scrolls them together and setNumberSprite switches between
 * one-digit and two-digit display.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultByCharacter
{
    public GameObject characterImage;
    public GameObject crossImage;
    public GameObject number10Image;
    public GameObject number1Image;

    public ResultByCharacter(GameObject parent, Sprite charaSprite, GameObject _characterImage, GameObject _crossImage, GameObject _number10Image, GameObject _number1Image)
    {
        characterImage = _characterImage;
        crossImage = _crossImage;
        number10Image = _number10Image;
        number1Image = _number1Image;

        characterImage.GetComponent<Image>().sprite = charaSprite;
        // Passing false for worldPositionStays keeps each object's local layout values rather than
        // adjusting them to hold its old world position, so later anchoredPosition writes are
        // relative to the parent.
        characterImage.transform.SetParent(parent.transform, false);
        crossImage.transform.SetParent(parent.transform, false);
        number10Image.transform.SetParent(parent.transform, false);
        number1Image.transform.SetParent(parent.transform, false);
    }

    // 生成されたオブジェクトのサイズと座標を設定するメソッド
    private void posAndSizeToInstanciatedObject(GameObject target, float xPos, float yPos, float screenScale, float originalWidth, float originalHeight)
    {
        RectTransform rt = target.GetComponent<RectTransform>();

        // スケール調整したサイズに設定する
        rt.sizeDelta = new Vector2(rt.sizeDelta.x * screenScale, rt.sizeDelta.y * screenScale);

        // 座標をスケールに応じて設定
        float posX = screenScale * (xPos - originalWidth / 2);
        float posY = screenScale * (originalHeight - yPos - originalHeight / 2);
        rt.anchoredPosition = new Vector2(posX, posY);
    }

    /// <summary>
    /// Offsets are in reference-canvas units before scaling. The cross sits 274 right of and 36
    /// below the character, and the two digits sit 160 apart at 434 and 594.
    /// </summary>
    public void setPos(float x, float y, float screenScale, float originalWidth, float originalHeight)
    {
        // キャラクター表示の生成
        posAndSizeToInstanciatedObject(characterImage, x, y, screenScale, originalWidth, originalHeight);

        // ばつ表示の生成
        posAndSizeToInstanciatedObject(crossImage, x + 274, y + 36, screenScale, originalWidth, originalHeight);

        // 十の位の生成
        posAndSizeToInstanciatedObject(number10Image, x + 434, y, screenScale, originalWidth, originalHeight);

        // 一の位の生成
        posAndSizeToInstanciatedObject(number1Image, x + 594, y, screenScale, originalWidth, originalHeight);
    }

    private void setPosToRectTransform(GameObject target, float xPos, float yPos)
    {
        RectTransform rt = target.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(xPos, yPos);
    }

    /// <summary>
    /// This unscaled variant writes anchored positions directly, with tighter fixed offsets of 72,
    /// 152 and 232, and leaves sizes unchanged.
    /// </summary>
    public void setPos(float x, float y)
    {
        // キャラクター表示の生成
        setPosToRectTransform(characterImage, x, y);

        // ばつ表示の生成
        setPosToRectTransform(crossImage, x + 72, y);

        // 十の位の生成
        setPosToRectTransform(number10Image, x + 152, y);

        // 一の位の生成
        setPosToRectTransform(number1Image, x + 232, y);
    }

    /// <summary>
    /// Only x changes, by the same amount on all four images, so the entry keeps its internal
    /// spacing while it scrolls.
    /// </summary>
    public void moveX(float xmove)
    {
        RectTransform rt;

        // キャラクター表示のスクロール
        rt = characterImage.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x + xmove, rt.anchoredPosition.y);

        // ばつ表示のスクロール
        rt = crossImage.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x + xmove, rt.anchoredPosition.y);

        // 十の位のスクロール
        rt = number10Image.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x + xmove, rt.anchoredPosition.y);

        // 一の位のスクロール
        rt = number1Image.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x + xmove, rt.anchoredPosition.y);
    }

    /// <summary>
    /// A null tens sprite means a one-digit count: the ones digit is drawn in the tens slot and the
    /// ones image is hidden until a two-digit count shows it again.
    /// </summary>
    public void setNumberSprite(Sprite digit10Sprite, Sprite digit1Sprite)
    {
        if (digit10Sprite == null) // 0の場合
        {
            number1Image.SetActive(false);
            number10Image.GetComponent<Image>().sprite = digit1Sprite;
        }
        else
        {
            number10Image.GetComponent<Image>().sprite = digit10Sprite;
            number1Image.GetComponent<Image>().sprite = digit1Sprite;
            number1Image.SetActive(true);
        }
    }
}
