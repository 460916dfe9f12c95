/*
 * Sets each tutorial text image to the sprite for the device language at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetTutorialTextImages : MonoBehaviour
{
    public GameObject[] imageTextObjects;
    public Sprite[] imageTextSprites;

	// Use this for initialization
	void Start () {

        // Sprites are stored in blocks of imageTextObjects.Length per language: block 0 for any
        // language other than Japanese or French, block 1 for Japanese and block 2 for French.
        // Example: with 4 objects, Japanese uses sprites 4 to 7.
        int offset = 0; // テキスト画像セットは言語ごとにあるので、端末の言語に応じたオフセットを算出する
        if (Application.systemLanguage == SystemLanguage.Japanese) // 日本語
        {
            offset = imageTextObjects.Length;
        }
        else if (Application.systemLanguage == SystemLanguage.French) // フランス語
        {
            offset = imageTextObjects.Length * 2;
        }

        for (var i = 0; i < imageTextObjects.Length; i++)
        {
            imageTextObjects[i].GetComponent<Image>().sprite = imageTextSprites[offset + i];
        }
    }

	// Update is called once per frame
	void Update ()
    {

	}
}
