/******************************************************************
** 描  述:	音效管理
** 应  用:  	1:背景音乐采用单一音频播放，自重载对比目标背景音效，如果不同则切换音频，相同则选择播放或关闭。
			2：非背景音乐采用音频重用，重复音效采用保护机制，间隔1/3音频长度播放。
			3:全局音效管理采用单例其中包含AudioSource库，使用该库直接控制音频源必须首先调用Init()函数。
**************************************************************/
using PelviRio;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Garvibex
{
    /// <summary>
    /// 游戏内的声音管理
    /// </summary>
    public class AudioManager : PelviRio.Singleton<AudioManager>
    {
        /// <summary>
        /// Reads the music preference from user data only once UserDataManager reports InitOk, and
        /// returns false before that. The setter writes straight into UserInfoData without that
        /// check and does not save. PauseBackgroundMusic and Resume call WriterToFile themselves
        /// after setting it.
        /// </summary>
        public bool IsMusicOpen
        {
            get
            {
                bool isOpen = false;
                if (UserDataManager.Instance.InitOk)
                {
                    isOpen = UserDataManager.Instance.UserInfoData.IsMusicOpen;
                }

                return isOpen;
            }
            set
            {

                UserDataManager.Instance.UserInfoData.IsMusicOpen = value;


            }
        }

        /// <summary>
        /// Sound-effect switch with the same rules as IsMusicOpen: false until user data is
        /// initialised, and the setter only changes memory until CloseAudio or OpenAudio writes it
        /// to file.
        /// </summary>
        public bool IsAudioOpen
        {
            get
            {
                bool isOpen = false;
                if (UserDataManager.Instance.InitOk)
                {
                    isOpen = UserDataManager.Instance.UserInfoData.IsAudioOpen;
                }
                return isOpen;
            }
            set
            {

                UserDataManager.Instance.UserInfoData.IsAudioOpen = value;

            }
        }

        /// <summary>
        /// 背景的播放source
        /// </summary>
        private AudioSource m_Source;

        /// <summary>
        /// 角色战斗时候的音效音频
        /// </summary>

        public AudioSource m_CharSoundAudio;

        /// <summary>
        /// 音效播放的producter.
        /// </summary>
        public GameObject m_Obj;

        /// <summary>
        /// Clips keyed by asset name. PreLoadAllAudio fills it through CacheAudio, and LoadAudio
        /// fills it on demand. After ClearAudioCache, later loads go back to AssetManager.
        /// </summary>
        Dictionary<string, AudioClip> m_AudioCache = new Dictionary<string, AudioClip>();

        /// <summary>
        /// 帧播放音频列表
        /// </summary>
        List<string> m_FramePlayAudio = new List<string>();

        /// <summary>
        /// 每帧清除是否脏数据
        /// </summary>
        bool m_ListDirty;

        /// <summary>
        /// 重复播放中的最大数量
        /// </summary>
        public int MaxRepeatNum = 3;

        /// <summary>
        /// 播放列表。
        /// </summary>
        Dictionary<string, int> m_RepeatAudioDict = new Dictionary<string, int>();

        /// <summary>
        /// Starts at None, so the first ChangeBackgroundMusic call with any real track always loads
        /// a clip.
        /// </summary>
        AudioType m_SelectMusic = AudioType.None;

        /// <summary>
        /// 帧末清除文件变脏。
        /// </summary>
        void Update()
        {
            // Names recorded by Play and PlayCharSound are dropped on the next Update, so their
            // duplicate check only spans about one frame.
            if (m_ListDirty)
            {
                m_ListDirty = false;
                m_FramePlayAudio.Clear();
            }
        }

        /// <summary>
        /// 切换背景音乐
        /// </summary>
        /// <param name="music">音乐枚举</param>
        public void ChangeBackgroundMusic(AudioType music)
        {
            // Asking for the track already selected does nothing, even if it is stopped;
            // ResetBackgroundMusic or Resume restarts it. If the clip fails to load, m_SelectMusic
            // and the current clip stay as they were.
            if (m_SelectMusic != music)
            {
                AudioClip loadClip = LoadAudio(music.ToString());
                if (loadClip!=null)
                {
                    m_SelectMusic = music;
                    m_Source.clip = loadClip;
                    // With music off, the new clip is assigned but left silent until
                    // ResetBackgroundMusic or Resume plays it.
                    if (IsMusicOpen)
                    {
                        m_Source.Play();
                    }
                }

            }
        }

        /// <summary>
        /// 配置全局音频源
        /// </summary>
        public void Init()
        {
            // m_Source is only assigned here, so Init must run before any background-music method.
            // It also needs an AudioSource on the same GameObject.
            m_Source = GetComponent<AudioSource>();
            // 游戏开始前预加载一波声音。
            StartCoroutine(PreLoadAllAudio());
            // PreLoadAllAudio yields before caching anything, so the cache is still empty here and
            // this clip is fetched through LoadAudio's AssetManager.Load path.
            ChangeBackgroundMusic(AudioType.Background_World);

        }


        /// <summary>
        /// 重置背景
        /// </summary>
        public void ResetBackgroundMusic()
        {
            // Re-applies the saved preference to the background source without changing the
            // selected track.
            if (IsMusicOpen)
                m_Source.Play();
            else
                m_Source.Stop();
        }

        /// <summary>
        /// 预加载某些声音文件。
        /// </summary>
        /// <returns></returns>
        IEnumerator PreLoadAllAudio()
        {

            // Yields first, so caching only begins on a later frame than Init.
            yield return 1;
            // Holds the last enum name that cached successfully. It is later passed to
            // DelAssetbundleCache, and stays empty if nothing cached.
            string loadname = string.Empty;
            //预加载背景音乐

            for (int i = (int)AudioType.None; i <= (int)AudioType.Audio_WaterFall_End; i++)
            {
                // Every integer from None up to Audio_WaterFall_End is cast to AudioType. ToString
                // gives the member name for a named value and the number for one without a name.
                AudioType type = (AudioType)i;
                if (type == AudioType.None)
                    continue;

                string name = type.ToString();
                if (CacheAudio(name))
                {
                    loadname = name;
                }
            }

            // Covers ids 60001 through 60008, eight ids with four names each, so 32 lookups. The
            // results are ignored, so missing clips are simply skipped.
            for (int i = 60001; i < 60009; i++)
            {
                string idle1sound = string.Format("Sound_Idle1_{0}", i);
                string idle2sound = string.Format("Sound_Idle2_{0}", i);
                string OnBattlesound = string.Format("Sound_OnBattle_{0}", i);
                string skillsound = string.Format("Sound_SkillAtk_{0}", i);

                CacheAudio(idle1sound);
                CacheAudio(idle2sound);
                CacheAudio(OnBattlesound);
                CacheAudio(skillsound);

            }




            // Adds this step to the startup progress, then waits one more frame before releasing
            // the bundle cache and notifying GameManager.
            GameManager.Instance.InitProgress += 3;
            yield return 1;

            //预加载完所有音效 则音效包缓存数据可以清除。
            AssetManager.Instance.DelAssetbundleCache(loadname);
            GameManager.Instance.InitAudioManagerCallBack();
        }

        /// <summary>
        /// 缓存音频字典
        /// </summary>
        /// <param name="name">音频名称</param>
        bool CacheAudio(string name)
        {
            // Only a non-null clip is stored, and it overwrites any existing entry for the name.
            // The return value tells PreLoadAllAudio whether to remember the name.
            bool resultFlag = false;
            AudioClip loadcache = AssetManager.Instance.LoadScriptCacheData<AudioClip>(name);
            if (loadcache != null)
            {
                m_AudioCache[name] = loadcache;
                resultFlag = true;
            }
            return resultFlag;
        }

        /// <summary>
        ///清除音效包
        /// </summary>
        public void ClearAudioCache()
        {
            m_AudioCache.Clear();
        }

        /// <summary>
        /// 暂停背景音乐
        /// </summary>
        public void PauseBackgroundMusic()
        {
            // Only acts while the track is playing. It turns the music preference off and saves it
            // before pausing.
            if (m_Source.isPlaying)
            {
                IsMusicOpen = false;
                UserDataManager.Instance.WriterToFile(UserDataType.InfoData);

                m_Source.Pause();
            }
        }

        /// <summary>
        /// 恢复背景音乐
        /// </summary>
        public void Resume()
        {
            // Only acts while the source is not playing. It turns the preference on, saves it and
            // plays the current clip.
            if (!m_Source.isPlaying)
            {
                IsMusicOpen = true;
                UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
                m_Source.Play();
            }


        }

        /// <summary>
        /// button 点信号
        /// </summary>
        public void PlayButtonClick()
        {
            Play(AudioType.Audio_ButtonClick);
        }


        /// <summary>
        /// 开始播放.
        /// </summary>
        public void Play(AudioType type)
        {

            // The three background tracks go to the single background source through
            // ChangeBackgroundMusic; every other type is played as an effect by name.
            if (type == AudioType.Background_World ||
                type == AudioType.Background_NormalBattle ||
                type == AudioType.Background_HighBattle)
            {
                ChangeBackgroundMusic(type);
            }
            else
            {
                Play(type.ToString());
            }
        }




        /// <summary>
        /// 播放音效.
        /// </summary>
        /// <param name="name">音效名称.</param>
        public void Play(string name, Transform parent = null)
        {
            // Nothing plays when sound effects are off or the name is null or empty.
            if (IsAudioOpen && !string.IsNullOrEmpty(name))
            {
                //战斗中由于场面过大，战斗音效多次播放 会大幅度降低性能
                if (LevelManager.Instance.CurrentLevel == Level.Battle)
                {
                    /// 检查当前帧的播放列表中是否播放过这个音效。
                    if (m_FramePlayAudio.Contains(name))
                    {
                        // Only in the Battle level is a second request for the same name within
                        // one frame dropped. Elsewhere only the repeat cap below limits it.
                        return;
                    }
                }

                if (m_RepeatAudioDict.ContainsKey(name))
                {
                    // A name already at MaxRepeatNum live plays is refused. With the default of 3,
                    // a fourth request inside the first third of the clip is ignored.
                    if (m_RepeatAudioDict[name] >= MaxRepeatNum)
                        return;
                }

                AudioClip playClip = LoadAudio(name);
                if (playClip != null)
                {

                    // Each accepted play adds a fresh AudioSource to m_Obj instead of reusing one.
                    var source = m_Obj.AddComponent<AudioSource>();
                    source.clip = playClip;
                    source.Play();




                    if (m_RepeatAudioDict.ContainsKey(name))
                    {
                        m_RepeatAudioDict[name]++;
                    }
                    else
                    {
                        m_RepeatAudioDict.Add(name, 1);
                    }


                    // The count is released after one third of the clip, and the source is
                    // destroyed two thirds later, so it lives for the clip's full length. For a 3
                    // s clip: the slot frees at 1 s and the source is removed at 3 s.
                    UnityTimer.Start(this, playClip.length / 3f, () =>
                                     {
                                         m_RepeatAudioDict[name]--;

                                         Destroy(source, 2f * playClip.length / 3f);
                                     });
                    // Records the name for the per-frame check and flags the list so Update clears
                    // it.
                    m_FramePlayAudio.Add(name);
                    m_ListDirty = true;
                    /// 添加脏标志。
                }
            }

        }

        public void PlayCharSound(string name)
        {
            // The frame duplicate check applies in every level here. All character sounds share
            // m_CharSoundAudio, so a new one replaces whatever it was playing.
            if (IsAudioOpen && !m_FramePlayAudio.Contains(name) && !string.IsNullOrEmpty(name))
            {
                var clip = LoadAudio(name);

                if (clip != null)
                {
                    m_CharSoundAudio.clip = clip;
                    m_CharSoundAudio.Play();

                    m_FramePlayAudio.Add(name);
                    m_ListDirty = true;
                }
            }
        }

        /// <summary>
        /// 关闭音效
        /// </summary>
        public void CloseAudio()
        {
            // Turns effects off and persists the setting; sounds already playing are not stopped
            // here.
            IsAudioOpen = false;
            UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
        }

        /// <summary>
        /// 开启音效
        /// </summary>
        public void OpenAudio()
        {
            IsAudioOpen = true;
            UserDataManager.Instance.WriterToFile(UserDataType.InfoData);

        }


        /// <summary>
        /// 加载音乐
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        AudioClip LoadAudio(string name)
        {
            // Checks the cache first, then falls back to AssetManager.Load. A null result is not
            // cached, so a missing clip is requested again on every call.
            AudioClip result = null;
            if (m_AudioCache.ContainsKey(name))
            {
                result = m_AudioCache[name];
            }
            else
            {
                AudioClip temp = AssetManager.Instance.Load<AudioClip>(name);
                if (temp != null)
                {
                    m_AudioCache[name] = temp;
                    result = temp;
                }
            }
            return result;
        }
    }
}
