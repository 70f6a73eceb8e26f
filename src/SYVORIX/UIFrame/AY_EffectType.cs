namespace SYVORIX.UIFrame
{
    /// <summary>
    /// Insert and Discard tell a transition which view moves: the one coming in or the one leaving.
    /// </summary>
    public enum AY_EffectType
    {
        None,
        Insert,
        Discard,
        SlideToLeft,
        SlideToRight,
        FadeIn,
        FadeOut
    }
}
