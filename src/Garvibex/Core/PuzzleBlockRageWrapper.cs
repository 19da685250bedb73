/*
 * Shows a rage block's two cover layers and feeds the pan's rage meter. Init sets the layers from
 * the block's life with no animation. On later refreshes, each drop in life to 2 or 1 plays an
 * opening clip and hides one layer after that clip's length. When eliminated, a fly effect moves
 * from the block's cell to the rage manager's add point, and on arrival the pan's configured rage
 * amount is added.
 */
using PelviRio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.Core
{
    public class PuzzleBlockRageWrapper : PuzzleBlockWrapper
    {
        public Image m_RageBlockStep1;
        public Image m_RageBlockStep2;

        /// <summary>
        /// Last life this wrapper showed; a refresh reacts only when the block's life falls below
        /// it.
        /// </summary>
        private int m_Life;
        private readonly string OPEN1_FX = "rage_open1";
        private readonly string OPEN2_FX = "rage_open2";
        private readonly string RAGE_FLY_FX = "FX_Block_Rage_Fly";
        private readonly float OPEN1_TIME = 0.35f;
        private readonly float OPEN2_TIME = 0.434f;
        private readonly float m_FlySpeed = 0.05f;


        protected override void Init(BlockWrapperInitArg arg)
        {
            base.Init(arg);
            m_Life = arg.Block.Life;
            InitByLife();
            StopAllCoroutines();//停止生命为1的却取消锁定图片动作
        }

        private void InitByLife()
        {
            // Life 2 shows only the second layer, life 1 shows neither, and any other life shows
            // both.
            if (m_Life == 2)
            {
                m_RageBlockStep1.enabled = false;
                m_RageBlockStep2.enabled = true;
            }
            else if (m_Life == 1)
            {
                m_RageBlockStep1.enabled = false;
                m_RageBlockStep2.enabled = false;
            }
            else
            {
                m_RageBlockStep1.enabled = true;
                m_RageBlockStep2.enabled = true;
            }
        }

        public override void Refresh(bool isIgnoreAnim = false)
        {
            base.Refresh(isIgnoreAnim);

            RefreshRageStatus();
        }

        private void RefreshRageStatus()
        {
            // Each branch hides only its own layer, and the branch taken depends only on the new
            // life value.
            if(Block.Life < m_Life)
            {
                m_Life = Block.Life;
                if (m_Life == 2)
                {
                    PlayAnim(OPEN1_FX);
                    Singleton<UnityTimer>.Instance.StartTimer(this,OPEN1_TIME, () => {

                        m_RageBlockStep1.enabled = false;
                    });

                }
                else if (m_Life == 1)
                {
                    PlayAnim(OPEN2_FX);
                    Singleton<UnityTimer>.Instance.StartTimer(this,OPEN2_TIME, () => {
                        
                        m_RageBlockStep2.enabled = false;
                    });
                }
            }
        }

        private void PlayAnim(string animname)
        {
            if(m_emotionAnimator != null)
            {
                m_emotionAnimator.Play(animname);
            }
        }

        public void Eliminated()
        {
            Vector3 initpos = m_panScene.CoordinateToFXPostion(BlockCoord);
            GameObject bullet = Singleton<AssetManager>.Instance.LoadInstance(RAGE_FLY_FX, m_panScene.FXManager.FrontRoot.transform, initpos, Vector3.zero, Vector3.one);
            Vector3 frompos = m_panScene.RageManager.m_AddFxPos.position;
            // Flight time grows with distance at 0.05 seconds per world unit, so 20 units take 1
            // second.
            float time = Vector3.Distance(bullet.transform.position, frompos) * m_FlySpeed;

            var seq = DOTween.Sequence();
            Tweener tweener = bullet.transform.DOMove(frompos, time);
            seq.Append(tweener);
            seq.OnComplete(() => {
                m_panScene.RageManager.AddRage(m_panScene.Pan.PanConfig.RageAddValue);
            });
        }
    }
}
