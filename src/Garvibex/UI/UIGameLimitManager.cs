/*
 * Shows the battle's move or time limit, with a warning pulse. Event handlers registered in Awake
 * drive it. BattleInit picks the move or time icon, sets the title and starting count, and clears
 * any running pulse. ChangeLimit updates the number, and WantedChangeIndex retitles wanted levels.
 * Update watches the count and the stage of the pan scene found in Start, and starts the warning
 * sound and pulse once the count drops low while that scene is Running.
 */
using PelviRio;
using DG.Tweening;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Garvibex.Core;

namespace Garvibex.UI
{
    public class UIGameLimitManager : MonoBehaviour
    {
        public Image m_GameLimitMove;
        public Image m_GameLimitTime;
        public Text m_GameLimitValue;
        public Text m_LevelText;

        /// <summary>
        /// Stored as a float but shown truncated to an int.
        /// </summary>
        private float m_count = 0;
        private LimitType m_limitType;

        /// <summary>
        /// True while a warning is active, so the sound plays once per drop below the threshold
        /// rather than every frame.
        /// </summary>
        private bool m_isPlaying = false;


        private PuzzlePanScene m_panScene;
    
        void Awake()
        {
            RegisterEvent();
        }

        void Start()
        {
            // Update and ChangeLimit read this scene's stage, so an object named PANRoot carrying
            // a PuzzlePanScene must exist.
            m_panScene = GameObject.Find("PANRoot").GetComponent<PuzzlePanScene>();
        }

        void OnDestroy()
        {
            UnRegisterEvent();
        }

        void RegisterEvent()
        {
            Singleton<EventSystem>.Instance.BattleLimitChangeHandler += ChangeLimit;
            Singleton<EventSystem>.Instance.BattleInitHandler += BattleInit;
            Singleton<EventSystem>.Instance.WantedChangeIndexHandler += WantedChangeIndex;
        }

        void UnRegisterEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.BattleLimitChangeHandler -= ChangeLimit;
                Singleton<EventSystem>.Instance.BattleInitHandler -= BattleInit;
                Singleton<EventSystem>.Instance.WantedChangeIndexHandler -= WantedChangeIndex;
            }
        }

        void WantedChangeIndex(object obj, WantedChangeIndexArg arg)
        {
            m_LevelText.text = string.Format(GameUtility.GetString(StringType.Battle_LevelTitle_Wanted), arg.index);
        }

        void BattleInit(object obj, BattleInitArg arg)
        {
            bool isMove = arg.LevelData.LimitType == LimitType.move ? true : false;
            m_GameLimitMove.enabled = isMove;
            m_GameLimitTime.enabled = !isMove;
            m_count = arg.LevelData.LimitValue;

            // 標題的文字顯示
            if (arg.LevelData.LevelType == LevelType.Wanted)
            {
                m_LevelText.text = string.Format(GameUtility.GetString(StringType.Battle_LevelTitle_Wanted), 1);
            }
            else if (arg.LevelData.LevelType == LevelType.WeekBattle)
            {
                // Weekly battles show no title.
                m_LevelText.text = string.Empty;
            }
            else
            {
                m_LevelText.text = string.Format(GameUtility.GetString(StringType.Battle_LevelTitle_Normal), GameUtility.GetLevelByLevelId(arg.LevelData.Id));
            }

            // 步數的文字顯示
            m_GameLimitValue.text = m_count.ToString();

            m_limitType = arg.LevelData.LimitType;
            m_isPlaying = false;
            // Completing and removing tweens and restoring the scale keeps a pulse from the
            // previous battle from carrying over.
            m_GameLimitValue.transform.DOKill(true);
            m_GameLimitValue.transform.localScale = Vector3.one;
        }

        void ChangeLimit(object obj, BattleLimitArg arg)
        {
            // The int cast truncates, so 4.7 shows as 4.
            m_count = arg.LimitValue;
            if (m_limitType == LimitType.move)
            {
                m_GameLimitValue.text = ((int)m_count).ToString();
            }
            else
            {
                m_GameLimitValue.text = ((int)m_count).ToString();
            }

            // Each move change during Running gets one out-and-back pulse. Killing the old tween
            // first restarts the pulse from scale 1 when changes come quickly.
            if (m_limitType == LimitType.move && m_panScene.CurrentStage == PanStage.Running)
            {
                m_GameLimitValue.transform.DOKill(true);
                m_GameLimitValue.transform.localScale = Vector3.one;
                m_GameLimitValue.transform.DOScale(1.5f, 0.3f).SetLoops(2, LoopType.Yoyo);
            }
        }

        void Update()
        {
            // Move limits loop the pulse forever at 5 or fewer; time limits pulse once at 11 or
            // fewer. Either way the sound plays once, and m_isPlaying blocks repeats until the
            // count rises above the threshold, which kills the tween and resets the scale.
            // Example: a time of 12 does nothing, 11 plays once, and 10 or below adds nothing
            // more.
            if (m_limitType == LimitType.move)
            {
                if (m_count <= 5)
                {
                    if (!m_isPlaying && m_panScene.CurrentStage == PanStage.Running)
                    {
                        Singleton<AudioManager>.Instance.Play(AudioType.Audio_CountHint);
                        m_GameLimitValue.transform.DOScale(1.5f, 0.3f).SetLoops(-1, LoopType.Yoyo);
                        m_isPlaying = true;
                    }
                }
                else if (m_isPlaying)
                {
                    m_GameLimitValue.transform.DOKill(true);
                    m_GameLimitValue.transform.localScale = Vector3.one;
                    m_isPlaying = false;
                }
            }
            else
            {
                if (m_count <= 11)
                {
                    if (!m_isPlaying && m_panScene.CurrentStage == PanStage.Running)
                    {
                        Singleton<AudioManager>.Instance.Play(AudioType.Audio_CountHint);
                        m_GameLimitValue.transform.DOScale(1.5f, 0.3f).SetLoops(2, LoopType.Yoyo);
                        m_isPlaying = true;
                    }
                }
                else if (m_isPlaying)
                {
                    m_GameLimitValue.transform.DOKill(true);
                    m_GameLimitValue.transform.localScale = Vector3.one;
                    m_isPlaying = false;
                }
            }
        }
    }
}
