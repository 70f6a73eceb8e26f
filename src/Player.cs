using UnityEngine;
using RalbeVex.Public;

/// <summary>
/// The player's progress, kept in apprecorder: Level is one past the last cleared level.
/// </summary>
public class Player
{
    private LevelMgr levelMgr { get { return GameApp.levelMgr; } }

    public int TopLevel
    {
        get { return AY_Data.GetInt(AY_Const.CATEG_APP_RECORDER, "Level", 1); }
    }

    /// <summary>The pack (1-based) that TopLevel falls in; the last pack once all are cleared.</summary>
    public int TopMainLevel
    {
        get { return levelMgr.GetPackUnlocked(TopLevel); }
    }

    /// <summary>Levels cleared in TopMainLevel.</summary>
    public int TopSubLevel
    {
        get { return levelMgr.GetPackProcess(TopMainLevel, TopLevel); }
    }

    /// <summary>The pack (1-based) chosen to play.</summary>
    public int SelectedMainLevel { get; set; }

    /// <summary>The highest daily puzzle number entered.</summary>
    public int DailyTopReachedLevel
    {
        get { return AY_Data.GetInt(AY_Const.CATEG_APP_RECORDER, "DailyTopReachedLevel", 0); }
    }

    /// <summary>Brings the stored Level back within 1..levelCount+1, e.g. after a version with fewer levels.</summary>
    public void TryFixProcess()
    {
        int top = Mathf.Clamp(TopLevel, 1, levelMgr.levelCount + 1);
        if (top != TopLevel)
        {
            AY_Data.SetInt(AY_Const.CATEG_APP_RECORDER, "Level", top, true);
        }
    }

    /// <summary>0: clock not reasonable (no daily button), 1: no puzzle for today, 2: today's puzzle is on.</summary>
    public int GetDailyLevelState()
    {
        if (!levelMgr.IsReasonableDailyLevel)
        {
            return 0;
        }
        return levelMgr.IsEffectiveDailyLevel ? 2 : 1;
    }

    public void SaveDailyTopReachedLevel()
    {
        if (levelMgr.dailyLevel > DailyTopReachedLevel)
        {
            AY_Data.SetInt(AY_Const.CATEG_APP_RECORDER, "DailyTopReachedLevel", levelMgr.dailyLevel, true);
        }
    }
}
