/*
 * Keeps one selected item in a list of ToggleBaseItem and forwards clicks to an outer
 * IToggleManager. Items receive 1-based indices, while m_SelectIndex and m_LastSelectIndex are
 * 0-based list positions, so index 3 selects m_ToggleItem[2].
 */
namespace Garvibex.UI
{
    using PelviRio;
    using System.Collections.Generic;
    using UnityEngine;

    public class ToggleManager : MonoBehaviour, IToggleManager
    {
        private IToggleManager m_Manager;
        public List<ToggleBaseItem> m_ToggleItem = new List<ToggleBaseItem>();
        private int m_SelectIndex;
        private int m_LastSelectIndex;

        public void Init(IToggleManager manager, int selectIndex = 1)
        {
            this.m_Manager = manager;
            for (int i = 0; i < this.m_ToggleItem.Count; i++)
            {
                this.m_ToggleItem[i].Init(this, i + 1);
            }
            // Values below 1 become 1, so Init(manager, 0) selects the first item.
            selectIndex = selectIndex < 1 ? 1 : selectIndex;
            this.m_SelectIndex = selectIndex - 1;
            this.m_LastSelectIndex = this.m_SelectIndex;
            this.RefreshToggleItemShow(true);
        }

        public void SetToggleDisable(int fromindex)
        {
            SetToggleDisable(fromindex, m_ToggleItem.Count - 1);
        }

        /// <summary>
        /// Takes 0-based positions, clamped to the list. Items inside the range are disabled and
        /// all others enabled, so (1, 2) on four items disables the second and third.
        /// </summary>
        public void SetToggleDisable(int fromindex, int endindex)
        {
            fromindex = Mathf.Max(fromindex, 0);
            endindex = Mathf.Min(endindex, m_ToggleItem.Count - 1);
            for (int i = 0; i < this.m_ToggleItem.Count; i++)
            {
                if (i >= fromindex && i <= endindex)
                {
                    this.m_ToggleItem[i].SetDisable(true);
                }
                else
                {
                    this.m_ToggleItem[i].SetDisable(false);
                }
            }
        }

        public void ToggleClick(int index)
        {
            if ((this.m_Manager != null) && (this.m_SelectIndex != (index - 1)))
            {
                // A disabled item keeps the current selection, but the click sound still plays and
                // the outer manager is still told about the click.
                if (!m_ToggleItem[index - 1].IsDisable)
                {
                    this.m_LastSelectIndex = this.m_SelectIndex;
                    this.m_SelectIndex = index - 1;
                    this.RefreshToggleItemShow(false);
                }
                Singleton<AudioManager>.Instance.PlayButtonClick();
                this.m_Manager.ToggleClick(index);
            }
        }

        private void RefreshToggleItemShow(bool force)
        {
            for (int i = 0; i < this.m_ToggleItem.Count; i++)
            {
                bool ison = (i == this.m_SelectIndex) ? true : false;
                this.m_ToggleItem[i].IsOn(ison, force);
            }
            // Puts the previously selected item back at its own position plus one and moves the
            // selected item to the end of the sibling order, so the selected item is drawn last.
            this.m_ToggleItem[this.m_LastSelectIndex].transform.SetSiblingIndex(this.m_LastSelectIndex + 1);
            this.m_ToggleItem[this.m_SelectIndex].transform.SetSiblingIndex(this.m_ToggleItem.Count + 1);
        }
    }
}
