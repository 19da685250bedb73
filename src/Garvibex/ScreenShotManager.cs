/*
 * Renders off-screen share images and saves them as PNG files under the asset manager's persistent
 * data path. Each public Get...Shot method works only when the user has a UDID: it activates one
 * share panel, fills it with data, and renders m_Camera into an off-screen texture of a fixed size
 * through TakeShotAndSaveFile. It then hides the panel again and returns the saved path. The panel
 * must be active and initialised before the render call, because the camera captures whatever it
 * sees at that moment.
 */
namespace Garvibex
{
    using Garvibex.UI;
    using PelviRio;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using UnityEngine;

    public class ScreenShotManager : Singleton<ScreenShotManager>
    {
        /// <summary>
        /// Camera that renders the share panels; TakeShotAndSaveFile points its target texture at a
        /// temporary render texture and clears it afterwards.
        /// </summary>
        public Camera m_Camera;
        public Transform m_PanRootTrans;
        public PassLevelSharePanel m_PassLevelPanel;
        public ItemSharePanel m_ItemSharePanel;
        public WantedSharePanel m_WantedSharedPanel;
        public WeekBattleSharePanel m_WeekBattleSharePanel;

        /// <summary>
        /// Returns the saved PNG path, or an empty string when the user has no UDID, in which case
        /// the panel is never touched. The item image is 640 by 612 pixels.
        /// </summary>
        public string GetNewItemShot(string filename, Sprite itemsprite, int charid, ItemType type)
        {
            string empty = string.Empty;
            if (UserDataManager.Instance.UserInfoData.HadUDID())
            {
                m_ItemSharePanel.gameObject.SetActive(true);
                m_ItemSharePanel.InitPanel(itemsprite, charid, type);
                empty = this.TakeShotAndSaveFile(filename, new Vector2(640f, 612f));
                m_ItemSharePanel.gameObject.SetActive(false);
            }
            return empty;
        }

        /// <summary>
        /// Copies the pixels of whatever render target is active at call time into a new
        /// screen-sized RGB24 texture without mipmaps; nothing is saved.
        /// </summary>
        public UnityEngine.Texture2D ShowScreenCaptureBG()
        {
            int width = Screen.width;
            int height = Screen.height;
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            // Read screen contents into the texture
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0, false);
            tex.Apply();
            return tex;
        }

        public string GetPassLevelCameraShot(GameObject pan, string filename)
        {
            string empty = string.Empty;
            if (UserDataManager.Instance.UserInfoData.HadUDID())
            {
                m_PassLevelPanel.gameObject.SetActive(true);
                m_PassLevelPanel.InitPanel();
                // Remembers the caller's parent and sibling index so the panel can be put back
                // into the same place in the hierarchy after the capture.
                Transform oldparent = pan.transform.parent;
                int index = pan.transform.GetSiblingIndex();
                RectTransform rect = pan.GetComponent<RectTransform>();
                // Moves the panel under m_PanRootTrans and resets its anchoring, rotation and
                // scale, so it fills that root for the capture.
                pan.transform.SetParent(this.m_PanRootTrans);
                rect.anchoredPosition = Vector2.zero;
                rect.sizeDelta = Vector2.zero;
                pan.transform.localEulerAngles = Vector3.zero;
                pan.transform.localScale = Vector3.one;
                // Capture and restoration run one frame later through UnityTimer, after the
                // reparenting above. The panel returns to its old parent and sibling index, but
                // with a zeroed anchored position and size delta rather than its earlier values.
                Singleton<UnityTimer>.Instance.WaitForFrame(1, delegate {
                    empty = this.TakeShotAndSaveFile(filename, new Vector2(800f, 600f));
                    pan.transform.SetParent(oldparent);
                    rect.anchoredPosition = Vector2.zero;
                    rect.sizeDelta = Vector2.zero;
                    pan.transform.localEulerAngles = Vector3.zero;
                    pan.transform.localScale = Vector3.one;
                    pan.transform.SetSiblingIndex(index);
                    m_PassLevelPanel.gameObject.SetActive(false);
                });
            }
            return empty;
        }

        public string GetWantedShot(string filename, List<GameObject> m_BeatEnemy, int Score)
        {
            string empty = string.Empty;
            if (UserDataManager.Instance.UserInfoData.HadUDID())
            {
                m_WantedSharedPanel.gameObject.SetActive(true);
                m_WantedSharedPanel.InitPanel(m_BeatEnemy, Score);
                empty = this.TakeShotAndSaveFile(filename, new Vector2(800f, 600f));
                m_WantedSharedPanel.gameObject.SetActive(false);
            }
            return empty;
        }

        public string GetWeekBattleShot(string filename, int Score, string sharePanelName)
        {
            string empty = string.Empty;
            if (UserDataManager.Instance.UserInfoData.HadUDID())
            {
                // Reuses the cached panel unless it is missing or its GameObject name differs from
                // the requested one. A new panel is loaded under this object, and its canvas is
                // pointed at m_Camera so that camera renders it.
                if ((m_WeekBattleSharePanel == null) || !m_WeekBattleSharePanel.gameObject.name.Equals(sharePanelName))
                {
                    m_WeekBattleSharePanel = AssetManager.Instance.LoadUIScript<WeekBattleSharePanel>(sharePanelName, base.transform);
                    m_WeekBattleSharePanel.m_Canvas.worldCamera = m_Camera;
                }
                if (m_WeekBattleSharePanel == null)
                {
                    GameDebug.LogError("Can't find weekBattle share panel.");
                    return empty;
                }
                m_WeekBattleSharePanel.gameObject.SetActive(true);
                m_WeekBattleSharePanel.InitPanel(Score);
                empty = this.TakeShotAndSaveFile(filename, new Vector2(800f, 900f));
                m_WeekBattleSharePanel.gameObject.SetActive(false);
            }
            return empty;
        }

        /// <summary>
        /// Renders m_Camera once into a temporary render texture of the given size with a 32-bit
        /// depth buffer. It reads the result back through RenderTexture.active into an RGB24
        /// texture, then clears both targets and destroys the render texture before encoding. For
        /// filename "share" the path is "&lt;PersistentDataPath&gt;/share.png", and an existing
        /// file there is overwritten.
        /// </summary>
        private string TakeShotAndSaveFile(string filename, Vector2 size)
        {
            string empty = string.Empty;
            Vector2 picsize = new Vector2(size.x, size.y);
            RenderTexture m_RTex = new RenderTexture((int) picsize.x, (int) picsize.y, 0x20);
            m_RTex.isPowerOfTwo = false;
            this.m_Camera.targetTexture = m_RTex;
            this.m_Camera.Render();
            RenderTexture.active = m_RTex;
            Texture2D tex = new Texture2D((int) picsize.x, (int) picsize.y, UnityEngine.TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0f, 0f, picsize.x, picsize.y), 0, 0);
            tex.Apply();
            this.m_Camera.targetTexture = null;
            RenderTexture.active = null;
            UnityEngine.Object.Destroy(m_RTex);
            byte[] bytes = tex.EncodeToPNG();
            string path = string.Format("{0}/{1}.png", PelviRio.Singleton<AssetManager>.Instance.PersistentDataPath, filename);
            File.WriteAllBytes(path, bytes);
            empty = path;
            Debug.Log("save screen shot!");
            return empty;
        }
    }
}
