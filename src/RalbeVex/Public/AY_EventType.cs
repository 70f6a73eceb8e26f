/*
 * Names two change events: the music mute and the sound mute setting.
 */
namespace RalbeVex.Public
{
    public enum AY_EventType
    {
        MusicMuteChange,
        SoundMuteChange
    }
}
