/*
 * A screen button that calls setNextBlock on the BlockPlayer component of blockPlayer each time it
 * is pressed. The click listener is added in Start.
 */
using UnityEngine;
using UnityEngine.UI;

//---------------------------------------------------
// set next block
//---------------------------------------------------
public class NextBlockButton : MonoBehaviour {

    public GameObject blockPlayer;

    //---------------------------------
    void Start()
    {
        //画面ボタン
        Button b = GetComponent<Button>();
        b.onClick.AddListener(onClicked);
    }

    //---------------------------------
    void Update()
    {

    }

    //-----------------------------
    protected virtual void onClicked()
    {

        // The component is fetched on every click rather than cached.
        blockPlayer.GetComponent<BlockPlayer>().setNextBlock();

    }
}
//---------------------------------------------------
