/*
 * Shows the battle score on a curved slider with star markers. On battle init, it places the first
 * two star markers along an arc at angles proportional to their share of the three-star score.
 * Each score change sets the total text, tweens the slider fill and shows or hides the filled
 * stars. A game reset clears the display and ignores scores until the next init. Event handlers
 * are attached in Start and detached in OnDestroy.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using UnityEngine;
    using UnityEngine.UI;
    using DG.Tweening;


    public class UIScoreBar : MonoBehaviour
    {
        public Image[] m_Star;
        public GameObject[] m_StarFill;
        public Text m_TotalScore;
        public Slider m_ScoreBar;
        public Transform m_DelScorePos;
        public float m_ChangeValueInFrame = 0.005f;

        LevelData m_data;

        /// <summary>
        /// The last score applied. A score change tweens from it and plays a sound only when the
        /// new score is higher.
        /// </summary>
        int m_NowScore = 0;
        /// <summary>
        /// Score changes are ignored until BattleInit has set m_data. ResetGame clears this flag
        /// again.
        /// </summary>
        bool m_Init = false;

        void Start()
        {
            RegisterEvent();
        }

        void Update()
        {

        }

        void OnDestroy()
        {
            UnRegisterEvent();
        }

        private void RegisterEvent()
        {
            EventSystem.Instance.BattleInitHandler += BattleInit;
            EventSystem.Instance.BattleScoreChangeHandler += BattleScoreChange;
            EventSystem.Instance.ResetGameBattleHandler += ResetGame;
        }

        private void UnRegisterEvent()
        {
            //注销回调
            if (EventSystem.Instance != null)
            {
                EventSystem.Instance.BattleInitHandler -= BattleInit;
                EventSystem.Instance.BattleScoreChangeHandler -= BattleScoreChange;
                EventSystem.Instance.ResetGameBattleHandler -= ResetGame;
            }


        }

        private void BattleInit(object obj, BattleInitArg arg)
        {
            m_data = arg.LevelData;

            int star1 = m_data.Star1Score;
            int star2 = m_data.Star2Score;
            int star3 = m_data.Star3Score;

            // Each threshold is taken as a share of the three-star score. For example, 300 out of
            // 1000 gives 0.3.
            float percent1 = ((float)star1 / (float)star3);
            float percent2 = ((float)star2 / (float)star3);

            // The arc is a circle whose radius is 45% of the slider's height.
            float radius = m_ScoreBar.GetComponent<RectTransform>().rect.height*0.45f;

            OvalUtility barUtility = new OvalUtility(radius, radius, 0.0f);

            // The share maps onto 64 to 208 degrees, so 0.3 lands at 107.2 degrees. The y value is
            // negated for the anchored position.
            float scaleAngle1 = percent1 * 144.0f + 64.0f;
            Vector3 pos1 = barUtility.GetPosByAngle(scaleAngle1);

            m_Star[0].rectTransform.anchoredPosition = new Vector2(pos1.x, -pos1.y);

            float scaleAngle2 = percent2 * 144.0f + 64.0f;
            Vector3 pos2 = barUtility.GetPosByAngle(scaleAngle2);

            m_Star[1].rectTransform.anchoredPosition = new Vector2(pos2.x, -pos2.y);
            m_Init = true;
        }

        private void BattleScoreChange(object obj, BattleScoreChangeArg arg)
        {
            if (m_Init)
            {
                {
                    //存储记录之前分数
                    int oldValue = m_NowScore;

                    //目标分数
                    int newValue = arg.Score;

                    if (m_NowScore < arg.Score)
                    {
                        AudioManager.Instance.Play(AudioType.Audio_ScoreUp);
                    }

                    m_NowScore = arg.Score;

                    m_TotalScore.text = m_NowScore.ToString();

                    // The tween animates a local copy from the old score to the new one over 0.2
                    // seconds, and each step drives the slider.
                    DOTween.To(() => { return oldValue; }, x => oldValue = x, newValue, 0.2f).OnUpdate(
                        () =>
                        {

                            // The fill covers only 0.337 to 0.877 of the slider range. For
                            // example, 500 out of 1000 gives 0.5 × 0.54 + 0.337 = 0.607, and any
                            // score at or above the three-star score gives 0.877.
                            float value = (float)oldValue / m_data.Star3Score;

                            value = value > 1 ? 1 : value;

                            value = value * 0.54f + 0.337f;

                            value = Mathf.Clamp01(value);
                            
                            m_ScoreBar.value = value;

                        });

                }


                {
                    // The highest threshold reached decides the stars. With thresholds of 300, 600
                    // and 1000, a score of 650 shows stars 0 and 1 and hides star 2.
                    if (m_NowScore >= m_data.Star3Score)
                    {
                        ShowStar(2);
                        ShowStar(1);
                        ShowStar(0);
                    }
                    else if (m_NowScore >= m_data.Star2Score)
                    {
                        ShowStar(1);
                        ShowStar(0);
                        HideStar(2);
                    }
                    else if (m_NowScore >= m_data.Star1Score)
                    {
                        ShowStar(0);
                        HideStar(2);
                        HideStar(1);
                    }
                    else
                    {
                        HideStar(2);
                        HideStar(1);
                        HideStar(0);
                    }
                }

              

              
            }

          
        }

        private void ResetGame(object obj, System.EventArgs arg)
        {
            m_TotalScore.text = string.Empty;
            m_ScoreBar.value = 0;
            HideStar(2);
            HideStar(1);
            HideStar(0);
            m_Init = false;

        }

        /// <summary>
        /// Spawns a floating "-value" text at m_DelScorePos at half scale and tints the total red
        /// for the text's duration. If loading fails, it uses 1 second. Then it restores the
        /// earlier color.
        /// </summary>
        private void ShowDelScore(int value)
        {
            GameObject go = AssetManager.Instance.LoadInstance("Battle_DamageShow", m_DelScorePos, Vector3.zero, Vector3.zero, Vector3.one * 0.5f);
            float showTime = 1.0f;
            if (go != null)
            {
                CharacterDamageShow showRoot = go.GetComponent<CharacterDamageShow>();
                showRoot.Init();
                showTime = showRoot.m_Duration + showRoot.m_ScaleDuration;
                Text showText = go.GetComponent<Text>();
                showText.text = string.Format("-{0}", value);
                showText.color = Color.white;
                showText.font = showRoot.RedFont;
            }

            Color defaultColor = m_TotalScore.color;
            m_TotalScore.color = Color.red;

            UnityTimer.Instance.StartTimer(showTime, () =>
            {
                m_TotalScore.color = defaultColor;
            });

        }

        private void ShowStar(int index)
        {
            // Only an inactive fill is switched on, so the particle plays once per star until
            // HideStar turns it off.
            if (!m_StarFill[index].activeSelf)
            {
                m_StarFill[index].SetActive(true);
                ParticleFactory.CreatParticle(40030, m_StarFill[index].transform);
            }
        }

        public void HideStar(int index)
        {
            {
                m_StarFill[index].SetActive(false);
            }
        }


    }
}
