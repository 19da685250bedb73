/*
 * Runs the exchange screen that turns item pieces into DiCash. RefreshPieceData sorts the player's
 * pieces into CanExchangePiece, for characters or equipment the player already owns, and
 * ExtraExchangePiece, for those not owned. The two grids are built from these lists, and
 * RefreshValue sums ExchangeCount times count over CanExchangePiece. Clicking an extra entry moves
 * one piece into the exchange list, and its reduce callback moves one back, while EquipItemCount
 * on the grid data tracks how many can still move. OnExChangeButtonClick consumes the listed
 * pieces, credits DiCash and saves; after a timed animation it shows the reward and calls
 * InitPanel to rebuild everything.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PelviRio.UI;
using DG.Tweening;
using PelviRio;

namespace Garvibex.UI
{
    public class ExChangePanel : UIPanelBase
    {
        public UGUI_Gird m_Gird;
        public UGUI_Gird m_ExtraGird;

        public Text m_ExchangeValue;
        public Text m_DiCashValue;
        public GameObject m_ExchangeAnim;
        public GameObject m_LoopAnim;
        public GameObject m_HideObj;
        public GameObject m_HadPieceObj;
        public GameObject m_FireObj;
        public RectTransform m_ScrollViewBg;
        public RectTransform m_ExtraScrollViewBg;
        public GameObject m_Arrow;
        public GameObject m_LeftArrow;
        public GameObject m_RightArrow;
        public GameObject m_NoPieceText;

        /// <summary>
        /// DiCash value of the current CanExchangePiece, set by RefreshValue and shown in the
        /// reward panel after an exchange.
        /// </summary>
        private int m_ExchangePieceCount = 0;
        /// <summary>
        /// Remembers whether the piece list is open, so ShowPieceBg tweens only on an actual
        /// change.
        /// </summary>
        private bool m_PieceBgIsShow = false;
        private float m_AnimTime = 2f;

        /// <summary>
        /// CanExchangePiece is what OnExChangeButtonClick consumes; entries added from the extra
        /// grid are new UserItemData objects created with count 1.
        /// </summary>
        private List<UserItemData> CanExchangePiece = new List<UserItemData>();
        private List<UserItemData> ExtraExchangePiece = new List<UserItemData>();

        public void InitPanel()
        {
            RefreshPieceData();
            RefreshGird();
            RefreshExtraGrid();
            RefreshDisplay();
            m_LoopAnim.SetActive(true);
            m_ExchangeAnim.SetActive(false);
            showExchangeButton(true);

            // The piece indicator shows when either list has entries.
            bool flag = CanExchangePiece.Count > 0 || ExtraExchangePiece.Count > 0;
            m_HadPieceObj.SetActive(flag);
            m_DiCashValue.text = Singleton<UserDataManager>.Instance.UserCurrencyData.DiCash.ToString();

            // The piece list starts collapsed; ShowPieceButtonClick opens it.
            m_ScrollViewBg.localScale = Vector3.zero;
            m_PieceBgIsShow = false;
        }

        void Update()
        {
            // While the arrows are visible, each one is hidden when m_ExtraGird reports IsLeft or
            // IsRight for that side.
            if (m_Arrow.activeSelf)
            {
                m_LeftArrow.SetActive(!m_ExtraGird.IsLeft);
                m_RightArrow.SetActive(!m_ExtraGird.IsRight);
            }
        }

        /// <summary>
        /// 获取可被炼金的碎片数据
        /// </summary>
        private void RefreshPieceData()
        {
            CanExchangePiece.Clear();
            ExtraExchangePiece.Clear();
            // Pieces whose compound item has no ItemData, or whose item is not a character,
            // equipment or weapon, go into neither list and are never offered.
            List<UserItemData> PieceList = Singleton<UserDataManager>.Instance.UserPackageData.GetAllPieceData();
            for (int i = 0; i < PieceList.Count; i++)
            {
                UserItemData piece = PieceList[i];
                PieceData data = piece.Data.GetPieceData();
                ItemData itemData = ItemDataManager.Instance.GetData(data.CompoundItemId);
                if (itemData != null)
                {
                    if (itemData.ItemType == ItemType.Character)
                    {
                        // An owned character sends its pieces to the exchange list and an unowned
                        // one sends them to the extra list; equipment and weapons below follow the
                        // same rule by equip count.
                        if (Singleton<UserDataManager>.Instance.UserCharacterData.GetCharacterHad(itemData.GetCharacterId()) != null)
                        {
                            CanExchangePiece.Add(piece);
                        }
                        else
                        {
                            ExtraExchangePiece.Add(piece);
                        }
                    }
                    else if (itemData.ItemType == ItemType.Equipment || itemData.ItemType == ItemType.Weapon)
                    {
                        if (Singleton<UserDataManager>.Instance.UserPackageData.GetEquipCount(itemData.Id) > 0)
                        {
                            CanExchangePiece.Add(piece);
                        }
                        else
                        {
                            ExtraExchangePiece.Add(piece);
                        }
                    }
                }
            }
        }
        private void RefreshDisplay()
        {
            m_ExtraGird.RefreshData();
            m_Gird.RefreshData();
            RefreshValue();
        }

        /// <summary>
        /// Each exchange entry is shown with the count of the same item id in the extra list, or -1
        /// when that id has no extra entry.
        /// </summary>
        private void RefreshGird()
        {
            m_Gird.ClearData(true);
            for (int i = 0; i < CanExchangePiece.Count; i++)
            {
                UserItemData piece = CanExchangePiece[i];
                UserItemData extraPiece = ExtraExchangePiece.Find((UserItemData pie) =>
                {
                    return pie.ItemId == piece.ItemId;
                });
                if (extraPiece != null)
                {
                    m_Gird.AddData(new PackageItemData(piece, OnClickItem, extraPiece.Count));
                }
                else
                {
                    m_Gird.AddData(new PackageItemData(piece, OnClickItem, -1));
                }
            }
            m_Gird.RefreshItemScale();
            m_Gird.Validate();
        }
        private void RefreshExtraGrid()
        {
            m_ExtraGird.ClearData(true);
            // With no extra pieces, only the placeholder text shows and the extra grid stays
            // empty.
            if (ExtraExchangePiece.Count == 0)
            {
                m_NoPieceText.SetActive(true);
            }
            else
            {
                m_NoPieceText.SetActive(false);
                for (int i = 0; i < ExtraExchangePiece.Count; i++)
                {
                    UserItemData piece = ExtraExchangePiece[i];
                    PackageItemData packageItem = new PackageItemData(piece, OnClickExtraItem, piece.Count);
                    // Clicking the entry adds one piece to the exchange list through
                    // OnClickExtraItem; the addition callback takes one back through
                    // OnClickReduceItem.
                    packageItem.SetAdditionCb(OnClickReduceItem);
                    UserItemData exchangePiece = CanExchangePiece.Find((UserItemData pie) =>
                    {
                        return pie.ItemId == piece.ItemId;
                    });
                    // EquipItemCount starts as the number of pieces still free to move: the extra
                    // count minus the same-id amount already queued, e.g. 5 extra and 2 queued
                    // leave 3.
                    if (exchangePiece != null)
                    {
                        packageItem.Data.EquipItemCount = piece.Count - exchangePiece.Count;
                    }
                    m_ExtraGird.AddData(packageItem);
                }
                m_ExtraGird.RefreshItemScale();
                m_ExtraGird.Validate();
            }
        }
        /// <summary>
        /// Rebuilds the main grid but keeps its scroll offset; used when an entry is added or
        /// removed, not when a count only changes.
        /// </summary>
        private void ChangeGridItem()
        {
            Vector3 contentPosition = m_Gird.ContentLocalPosition;
            RefreshGird();
            m_Gird.SetContentLocalPosition(contentPosition);
        }
        private void RefreshValue()
        {
            int addValue = 0;
            for (int i = 0; i < CanExchangePiece.Count; i++)
            {
                // Example: 3 pieces with ExchangeCount 10 plus 2 pieces with ExchangeCount 25 give
                // 80.
                int addPieceValue = CanExchangePiece[i].Data.ExchangeCount * (int)CanExchangePiece[i].Count;
                addValue += addPieceValue;
            }
            m_ExchangeValue.text = addValue.ToString();
            m_ExchangePieceCount = addValue;
        }
        private void ChangeGridItemCount(int id, int addNum, UGUI_Gird grid)
        {
            // Walks the grid items and adds addNum to the count of the first one with a matching
            // id; with no match, the grid is left unchanged.
            int count = grid.Items.Count;
            PackageItem packageitem = null;
            for (int i = 0; i < count; i++)
            {
                packageitem = grid.Items[i] as PackageItem;
                if (packageitem.Data.Data.EquipItemId == id)
                {
                    packageitem.Data.Data.EquipItemCount = packageitem.Data.Data.EquipItemCount + addNum;
                    break;
                }
            }
        }

        private void OnClickItem(EquipItemData data)
        {
            Singleton<GameUIManager>.Instance.OpenItemInfo(data);
        }
        /// <summary>
        /// Moves one piece from the extra list into the exchange list. An existing entry grows only
        /// while pieces remain (EquipItemCount above 0), and its grid count is patched in place. A
        /// missing entry is appended with count 1 and the grid is rebuilt.
        /// </summary>
        private void OnClickExtraItem(EquipItemData data)
        {
            UserItemData piece = CanExchangePiece.Find((UserItemData pie) =>
            {
                return pie.ItemId == data.EquipItemId;
            });
            if (piece != null)
            {
                if (data.EquipItemCount > 0)
                {
                    piece.Count += 1;
                    ChangeGridItemCount(data.EquipItemId, 1, m_Gird);
                    data.EquipItemCount -= 1;
                    RefreshDisplay();
                }
            }
            else
            {
                piece = new UserItemData(data.EquipItemId, 1);
                CanExchangePiece.Add(piece);
                data.EquipItemCount -= 1;
                ChangeGridItem();
                RefreshDisplay();
            }
        }
        /// <summary>
        /// Moves one piece back: the exchange entry loses one and the extra item regains one. An
        /// entry that reaches zero is removed and the grid rebuilt; otherwise only its displayed
        /// count drops.
        /// </summary>
        private void OnClickReduceItem(EquipItemData data)
        {
            UserItemData piece = CanExchangePiece.Find((UserItemData pie) =>
            {
                return pie.ItemId == data.EquipItemId;
            });
            if (piece != null && piece.Count > 0)
            {
                piece.Count -= 1;
                data.EquipItemCount += 1;
                if (piece.Count <= 0)
                {
                    CanExchangePiece.Remove(piece);
                    ChangeGridItem();
                }
                else
                {
                    ChangeGridItemCount(data.EquipItemId, -1, m_Gird);
                }
                RefreshDisplay();
            }
        }

        /// <summary>
        /// 转为钻石点击操作
        /// </summary>
        public void OnExChangeButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Every listed item is consumed from the package, but DiCash is credited only for
            // items whose UseItem call returns true.
            if (CanExchangePiece.Count > 0)
            {
                int exchangeCount = 0;
                for (int i = 0; i < CanExchangePiece.Count; i++)
                {
                    bool flag = Singleton<UserDataManager>.Instance.UserPackageData.UseItem(CanExchangePiece[i].ItemId, CanExchangePiece[i].Count);
                    if (flag)
                    {
                        int exchangeData = CanExchangePiece[i].Data.ExchangeCount * (int)CanExchangePiece[i].Count;
                        exchangeCount += exchangeData;
                    }
                }
                Singleton<UserDataManager>.Instance.AddDivCash(exchangeCount, true, true);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                Singleton<AudioManager>.Instance.Play(AudioType.Audio_DiCashExchange);
                DoExChangeAnim();
                Singleton<GameAnalysisManager>.Instance.SendDivinationExchangeEvent(CanExchangePiece, exchangeCount);
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.ExChange_ExchangeButtonNoPiece);
            }
        }
        public void ClosePieceBg()
        {
            ShowPieceBg(false);
        }
        /// <summary>
        /// 炼金暗袋动画及弹出获得界面
        /// </summary>
        private void DoExChangeAnim()
        {
            // Hides the exchange controls and closes the piece list. After m_AnimTime seconds it
            // shows a DiCash reward of m_ExchangePieceCount and calls InitPanel, which reloads
            // pieces from the package and resets the view.
            showExchangeButton(false);
            ShowPieceBg(false);
            Singleton<UnityTimer>.Instance.StartTimer(m_AnimTime, () =>
            {
                UserItemData diCash = new UserItemData(GameUtility.DivCashItemId, m_ExchangePieceCount);
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(diCash, false);
                InitPanel();
            });
        }
        private void showExchangeButton(bool isshow)
        {
            // True restores the idle loop and the objects hidden during an exchange; false plays
            // the exchange animation in their place.
            m_LoopAnim.SetActive(isshow);
            m_ExchangeAnim.SetActive(!isshow);
            m_HideObj.SetActive(isshow);
        }

        public void ShowPieceButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Opens the list only when either list has entries; otherwise it shows a message.
            if (CanExchangePiece.Count > 0 || ExtraExchangePiece.Count > 0)
            {
                ShowPieceBg(true);
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NoCanExchangePiece);
            }
        }
        private void ShowPieceBg(bool isShow)
        {
            // Opening scales the list to 1 over 0.5 s with an OutBack overshoot, and closing
            // scales it to 0 over 0.2 s. DOKill first stops any half-finished tween, and the piece
            // indicator and fire objects are hidden while the list is open.
            if (m_PieceBgIsShow != isShow)
            {
                m_PieceBgIsShow = isShow;
                m_ScrollViewBg.DOKill();
                if (isShow)
                {
                    m_ScrollViewBg.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
                }
                else
                {
                    m_ScrollViewBg.DOScale(0f, 0.2f);
                }
                m_HadPieceObj.SetActive(!isShow);
                m_FireObj.SetActive(!isShow);
            }
        }
    }
}
