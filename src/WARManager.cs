/*
 * Keeps a PlayerPrefs counter that is changed by adding v and can be read back. Sums above 10 are
 * stored as 10, and negative sums return 0 without storing anything.
 */
using UnityEngine;

public class WARManager
{
    private static string WAR_KEY = "WarusomaAutoRemoverKey";

    public static int addWarusomaAutoRemover(int v)
    {
        int currentValue = PlayerPrefs.GetInt(WAR_KEY, 0);
        currentValue = currentValue + v;

        if( currentValue > 10 ){
            currentValue = 10;
        }

        if (currentValue >= 0)
        {
            PlayerPrefs.SetInt(WAR_KEY, currentValue);
        }
        else
        {
            currentValue = 0;
        }

        return currentValue;
    }

    public static int getWarusomaAutoRemoverCount()
    {
        int v = PlayerPrefs.GetInt(WAR_KEY, 0);

        return v;
    }

}
