using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// The shipped level data (Resources/Levels/packs): packs grouped by board size, levels numbered
/// 1..levelCount through the packs in order, and the daily puzzles (puzzle n is the one of day n
/// counted from dailyStart, dailyCount of them shipped).
/// </summary>
public class LevelMgr
{
    public PackSizeInfo[] packSizes { get; private set; }
    public PackInfo[] packs { get; private set; }
    public int packCount { get { return packs.Length; } }
    public int levelCount { get; private set; }

    private DateTime dailyStart;
    private int dailyCount;

    public LevelMgr()
    {
        JSONNode data = JSONNode.Parse(Resources.Load<TextAsset>("Levels/packs").text);
        JSONArray sizes = data["sizes"].AsArray;
        var all = new List<PackInfo>();
        packSizes = new PackSizeInfo[sizes.Count];
        for (int i = 0; i < sizes.Count; i++)
        {
            var group = new PackSizeInfo { value = new CharVector2(sizes[i]["x"].AsInt, sizes[i]["y"].AsInt) };
            JSONArray list = sizes[i]["packs"].AsArray;
            group.packs = new PackInfo[list.Count];
            for (int j = 0; j < list.Count; j++)
            {
                group.packs[j] = new PackInfo { title = list[j]["title"], size = group.value, levelCount = list[j]["levels"].AsInt, score = list[j]["score"].AsInt };
                levelCount += group.packs[j].levelCount;
            }
            packSizes[i] = group;
            all.AddRange(group.packs);
        }
        packs = all.ToArray();
        dailyStart = DateTime.ParseExact(data["dailyStart"], "yyyy-MM-dd", CultureInfo.InvariantCulture);
        dailyCount = data["dailyCount"].AsInt;
    }

    /// <summary>How many packs are open at topLevel: up to the pack it falls in (all once every level is cleared).</summary>
    public int GetPackUnlocked(int topLevel)
    {
        int last = 0;
        for (int i = 0; i < packs.Length; i++)
        {
            last += packs[i].levelCount;
            if (topLevel <= last)
            {
                return i + 1;
            }
        }
        return packs.Length;
    }

    /// <summary>How many size groups are open at topLevel: those whose first pack is open.</summary>
    public int GetPackSizeUnlocked(int topLevel)
    {
        int unlocked = GetPackUnlocked(topLevel);
        int first = 1;
        int count = 0;
        foreach (PackSizeInfo group in packSizes)
        {
            if (first <= unlocked)
            {
                count++;
            }
            first += group.packs.Length;
        }
        return count;
    }

    /// <summary>Levels cleared in pack (1-based) when topLevel is the first level not cleared.</summary>
    public int GetPackProcess(int pack, int topLevel)
    {
        int before = 0;
        for (int i = 0; i < pack - 1; i++)
        {
            before += packs[i].levelCount;
        }
        return Mathf.Clamp(topLevel - 1 - before, 0, packs[pack - 1].levelCount);
    }

    public int GetPackIndex(PackInfo pack)
    {
        return Array.IndexOf(packs, pack);
    }

    /// <summary>Today's daily puzzle number.</summary>
    public int dailyLevel
    {
        get { return (DateTime.Today - dailyStart).Days + 1; }
    }

    /// <summary>False when the clock went back below the last daily puzzle entered.</summary>
    public bool IsReasonableDailyLevel
    {
        get { return dailyLevel >= GameApp.player.DailyTopReachedLevel; }
    }

    /// <summary>True when today's daily puzzle is shipped and the clock is reasonable.</summary>
    public bool IsEffectiveDailyLevel
    {
        get { return IsReasonableDailyLevel && dailyLevel >= 1 && dailyLevel <= dailyCount; }
    }
}
