/*
 * Picks swipe counts from a CSV table keyed by play count. loadCSVTable reads the rows once.
 * setupSwipeCount then chooses the row for the current play count and fills a pool with min..max,
 * and getSwipeCount draws from that pool, so the calls must come in that order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class WarusomaSwipeCountManager
{
    private static string csvFile = "CSV/warusoma_sweep_count";

    static List<WarusomaSwipeTableCSV> warusomaSwipeList;
    static int currentIndex;

    static int[] swipeCountArray;
    static int range;

    public static void loadCSVTable()
    {
        if (warusomaSwipeList != null)
        {
            return;
        }

        warusomaSwipeList = new List<WarusomaSwipeTableCSV>();

        var csv = Resources.Load(csvFile) as TextAsset;
        StringReader reader = new StringReader(csv.text);

        int i = 0;
        while (reader.Peek() > -1)
        {
            string line = reader.ReadLine();
            if (i > 0)
            {
                WarusomaSwipeTableCSV csvElem = new WarusomaSwipeTableCSV();
                csvElem.parseLine(line);
                warusomaSwipeList.Add(csvElem);
            }
            i++;
        }

        swipeCountArray = new int[10];
    }

    public static void setupSwipeCount()
    {
        if (warusomaSwipeList == null)
        {
            return;
        }

        int playCount = PlayCountManager.getPlayCount();

        // Rows must be sorted by playCount in ascending order. For example, with rows at 0, 5 and
        // 10, 7 plays picks row 1 and 12 plays picks the last row. A count below the first row
        // keeps the previous currentIndex.
        if (playCount >= warusomaSwipeList[warusomaSwipeList.Count - 1].playCount)
        {
            currentIndex = warusomaSwipeList.Count - 1;
        }
        else
        {
            for (int i = 0; i < warusomaSwipeList.Count - 1; i++)
            {
                if (warusomaSwipeList[i].playCount <= playCount && playCount < warusomaSwipeList[i + 1].playCount)
                {
                    currentIndex = i;
                    break;
                }
            }
        }

        // range counts min..max inclusive and must not exceed 10, the pool size. For example, min
        // 3 and max 5 give range 3 and the pool [3,4,5].
        range = warusomaSwipeList[currentIndex].max + 1 - warusomaSwipeList[currentIndex].min;

        for (int i = 0; i < range; i++)
        {
            swipeCountArray[i] = warusomaSwipeList[currentIndex].min + i;
        }
    }

    public static int getSwipeCount()
    {
        if (range == 1)
        {
            return warusomaSwipeList[currentIndex].min;
        }
        
        // The int overload of Random.Range excludes its upper bound, so only slots 0 to range - 2
        // are drawn. The value drawn is then swapped into the last slot, so the next call cannot
        // return it. For example, drawing slot 0 from [3,4,5] returns 3 and leaves [5,4,3].
        int randomIndex = Random.Range(0, range - 1);
        int retVal = swipeCountArray[randomIndex];
        int temp = swipeCountArray[range - 1];
        swipeCountArray[range - 1] = retVal;
        swipeCountArray[randomIndex] = temp;

        return retVal;
    }

}

public class WarusomaSwipeTableCSV
{
    public int playCount;

    public int min;
    public int max;

    public void parseLine(string line)
    {
        // Needs at least three integer fields, in the order playCount, min, max.
        string[] arr = line.Split(',');

        playCount = int.Parse(arr[0]);
        min = int.Parse(arr[1]);
        max = int.Parse(arr[2]);
    }

}
