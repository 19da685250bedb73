/*
 * Fills the item share panel before ScreenShotManager captures it: the item sprite, the user's
 * UDID and a localized image.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using UnityEngine;
    using UnityEngine.UI;

    public class ItemSharePanel : MonoBehaviour
    {
        public Image m_ShareItemImage;
        public Image m_ShareItemFrame;
        public Text m_UDIDText;
        public LocalizeImage m_LocalImage;

        public void InitPanel(Sprite itemsprite, int charid, ItemType type)
        {
            // Characters get a visible frame and a 125 by 125 image, and other item types get no
            // frame and a 150 by 150 image. With a null sprite the image is left as it was, but
            // the UDID and the localized image still refresh.
            if (itemsprite != null)
            {
                if (type == ItemType.Character)
                {
                    this.m_ShareItemFrame.enabled = true;
                    this.m_ShareItemImage.rectTransform.sizeDelta = new Vector2(125f, 125f);
                }
                else
                {
                    this.m_ShareItemFrame.enabled = false;
                    this.m_ShareItemImage.rectTransform.sizeDelta = new Vector2(150f, 150f);
                }
                this.m_ShareItemImage.sprite = itemsprite;
                this.m_ShareItemImage.enabled = true;
            }
            this.m_UDIDText.text = UserDataManager.Instance.UserInfoData.UDID;
            this.m_LocalImage.RefreshImage();
        }
    }
}
