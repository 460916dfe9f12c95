/*
 * Keeps one play counter in PlayerPrefs, reading 0 while unset. addCount and setCount save
 * immediately after writing.
 */
using UnityEngine;

public class PlayCountManager {
    private static string PLAY_COUNT_KEY = "PlayCountKey";

    public static void addCount () {
        int count = PlayerPrefs.GetInt (PLAY_COUNT_KEY , 0);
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
