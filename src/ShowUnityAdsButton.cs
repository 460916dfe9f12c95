/*
 * A click starts a coroutine that waits for Unity Ads, shows an ad, reveals a result object and
 * adds five auto-removers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections;

public class ShowUnityAdsButton : MonoBehaviour
{
    public GameObject GotWarusomaRemoverTopObj;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        Button btn = GetComponent<Button>();
        btn.onClick.AddListener(onClicked);
    }

    // Update is called once per frame
    void Update()
    {
    }

    private IEnumerator ShowAdAndAddWAR()
    {
        // Polls twice a second until the ads service is initialised and ready. The grant follows
        // the Show call directly without checking any ad result, and each click starts its own
        // coroutine.
        while (!Advertisement.isInitialized || !Advertisement.IsReady())
        {
            yield return new WaitForSeconds(0.5f);
        }

        Advertisement.Show();

        GotWarusomaRemoverTopObj.SetActive(true);

        WARManager.addWarusomaAutoRemover(5); // 5回の追加

    }

    protected virtual void onClicked()
    {
        StartCoroutine(ShowAdAndAddWAR());
    }
}
