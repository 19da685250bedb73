/*
 * Positions three cloud objects over a locked area from a progress value. It also plays a timed
 * unlock animation, and while that runs it stops tracking the progress.
 */
using PelviRio;
using UnityEngine;

namespace Garvibex.UI
{
    public class UnLockCloud : MonoBehaviour
    {
        public GameObject m_MinCloud;
        public GameObject m_LeftCloud;
        public GameObject m_RightCloud;

        public Animator m_Animator;
        private bool m_InUnlockAnim = false;

        private float m_MidCloudMaxY = -160;
        private float m_MidCloudMinY = 180;
        private float m_LeftCloudMinX = -658;
        private float m_LeftCloudMaxX = -190;
        private float m_RightCloudMinX = 600;
        private float m_RightCloudMaxX = 170;

        public void Init()
        {

        }

        /// <summary>
        /// Ignored while the unlock animation runs, and at t of 0.3 or less the clouds are hidden.
        /// Above that, useT = (t - 0.3) * 1.34, clamped to 0..1 by Mathf.Lerp, moves the middle
        /// cloud from y 180 toward -160 and the side clouds from x -658 and 600 toward -190 and
        /// 170. Example: t = 0.65 gives useT ≈ 0.47 and a middle y of about 20.
        /// </summary>
        public void RefreshLock(float t)
        {
            if (!m_InUnlockAnim)
            {
                bool isshow = t > 0.3f ? true : false;
                float useT = Mathf.Lerp(0f, 1f, (t - 0.3f) * 1.34f);
                if (isshow)
                {
                    m_Animator.gameObject.SetActive(true);
                    float tempMidY = Mathf.Lerp(m_MidCloudMinY, m_MidCloudMaxY, useT);
                    m_MinCloud.transform.localPosition = new Vector3(20, tempMidY, 0);

                    float tempLeftX = Mathf.Lerp(m_LeftCloudMinX, m_LeftCloudMaxX, useT);
                    m_LeftCloud.transform.localPosition = new Vector3(tempLeftX, 3, 0);

                    float tempRightX = Mathf.Lerp(m_RightCloudMinX, m_RightCloudMaxX, useT);
                    m_RightCloud.transform.localPosition = new Vector3(tempRightX, 30, 0);
                }
                else
                {
                    m_Animator.gameObject.SetActive(false);
                }
            }

        }

        public void UnLockAnim()
        {
            m_InUnlockAnim = true;
            m_Animator.SetBool("open", true);
            // After 2 seconds the open flag is cleared, the clouds are hidden and tracking
            // resumes. The null check skips this if the animator was destroyed in the meantime.
            Singleton<UnityTimer>.Instance.StartTimer(2.0f, () =>
            {
                if (m_Animator != null)
                {
                    m_Animator.SetBool("open", false);
                    m_Animator.gameObject.SetActive(false);
                    m_InUnlockAnim = false;
                }
            });
        }
    }
}
