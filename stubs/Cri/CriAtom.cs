// Stand-in for the CRI ADX2 audio middleware (CriAtom, CriAtomSource, CriAtomEx, CriAtomExAcb,
// CriAtomExPlayback). Nothing is heard: a cue sheet is a text placeholder in src/StreamingAssets
// that lays out each cue's blocks, and a playback walks those blocks on the engine's Time.time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class CriAtomEx
{
    public struct CueInfo
    {
        public string name;
        public long length;
    }

    public struct AisacControlInfo
    {
        public string name;
        public uint id;
    }
}

/// <summary>A cue sheet read from StreamingAssets/&lt;name&gt;.acb: lines `cue NAME`, then for a
/// music cue `block LENGTH_MS NEXT` (NEXT is the block that follows when no next block is set; -1
/// ends the cue) and `aisac NAME ID`.</summary>
public class CriAtomExAcb
{
    internal class Cue
    {
        public string name;
        public readonly List<int> lengths = new List<int>(), nexts = new List<int>();
        public readonly List<CriAtomEx.AisacControlInfo> aisacs = new List<CriAtomEx.AisacControlInfo>();
    }

    internal readonly Dictionary<string, Cue> cues = new Dictionary<string, Cue>();

    internal CriAtomExAcb(string text)
    {
        Cue cue = null;
        foreach (var raw in text.Split('\n'))
        {
            if (raw.StartsWith("#")) continue;
            string[] p = raw.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0) continue;
            if (p[0] == "cue") cues[p[1]] = cue = new Cue { name = p[1] };
            else if (p[0] == "block") { cue.lengths.Add(int.Parse(p[1])); cue.nexts.Add(int.Parse(p[2])); }
            else if (p[0] == "aisac") cue.aisacs.Add(new CriAtomEx.AisacControlInfo { name = p[1], id = uint.Parse(p[2]) });
        }
    }

    public bool GetCueInfo(string name, out CriAtomEx.CueInfo info)
    {
        info = new CriAtomEx.CueInfo { name = name };
        if (!cues.TryGetValue(name, out Cue cue)) return false;
        info.length = cue.lengths.Sum();
        return true;
    }

    public CriAtomEx.AisacControlInfo[] GetUsableAisacControlList(string name)
    {
        return cues.TryGetValue(name, out Cue cue) ? cue.aisacs.ToArray() : new CriAtomEx.AisacControlInfo[0];
    }
}

public static class CriAtom
{
    static readonly Dictionary<string, CriAtomExAcb> sheets = new Dictionary<string, CriAtomExAcb>();
    public static string StreamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

    /// <summary>Loads the cue sheet once; an unknown sheet logs an error and returns null.</summary>
    public static CriAtomExAcb GetAcb(string sheet)
    {
        if (sheet == null) return null;
        if (sheets.TryGetValue(sheet, out CriAtomExAcb acb)) return acb;
        string path = Path.Combine(StreamingAssetsPath, sheet + ".acb");
        if (!File.Exists(path)) { Debug.LogError("CriAtom: no cue sheet " + sheet); return null; }
        return sheets[sheet] = new CriAtomExAcb(File.ReadAllText(path));
    }
}

/// <summary>One playback of a cue. A music cue moves from block to block at each block's end; a
/// cue with no blocks plays once.</summary>
public struct CriAtomExPlayback
{
    internal class State
    {
        public CriAtomExAcb.Cue cue;
        public int block = -1, nextSet = -1;
        public float passStart;
        public bool stopped;

        public void Advance()
        {
            while (!stopped && block >= 0 && Time.time * 1000f >= passStart * 1000f + cue.lengths[block])
            {
                passStart += cue.lengths[block] / 1000f;
                block = nextSet >= 0 ? nextSet : cue.nexts[block];
                nextSet = -1;
                if (block >= cue.lengths.Count) block = -1;
            }
            if (stopped) block = -1;
        }
    }

    internal State state;

    public int GetCurrentBlockIndex()
    {
        if (state == null) return -1;
        state.Advance();
        return state.block;
    }

    /// <summary>Milliseconds from the cue's start: the block's start plus the time into this pass.</summary>
    public long GetSequencePosition()
    {
        if (GetCurrentBlockIndex() < 0) return 0;
        long blockStart = state.cue.lengths.Take(state.block).Sum();
        return blockStart + (long)Math.Round((Time.time - state.passStart) * 1000f);
    }

    /// <summary>Taken when the current block ends.</summary>
    public void SetNextBlockIndex(int index)
    {
        if (state == null) return;
        state.Advance();
        state.nextSet = index;
    }
}

public class CriAtomSource : MonoBehaviour
{
    public string cueSheet;
    public string cueName;
    public float volume = 1;
    readonly List<CriAtomExPlayback.State> playing = new List<CriAtomExPlayback.State>();

    public CriAtomExPlayback Play() { return Play(cueName); }

    public CriAtomExPlayback Play(string cue)
    {
        CriAtomExAcb acb = CriAtom.GetAcb(cueSheet);
        if (acb == null || cue == null || !acb.cues.TryGetValue(cue, out CriAtomExAcb.Cue found))
        {
            Debug.LogError("CriAtomSource: no cue " + cue + " in " + cueSheet);
            return new CriAtomExPlayback();
        }
        Debug.Log("[cue] " + cueSheet + "/" + cue);
        var state = new CriAtomExPlayback.State { cue = found, block = found.lengths.Count > 0 ? 0 : -1, passStart = Time.time };
        if (state.block >= 0) playing.Add(state);
        return new CriAtomExPlayback { state = state };
    }

    /// <summary>Ends this source's playbacks.</summary>
    public void Stop()
    {
        foreach (var p in playing) p.stopped = true;
        playing.Clear();
    }
}
