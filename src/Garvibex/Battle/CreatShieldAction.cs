namespace Garvibex.Battle
{
    /// <summary>
    /// Builds the shield object of a group on the field (the shield's data was made by BattleMain.CreatShield).
    /// The next step waits for the shield's start animation.
    /// </summary>
    public class CreatShieldAction : BattleAction
    {
        // ShieldObject.Build plays its "start" state for 2 seconds before the normal one.
        private const float m_ShieldBuildTime = 2.0f;

        private BattleActionManager m_Manager;
        private CharacterGroup m_Group;

        public CreatShieldAction(BattleActionManager manager, CharacterGroup group)
        {
            m_Manager = manager;
            m_Group = group;
            // Duration is fixed, not passed in. If the start state's length changes, this constant
            // must change too, or the next step starts early or late.
            m_Duration = m_ShieldBuildTime;
        }

        public override void Run()
        {
            if (m_Manager != null)
            {
                m_Manager.CreatShieldObj(m_Group);
            }
        }
    }
}
