/*
 * Plays looping background music through one AudioSource that is kept across scenes. Init creates
 * the source once and must run before PlaySound, and each call to PlaySound replaces the clip that
 * is playing.
 */
using UnityEngine;

namespace Happy_BuYu
{
    /// <summary>
    /// 背景音乐：声音文件在 Resources/Sound 下
    /// </summary>
    public class SoundManager
    {
        private const string SOUND_PATH = "Sound/";

        private static SoundManager m_instance;

        private AudioSource m_bgmSource;

        public static SoundManager Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new SoundManager();
                }
                return m_instance;
            }
        }

        public void Init()
        {
            // A second call keeps the existing source instead of creating another object.
            if (m_bgmSource != null)
            {
                return;
            }
            GameObject go = new GameObject("SoundManager");
            Object.DontDestroyOnLoad(go);
            m_bgmSource = go.AddComponent<AudioSource>();
            m_bgmSource.loop = true;
        }

        public void PlaySound(string name)
        {
            AudioClip clip = Resources.Load<AudioClip>(SOUND_PATH + name);
            // A missing clip is logged and the current music keeps playing.
            if (clip == null)
            {
                Debug.LogError("没有声音 " + name);
                return;
            }
            m_bgmSource.clip = clip;
            m_bgmSource.Play();
        }
    }
}
