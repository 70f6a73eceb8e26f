// Stand-in for Unity's audio components: they keep their settings and play state; no sound.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool mute;
        public bool loop;
        public AudioClip clip;
        /// <summary>
        /// Stays true until Stop or Pause; Unity clears it when non-looping playback ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = clip != null;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            isPlaying = isPlaying || oneShot != null;
        }
    }
}
