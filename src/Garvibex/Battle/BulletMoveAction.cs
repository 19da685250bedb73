using UnityEngine;

namespace Garvibex.Battle
{
    /// <summary>
    /// Flies a ranged skill's bullet (and/or bullet particle) from the attacker's weapon to the target;
    /// the next step waits the bullet's flight time.
    /// </summary>
    public class BulletMoveAction : BattleAction
    {
        private BattleActionManager m_Manager;
        private BattleMovePlayer m_Atker;
        private BattleMovePlayer m_Target;
        private Transform m_TargetTransform;
        private SkillActionData m_Data;

        public BulletMoveAction(BattleActionManager manager, BattleMovePlayer atker, BattleMovePlayer target, SkillActionData data)
        {
            m_Manager = manager;
            m_Atker = atker;
            m_Target = target;
            Init(data);
        }

        /// <summary>
        /// Aims at a bare transform in place of a character.
        /// </summary>
        public BulletMoveAction(BattleActionManager manager, BattleMovePlayer atker, Transform target, SkillActionData data)
        {
            m_Manager = manager;
            m_Atker = atker;
            m_TargetTransform = target;
            Init(data);
        }

        private void Init(SkillActionData data)
        {
            m_Data = data;
            // The wait equals the bullet time, so a BulletTime of 0.5 waits 0.5. Null data or a
            // time of 0 or less gives no wait.
            m_Duration = data != null && data.BulletTime > 0f ? data.BulletTime : 0f;
        }

        public override void Run()
        {
            // With any of these missing, nothing flies, but the wait set in Init still applies.
            if (m_Manager == null || m_Data == null || m_Atker == null || m_Atker.Controller == null)
            {
                return;
            }
            BattleCharController atker = m_Atker.Controller;
            // Without a weapon position, the bullet starts from the attacker's own object.
            GameObject start = atker.CharWeaponPos != null ? atker.CharWeaponPos : atker.gameObject;
            Transform target = m_TargetTransform;
            // An explicit transform wins over the target character. For a character, the hit
            // position is used when present, otherwise its root.
            if (target == null && m_Target != null && m_Target.Controller != null)
            {
                target = m_Target.Controller.CharHitPos != null ? m_Target.Controller.CharHitPos.transform : m_Target.Controller.transform;
            }
            // With no target, no bullet is moved, yet the step still waits the bullet time.
            if (target != null)
            {
                m_Manager.BulletMove(start, target, m_Data);
            }
        }
    }
}
