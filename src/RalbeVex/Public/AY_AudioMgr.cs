/*
 * Static audio helper that builds, on first Init, one persistent GameObject holding two
 * AudioSources, one for music and one for sound effects, and adds an AudioListener if the scene
 * has none. Init must run before any play, stop, pause or fade call, because those use
 * musicSource, soundSource or instance directly with no null check. The volume and mute setters
 * store values in static fields until the sources exist, and Init then copies them onto the
 * sources. Mute flags are read from and written to AY_Data, and each mute change also sends a
 * tracking call and dispatches an event. Clips are loaded from Resources by name under an
 * "Audios/" prefix.
 */
using UnityEngine;
using System.Collections;

namespace RalbeVex.Public
{
    public class AY_AudioMgr : MonoBehaviour
    {
        /// <summary>
        /// Component on the created object; static methods cannot start coroutines themselves, so
        /// the fade-in runs on it.
        /// </summary>
        private static AY_AudioMgr instance;
        private static AudioSource musicSource;
        private static AudioSource soundSource;
        /// <summary>
        /// Guards Init so a second call does nothing and the stored mute flags are read only once.
        /// </summary>
        private static bool initialized = false;

        /// <summary>
        /// Used by GetAudioSource; for example "bgm" becomes "Audios/bgm", a path relative to a
        /// Resources folder.
        /// </summary>
        private static string audioNameFormat = "Audios/{0}";

        private static bool _musicMute;
        private static bool _soundMute;
        /// <summary>
        /// Volumes start at 0.5 for music and 1.0 for sound and are kept only in memory, unlike the
        /// mute flags.
        /// </summary>
        private static float _musicVolume = 0.5f;
        private static float _soundVolume = 1.0f;

        public static void Init()
        {
            if (initialized == false)
            {
				// Mute state is read before the sources exist so that the property reads below
				// apply the saved values.
				_musicMute = AY_Data.GetBool(AY_Const.CATEG_APP_RECORDER,"music",false);
				_soundMute = AY_Data.GetBool(AY_Const.CATEG_APP_RECORDER,"sound",false);
                // The constructor that takes a component type adds AY_AudioMgr to the new object,
                // which is named after the type.
                GameObject ao = new GameObject(typeof(AY_AudioMgr).ToString(), typeof(AY_AudioMgr));
                instance = ao.GetComponent<AY_AudioMgr>();
                musicSource = ao.AddComponent<AudioSource>();
                soundSource = ao.AddComponent<AudioSource>();
                DontDestroyOnLoad(ao);
                // An AudioListener is only added when none is found, so an existing scene listener
                // is not doubled.
                if (FindObjectOfType<AudioListener>() == null)
                {
                    ao.AddComponent<AudioListener>();
                }
                musicSource.volume = musicVolume;
                musicSource.mute = musicMute;
                soundSource.volume = soundVolume;
                soundSource.mute = soundMute;
                initialized = true;
            }

        }

        /// <summary>
        /// Volume of music from 0.0 to 1.0
        /// </summary>
        /// <value>The music volume.</value>
        public static float musicVolume
        {
            get
            {
                return _musicVolume;
            }
            set
            {
                // No range check is done here; the value is kept even before Init and applied to
                // the source later.
                _musicVolume = value;
                if (musicSource != null)
                {
                    musicSource.volume = value;
                }
            }
        }

        /// <summary>
        /// Volume of sound from 0.0 to 1.0
        /// </summary>
        /// <value>The sound volume.</value>
        public static float soundVolume
        {
            get
            {
                return _soundVolume;
            }
            set
            {
                _soundVolume = value;
                if (soundSource != null)
                {
                    soundSource.volume = value;
                }
            }
        }

        /// <summary>
        /// Mute all music clips
        /// </summary>
        /// <value>The music mute.</value>
        public static bool musicMute
        {
            get
            {
                return _musicMute;
            }
            set
            {
                // Acts only on a real change, so setting the same value does not save, track or
                // dispatch again.
                if (_musicMute != value)
                {
                    _musicMute = value;
					AY_Data.SetBool(AY_Const.CATEG_APP_RECORDER,"music",value,true);
                    if (musicSource != null)
                    {
                        musicSource.mute = value;
                    }
                    // A true value calls TrackeventSetMusicOn and false calls
                    // TrackeventSetMusicOff.
                    if (value) {
                        AY_GTA.TrackeventSetMusicOn();
                    } else {
                        AY_GTA.TrackeventSetMusicOff();
                    }

                    AY_EventDispatcher.Instance.Dispatch(AY_EventType.MusicMuteChange, value);
                }
            }
        }

