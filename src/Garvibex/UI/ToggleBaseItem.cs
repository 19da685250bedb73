/*
 * One button in a toggle group. Clicks are reported by index to its IToggleManager, the on state
 * swaps the button sprite between two named sprites, and the disabled state applies a gray
 * material.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using UnityEngine;
    using UnityEngine.UI;

    public class ToggleBaseItem : MonoBehaviour, IToggleItem
    {
        public string m_OpenImageName;
        public string m_CloseImageName;
        protected Button m_Button;
        protected bool m_IsOn;
        protected int m_Index;
        protected IToggleManager m_Manager;
        protected Material m_GrayMat;
        protected bool m_IsDisable;

        /// <summary>
        /// Clicks before Init, when no manager is set, do nothing.
        /// </summary>
        private void ButtonClick()
        {
            if (m_Manager != null)
            {
                m_Manager.ToggleClick(m_Index);
            }
        }

        public bool IsDisable
        {
            get { return this.m_IsDisable; }
        }

        /// <summary>
        /// Must run before IsOn or SetDisable: only the button property fills m_Button, and those
        /// methods use the field directly. Each call adds another click listener.
        /// </summary>
        public void Init(IToggleManager manager, int index)
        {
            this.m_Manager = manager;
            this.m_Index = index;
            this.button.onClick.AddListener(new UnityEngine.Events.UnityAction(this.ButtonClick));
        }

        public virtual void IsOn(bool ison, bool force)
        {
            // Skips the sprite lookup when the state is unchanged, unless force is set.
            if ((this.m_IsOn != ison) || force)
            {
                this.m_IsOn = ison;
                string imagename = ison ? this.m_OpenImageName : this.m_CloseImageName;
                this.m_Button.image.sprite = SpriteUtility.GetSprite(imagename);
            }
        }

        public virtual void SetDisable(bool isdisable)
        {
            if (this.m_IsDisable != isdisable)
            {
                this.m_IsDisable = isdisable;
                if (isdisable)
                {
                    // The gray material is loaded on the first disable and cached; if loading
                    // fails, the image keeps its current material.
                    if (m_GrayMat == null)
                    {
                        m_GrayMat = Singleton<AssetManager>.Instance.Load<Material>("Spritegray");
                    }
                    if (m_GrayMat != null)
                    {
                        this.m_Button.image.material = m_GrayMat;
                    }
                }
                else
                {
                    this.m_Button.image.material = null;
                }
            }
        }

        public Button button
        {
            get
            {
                if (this.m_Button == null)
                {
                    this.m_Button = base.GetComponent<Button>();
                }
                return this.m_Button;
            }
        }
    }
}
