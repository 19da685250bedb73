/*
 * Drives one level-target icon and its remaining count. Every Show call updates the count and the
 * completion mark. The sprite is resolved only when the target type changes or the item was
 * hidden: the type's head from GameDataManager selects which data manager supplies a name, and
 * that name becomes the sprite. Hide clears the icon, ShowBoss and ShowWantedBoss switch to the
 * boss sprite, and SetComplete swaps the count for a check mark. FadeImageAndCount prepares the
 * start state for the appear effect. The boss text is optional and is null-checked wherever it is
 * used.
 */
using PelviRio;
using DG.Tweening;
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class UIPassLevelLimitItem : MonoBehaviour
    {
        public Image m_Bg;
        public Image m_Image;
        public Text m_Count;
        public Image m_Complete;

        public Text m_BossText;

        private CollectType m_ShowType;
        public CollectType ShowType { get { return m_ShowType; } }

        /// <summary>
        /// Starts true, so the first Show always resolves a sprite.
        /// </summary>
        private bool m_IsHide = true;
        public bool IsHide { get { return m_IsHide; } }

        public void Hide()
        {
            m_Bg.enabled = false;
            m_Image.enabled = false;
            m_Count.text = string.Empty;
            m_IsHide = true;

            if (m_BossText != null)
            {
                m_BossText.enabled = false;
            }
        }

        public void Show(BlockLimitData data)
        {
            // Captured before clearing, so a previously hidden item reloads its sprite even when
            // its type is unchanged.
            bool wasHide = m_IsHide;
            m_IsHide = false;
            m_Bg.enabled = true;
            m_Count.text = data.Count.ToString();

            bool done;
            // Unlimited targets never count as done; others are done at zero or below. For
            // example, a count of 0 shows the check mark and hides the number.
            if (data.IsUnlimited)
            {
                done = false;
            }
            else
            {
                done = (data.Count <= 0);
            }
            SetComplete(done);

            // The sprite lookup runs only on a type change or after Hide, since an unchanged type
            // already has its sprite.
            if (m_ShowType != data.Type || wasHide)
            {
                m_ShowType = data.Type;
                string spaceblock = string.Empty;

                int t = (int)data.Type;
                int head = Singleton<GameDataManager>.Instance.GetHead(t);
                // The head value picks the data manager. For block instances, the no-face name is
                // used only when both the target and the block data allow it. An unmatched head or
                // missing data leaves the name empty.
                switch (head)
                {
                    case 14:
                        BlockInstanceData bdata = BlockInstanceDataManager.Instance.GetData(t);
                        if (bdata != null)
                        {
                            if (data.IsNoFace && bdata.IsHadNoFace)
                            {
                                spaceblock = bdata.NoFaceName;
                            }
                            else
                            {
                                spaceblock = bdata.Name;
                            }
                        }
                        break;
                    case 16:
                        PanBlockData pdata = PanBlockDataManager.Instance.GetData(t);
                        if (pdata != null)
                        {
                            spaceblock = pdata.Name;
                        }
                        break;
                    case 20:
                        CoreBlockSpecialData sdata = BlockSpecialDataManager.Instance.GetData(t);
                        if (sdata != null)
                        {
                            spaceblock = sdata.Name;
                        }
                        break;
                    case 70:
                        BlockBuffData bfdata = BlockBuffDataManager.Instance.GetData(t);
                        if (bfdata != null)
                        {
                            spaceblock = bfdata.Name;

                            // One specific type id uses its name with "_Normal" appended.
                            if (t == 700004)
                            {
                                spaceblock = spaceblock + "_Normal";
                            }
                        }
                        break;
                }
                


                if (!string.IsNullOrEmpty(spaceblock))
                {
                    spaceblock = ChangeSpaceBlock(spaceblock);

                    m_Image.enabled = true;
                    m_Image.sprite = SpriteUtility.GetSprite(spaceblock);
                }
                else
                {
                    // Without a name, the item shows neither an icon nor a count.
                    m_Count.text = string.Empty;
                    m_Image.enabled = false;
                }
            }
        }

        /// <summary>
        /// Remaps one sprite name to another; every other name passes through unchanged.
        /// </summary>
        string ChangeSpaceBlock(string spaceblock)
        {
            string str = spaceblock;
            switch (spaceblock)
            {
                case "PanBlock_Jam_1":
                    str = "PanBlock_Jam_2";
                    break;
            }
            return str;
        }

        public void ShowBoss()
        {
            m_Image.enabled = true;
            m_Image.sprite = SpriteUtility.GetSprite("Battle_Boss");

            // With a boss text object, the count is cleared and that text is shown; without one,
            // the count itself shows the localized string.
            if (m_BossText != null)
            {
                m_Count.text = string.Empty;
                m_BossText.enabled = true;
            }
            else
            {
                m_Count.text = GameUtility.GetString(185202);
            }
        }

        public void ShowWantedBoss()
        {
            m_Image.enabled = true;
            m_Image.sprite = SpriteUtility.GetSprite("Battle_Boss");
            // The count turns white for the wanted boss progress that ChangeWantedBossProgress
            // writes into it.
            if (m_Count != null)
            {
                m_Count.color = Color.white;
            }
            if (m_BossText != null)
            {
                m_BossText.enabled = false;
            }
        }

        public void ChangeWantedBossProgress(int progress)
        {
            m_Count.text = progress.ToString();
        }

        // 設置完成顯示
        public void SetComplete(bool show)
        {
            m_Complete.enabled = show;
            m_Count.enabled = !show;

            // When the level needs no enemy kill, the boss text stays hidden; otherwise it follows
            // the count and hides once the target is complete.
            if (m_BossText != null)
            {
                if (!Singleton<GameManager>.Instance.CurrentLevelData.NeedKillEnemy)
                {
                    m_BossText.enabled = false;
                }
                else
                {
                    m_BossText.enabled = !show;
                }
            }
        }
        

        /// <summary>
        /// Start state for the appear effect: the image and count become fully transparent, and the
        /// count and any active boss text are set to twice their size.
        /// </summary>
        public void FadeImageAndCount()
        {
            m_Image.color = new Color(1,1,1,0);
            m_Count.color = new Color(1, 1, 1, 0);
            m_Count.rectTransform.localScale = new Vector3(2, 2);

            if (m_BossText != null && m_BossText.gameObject.activeSelf)
            {
                m_BossText.color = new Color(1, 1, 1, 0);
                m_BossText.rectTransform.localScale = new Vector3(2, 2);
            }
        }
        /// <summary>
        /// Plays TweenUtility.ShowIcon on the image only.
        /// </summary>
        public void DoTargetShow()
        {
            TweenUtility.ShowIcon(m_Image.transform);
        }
    }

}
