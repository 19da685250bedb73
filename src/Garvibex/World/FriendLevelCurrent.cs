/*
 * Fills a friend's marker with their name and a portrait found from their UDID and icon index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.World
{
    /// <summary>
    /// 世界地图上好友当前进度的标记: 头像和名字
    /// </summary>
    public class FriendLevelCurrent : MonoBehaviour
    {
        public Image m_Portrait;
        public Text m_Name;

        public void Init(FriendInfo info)
        {
            m_Name.text = info.Name;
            m_Portrait.sprite = UserDataManager.Instance.UserInfoData.GetUserPortrait(info.UDID, info.IconIndex);
        }
    }
}
