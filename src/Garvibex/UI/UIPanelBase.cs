using UnityEngine;
using PelviRio;

namespace Garvibex.UI
{
    /// <summary>
    /// Base of the game's panels. Showing a panel activates its GameObject and registers it with GameUIManager
    /// (the list of open panels that hides and shows the world); closing it does the reverse and runs the close callback.
    /// Panel animations are not played: the after-open step runs on the next frame, the after-close step at once.
    /// </summary>
    public class UIPanelBase : MonoBehaviour
    {
        public Animator mAnimator;

        protected bool m_IsPanelShow = false;

        private UIPanelType m_ThisPanel = UIPanelType.None;

        private Callback m_CloseCallBack;

        // Counts the openings, so that a pending after-open step of an earlier opening is dropped.
        private int m_ShowCount = 0;

        public bool IsPanelShow
        {
            get
            {
                return m_IsPanelShow;
            }
        }

        /// <summary>
        /// The type the panel was last shown as (None for a part of another panel).
        /// </summary>
        public UIPanelType ThisPanel
        {
            get
            {
                return m_ThisPanel;
            }
        }

        /// <summary>
        /// Opens the panel when GameUIManager.OpenPanel is called; each panel opened that way overrides it.
        /// </summary>
        public virtual void InitPanelWithOutArg()
        {
        }

        public virtual void InitPanel()
        {
        }

        /// <summary>
        /// Called on the exit button; closes the panel unless the panel says otherwise.
        /// </summary>
        public virtual void OnExitButtonClick()
        {
            ClosePanel();
        }

        public void SetCloseCallBack(Callback callback)
        {
            m_CloseCallBack = callback;
        }

        /// <summary>
        /// Shows the panel with its opening animation.
        /// </summary>
        public void ShowPanel(UIPanelType type = UIPanelType.None, bool NeedMask = false, bool NeedAnim = true)
        {
            Show(type);
        }

        /// <summary>
        /// Shows the panel without an animation.
        /// </summary>
        public virtual void ShowPanelDirect(UIPanelType type = UIPanelType.None, bool NeedMask = false)
        {
            Show(type);
        }

        /// <summary>
        /// Closes the panel with its closing animation, then runs the close callback.
        /// </summary>
        public virtual void ClosePanel()
        {
            Close(true, null);
        }

        /// <summary>
        /// Closes the panel without an animation; the close callback runs if needCallBack is set.
        /// </summary>
        public void ClosePanelDirect(bool needCallBack = true)
        {
            Close(needCallBack, null);
        }

        /// <summary>
        /// Closes the panel to open another: records the panel that comes next, closes this one without its
        /// close callback, then calls openNext.
        /// </summary>
        public void ChangePanelDirect(UIPanelType type, Callback openNext)
        {
            Singleton<GameUIManager>.Instance.LastChangePanelType = type;
            Close(false, null);
            if (openNext != null)
            {
                openNext();
            }
        }

        /// <summary>
        /// Closes the panel (if shown) with the animation that keeps the screen behind it; afterClose runs once it is closed.
        /// </summary>
        public void TryClosePanelWithNoAlpha(Callback afterClose = null)
        {
            if (m_IsPanelShow)
            {
                Close(true, afterClose);
            }
        }

        protected virtual void DoSomethingAfterOpenAnim()
        {
        }

        protected virtual void DoSomethingAfterCloseAnim()
        {
        }

        private void Show(UIPanelType type)
        {
            bool alreadyShown = m_IsPanelShow && m_ThisPanel == type;
            if (m_IsPanelShow && !alreadyShown)
            {
                Unregister();
            }

            m_ThisPanel = type;
            m_IsPanelShow = true;
            gameObject.SetActive(true);

            if (!alreadyShown && m_ThisPanel != UIPanelType.None)
            {
                GameUIManager manager = Singleton<GameUIManager>.Instance;
                manager.InOpenPanel[m_ThisPanel] = true;
                manager.EnQueueUI(m_ThisPanel, GetAnimationData(m_ThisPanel));
            }

            m_ShowCount++;
            int showCount = m_ShowCount;
            Singleton<UnityTimer>.Instance.WaitForFrame(1, () =>
            {
                if (this != null && m_IsPanelShow && showCount == m_ShowCount)
                {
                    DoSomethingAfterOpenAnim();
                }
            });
        }

        private void Close(bool needCallBack, Callback afterClose)
        {
            if (!m_IsPanelShow)
            {
                gameObject.SetActive(false);
                return;
            }

            m_IsPanelShow = false;
            Unregister();
            gameObject.SetActive(false);

            DoSomethingAfterCloseAnim();

            if (afterClose != null)
            {
                afterClose();
            }

            Callback closeCallBack = m_CloseCallBack;
            m_CloseCallBack = null;
            if (needCallBack && closeCallBack != null)
            {
                closeCallBack();
            }
        }

        private void Unregister()
        {
            if (m_ThisPanel != UIPanelType.None)
            {
                GameUIManager manager = Singleton<GameUIManager>.Instance;
                manager.InOpenPanel[m_ThisPanel] = false;
                manager.DeQueueUI(m_ThisPanel, GetAnimationData(m_ThisPanel));
            }
        }

        private static UIAnimationData GetAnimationData(UIPanelType type)
        {
            return UIAnimationDataManager.Instance.GetData((int)type);
        }
    }
}
