/*
 * Plays the ten-draw result screen. Once a timer of 3 started in InitPanel fires, it fills the
 * item slots and the energy slot, then reveals the rewards one at a time. Each reveal either opens
 * the new-notice screen first or goes straight to sliding the slot from a shared start point to
 * its layout position. The end of that slide advances to the next reward. When no rewards are
 * left, the draw-again, exit and currency controls come back.
 */
using UnityEngine;
using System.Collections.Generic;
using PelviRio;
using DG.Tweening;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class CallTenPanel : MonoBehaviour
    {
        public CallStorePanel m_Manager;

        public PackageItem m_EnergyItem;

        public List<PackageItem> m_Item = new List<PackageItem>();

        public float m_MoveTime = 0.2f;

        public GameObject m_ItemStartPos;

        public Text m_CallTenCost;

        public GameObject m_CallTenButton;

        public GameObject m_ExitButton;

        public GameObject m_CurrencyPanel;

        private List<CallStoreItemData> m_Reward = new List<CallStoreItemData>();

        /// <summary>
        /// Layout positions of the slots, captured on the first run before any slot has been moved;
        /// each slide uses them as its target.
        /// </summary>
        private List<Vector3> m_DefaultPos = new List<Vector3>();

        private int m_CurrentIndex;

        private bool m_InitDefault = false;

        public void InitPanel(List<CallStoreItemData> data, int calltencost)
        {
            m_CallTenButton.SetActive(false);
            m_ExitButton.SetActive(false);
            m_CurrencyPanel.SetActive(false);
            for (int i = 0; i < m_Item.Count; i++)
            {
                m_Item[i].gameObject.SetActive(false);
            }            
            m_EnergyItem.gameObject.SetActive(false);
            ShowPanelDirect();
            // Everything inside this callback runs only after the timer fires; until then the
            // panel shows with every slot and control hidden.
            Singleton<UnityTimer>.Instance.StartTimer(3, () =>
            {
                m_EnergyItem.gameObject.SetActive(true);
                m_EnergyItem.InitItem(new PackageItemData(new UserItemData(GameUtility.SmEnergyItem, 10), OnItemClick, -1));
                m_CallTenCost.text = calltencost.ToString();
                m_Reward = data;
                bool addlist = !m_InitDefault;
                if (!m_InitDefault)
                {
                    m_InitDefault = true;
                }
                for (int i = 0; i < m_Item.Count; i++)
                {
                    if (addlist)
                    {
                        m_DefaultPos.Add(m_Item[i].transform.localPosition);
                    }
                    // Kills any slide left over from a previous run before the slot is hidden and
                    // refilled.
                    m_Item[i].transform.DOKill();
                    m_Item[i].gameObject.SetActive(false);
                    if (i < m_Reward.Count)
                    {
                        // Piece data is shown in place of the item when it is present. Slots
                        // beyond the reward count stay hidden.
                        if (m_Reward[i].m_PieceData != null)
                        {
                            m_Item[i].InitItem(new PackageItemData(m_Reward[i].m_PieceData, OnItemClick, -1));
                        }
                        else
                        {
                            m_Item[i].InitItem(new PackageItemData(m_Reward[i].m_ItemData, OnItemClick, -1));
                        }
                    }
                }
                m_CurrentIndex = 0;
                StartShowNext();
            });
        }

        private void OnItemClick(EquipItemData data)
        {
            Singleton<GameUIManager>.Instance.OpenItemInfo(data);
        }

        //弹出，限定/新城，这里每一步都有可能因为弹出限定或者新城界面而等待
        private void StartShowNext()
        {
            // The chain stops when either slots or rewards run out; with 10 slots and 7 rewards,
            // the eighth call shows the controls.
            if (m_CurrentIndex < m_Item.Count && m_CurrentIndex < m_Reward.Count)
            {
                CallStoreItemData data = m_Reward[m_CurrentIndex];
                if (data != null)
                {
                    ItemType type = data.m_ItemData.Data.ItemType;

                    // Only characters, weapons or equipment flagged for a new notice pause the
                    // chain for the notice screen, whose callback resumes it with DoMove.
                    if ((type == ItemType.Character || type == ItemType.Weapon || type == ItemType.Equipment) && data.m_ItemData.Data.IsNewNotice)
                    {
                        Singleton<GameUIManager>.Instance.OpenNewChar(data.m_ItemData.Data, data.m_PieceData, ShowCharacterCallBack);
                    }
                    else
                    {
                        DoMove();
                    }
                }
                else
                {
                    // A null reward skips its slot through EndCallBack without sliding it.
                    EndCallBack();
                }
            }
            else
            {
                m_CallTenButton.SetActive(true);
                m_ExitButton.SetActive(true);
                m_CurrencyPanel.SetActive(true);
            }
        }

        private void ShowCharacterCallBack()
        {
            DoMove();
        }

        private void DoMove()
        {
            if (m_CurrentIndex < m_Item.Count)
            {
                GameObject obj = m_Item[m_CurrentIndex].gameObject;
                Vector3 pos = m_DefaultPos[m_CurrentIndex];
                obj.transform.localPosition = m_ItemStartPos.transform.localPosition;
                obj.SetActive(true);
                // The slide's completion drives the next step, so the reveals happen strictly one
                // after another.
                obj.transform.DOLocalMove(pos, m_MoveTime).OnComplete(EndCallBack);
            }
            else
            {
                Debug.Log("error! index" + m_CurrentIndex);
                EndCallBack();
            }
        }

        private void EndCallBack()
        {
            // Advances only while the current level is World; on any other level the chain stops
            // here and the controls stay hidden.
            if (LevelManager.Instance.CurrentLevel == Level.World)
            {
                m_CurrentIndex++;
                StartShowNext();
            }
        }

        public void OnCallButtonClick()
        {
            m_Manager.OnCallTenButtonClick();
        }

        public void ClosePanelDirect()
        {
            this.gameObject.SetActive(false);
        }

        public void ShowPanelDirect()
        {
            this.gameObject.SetActive(true);
        }
    }

}
