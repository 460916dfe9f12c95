/*
 * Shows a splash image that starts transparent, fades in, holds for three seconds, fades out and
 * then loads the scene whose build index is nextScene. The main coroutine runs each fade as a
 * nested coroutine and waits for it to finish before the next step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SplashImage : MonoBehaviour
{
    public int nextScene;
    bool started;
    public float fadeTime = 1.0f;

    // Use this for initialization
    void Start()
    {
        StartCoroutine("coroutine");
    }

    // 表示後にシーンを切り替える
    private IEnumerator coroutine()
    {
        gameObject.GetComponent<Image>().color = new Vector4(1, 1, 1, 0); // 透明化
        yield return new WaitForSeconds(0.5f);

        // フェードイン
        yield return StartCoroutine(FadeGUITexture(fadeTime, Fade.In));

        gameObject.GetComponent<Image>().color = new Vector4(1, 1, 1, 1); // 非透明化

        // 3秒待機
        yield return new WaitForSeconds(3);

        // フェードアウト
        yield return StartCoroutine(FadeGUITexture(fadeTime, Fade.Out));

        yield return new WaitForSeconds(0.25f);

        // シーンを切り替えて終わり
        Application.LoadLevel(nextScene);
    }

    // Update is called once per frame
    void Update()
    {

    }

    // フェードアニメーション用コルーチン
    private IEnumerator FadeGUITexture(float timer, Fade fadeType)
    {
        float start = 0.0f;
        float end = 0.0f;

        // フェードタイプにより、透明度の始点と終点を分ける
        if (fadeType == Fade.In)
        {
            start = 0.0f;
            end = 1.0f;
        }
        else if (fadeType == Fade.Out)
        {
            start = 1.0f;
            end = 0.0f;
        }

        // 引数で指定した時間をかけて、変化させる
        float i = 0.0f;
        // Progress rises by deltaTime / timer each frame. Mathf.Lerp clamps it at 1, so an
        // overshoot on the last frame still lands exactly on the end alpha. Example: a timer of 1
        // at 60 frames per second takes about 60 frames, while a timer of 0 makes step infinite
        // and ends after one frame.
        float step = 1.0f / timer; // 1秒間での変化量
        while (i < 1)
        {
            i += step * Time.deltaTime;

            // 始点から終点まで滑らかに変化させる
            float alpha = Mathf.Lerp(start, end, i);
            gameObject.GetComponent<Image>().color = new Vector4(1, 1, 1, alpha);

            yield return new WaitForEndOfFrame();
        }
    }
}
