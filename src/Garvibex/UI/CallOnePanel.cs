/*
 * Shows the result of a single draw and the controls for drawing again. InitPanel shows the drawn
 * item, or its piece when the draw gave pieces, on a timed reveal that ends by enabling the draw
 * and exit buttons. Update and RefreshTime count the free-draw wait down one second at a time, and
 * RefreshFreeCall re-reads readiness and the wait from the user's currency data.
 */
using System;
using System.Text;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    //单抽界面的具体内容
    public class CallOnePanel : MonoBehaviour, IUISystemManager
    {
        public PackageItem m_Item;
        public PackageItem m_EnergyItem;
        public CharSystemShowItem m_Char;
        public Text m_HadCharText;
        public Text m_CallOneCost;
        public GameObject m_CallOneButton;
        public GameObject m_ExitButton;
        public Text m_FreeCall;
        public Text m_FreeCallTime;

        private bool m_CanFreeCall;
        private float m_Timer;
        private TimeSpan m_LeftTime = new TimeSpan();

        private ItemData m_Data; //目前的展示物品信息

        public void InitPanel(CallStoreItemData Itemdata, int callOneCost)
        {
            // The buttons stay hidden until the end of the reveal, so the player cannot draw again
            // or leave while it plays.
            m_CallOneButton.SetActive(false);
            m_ExitButton.SetActive(false);
            m_Item.gameObject.SetActive(false);
            m_Char.gameObject.SetActive(false);
            ItemData getitemdata = Itemdata.m_ItemData.Data;
            UserItemData piecedata = Itemdata.m_PieceData;

            m_Data = getitemdata;

            // A non-null piece means the draw yielded pieces, and the piece is shown instead of
            // the full item.
            if (piecedata != null)
            {
                m_Item.InitItem(new PackageItemData(piecedata, OnEquipItemClick));
            }
            else
            {
                m_Item.InitItem(new PackageItemData(Itemdata.m_ItemData, OnEquipItemClick));
            }

            m_EnergyItem.InitItem(new PackageItemData(new UserItemData(GameUtility.SmEnergyItem, 1), OnEquipItemClick));

            ShowPanelDirect();

            m_HadCharText.enabled = false;

            // The timers are nested: the item becomes visible 3 s after init, and the remaining
            // text, notices and buttons follow 0.5 s later, 3.5 s in total.
            Singleton<UnityTimer>.Instance.StartTimer(3f, () =>
            {
                if (piecedata != null)
                {
                    m_Item.gameObject.SetActive(true);
                    m_Item.InitItem(new PackageItemData(piecedata, OnEquipItemClick));
                }
                else
                {
                    m_HadCharText.enabled = false;
                    m_Item.gameObject.SetActive(true);
                    m_Item.InitItem(new PackageItemData(Itemdata.m_ItemData, OnEquipItemClick));
                }

                Singleton<UnityTimer>.Instance.StartTimer(0.5f, () =>
                {
                    RefreshFreeCall();
                    m_CallOneCost.text = callOneCost.ToString();

                    if (piecedata != null)
                    {
                        m_HadCharText.enabled = true;
                        m_HadCharText.text = string.Format(GameUtility.GetString(StringType.NewChar_HadTip), piecedata.Count, piecedata.Data.ItemName);
                    }

                    ItemType type = getitemdata.ItemType;
                    // Only characters, weapons and equipment flagged IsNewNotice open the
                    // new-character panel.
                    if (type == ItemType.Character || type == ItemType.Weapon || type == ItemType.Equipment)
                    {
                        if (getitemdata.IsNewNotice)
                        {
                            Singleton<GameUIManager>.Instance.OpenNewChar(getitemdata, piecedata, null);
                        }
                    }

                    m_CallOneButton.SetActive(true);
                    m_ExitButton.SetActive(true);

                });
            });
        }

        //展示免费抽取倒计时
        private void RefreshFreeCall()
        {
            // The labels switch as a group. When a free draw is ready only the free label shows;
            // otherwise the cost and the countdown show.
            m_CanFreeCall = Singleton<UserDataManager>.Instance.UserCurrencyData.IsFreeCallReady();
            m_FreeCall.enabled = m_CanFreeCall;
            m_CallOneCost.enabled = !m_CanFreeCall;
            m_FreeCallTime.enabled = !m_CanFreeCall;
            if (!m_CanFreeCall)
            {
                m_Timer = 0;
                m_LeftTime = Singleton<UserDataManager>.Instance.UserCurrencyData.GetFreeCallLeftTime();
                // The countdown is drawn only for waits of at least one second. RefreshTime
                // subtracts a second before formatting, so a 65 s wait first shows as 1 minute 4
                // seconds.
                if (m_LeftTime.TotalSeconds >= 1)
                {
                    RefreshTime();
                }
            }
        }


        private void Update()
        {
            if (!m_CanFreeCall)
            {
                m_Timer += Time.deltaTime;
                if (m_Timer > 1f)
                {
                    m_Timer = m_Timer - 1;
                    RefreshTime();
                }
            }
        }

        private void RefreshTime()
        {
            m_LeftTime -= new TimeSpan(0, 0, 1);
            if (m_LeftTime.TotalSeconds >= 0)
            {
                // The hour format uses whole TotalHours, so 3724 s shows 1 hour, 2 minutes, 4
                // seconds, and a 25-hour wait shows 25 rather than 1.
                if (m_LeftTime.Hours > 0)
                {
                    m_FreeCallTime.text = string.Format(GameUtility.GetString(StringType.CallStore_FreeTime_HadHour), (long)m_LeftTime.TotalHours, m_LeftTime.Minutes, m_LeftTime.Seconds);
                }
                else
                {
                    m_FreeCallTime.text = string.Format(GameUtility.GetString(StringType.CallStore_FreeTime_NoHour), m_LeftTime.Minutes, m_LeftTime.Seconds);
                }
            }
            else
            {
                // Once the countdown passes zero the ready state is re-read, and if a free draw is
                // still not ready a fresh wait is fetched.
                RefreshFreeCall();
            }
        }

        public void OnChildClick(int Index)
        {
            OnCharClick();
        }

        private void OnEquipItemClick(EquipItemData data)
        {
            Singleton<GameUIManager>.Instance.OpenItemInfo(data);
        }

        private void OnCharClick()
        {
            // Only character items open an info view, which is built with EquipState.None and -1.
            if (m_Data.ItemType == ItemType.Character)
                Singleton<GameUIManager>.Instance.OpenItemInfo(new EquipItemData(m_Data, EquipState.None, -1));
        }

        public void ClosePanelDirect()
        {
            gameObject.SetActive(false);
        }

        public void ShowPanelDirect()
        {
            gameObject.SetActive(true);
        }

        #region 其他类型
        public void OnDrag(Vector2 delta)
        {
        }

        public void OnDragEnd(Vector2 delta)
        {
        }
        #endregion
    }
}
