/*
 * Parses one skill action row describing how a skill plays out. It covers the Pre stage (particle,
 * spacing time, action), the attack stage (melee flag, particle, action), and the bullet stage
 * (name, particle, move type, time, height). It also covers the Aoe stage (particle, time) and the
 * hit stage (hitter particle, hit position, spacing time, action). SkillData fetches its row from
 * SkillActionDataManager during its own parse, so it sees only the rows already loaded.
 */
using Garvibex.Battle;
using PelviRio;
namespace Garvibex
{
    /// <summary>
    /// / id_ 技能前施放摇 _ 剔除空格 施放间隔时间 角色 1 动作 间距 近战标记 攻击点 特效 角色 2 采取动作 子弹 子弹特效 移动类型 子弹间距 子弹飞行高度 爆炸特效 爆炸结束时间 机者特效 受击点 间距时间 角色 2 动作 测试弹道
    /// 
    /// id,1,1大摇 2小摇 3无摇,技能1预备摇,0.4,0.4,1,1,7,6,技能1攻击点,1,技能1攻击动作,0,Bullet_1,1技能1子弹特效,1,1,技能1爆炸特效,0.7,1,2,2,受击点,0.7,0.7,1,1
    /// </summary>
    public class SkillActionData : CSVData
    {
        int m_PreParticle;
        float m_PreSpaceTime;
        CharActionType m_PreAction;
        bool m_IsMelee;
        int m_AtkParticle;
        CharActionType m_AtkAction;
        string m_Bullet;
        int m_BulletParticle;
        BulletMoveType m_BulletType;
        float m_BulletTime;
        float m_BulletHigh;
        int m_AoeParticle;
        float m_AoeTime;
        int m_HiterParticle;
        SkillHitPos m_HitPos;
        float m_HitSpaceTime;
        CharActionType m_HiterAction;



        public SkillActionData() { }

        public int PreParticle
        {
            get { return m_PreParticle; }
        }

        public float PreSpaceTime
        {
            get { return m_PreSpaceTime; }
        }

        public CharActionType PreAction
        {
            get { return m_PreAction; }
        }

        public bool IsMelee
        {
            get { return m_IsMelee; }
        }

        public int AtkParticle
        {
            get { return m_AtkParticle; }
        }

        public CharActionType AtkAction
        {
            get { return m_AtkAction; }
        }

        public string Bullet
        {
            get { return m_Bullet; }
        }

        public int BulletParticle
        {
            get { return m_BulletParticle; }
        }

        public BulletMoveType BulletType
        {
            get { return m_BulletType; }
        }

        public float BulletTime
        {
            get { return m_BulletTime; }
        }

        public float BulletHigh
        {
            get { return m_BulletHigh; }
        }

        public int AoeParticle
        {
            get { return m_AoeParticle; }
        }

        public float AoeTime
        {
            get { return m_AoeTime; }
        }

        public int HiterParticle
        {
            get { return m_HiterParticle; }
        }

        public SkillHitPos HitPos
        {
            get { return m_HitPos; }
        }

        public float HitSpaceTime
        {
            get { return m_HitSpaceTime; }
        }

        /// <summary>
        /// The HitAction property returns the m_HiterAction field; the property and field names
        /// differ.
        /// </summary>
        public CharActionType HitAction
        {
            get { return m_HiterAction; }
        }

        #region override
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret_val = true;
            CSVUtility csv_utility = new CSVUtility(ItemData);
            // Eighteen columns are read strictly in order: the id, then three Pre values, three
            // attack values, five bullet values, two Aoe values and four hit values. Adding or
            // removing a column shifts every later field.
            m_Id = csv_utility.GetInt;

            m_PreParticle = csv_utility.GetInt;
            m_PreSpaceTime = csv_utility.GetFloat;
            // Enum columns are integers cast straight to CharActionType, BulletMoveType or
            // SkillHitPos; numbers without a named member stay as unnamed values.
            m_PreAction = (CharActionType)csv_utility.GetInt;

            // GetBool decides which spellings of the melee column count as true.
            m_IsMelee = csv_utility.GetBool;
            m_AtkParticle = csv_utility.GetInt;
            m_AtkAction = (CharActionType)csv_utility.GetInt;

            m_Bullet = csv_utility.GetString;
            m_BulletParticle = csv_utility.GetInt;
            m_BulletType = (BulletMoveType)csv_utility.GetInt;
            m_BulletTime = csv_utility.GetFloat;
            m_BulletHigh = csv_utility.GetFloat;

            m_AoeParticle = csv_utility.GetInt;
            m_AoeTime = csv_utility.GetFloat;
            m_HiterParticle = csv_utility.GetInt;
            m_HitPos = (SkillHitPos)csv_utility.GetInt;
            m_HitSpaceTime = csv_utility.GetFloat;
            m_HiterAction = (CharActionType)csv_utility.GetInt;
            return ret_val;
        }
        #endregion
    }
}
