/*
 * Shows a game notice as either a picture or link-capable text, never both. It sizes a scroll
 * content rect to fit the notice and then shows the panel.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using UnityEngine;
    using UnityEngine.UI;

    public class GameNoticePanel : UIPanelBase
    {
        public LinkImageText m_NoticeText;
        public RectTransform m_content;
        public Image m_NoticePic;

        public void InitPanel(UserNoticeData data)
        {
            this.m_NoticePic.enabled = data.HadPic;
            this.m_NoticeText.enabled = !data.HadPic;
            if (data.HadPic)
            {
                this.m_NoticePic.sprite = Singleton<UserDataManager>.Instance.UserNoticeBoxData.GetGameNoticePic();
                this.m_NoticePic.SetNativeSize();
                // A sizeDelta width of 0 leaves the width to the anchors; the height is the
                // picture's preferred height.
                this.m_content.sizeDelta = new Vector2(0f, this.m_NoticePic.preferredHeight);
                // One frame later, the content is moved down by half its height; for example, a
                // height of 800 gives anchoredPosition.y = -400. The move runs only after a frame
                // has passed since the resize.
                Singleton<PelviRio.UnityTimer>.Instance.WaitForFrame(1, () =>
                {
                    Vector2 vector = this.m_content.anchoredPosition;
                    vector.y = -this.m_content.sizeDelta.y / 2f;
                    this.m_content.anchoredPosition = vector;
                });
            }
            else
            {
                this.m_NoticeText.text = data.NoticeInfo;
                this.m_content.sizeDelta = new Vector2(0f, this.m_NoticeText.preferredHeight);
                Singleton<PelviRio.UnityTimer>.Instance.WaitForFrame(1, () =>
                {
                    // The underline is built only after the frame wait, once the new text has had
                    // a frame to lay out.
                    this.m_NoticeText.CreateUnderline();
                    Vector2 vector = this.m_content.anchoredPosition;
                    vector.y = -this.m_content.sizeDelta.y / 2f;
                    this.m_content.anchoredPosition = vector;
                });
            }
            base.ShowPanel(UIPanelType.None, true, true);
        }
    }
}
