/*
 * Gives the big owl block a lock that opens once its life is 10 or less, and an attack when it
 * dies. On an eliminate state, the first hit at or under 10 life plays the unlock clip and hides
 * the lock image after 0.53 seconds. Other hits play the eliminate clip unless the unlock is still
 * running. On death it clears the life text and plays the leave clip. After a delay it flies an
 * effect from the attack point to the enemy, then fires a damage event using the pan config's owl
 * attack value.
 */
using Garvibex.Core;
using PelviRio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


namespace Garvibex.Core
{
    public class PuzzleBlockOwlWrapper : PuzzleBlockBigWrapper
    {

        public Image m_LockImage;
        public Transform m_AtkPos;

        private PuzzlePanScene m_PanScene;
        /// <summary>
        /// Set once the unlock has started, so the unlock clip plays at most once per Init.
        /// </summary>
        private bool m_HadLock;
        /// <summary>
        /// True while the unlock clip plays; eliminate clips are skipped during that time so they
        /// do not cut it off.
        /// </summary>
        private bool m_InAnim;

        private readonly float OWL_ATK_TIME = 0.7f;
        private readonly float OPEN_LOCK_TIME = 0.53f;
        private readonly float REMOVE_ANIM_TIME = 2.3f;
        private readonly float REMOVE_DELAY_ATK_TIME = 0.668f;
        private readonly string OWL_ELIMINATE = "maotouying_xiaochu";
        private readonly string OWL_OPENLOCK = "maotouying_kaisuo";
        private readonly string OWL_REMOVE = "maotouying_feili";
        private readonly string OWL_ATK_FX = "FX_Block_Owl_attack";

        public override void Init(BlockWrapperInitArg arg, CoreBigBlock bigBlock)
        {
            base.Init(arg, bigBlock);
            m_PanScene = arg.PanScene;
            m_LockImage.enabled = true;
            m_HadLock = false;
            m_InAnim = false;
            StopAllCoroutines();//停止2s生命取消锁定图片动作
        }

        public override void Refresh(bool isIgnoreAnim = false)
        {
            base.Refresh(isIgnoreAnim);
        }

        public override void SetBigBlockState(BigBlockState state)
        {
            if (state == BigBlockState.BigBlock_Eliminate)
            {
                PelviRio.Singleton<AudioManager>.Instance.Play(AudioType.Audio_BlankBlockEliminate);

                // With life going 12, 11, then 9, the first two hits play the eliminate clip and
                // the third starts the unlock. Every later hit takes the else branch.
                if(m_bigBlock.Life <= 10 && !m_HadLock )
                {
                    GameDebug.Log("unlock owl");
                    m_HadLock = true;
                    m_InAnim = true;
                    PlayAnim(OWL_OPENLOCK);
                    
                    Singleton<UnityTimer>.Instance.StartTimer(this,OPEN_LOCK_TIME, () =>
                    {
                        m_LockImage.enabled = false;
                        m_InAnim = false;
                    });
                }else
                {
                    if(!m_InAnim)
                    {
                        GameDebug.Log("eliminate owl");
                        PlayAnim(OWL_ELIMINATE);
                    }
                }
            }else if(state == BigBlockState.BigBlock_Dead)
            {
                LifeNum.text = string.Empty;
                PlayAnim(OWL_REMOVE);

                // The attack effect starts partway into the leave clip, 0.668 seconds after it
                // begins.
                Singleton<UnityTimer>.Instance.StartTimer(this, REMOVE_DELAY_ATK_TIME, () =>
                {
                    PlayAtkFX();
                });
                
            }
        }

        private void PlayAtkFX()
        {
            Vector3 initpos = m_PanScene.WorldPosToFXPostion(m_AtkPos.transform.position);
            GameObject bullet = Singleton<AssetManager>.Instance.LoadInstance(OWL_ATK_FX, m_PanScene.FXManager.FrontRoot.transform, initpos, Vector3.zero, Vector3.one);
            Vector3 atkPos = m_PanScene.BattleMain.m_ActionManager.GetEnemyWorldPos();
            var seq = DOTween.Sequence();
            Tweener tweener = bullet.transform.DOMove(atkPos, OWL_ATK_TIME);
            seq.Append(tweener);
            // Damage is applied only when the flight ends, and the effect object is returned to
            // the pool before the event fires.
            seq.OnComplete(() =>
            {
            
                Singleton<AssetManager>.Instance.DeSpawn(bullet);

                DamageToEnemyEventArg args = new DamageToEnemyEventArg();
                args.Damage = m_PanScene.Pan.PanConfig.OwlAtk;
                args.EffectId = 40052;
                Singleton<EventSystem>.Instance.FireDamageToEnemyEvent(this, args);

            });
        }

        private void PlayAnim(string animname)
        {
            if(m_emotionAnimator != null)
            {
                m_emotionAnimator.Play(animname);
            }
        }

        public override void Remove(bool shouldImmediately = true)
        {
            if (shouldImmediately)
            {
                Singleton<AssetManager>.Instance.DeSpawn(gameObject);
            }
            else
            {
                // The delayed despawn gives the leave animation 2.3 seconds to play before the
                // object goes back to the pool.
                Singleton<AssetManager>.Instance.DeSpawn(gameObject, REMOVE_ANIM_TIME);
            } 
        }
    }
}
