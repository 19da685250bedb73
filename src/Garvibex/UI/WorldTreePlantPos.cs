using UnityEngine;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
    /// <summary>
    /// One place on the world tree where a seed is planted (index 1 and up; 0 is the ming fruit's place).
    /// It shows the fruit growing there, or a lock until the level that opens it, and lights up while a seed is chosen.
    /// </summary>
    public class WorldTreePlantPos : MonoBehaviour
    {
        public WorldTreeFruit m_Fruit;

        public GameObject m_HighLight;

        public GameObject m_Lock;

        public Text m_LockTip;

        public GameObject m_RemoveAnim;

        WorldTreePanel m_Manager;

        int m_Index;

        bool m_IsUnLock;

        public void InitPlant(WorldTreePanel manager, int index)
        {
            m_Manager = manager;
            m_Index = index;

            // The unlock state is read once here. It is not refreshed until InitPlant runs again.
            m_IsUnLock = WorldTreeUnLockDataManager.Instance.IsPlantPosUnLock(index);

            m_Lock.SetActive(!m_IsUnLock);

            if(!m_IsUnLock)
            {
                // The tip text is set only for a locked place, which is the only case
                // OnPlantPosClick reads it.
                m_LockTip.text = GameUtility.GetFormatString(StringType.WorldTree_UnLockPosTip, WorldTreeUnLockDataManager.Instance.GetPlantPosUnLockLevel(index));
            }

            WorldTreePlantData data = Singleton<UserDataManager>.Instance.UserInfoData.GetWorldTreePlantData(index);

            if(data != null)
            {
                m_Fruit.InitFruit(manager, data);
            }
            else
            {
                m_Fruit.HideFruit();
            }

            m_HighLight.SetActive(false);
        }

        /// <summary>
        /// A place can take a seed only when it is unlocked and has no plant data yet.
        /// </summary>
        public bool CanPlant()
        {
            return m_IsUnLock && Singleton<UserDataManager>.Instance.UserInfoData.GetWorldTreePlantData(m_Index) == null;
        }

        public void HighLighMode(bool ishighlight)
        {
            // A place that cannot take a seed never lights up, even in highlight mode.
            m_HighLight.SetActive(ishighlight && CanPlant());
        }

        /// <summary>
        /// An unlocked place that already holds a fruit ignores the click.
        /// </summary>
        public void OnPlantPosClick()
        {
            if(CanPlant())
            {
                m_Manager.OnPlantFruit(m_Index);
            }
            else if(!m_IsUnLock)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(m_LockTip.text);
            }
        }

        public void ShowRemoveAnim()
        {
            GameUtility.PlayGameObjectAnim(m_RemoveAnim, 1.0f, null);
        }
    }
}
