using UnityEngine;
using RalbeVex.Public;
using RalbeVex.Private;
using SYVORIX.UIFrame;

/// <summary>
/// The game's app object: starts the SDK, the ads and the game, then the view manager.
/// </summary>
public class GameApp : AY_BaseGameApp
{
    public static GameApp Instance { get { return GetInstance() as GameApp; } }

    public static Player player { get; private set; }
    public static LevelMgr levelMgr { get; private set; }
    public static GameMode Mode { get; set; }

    /// <summary>True on the first run of a new app version; a fresh install is no update.</summary>
    public static bool NewVersionFirstRun { get; private set; }

    void Start()
    {
        AY_RalbeVex.Init();
        AY_AudioMgr.Init();
        AY_AdMob.Init();

        levelMgr = new LevelMgr();
        player = new Player();
        Mode = GameMode.Main;
        NewVersionFirstRun = AY_RalbeVex.GetVersionBeforeUpdate() != AY_Data.GetInt(AY_Const.CATEG_CFG, "ver", 0);

        AY_ViewManager.main.Init();
    }
}
