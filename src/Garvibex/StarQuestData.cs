/*
 * Parses a star quest row: an id, its LevelScene, the star count needed, a UserItemData reward and
 * an icon name. StarQuestDataManager groups rows by LevelScene and compares NeedCount to choose
 * one quest per scene.
 */
using PelviRio;
using Garvibex.UI;
namespace Garvibex
{
    /// <summary>
    ///StarQuestData根据关卡类型(创世，希腊，埃及，boss)分类三星挑战关卡，此类型必须和关卡类型对应。Star根据计算显示计算出星阶段。 ，1入门,StarGive(1000)_ItemType_0_0.周任务._周任务文字
    /// </summary>
    public class StarQuestData : CSVData
    {
        LevelScene m_LevelScene;
        int m_NeedCount;
        /// <summary>
        /// This default instance is replaced by the parsed reward in ParseCSV.
        /// </summary>
        UserItemData m_Reward = new UserItemData();
        string m_IconName;

        public StarQuestData()
        {

        }

        public LevelScene LevelScene
        {
            get { return m_LevelScene; }
        }

        public int NeedCount
        {
            get { return m_NeedCount; }
        }

        public UserItemData Reward
        {
            get { return m_Reward; }
        }

        public string IconName
        {
            get { return m_IconName; }
        }

        #region override
        public override bool ParseCSV(string[] ItemData)
        {
            bool ret_val = true;
            CSVUtility csv_utility = new CSVUtility(ItemData);
            m_Id = csv_utility.GetInt;
            // The scene column is cast straight to LevelScene, and StarQuestDataManager looks up
            // each row's scene in LevelSceneDataManager.
            m_LevelScene = (LevelScene)csv_utility.GetInt;
            m_NeedCount = csv_utility.GetInt;
            m_Reward = csv_utility.GetT<UserItemData>();
            m_IconName = csv_utility.GetString;
            return ret_val;
        }
        #endregion
    }
}
