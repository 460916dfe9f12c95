/*
 * Waits for the first new touch or left mouse press, then waits waitForSeTime seconds and loads
 * the scene named nextStage.
 */
using UnityEngine;
using System.Collections;

public class TapToNextScene : MonoBehaviour
{
    public string nextStage;
    public float waitForSeTime;
    private bool changeing;

    // Use this for initialization
    void Start()
    {
        changeing = false;
    }

    IEnumerator ToNextStage()
    {
        yield return new WaitForSeconds(waitForSeTime);

        Application.LoadLevel(nextStage);
    }

    // Update is called once per frame
    void Update()
    {
        // The changeing flag is set as soon as a transition starts. Later touches or clicks,
        // including a touch and a click on the same frame, therefore cannot start a second
        // coroutine.
        if (!changeing) // 切り替え中で無い場合
        {
            // 画面にタッチ中なら、シーン遷移へ移行
            if (Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (Input.GetTouch(i).phase == TouchPhase.Began)
                    {
                        changeing = true;
                        StartCoroutine("ToNextStage");
                        break;
                    }
                }
            }

            // マウスの左クリックを押したら、シーン遷移へ移行
            if (!changeing && Input.GetMouseButtonDown(0))
            {
                StartCoroutine("ToNextStage");
                changeing = true;
            }
        }
    }
}
