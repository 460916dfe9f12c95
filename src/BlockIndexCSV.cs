/*
 * Holds one row of the block table: parseLine splits a comma-separated line into five integers,
 * and the player treats -1 in ok or bwd as no transition.
 */
using UnityEngine;

public class BlockIndexCSV {
    public int index;
    public int ok;
    public int loop;
    public int bwd;
    public int blockType;
    
    /// <summary>
    /// Fewer than five fields, or any non-numeric field, makes this throw.
    /// </summary>
    public void parseLine(string line) {
        string[] values = line.Split(',');
        index = int.Parse(values[0]);
        ok = int.Parse(values[1]);
        loop = int.Parse(values[2]);
        bwd = int.Parse(values[3]);
        blockType = int.Parse(values[4]);
    }

    public void dump() {
        Debug.Log("index:" + index + " ok:" + ok + " loop:" + loop + " bwd:" + bwd + " blockType:" + blockType);
    }
}
