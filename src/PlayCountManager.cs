using UnityEngine;

public class PlayCountManager {
    private static string PLAY_COUNT_KEY = "PlayCountKey";

    public static void addCount () {
        // The default of 1 is used here while getPlayCount defaults to 0, so the first add stores
        // 2.
        int count = PlayerPrefs.GetInt (PLAY_COUNT_KEY , 1);
        count++;
        PlayerPrefs.SetInt (PLAY_COUNT_KEY, count);
        PlayerPrefs.Save ();
    }

    public static void setCount ( int count ) {
        PlayerPrefs.SetInt (PLAY_COUNT_KEY, count);
        PlayerPrefs.Save ();
    }

    public static int getPlayCount () {
        int count = PlayerPrefs.GetInt (PLAY_COUNT_KEY, 0);
        return count;
    }
}
