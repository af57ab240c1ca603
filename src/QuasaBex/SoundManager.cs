/*
 * Plays sound effects through one shared AudioSource and background music through a separate music
 * source, and stores effect and music mute states in PlayerPrefs. PlaySound runs one coroutine per
 * request, which caps how many copies of the same Sound overlap and lowers each copy's volume as
 * more join. Mute toggles flip the stored flag and then apply it, raising a mute-status event only
 * when currentScene is Main. On Start, the stored mute states are applied and the music started
 * only when the saved play type is single play.
 */
using System.Collections;
using UnityEngine;

namespace QuasaBex
{
    [RequireComponent(typeof(AudioSource))]
    public class SoundManager : MonoBehaviour
    {
        public static readonly string PLAYTYPE_KEY = "QUASABEX_PLAY_TYPE";

        public static SoundManager Instance;

        [System.Serializable]
        public class Music
        {
            public AudioSource musicSource;

            [Header("사운드 트랙")]
            public AudioClip music;
        }

        [System.Serializable]
        public class Sound
        {
            public AudioClip clip;

            /// <summary>
            /// Shared by every play of this Sound entry: CRPlaySound raises it when a play starts
            /// and lowers it after 70% of the clip length.
            /// </summary>
            [HideInInspector]
            public int simultaneousPlayCount;
        }

        [Header("Max number allowed of same sounds playing together")]
        public int maxSimultaneousSounds = 7;

        [Header("현재 씬")]
        public CurrentScene currentScene;
        public Music music;
        public Sound hitObstacle;
        public Sound button;
        public Sound hitItem;
        public Sound jump;
        public Sound gameOver;
        public Sound tick;
        public Sound boom;
        public Sound unlock;
        public Sound backOff;
        public Sound buttonChange;

        [Header("보물 상자(캐릭터) 사운드")]
        public Sound openChest;
        public Sound shakeItChest;
        public Sound smokingSound;
        public Sound enterCharacter;

        [Header("스페셜 아이템")]
        public Sound universal;
        public Sound chargeTime;

        [Header("레벨업 사운드")]
        public Sound levelingSuccess;
        public Sound levelingFail;

        private AudioSource audioSource;
        private const string MUTE_PREF_KEY = "MutePreference";
        private const string MUSIC_MUTE_PREF_KEY = "MusicMutePreference";
        private const int MUTED = 1;
        private const int UN_MUTED = -1;

        public delegate void OnMuteStatusChanged(bool isMuted);
        public static event OnMuteStatusChanged MuteStatusChanged;
        public static event OnMuteStatusChanged MusicMuteStatusChanged;

        public bool SinglePlay()
        {
            // Any other stored value, including none at all, counts as not single play.
            if (PlayerPrefs.GetString(PLAYTYPE_KEY) == "SINGLEPLAY") return true;
            else return false;
        }

        private void Awake()
        {
            if (Instance)
            {
                DestroyImmediate(gameObject);
            }
            else
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
        }

        private void Start()
        {
            // audioSource is fetched only here, so PlaySound, Stop and SetMute need Start to have
            // run first.
            audioSource = GetComponent<AudioSource>();

            if (SinglePlay())
            {
                SetMute();
                SetMusicMute();
            }
        }

        public void PlaySound(Sound sound, bool autoScaleVolume = true, float maxVolumeScale = 1.0f)
        {
            StartCoroutine(CRPlaySound(sound, autoScaleVolume, maxVolumeScale));
        }

        private IEnumerator CRPlaySound(Sound sound, bool autoScaleVolume = true, float maxVolumeScale = 1.0f)
        {
            // Drops the request entirely once maxSimultaneousSounds copies are counted; with the
            // default of 7, an eighth overlapping call plays nothing.
            if (sound.simultaneousPlayCount >= maxSimultaneousSounds)
                yield break;

            ++sound.simultaneousPlayCount;

            float vol = maxVolumeScale;

            // Divides by the count that includes this play, so with maxVolumeScale 1 the first
            // copy plays at 1, the second at 0.5 and the third at about 0.33.
            if (autoScaleVolume && sound.simultaneousPlayCount > 0)
                vol /= sound.simultaneousPlayCount;

            audioSource.PlayOneShot(sound.clip, vol);
            float delay = sound.clip.length * 0.7f;
            // Uses scaled time, so while Time.timeScale is 0 the delay does not pass and the count
            // stays raised.
            yield return new WaitForSeconds(delay);
            --sound.simultaneousPlayCount;
        }

