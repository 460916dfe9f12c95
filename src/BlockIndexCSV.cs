using UnityEngine;

public class BlockIndexCSV {
    public int index;
    public int ok;
    public int loop;
    public int bwd;
    public int blockType;
    
    /// <summary>
    /// Expects five comma-separated integers: index, ok, loop, bwd and blockType. A value of -1 in
    /// ok or bwd means there is no target.
    /// </summary>
    public void parseLine(string line) {
        string[] array = line.Split(',');
        index = int.Parse(array[0]);
        ok = int.Parse(array[1]);
        loop = int.Parse(array[2]);
        bwd = int.Parse(array[3]);
        blockType = int.Parse(array[4]);
    }

    public void dump() {
        Debug.Log("index:" + index + " ok:" + ok + " loop:" + loop + " bwd:" + bwd + " blockType:" + blockType);
    }
}
