/*
 * Shows a pill block's turn countdown with two effects: a brief flash each time the countdown
 * drops while it is still above 3, and a steady effect during the last three turns.
 */
using PelviRio;
using UnityEngine;


namespace Garvibex.Core
{
    public class PuzzleBlockPillWrapper : PuzzleBlockWrapper
    {
        public GameObject m_Last3FX;
        public GameObject m_CountDownFX;

        /// <summary>
        /// Countdown value at Init; a flash plays only once the current value is below it, so the
        /// first refresh shows none.
        /// </summary>
        private int m_LifeCDMax;
        private readonly float m_CountDownTime = 0.5f;

        protected override void Init(BlockWrapperInitArg arg)
        {
            base.Init(arg);
            m_LifeCDMax = Block.Data.TurnData.LifeCD;
            m_Last3FX.SetActive(false);
            m_CountDownFX.SetActive(false);
        }

        public override void Refresh(bool isIgnoreAnim = false)
        {
            base.Refresh(isIgnoreAnim);

            int lifecd = Block.Data.TurnData.LifeCD;
            // With LifeCD 6 at Init, 6 shows nothing, 5 and 4 flash for 0.5 seconds, 3 to 1 show
            // the steady effect, and 0 hides it.
            if (lifecd < m_LifeCDMax && lifecd > 3)
            {
                m_CountDownFX.SetActive(true);
                Singleton<UnityTimer>.Instance.StartTimer(m_CountDownTime, () =>
                {
                    if (m_CountDownFX != null)
                    {
                        m_CountDownFX.SetActive(false);
                    }
                });
            }
            else if (lifecd > 0 && lifecd <= 3)
            {
                m_Last3FX.SetActive(true);
            }
            else
            {
                m_Last3FX.SetActive(false);
            }
        }
    }
}
