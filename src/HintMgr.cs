using UnityEngine.Events;
using RalbeVex.Public;

/// <summary>The player's hints, kept in apprecorder; a new player starts with 3.</summary>
public static class HintMgr
{
    public static UnityEvent<int> onHintIncrease = new UnityEvent<int>();
    public static UnityEvent<int> onHintDecrease = new UnityEvent<int>();

    public static int hintCount
    {
        get { return AY_Data.GetInt(AY_Const.CATEG_APP_RECORDER, "hint", 3); }
    }
}
