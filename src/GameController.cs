/*
 * Holds persistent player progress and the sound effects. On the first instance's Awake, it loads
 * saved progress from PlayerPrefs and loads one audio clip per SFX index from Resources. Progress
 * is saved and loaded as LitJson text under a fixed key. Sounds play one-shot through a single
 * AudioSource, with the SFX value cast to a list index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

using LitJson;

namespace EvbeVan.GGJ2018Game
{
    /// <summary>
    /// Progress serialized by LitJson; CurrentLevel is its only value and is 0 in a new instance.
    /// </summary>
    public class PlayerData
    {
        int m_CurrentLevel;

        public int CurrentLevel
        {
            set { m_CurrentLevel = value; }
            get { return m_CurrentLevel; }
        }
    }

    public class GameController : GenericSingleton<GameController>
    {
        [SerializeField]
        AudioSource m_SoundSource;
        List<AudioClip> m_AudioClips = new List<AudioClip>();

        PlayerData m_PlayerData = new PlayerData();
        public PlayerData PlayerData
        {
            set { m_PlayerData = value; }
            get { return m_PlayerData; }
        }

        protected override void Awake()
        {
            // Assigned before base.Awake so GenericSingleton sees a non-null event, keeps this
            // object across scene loads and runs the event only for the first instance.
            singletonNonOneSceneEvent = delegate ()
            {
                PlayerDataManipulation(PlayerDataState.Load);

                m_AudioClips.Clear();

                // Clip a is loaded from Resources under "Sounds/" plus the name of SFX value a, so
                // values 0 to 12 must each match a clip name; a missing clip leaves null at that
                // index.
                for (int a = 0; a < 13; a++)
                {
                    AudioClip l_GetClip = Resources.Load<AudioClip>("Sounds/" + ((SFX)a).ToString());
                    m_AudioClips.Add(l_GetClip);
                }
            };

            base.Awake();
        }

        public void PlayerDataManipulation(PlayerDataState _WhichState)
        {
            string l_PlayerDataKey = "PlayerData";
            bool l_HasKey = PlayerPrefs.HasKey(l_PlayerDataKey);

            switch (_WhichState)
            {
                case PlayerDataState.Save:
                    string l_parsedDataJson = JsonMapper.ToJson(m_PlayerData).ToString();
                    PlayerPrefs.SetString(l_PlayerDataKey, l_parsedDataJson);
                    break;
                case PlayerDataState.Load:
                    // Without a saved key, the current in-memory data is kept unchanged.
                    if (l_HasKey)
                    {
                        m_PlayerData = JsonMapper.ToObject<PlayerData>(PlayerPrefs.GetString(l_PlayerDataKey));
                    }
                    break;
            }
        }

        public void PlaySound(SFX _WhichSFX, float _SetVolume = 1f)
        {
            m_SoundSource.PlayOneShot(m_AudioClips[(int)_WhichSFX], _SetVolume);
        }

        public void PlayRandomSound(SFX[] _SFXs, float _SetVolume = 1f)
        {
            // Random.Range with int arguments excludes the upper bound, so each entry is equally
            // likely; the array must not be empty.
            SFX l_SFX = _SFXs[UnityEngine.Random.Range(0, _SFXs.Length)];
            m_SoundSource.PlayOneShot(m_AudioClips[(int)l_SFX], _SetVolume);
        }
    }
}
