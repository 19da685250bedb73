/*
 * Resizes a button to a tagged marker child and switches the button between enabled and disabled
 * looks. The disabled look uses a gray sprite material, loaded once through AssetManager and
 * cached, plus a reward-type change on the label. Buttons without Bg and Label children fall back
 * to toggling a DisableMask image. Child lookups are cached in fields on first use.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using UnityEngine;
    using UnityEngine.UI;

    public class ButtonAutoSize : MonoBehaviour
    {
        private Image m_DisableMask;
        private Image m_Bg;
        private RewardItemText m_Text;
        private Material m_GrayMat;

        /// <summary>
        /// Example: a NewMaskPos marker with sizeDelta 200x80 and localScale 0.5 makes this button
        /// 100x40. DisableMask gets the marker's unscaled 200x80 together with its 0.5 scale, so
        /// both show at the same size. Only the marker's x scale is applied to this button's size.
        /// </summary>
        public void InitSize()
        {
            GameObject obj2 = GameUtility.FindAllChildByTag(base.gameObject, "NewMaskPos");
            if (obj2 != null)
            {
                RectTransform component = obj2.GetComponent<RectTransform>();
                if (component != null)
                {
                    RectTransform transform2 = base.GetComponent<RectTransform>();
                    transform2.sizeDelta = component.sizeDelta * component.localScale.x;
                    GameObject obj3 = GameUtility.FindChildByName(base.gameObject, "DisableMask");
                    if (obj3 != null)
                    {
                        RectTransform transform3 = obj3.GetComponent<RectTransform>();
                        if (transform3 != null)
                        {
                            transform3.localScale = component.localScale;
                            transform3.sizeDelta = component.sizeDelta;
                        }
                    }
                }
            }
        }

        public void SetDisable(bool isdisable)
        {
            if (this.m_Bg == null)
            {
                GameObject obj2 = GameUtility.FindChildByName(base.gameObject, "Bg");
                if (obj2 != null)
                {
                    this.m_Bg = obj2.GetComponent<Image>();
                }
            }
            if (this.m_Text == null)
            {
                GameObject obj3 = GameUtility.FindChildByName(base.gameObject, "Label");
                if (obj3 != null)
                {
                    this.m_Text = obj3.GetComponent<RewardItemText>();
                }
            }
            // The material path needs both Bg and Label. If either is missing, the DisableMask
            // branch runs instead, even when the other one was found and cached.
            if ((this.m_Bg != null) && (this.m_Text != null))
            {
                if (isdisable)
                {
                    if (this.m_GrayMat == null)
                    {
                        this.m_GrayMat = Singleton<AssetManager>.Instance.Load<Material>("Spritegray");
                    }
                    if (this.m_GrayMat != null)
                    {
                        this.m_Bg.material = this.m_GrayMat;
                    }
                    this.m_Text.SetRewardType(UIRewardType.CanReward, false);
                }
                else
                {
                    // Setting the material to null lets the Image fall back to its default
                    // material.
                    this.m_Bg.material = null;
                    this.m_Text.SetRewardType(UIRewardType.InProgress, false);
                }
            }
            else
            {
                if (this.m_DisableMask == null)
                {
                    GameObject obj4 = GameUtility.FindChildByName(base.gameObject, "DisableMask");
                    if (obj4 != null)
                    {
                        this.m_DisableMask = obj4.GetComponent<Image>();
                    }
                }
                if (this.m_DisableMask != null)
                {
                    this.m_DisableMask.enabled = isdisable;
                }
            }
        }

        /// <summary>
        /// Grays the Image on this object itself. It shares m_Bg with SetDisable, so whichever
        /// method runs first decides which Image is cached for both.
        /// </summary>
        public void SetImageButtonGray(bool isdisable)
        {
            if (this.m_Bg == null)
            {
                this.m_Bg = base.GetComponent<Image>();
            }
            if (this.m_Bg != null)
            {
                if (isdisable)
                {
                    if (this.m_GrayMat == null)
                    {
                        this.m_GrayMat = Singleton<AssetManager>.Instance.Load<Material>("Spritegray");
                    }
                    if (this.m_GrayMat != null)
                    {
                        this.m_Bg.material = this.m_GrayMat;
                    }
                }
                else
                {
                    this.m_Bg.material = null;
                }
            }
        }
    }
}
