/*
 * Tints up to 24 keyboard keys with per-finger materials and puts back each key's starting
 * material, either after a timed period or on request. Start caches the keys and their starting
 * materials from KeyObjectList and allocates every array the other methods use, so it has to run
 * before them. setKeyColor paints a key, restarts its timer and pushes the finger index onto that
 * key's stack. clearByKeyIndex pops one layer. Update restores keys whose time has run out, and
 * clear restores all keys at once. A beat of zero or less turns coloring off.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 鍵盤につける色を管理するクラス(つけるのはKeyColorScript)
/// </summary>
public class KeyColor : MonoBehaviour
{
    // 色のマテリアル
    public Material[] materialList;
    
    /// <summary>
    /// 何拍で消えるか
    /// </summary>
    public float beat;
    
    /// <summary>
    /// bpm
    /// </summary>
    public float BPM;
    
    /// <summary>
    /// beat下線を引いた変数
    /// 色をなった残り時間
    /// </summary>
    private float activeTime;
    
    
    /// <summary>
    /// 鍵盤オブジェクトリスト
    /// </summary>
    private List<GameObject> keyList;
    
    
    /// <summary>
    /// 元々の鍵盤に載ってるマテリアル
    /// </summary>
    private List<Material> originalKeyMaterialList;
    
    
    /// <summary>
    /// 各鍵盤のマテリアルが変わってだいたい何秒しているかを格納する変数
    /// 色をつけた時に初期化
    /// </summary>
    private float[] elaspedTimes;
    
    
    /// <summary>
    /// 鍵盤に色がついているかを格納しているフラグ変数
    /// </summary>
    private bool[] changed;
    
    
    /// <summary>
    /// スケールに合わせて色を変えてくれる用の変数
    /// </summary>
    private int[] scaleIndex;
    
    
    /// <summary>
    /// 色を重ねた時に元に戻してくれる用のスタック
    /// </summary>
    private int[, ] colorIndexStack;
    
    
    /// <summary>
    /// 色を重ねた時に元に戻してくれる用のスタックの深さ
    /// </summary>
    private int[] colorIndexStackDepth;

    
    /// <summary>
    /// A key missing from KeyObjectList gets a null entry, so keyList and originalKeyMaterialList
    /// line up with key indices.
    /// </summary>
    void Start()
    {
        
        keyList = new List<GameObject>();
        originalKeyMaterialList = new List<Material>();
        for (int i = 0; i < 24; i++)
        {
            GameObject keyObj = KeyObjectList.Instance.getGameObject(i);
            if (keyObj != null)
            {
                keyList.Add(keyObj);

                // マテリアルの初期化
                originalKeyMaterialList.Add( keyObj.GetComponent<Renderer>().material );
            }
            else
            {
                keyList.Add(null);
                originalKeyMaterialList.Add(null);
            }
        }
        
        // Seconds a color lasts is the beat count times the seconds per beat. For example, beat 2
        // at BPM 120 gives 2 * 0.5 = 1 second. Because BPM is a float, 60 / BPM is float division.
        activeTime = beat * (60 / BPM);
        elaspedTimes = new float[24];
        changed = new bool[24];

        scaleIndex = new int[5];


        // Each row holds one key's finger indices in paint order. The key's depth in
        // colorIndexStackDepth marks the next free column.
        colorIndexStack = new int[24, 10]; // max10重色
        
        colorIndexStackDepth = new int[24];
        for (int i = 0; i < 24; i++)
        {
            colorIndexStackDepth[i] = 0;
        }
    }

    
    void Update()
    {
        // 経過時間がactiveTimeを過ぎたら鍵盤のテクスチャを元に戻す処理
        for (int i = 0; i < 24; i++)
        {
            if (changed[i])
            {
                elaspedTimes[i] += Time.deltaTime;

                // Expiry drops the whole stack at once, while clearByKeyIndex removes one layer
                // per call.
                if (elaspedTimes[i] > activeTime)
                {
                    changed[i] = false;
                    GameObject keyObj = KeyObjectList.Instance.getGameObject(i);
                    keyObj.GetComponent<Renderer>().material = originalKeyMaterialList[i];
                    colorIndexStackDepth[i] = 0;
                }
            }
        }
    }
    
    
    /// <summary>
    /// スケールによって色をつけてくれるやつ
    /// </summary>
    public void setScaleIndex(int[] indexes)
    {
        // Copies exactly five entries, so indexes needs at least five elements.
        for (int i = 0; i < 5; i++)
        {
            scaleIndex[i] = indexes[i];
        }
    }

    
    /// <summary>
    /// 鍵盤の色を付ける
    /// keyIndex:鍵盤の番号
    /// movement:0 - 手の動き (Deprecated??移動してなくても色をつけてしまう!?)
    /// finger:0 - 親指から
    /// </summary>
    public void setKeyColor(int keyIndex, int movement, int finger)
    {
        // beatが-1だったらフリーモードってことで、色を付けない。
        if (beat <= 0.0f)
        {
            return;
        }

        GameObject keyObj = KeyObjectList.Instance.getGameObject(keyIndex);

        if (keyObj == null) { return; }

        // finger picks the material directly, so it must be a valid index into materialList.
        keyObj.GetComponent<Renderer>().material = materialList[finger];
        changed[keyIndex] = true;
        // Painting a key that is already colored restarts its expiry from zero.
        elaspedTimes[keyIndex] = 0.0f;

        // セットした色をpush
        colorIndexStack[keyIndex, colorIndexStackDepth[keyIndex]] = finger;
        // The push writes at the current depth and then raises it. For example, presses on key 5
        // with fingers 1 and then 3 leave the stack [1,3] at depth 2.
        colorIndexStackDepth[keyIndex]++;
    }

    
    /// <summary>
    /// 鍵盤の色を初期化する
    /// </summary>
    public void clear()
    {
        // Restores every key present in KeyObjectList immediately, however much time has passed.
        // Keys missing from the list are skipped.
        for (int i = 0; i < 24; i++)
        {
            GameObject keyObj = KeyObjectList.Instance.getGameObject(i);
            if (keyObj != null)
            {
                changed[i] = false;

                // '元の色'に戻す
                keyObj.GetComponent<Renderer>().material = originalKeyMaterialList[i];
                
                colorIndexStackDepth[i] = 0;
            }
        }
    }

    /// <summary>
    /// 画面から離れた時に鍵盤の色を消す 
    /// </summary>
    public void clearByKeyIndex(int keyIndex)
    {
        GameObject keyObj = KeyObjectList.Instance.getGameObject(keyIndex);
        if (keyObj == null)
        {
            return;
        }

        // 何も色が付いていない場合は無視
        if (colorIndexStackDepth[keyIndex] == 0)
        {
            return;
        }
        
        // manyClear対応
        colorIndexStackDepth[keyIndex]--;

        // When the depth reaches zero the original material returns; otherwise the entry now on
        // top is shown. Continuing the example, popping [1,3] shows material 1 at depth 1, and a
        // second pop restores the original.
        if (colorIndexStackDepth[keyIndex] == 0)
        {
            keyObj.GetComponent<Renderer>().material = originalKeyMaterialList[keyIndex];
            changed[keyIndex] = false;
        }
        else
        {
            // After the decrement, the top entry sits at depth - 1.
            int colorIndex = colorIndexStack[keyIndex, colorIndexStackDepth[keyIndex] - 1];
            keyObj.GetComponent<Renderer>().material = materialList[colorIndex];
        }
    }
    
}