        /// <summary>
        /// Mute all sound clips
        /// </summary>
        /// <value>The sound mute.</value>
        public static bool soundMute
        {
            get
            {
                return _soundMute;
            }
            set
            {
                // Same flow as musicMute: saved to AY_Data, applied to the source if present,
                // tracked, then dispatched.
                if (_soundMute != value)
                {
                    _soundMute = value;
					AY_Data.SetBool(AY_Const.CATEG_APP_RECORDER,"sound",value,true);

                    if (soundSource != null)
                    {
                        soundSource.mute = value;
                    }

                    if (value) {
                        AY_GTA.TrackeventSetSoundOn();
                    } else {
                        AY_GTA.TrackeventSetSoundOff();
                    }

                    AY_EventDispatcher.Instance.Dispatch(AY_EventType.SoundMuteChange, value);
                }
            }
        }

        /// <summary>
        /// Returns a Resources path string, not an AudioSource.
        /// </summary>
        private static string GetAudioSource(string audioName)
        {
            return string.Format(audioNameFormat,audioName);
        }

        public static void PlayMusic(string musicName, bool loop = true)
        {
            // Resources.Load returns null for a name with no clip, and that null is then assigned
            // as the music clip.
            AudioClip ac = Resources.Load<AudioClip>(GetAudioSource(musicName));
            musicSource.loop = loop;
            musicSource.clip = ac;
            musicSource.Play();
        }

        /// <summary>
        /// Plays the music fadein.
        /// </summary>
        /// <param name="musicName">Music name.</param>
        public static void PlayMusicFadein(string musicName)
        {
            AudioClip ac = Resources.Load<AudioClip>(GetAudioSource(musicName));
            musicSource.loop = true;
            // Uses instance to host the coroutine, so calling this before Init fails.
            instance.StartCoroutine(PlayMusicFadeinEnumetator(ac));
        }

        /// <summary>
        /// Fades out over half a second, swaps the clip, then fades back in. With musicVolume 0.8,
        /// the fade-out starts at 0.4 and drops toward 0, the fade-in climbs back to about 0.4, and
        /// the final line sets 0.8. When no clip was loaded, delay stays 0.5, both loops are
        /// skipped and the volume is set straight to musicVolume.
        /// </summary>
        private static IEnumerator PlayMusicFadeinEnumetator(AudioClip clip)
        {
            float delay = 0.5f;
            if (musicSource.clip != null)
            {
                while (delay > 0)
                {
                    musicSource.volume = delay * musicVolume;
                    // Unscaled time keeps the fade moving even when Time.timeScale is 0.
                    delay -= Time.unscaledDeltaTime;
                    // Yielding any value waits one frame.
                    yield return 1;
                }
            }
            musicSource.clip = clip;
            // Play is only called when the source is not already playing.
            if (!musicSource.isPlaying)
            {
                musicSource.Play();
            }
            while (delay < 0.5f)
            {
                musicSource.volume = delay * musicVolume;
                delay += Time.unscaledDeltaTime;
                yield return 1;
            }
            musicSource.volume = musicVolume;
        }

        public static void StopMusic()
        {
            musicSource.Stop();
        }

        public static void PauseMusic()
        {
            musicSource.Pause();
        }

        public static void ResumeMusic()
        {
            musicSource.UnPause();
        }

        /// <summary>
        /// 长时间播放，不会被中断，可以重复传入clip播放
        /// </summary>
        /// <param name="soundName">Sound name.</param>
        public static void PlayLongSound(string soundName)
        {
            // Uses the shared soundSource clip, replacing whatever clip it held, plays once and is
            // stopped by StopSound.
            AudioClip ac = Resources.Load<AudioClip>(GetAudioSource(soundName));
            soundSource.loop = false;
            soundSource.clip = ac;
            soundSource.Play();
        }

        public static void PlaySoundByUnity(string soundName)
        {
            // A missing clip is skipped silently. PlayOneShot layers over the source's own clip
            // and follows its volume and mute.
            AudioClip ac = Resources.Load<AudioClip>(GetAudioSource(soundName));
            if (ac != null)
            {
                soundSource.PlayOneShot(ac);
            }
        }

        public static void PlaySound(string soundName)
        {
            // Sound goes to the platform player by path and not through soundSource, so the mute
            // flag is checked here directly.
            if (!_soundMute)
            {
                RalbeVex.Private.AY_Android.PlaySound(GetAudioSource(soundName));
            }
        }

        public static void StopSound()
        {
            soundSource.Stop();
        }
    }
}
