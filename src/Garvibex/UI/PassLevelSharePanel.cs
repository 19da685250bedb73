/*
 * Fills the pass-level share panel with the user's UDID and with GameManager's current index as
 * the level number.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using UnityEngine;
    using UnityEngine.UI;

    public class PassLevelSharePanel : MonoBehaviour
    {
        public Text m_UDIDText;
        public Text m_LevelText;

        public void InitPanel()
        {
            this.m_UDIDText.text = UserDataManager.Instance.UserInfoData.UDID;
            this.m_LevelText.text = GameManager.Instance.CurrentIndex.ToString();
        }
    }
}
