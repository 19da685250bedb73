/*
 * Shield that absorbs hits for a group of characters. Hit points are spent in the logic step
 * through UseageInLogic, while Useage plays the hit effect and despawns the shield once hit points
 * reach zero. Build plays a start animation and then, after timed callbacks, fires the
 * shield-build event and switches to the normal state. A version counter voids those pending
 * callbacks once the shield is destroyed or rebuilt.
 */
using Garvibex.Core;
using PelviRio;
using UnityEngine;

namespace Garvibex.Battle
{
    public class ShieldObject : BattleSpeObject
    {
        private int m_ShieldHp;
        private CharacterGroup m_ShieldGroup;
        private Transform m_AtkPos;
        private Transform m_HitPos;

        private GameObject m_NormalState;
        private GameObject m_LastOneState;
        private GameObject m_StartState;
        /// <summary>
        /// Raised on each Build and each Destroy; a timer callback runs only if the version still
        /// matches the one it captured.
        /// </summary>
        private int m_BuildVersion;
        public ShieldObject(BattleSpeObjectData data, int ShieldHp, CharacterGroup group)
        {
            m_Data = data;
            m_ShieldHp = ShieldHp;
            m_ShieldGroup = group;
        }

        public int ShieldHp
        {
            get
            {
                return m_ShieldHp;
            }
        }

        public CharacterGroup ShieldGroup
        {
            get
            {
                return m_ShieldGroup;
            }
        }

        public Transform AtkPos
        {
            get
            {
                return m_AtkPos;
            }
        }

        public Transform HitPos
        {
            get
            {
                return m_HitPos;
            }
        }

        public bool CanUse
        {
            get
            {
                bool use = false;
                // Usable only while at least one hit point is left.
                if (m_ShieldHp > 0)
                {
                    use = true;
                }
                return use;
            }
        }

        public override GameObject Build(Transform buildPos)
        {
            // Finds the anchor transforms and the "normal" and "start" state children on the newly
            // built model.
            GameObject obj = base.Build(buildPos);
            if (obj != null)
            {
                GameObject atkPos = GameUtility.FindAllChildByName(obj, "AtkPos");
                if (atkPos != null) m_AtkPos = atkPos.transform;
                GameObject hitpos = GameUtility.FindAllChildByName(obj, "HitPos");
                if (hitpos != null) m_HitPos = hitpos.transform;

                // "normal" is looked up with FindChildByName, while the other names use
                // FindAllChildByName.
                m_NormalState = GameUtility.FindChildByName(obj, "normal");
                if(m_NormalState != null)
                {
                    // Normal stays hidden during the start animation and is shown 2 s later.
                    m_NormalState.SetActive(false);
                }
                m_StartState = GameUtility.FindAllChildByName(obj, "start");
                if(m_StartState != null)
                {
                    m_StartState.SetActive(true);
                    // Captures this build's version so timers left over from an earlier build or a
                    // Destroy do nothing.
                    int version = ++m_BuildVersion;
                    // After 2 s: fires the build event and shows the normal state; 0.5 s later the
                    // start state is hidden.
                    UnityTimer.Instance.StartTimer(2.0f, () =>
                     {
                         if (version != m_BuildVersion) return;
                         EventSystem.Instance.FireBattleShieldBuildEvent(this, null);
                         m_NormalState.SetActive(true);
                         UnityTimer.Instance.StartTimer(0.5f, () =>
                         {
                             if (version != m_BuildVersion) return;
                             m_StartState.SetActive(false);
                         });
                     });
                }
            }
            return obj;
        }

        public override void Destroy()
        {
            // Voids any pending Build timers before the model goes away.
            ++m_BuildVersion;
            // Leaves both state children active on the instance being despawned; Build sets their
            // states again the next time it runs.
            if(m_NormalState != null)
            {
                m_NormalState.SetActive(true);
            }
            if(m_StartState != null)
            {
                m_StartState.SetActive(true);
            }
            if(EventSystem.Instance != null)
                EventSystem.Instance.FireBattleShieldDestroyEvent(this, null);
            base.Destroy();
        }

        /// <summary>
        /// Only raises hit points: a value of 3 against a current 5 is ignored, while 7 replaces
        /// it.
        /// </summary>
        public void ResetHp(int hp)
        {
            if(hp > m_ShieldHp)
            {
                m_ShieldHp = hp;
            }            
        }

        //在逻辑中消耗掉盾牌
        public override void UseageInLogic()
        {
            // Hit points may go below zero here; CanUse and Useage check for values of zero or
            // less.
            --m_ShieldHp;
        }

        //播放盾牌抵消的特效
        public void Useage(int showHpState, bool useFx)
        {       
            // Needs both an attack anchor and useFx; the particle itself plays at m_HitPos.
            if(m_AtkPos != null && useFx)
            {
                ParticleFactory.CreatParticle(40048, m_HitPos);
                if(m_ShieldHp <= 0)
                {
                    // Waits 0.5 s so the absorb particle can play before the shield disappears.
                    UnityTimer.Instance.StartTimer(0.5f, () => 
                    {
                        Destroy();
                    });
                }
            }else
            {
                // Without effects, a spent shield disappears at once.
                if (m_ShieldHp <= 0)
                {
                    Destroy();
                }
            }
        }
    }
}
