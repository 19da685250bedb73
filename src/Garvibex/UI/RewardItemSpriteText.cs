/*
 * Two view components switch one UI element among three looks: InProgress, CanReward and Complete.
 * RewardItemSprite swaps an Image's sprite by name, and RewardItemText recolours a Text and its
 * Outline. Both remember the last type and skip a repeated type unless force is true. PackageItem
 * passes force for its tip, so the look is reapplied even when the type is unchanged.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class RewardItemSprite : MonoBehaviour,IRewardItem
    {
        public Image m_Sprite;

        public string m_InProgressSpriteName;
        public string m_CanRewardSpriteName;
        public string m_CompleteSpeiteName;

        private string m_SpriteName;
        private UIRewardType m_Type = UIRewardType.InProgress;

        /// <summary>
        /// Any type other than CanReward or Complete uses the InProgress name. An empty configured
        /// name, or one SpriteUtility returns no sprite for, leaves the current sprite. Without
        /// force, a change needs both a new type and a chosen name different from the last one.
        /// </summary>
        public void SetRewardType(UIRewardType type, bool force=false)
        {
            if (m_Sprite != null)
            {
                if (m_SpriteName == string.Empty)
                {
                    m_SpriteName = m_InProgressSpriteName;
                }

                if (m_Type != type || force)
                {
                    m_Type = type;
                    string newspritename = string.Empty;
                    if (m_Type == UIRewardType.CanReward)
                    {
                        newspritename = m_CanRewardSpriteName;
                    }
                    else if (m_Type == UIRewardType.Complete)
                    {
                        newspritename = m_CompleteSpeiteName;
                    }
                    else
                    {
                        newspritename = m_InProgressSpriteName;
                    }

                    if ((newspritename != m_SpriteName) || force)
                    {                    
                        if (!string.IsNullOrEmpty(newspritename))
                        {
                            m_SpriteName = newspritename;
                            Sprite newsprite = SpriteUtility.GetSprite(newspritename);
                            if (newsprite != null)
                            {
                                m_Sprite.sprite = newsprite;
                            }
                        }
                    }
                }
            }
            else
            {
                GameDebug.Log("sprite is null!");
            }
        }
    }

    public class RewardItemText : MonoBehaviour, IRewardItem
    {
        public Text m_Text;
        public Outline m_OutLine;

        public Color m_InProgressTextColor;
        public Color m_CanRewardTextColor;
        public Color m_CompleteTextColor;

        public Color m_InProgressOutLineColor;
        public Color m_CanRewardOutLineColor;
        public Color m_CompleteOutLineColor;

        private Color m_TextColor;
        private Color m_OutLineColor;

        private UIRewardType m_Type = UIRewardType.InProgress;

        /// <summary>
        /// Missing references are filled from components on the same GameObject, so the fields can
        /// stay empty when Text and Outline sit beside this script.
        /// </summary>
        void Awake()
        {
            if (m_Text == null)
            {
                m_Text = GetComponent<Text>();
            }
            if (m_OutLine == null)
            {
                m_OutLine = GetComponent<Outline>();
            }
        }

        /// <summary>
        /// Does nothing unless both Text and Outline exist. Colours are written only when they
        /// differ from the cached ones. The cache starts as a default Color with all components
        /// zero, so a configured colour of exactly that value is not written on the first call.
        /// </summary>
        public void SetRewardType(UIRewardType type, bool force = false)
        {
            if ((this.m_Text != null && m_OutLine != null))
            {
                if(m_Type != type || force)
                {
                    m_Type = type;
                    Color t_TextColor = new Color();
                    Color t_OutLineColor = new Color();
                    if (m_Type == UIRewardType.CanReward)
                    {
                        t_TextColor = m_CanRewardTextColor;
                        t_OutLineColor = m_CanRewardOutLineColor ;
                    }
                    else if (m_Type == UIRewardType.Complete)
                    {
                        t_TextColor = m_CompleteTextColor;
                        t_OutLineColor = m_CompleteOutLineColor;
                    }
                    else
                    {
                        t_TextColor = m_InProgressTextColor;
                        t_OutLineColor = m_InProgressOutLineColor;
                    }
                    
                    if (t_TextColor != m_TextColor)
                    {
                        m_TextColor = t_TextColor;
                        m_Text.color = m_TextColor;
                    }
                    if (t_OutLineColor != m_OutLineColor)
                    {
                        m_OutLineColor = t_OutLineColor;
                        m_OutLine.effectColor = m_OutLineColor;
                    }
                }
            }
        }

        /// <summary>
        /// The cached outline colour is updated too, so a later forced SetRewardType sees a
        /// difference and restores the state colour. m_Type is not changed, so an unforced call
        /// with the same type leaves this colour in place.
        /// </summary>
        public void SetOutLineColor(Color color)
        {
            if (color != m_OutLineColor)
            {
                m_OutLineColor = color;
                m_OutLine.effectColor = m_OutLineColor;
            }
        }
    }
}
