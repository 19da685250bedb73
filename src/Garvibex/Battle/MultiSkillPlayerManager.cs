/*
 * Drives one panel of the multi-player show. It moves the player's model to a fixed anchor and
 * gives its camera a viewport slice 1/Count wide. It then slides that viewport in from the right
 * screen edge (x = 1) to Index/Count, over a set time in FixedUpdate. InitManager must be called
 * before StartAnim.
 */
using System;
using UnityEngine;

namespace Garvibex.Battle
{
    public class MultiSkillPlayerManager : MonoBehaviour
    {
        public GameObject m_PlayerPos;  //用于放置角色模型的父结点
        public Camera m_Camera;         //摄像机
        /// <summary>
        /// Final viewport x of this panel, equal to Index/Count.
        /// </summary>
        private float m_targetRectX;
        private bool m_StartFixRect;
        private float m_CameraFixTimer;
        private float m_CameraFixTotalTime;
        public MultiSkillPlayerManager()
        {

        }

        /// <summary>
        /// Moves linearly from x = 1 to the target; on the last tick it sets the target exactly and
        /// stops.
        /// </summary>
        void FixedUpdate()
        {
            if (m_StartFixRect)
            {
                m_CameraFixTimer += Time.fixedDeltaTime;
                if (m_CameraFixTimer >= m_CameraFixTotalTime)
                {
                    m_Camera.rect = new Rect(m_targetRectX, m_Camera.rect.y, m_Camera.rect.width, m_Camera.rect.height);
                    m_StartFixRect = false;
                }
                else
                {
                    float percentage = m_CameraFixTimer / m_CameraFixTotalTime;
                    float cur_rectX = Mathf.Lerp(1, m_targetRectX, percentage);
                    m_Camera.rect = new Rect(cur_rectX, m_Camera.rect.y, m_Camera.rect.width, m_Camera.rect.height);
                }
            }
        }

        public void InitManager(BattleMovePlayer player, int Index, int Count)
        {
            // Moves the controller's world position to the anchor and copies the anchor's world
            // rotation into the controller's local angles.
            player.Controller.transform.position = m_PlayerPos.transform.position;
            player.Controller.transform.localEulerAngles = m_PlayerPos.transform.eulerAngles;
            // With Count 3 and Index 2 the viewport is 0.333 wide and ends at x 0.667. It starts
            // at x 1, off the right edge, at y 0.655 with height 1.
            float cameraRectW = 1.0f / Count;
            m_Camera.rect = new Rect(1, 0.655f, cameraRectW, 1);
            m_targetRectX = cameraRectW * Index;
        }

        /// <summary>
        /// Restarts the slide from x = 1 over the given time; InitManager must already have set the
        /// target.
        /// </summary>
        public void StartAnim(float time)
        {
            m_CameraFixTimer = 0;
            m_CameraFixTotalTime = time;
            m_StartFixRect = true;
        }
    }
}
