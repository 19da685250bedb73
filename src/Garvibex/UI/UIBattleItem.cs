/*
 * Drives one in-battle item button. It reads three stocks: a temporary count held on the
 * component, a limited-time count and a package count, the last two from user data. It decides by
 * level type whether the item is locked, and it shows whichever stock would be spent next with a
 * matching badge. A click on an unlocked item fires a block-proper event carrying the item's
 * effect, or opens the buy panel when no stock is left; closing that panel refreshes the counts.
 * UseItem spends from the stocks in a fixed order and counts uses against a per-level cap that
 * CheckUsage and CanUseTime read. Init loads the item data, effect type and cap that Reset, the
 * usage checks and PlayUseAction depend on, so it runs first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Garvibex.Core;

namespace Garvibex.UI
{
    public class UIBattleItem : UnityEngine.MonoBehaviour
    {
        public UnityEngine.GameObject m_ItemObj;
        public int m_ItemId;
        public UnityEngine.UI.Button m_Button;
        public UnityEngine.UI.Text m_CountText;
        public UnityEngine.UI.Text m_TipText;
        public UnityEngine.UI.Image m_ItemImage;
        public UnityEngine.UI.Image m_AddImage;
        public PuzzlePanScene m_panScene;

        public UnityEngine.GameObject m_highlight;
        public UnityEngine.GameObject m_disable;
        public UnityEngine.GameObject m_specialDisable;
        public UnityEngine.GameObject m_today;
        public UnityEngine.GameObject m_free;

        /// <summary>
        /// Package stock, re-read from user data by Init and by every RefreshCount.
        /// </summary>
        [UnityEngine.HideInInspector]
        public int m_Count;
        /// <summary>
        /// Temporary stock kept only on this component; Reset clears it and UseItem spends it
        /// before any other source.
        /// </summary>
        [UnityEngine.HideInInspector]
        public int m_TempCount;
        /// <summary>
        /// LockItem and ReleaseItem set this flag, and Disable reads it to decide whether an
        /// overlay may be shown or hidden.
        /// </summary>
        [UnityEngine.HideInInspector]
        public bool m_isLock;

        /// <summary>
        /// Uses in the current level, cleared by Reset and compared with m_validUsage by
        /// CheckUsage.
        /// </summary>
        private int m_currentUsage;
        private int m_validUsage;
        /// <summary>
        /// Limited-time stock held in user info data, re-read on every RefreshCount.
        /// </summary>
        private int m_limitTimeCount;

        private ItemData m_itemData;

        private BlockProperType m_type;
        private bool m_isHinted;
        public bool isHinted
        {
            get
            {
                return m_isHinted;
            }
        }
        public ItemData BattleItemData
        {
            get
            {
                return m_itemData;
            }
        }

        /// <summary>
        /// Badge sprite names, one per stock source, plus AddBG for when the shown stock is empty.
        /// </summary>
        private string NormalBG = "Battle_ItemCountBg";
        private string CurrentBG = "Battle_ItemCountBg_Green";
        private string LimitBG = "Battle_ItemCountBg_Yellow";
        private string AddBG = "Battle_ItemAdd";

        /// <summary>
        /// Only items of type BattleItem are set up; any other item logs an error and leaves the
        /// counts and effect type as they were.
        /// </summary>
        public void Init()
        {
            m_itemData = ItemDataManager.Instance.GetData(m_ItemId);
            if (m_itemData != null && m_itemData.ItemType == ItemType.BattleItem)
            {
                m_currentUsage = 0;
                InitValidUsage();
                m_limitTimeCount = PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.GetTempItemCount(m_ItemId);
                m_Count = PelviRio.Singleton<UserDataManager>.Instance.UserPackageData.GetItemCount(m_ItemId);
                m_type = m_itemData.GetProperEffect().Type;

                m_isHinted = false;

                Reset();
            }
            else
            {
                UnityEngine.Debug.LogError("Please Check , it's not a battle item ");
            }
        }

        /// <summary>
        /// Clears the per-level state, then locks or releases the item by level type. AddMove items
        /// are hidden and locked first, whatever the level. Wanted levels lock every item.
        /// WeekBattle levels lock FireCracker items, and lock any item when the limit type is None.
        /// All other cases release the item with the use-limit tip.
        /// </summary>
        public void Reset()
        {
            m_currentUsage = 0;

            // The overlays clear here only if the item was already unlocked; the locking branches
            // below show them again where needed.
            Disable(false);
            Highlight(false);
            m_TempCount = 0;
            m_isHinted = false;
            UnHint();
            RefreshCount();
            if (m_type == BlockProperType.AddMove)
            {
                m_ItemObj.SetActive(false);
                LockItem();
            }
            else if (PelviRio.Singleton<GameManager>.Instance.CurrentLevelData.LevelType == LevelType.Wanted)
            {
                m_TipText.text = GameUtility.GetString(StringType.BattleItem_Unable);

                if (m_type == BlockProperType.AddMove)
                {
                    m_ItemObj.SetActive(false);
                }
                LockItem();
            }
            else if (PelviRio.Singleton<GameManager>.Instance.CurrentLevelData.LevelType == LevelType.WeekBattle)
            {
                ProperLimiteType limtype = PelviRio.Singleton<GameManager>.Instance.CurrentLevelData.WeekBattle.ProperLimiteType;
                if (m_type == BlockProperType.FireCracker || limtype == ProperLimiteType.None)
                {
                    m_TipText.text = GameUtility.GetString(StringType.BattleItem_Unable);
                    LockItem();
                }
                else
                {
                    m_TipText.text = GameUtility.GetString(StringType.BattleItem_UseLimit);
                    ReleaseItem();
                }
            }
            else
            {
                m_TipText.text = GameUtility.GetString(StringType.BattleItem_UseLimit);
                ReleaseItem();
            }
        }

        /// <summary>
        /// A locked item only replays its tip. An unlocked item does nothing unless the scene
        /// allows a proper. If any of the three stocks is left, the item highlights and, only while
        /// the state machine waits for an action, fires the event. With no stock left, the buy
        /// panel opens for the matching store entry, if there is one.
        /// </summary>
        public void OnClick()
        {
            if (!m_isLock)
            {
                if (m_panScene.CanUseProper())
                {
                    if (m_TempCount + m_Count + m_limitTimeCount > 0)
                    {
                        Highlight(true);

                        ItemData currentItem = ItemDataManager.Instance.GetData(m_ItemId);
                        if (currentItem != null && currentItem.ItemType == ItemType.BattleItem && m_panScene.Fsm.CurrentStateID == StateId.WaitAction)
                        {

                            BlockProperArg arg = new BlockProperArg();
                            arg.Proper = currentItem.GetProperEffect();
                            arg.Item = this;
                            PelviRio.Singleton<EventSystem>.Instance.FireBlockProperEvent(this, arg);
                        }
                    }
                    else
                    {
                        StoreItemData item = StoreItemDataManager.Instance.GetDataByItemId(m_ItemId);
                        if (item != null)
                        {
                            PelviRio.Singleton<GameUIManager>.Instance.OpenBuyItemPanel(item, CloseBuyItemPanel, null, true);
                        }
                    }
                }
            }
            else if (m_isLock)
            {
                ShowTip();
            }
        }

        void ShowTip()
        {
            // Killing earlier tweens lets repeated clicks restart the fade from full white over
            // two seconds.
            m_TipText.DOKill();
            m_TipText.color = UnityEngine.Color.white;
            m_TipText.DOFade(0, 2);
        }

        /// <summary>
        /// Turns the item's highlight overlay and the board's highlight on or off together.
        /// </summary>
        public void Highlight(bool highlight, bool once = false)
        {
            m_highlight.SetActive(highlight);
            m_panScene.ProperHighLightPan(highlight);
        }

        /// <summary>
        /// Showing an overlay requires the item to be locked, and hiding one requires it to be
        /// unlocked, so m_isLock must be set first, as LockItem and ReleaseItem do. A locked item
        /// that still holds temporary or limited-time stock shows the special overlay instead of
        /// the plain one.
        /// </summary>
        public void Disable(bool disable)
        {
            if (disable)
            {
                if (m_isLock)
                {
                    if (m_TempCount > 0 || m_limitTimeCount > 0)
                    {
                        m_specialDisable.SetActive(true);
                    }
                    else
                    {
                        m_disable.SetActive(true);
                    }
                }
            }
            else
            {
                if (!m_isLock)
                {
                    m_specialDisable.SetActive(false);
                    m_disable.SetActive(false);
                }
            }
        }

        public void ShowTemp()
        {
            m_free.SetActive(true);
            m_today.SetActive(false);
        }

        public void ShowNormal()
        {
            m_free.SetActive(false);
            m_today.SetActive(false);
        }

        public void ShowLimit()
        {
            m_free.SetActive(false);
            m_today.SetActive(true);
        }

        void CloseBuyItemPanel()
        {
            this.RefreshCount();
        }

        /// <summary>
        /// The cap comes from the effect's Arg; a WeekBattle level whose limit type is All raises
        /// it to 999.
        /// </summary>
        private void InitValidUsage()
        {
            m_validUsage = m_itemData.GetProperEffect().Arg;
            LevelData currentLevel = PelviRio.Singleton<GameManager>.Instance.CurrentLevelData;
            if (currentLevel.LevelType == LevelType.WeekBattle && currentLevel.WeekBattle.ProperLimiteType == ProperLimiteType.All)
            {
                m_validUsage = 999;
            }
        }

        /// <summary>
        /// Returns false once this level's uses reach the cap; for example, a cap of 2 after two
        /// uses gives false.
        /// </summary>
        public bool CheckUsage()
        {
            if (m_currentUsage >= m_validUsage)
            {
                return false;
            }
                return true;
        }

        /// <summary>
        /// Remaining uses: a cap of 3 with one use gives 2, and the result goes below zero if the
        /// use count passes the cap.
        /// </summary>
        public int CanUseTime()
        {
            return m_validUsage - m_currentUsage;
        }

        public void LockItem()
        {
            m_isLock = true;
            Disable(true);
        }

        public void ReleaseItem()
        {
            m_isLock = false;
            Disable(false);
        }

        /// <summary>
        /// Spends one unit from the first non-empty source. Temporary stock goes first, then
        /// limited-time stock, which is also spent in user info data, then the package, which is
        /// written to file only when its UseItem succeeds. The per-level use count grows in every
        /// case.
        /// </summary>
        public void UseItem()
        {
            if (m_TempCount > 0)
            {
                m_TempCount--;
            }
            else if (m_limitTimeCount > 0)
            {
                m_limitTimeCount--;
                PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.UseTempItem(m_ItemId);
            }
            else
            {
                if (PelviRio.Singleton<UserDataManager>.Instance.UserPackageData.UseItem(m_ItemId))
                {
                    PelviRio.Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                }
            }

            m_currentUsage++;

            RefreshCount();
        }

        /// <summary>
        /// Re-reads limited-time and package stock, then shows the source that would be spent next,
        /// in the order temporary, limited-time, package. For example, temporary 0, limited-time 2
        /// and package 5 shows 2 with LimitBG and the today marker. A shown count of 0 blanks the
        /// text and shows AddBG.
        /// </summary>
        public void RefreshCount()
        {
            int temcout = 0;
            this.m_limitTimeCount = PelviRio.Singleton<UserDataManager>.Instance.UserInfoData.GetTempItemCount(m_ItemId);
            this.m_Count = PelviRio.Singleton<UserDataManager>.Instance.UserPackageData.GetItemCount(m_ItemId);

            string adddBg = string.Empty;
            if (m_TempCount != 0)
            {
                ShowTemp();
                temcout = m_TempCount;

                adddBg = CurrentBG;
            }
            else if (m_limitTimeCount != 0)
            {
                ShowLimit();
                temcout = m_limitTimeCount;
                adddBg = LimitBG;
            }
            else
            {
                ShowNormal();
                temcout = m_Count;
                adddBg = NormalBG;
            }
            if (temcout <= 0)
            {
                m_CountText.text = string.Empty;
                m_AddImage.sprite = SpriteUtility.GetSprite(AddBG);
            }
            else
            {
                m_CountText.text = temcout.ToString();
                m_AddImage.sprite = SpriteUtility.GetSprite(adddBg);
            }

            ItemData itemDate = ItemDataManager.Instance.GetData(m_ItemId);
            m_ItemImage.sprite = SpriteUtility.GetSprite(itemDate.ItemIcon);
        }

        void Hint()
        {
            m_isHinted = true;
            UnityEngine.Animator anim = GetComponent<UnityEngine.Animator>();
            if (anim != null)
            {
                anim.enabled = true;
            }
        }

        /// <summary>
        /// Disabling the Animator leaves whatever rotation the animation last set, so the rotation
        /// is put back to identity.
        /// </summary>
        void UnHint()
        {
            m_isHinted = false;
            UnityEngine.Animator anim = GetComponent<UnityEngine.Animator>();
            if (anim != null)
            {
                anim.enabled = false;
            }
            this.transform.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// While hinted, the item is shown and unlocked; otherwise it is hidden and locked. Within
        /// this class, only this method shows m_ItemObj again after Reset hides an AddMove item.
        /// </summary>
        public void HintAddMoveItem(bool hint)
        {
            if (hint)
            {
                m_ItemObj.SetActive(true);
                Hint();
                ReleaseItem();
            }
            else
            {
                m_ItemObj.SetActive(false);
                UnHint();
                LockItem();
            }
        }

        /// <summary>
        /// Spawns the fly effect under the item object at the icon image's local position and plays
        /// it with the item's icon; if no instance loads, nothing plays.
        /// </summary>
        public void PlayUseAction()
        {
            Vector3 itemPos = this.m_ItemImage.transform.localPosition;
            UnityEngine.GameObject effect = PelviRio.Singleton<AssetManager>.Instance.LoadInstance("FX_ProperItem_Fly",
                this.m_ItemObj.transform, itemPos, UnityEngine.Vector3.zero, UnityEngine.Vector3.one);
            if (effect != null)
            {
                string iconstring = m_itemData.ItemIcon;
                ProperItemEffect imageeffect = effect.GetComponent<ProperItemEffect>();
                imageeffect.Play(iconstring);
            }
        }
    }
}