        /// <summary>
        /// StopSound and Stop both stop only the effects source; music is handled through
        /// PauseMusic and ResumeMusic.
        /// </summary>
        public void StopSound()
        {
            audioSource.Stop();
        }

        public void PlayMusic(AudioClip bgm, bool loop = true)
        {
            music.musicSource.clip = bgm;
            music.musicSource.loop = loop;
            music.musicSource.Play();
        }

        public void PauseMusic()
        {
            music.musicSource.Pause();
        }

        public void ResumeMusic()
        {
            music.musicSource.UnPause();
        }

        public void Stop()
        {
            audioSource.Stop();
        }

        public bool IsMuted()
        {
            // The default is UN_MUTED, so a key never written reads as not muted.
            return PlayerPrefs.GetInt(MUTE_PREF_KEY, UN_MUTED) == MUTED;
        }

        public bool IsMusicMuted()
        {
            return PlayerPrefs.GetInt(MUSIC_MUTE_PREF_KEY, UN_MUTED) == MUTED;
        }

        public void ToggleMute()
        {
            // Reads the stored state, writes the opposite constant, and then lets SetMute apply it
            // to the effects source.
            bool isMuted = !IsMuted();

            if (isMuted)
            {
                PlayerPrefs.SetInt(MUTE_PREF_KEY, MUTED);
            }
            else
            {
                PlayerPrefs.SetInt(MUTE_PREF_KEY, UN_MUTED);
            }

            SetMute();
        }

        private void SetMute()
        {
            // 음소거 : 활성화 (버튼에 음소거 모습 보여줌, 사운드 꺼짐)
            if (PlayerPrefs.GetInt(MUTE_PREF_KEY) == MUTED)
            {
                // 메인에서만 버튼에 mutedSprite 적용
                if (currentScene == CurrentScene.Main)
                {
                    // Listeners are told only in the Main scene. The null check covers the case of
                    // no subscribers, since these events have no empty default handler.
                    if (MuteStatusChanged != null)
                    {
                        MuteStatusChanged(true);
                    }
                }

                // The effects source is muted in any scene. SetMute reads the key with a default
                // of 0, which also counts as unmuted.
                audioSource.mute = true;
            }
            // 음소거 : 비활성화 (일반적인 사운드)
            else
            {
                // 메인에서만 버튼에 UnMutedSprite 적용
                if (currentScene == CurrentScene.Main)
                {
                    if (MuteStatusChanged != null)
                    {
                        MuteStatusChanged(false);
                    }
                }

                audioSource.mute = false;
            }
        }

        public void ToggleMusicMute()
        {
            bool isMuted = !IsMusicMuted();

            if (isMuted)
            {
                PlayerPrefs.SetInt(MUSIC_MUTE_PREF_KEY, MUTED);
            }
            else
            {
                PlayerPrefs.SetInt(MUSIC_MUTE_PREF_KEY, UN_MUTED);
            }

            SetMusicMute();
        }

        private void SetMusicMute()
        {
            // Restarts the track from its beginning on every call, including each toggle, and then
            // pauses or resumes it, so a muted track sits paused at its start.
            PlayMusic(music.music, true);

            // 배경음 음소거 : 활성화 (버튼에 음소거 모습 보여줌, 배경음 꺼짐)
            if (PlayerPrefs.GetInt(MUSIC_MUTE_PREF_KEY) == MUTED)
            {
                // 메인에서만 버튼에 mutedSprite 적용
                if (currentScene == CurrentScene.Main)
                {
                    if (MusicMuteStatusChanged != null)
                    {
                        MusicMuteStatusChanged(true);
                    }
                }

                PauseMusic();
            }
            // 배경음 음소거 : 비활성화 (일반적인 배경음)
            else
            {
                // 메인에서만 버튼에 UnMutedSprite 적용
                if (currentScene == CurrentScene.Main)
                {
                    if (MusicMuteStatusChanged != null)
                    {
                        MusicMuteStatusChanged(false);
                    }
                }

                ResumeMusic();
            }
        }
    }
}
