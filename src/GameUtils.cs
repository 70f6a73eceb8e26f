using System;
using System.Collections;

public static class GameUtils
{
    /// <summary>Calls action after the given number of frames, on GameApp's coroutine host.</summary>
    public static void WaitForFramesDo(int frames, Action action)
    {
        GameApp.Instance.StartCoroutine(WaitFrames(frames, action));
    }

    private static IEnumerator WaitFrames(int frames, Action action)
    {
        while (frames-- > 0)
        {
            yield return null;
        }
        action();
    }
}
