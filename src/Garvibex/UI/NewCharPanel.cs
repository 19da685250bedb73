/*
 * Presents a newly obtained reward, choosing a character view or an item view by the item's type.
 * Both paths show the panel, play an opening animation and start a timer of
 * MathUtility.GetAnimationTime(25). When the timer fires, an optional tip built from
 * changeTopieceData slides in and m_InAnim clears; until then, exit and share clicks are ignored.
 * Closing hides the avatar, tells both share buttons the panel is leaving, and runs the callback
 * given to RefreshPanel.
 */
using System;
using Garvibex.Battle;
using DG.Tweening;
using UnityEngine;
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class NewCharPanel : UIPanelBase
    {
        public AvatarRenderImage m_CharShow;
        public Image m_WeaponAndEquip;
        public RectTransform m_CharTextBg;
        public Text m_CharHadCharText;
        public RectTransform m_ItemTextBg;
        public Text m_ItemHadCharText;
        public Text m_CharName;
        public Text m_ItemName;
        public Text m_ItemDes;
        public GameObject m_CharShareButton;
        public SharedRewardButton m_CharSharedRewardButton;
        public GameObject m_ItemShareButton;
        public SharedRewardButton m_ItemSharedRewardButton;
        public Animator m_OpenAnimator;
        public CharBlockTypeInfoPart m_BlockTypePart;
        public CharInfoPart m_CharInfoPart;
        public SkillInfoPanel m_SkillInfoPart;
        private Callback m_ExitCallBack;
        public GameObject m_CharPart;
        public GameObject m_ItemPart;
        private ItemData m_NewItem;
        /// <summary>
        /// Set to true by each public RefreshPanel call and cleared only by the timer callbacks,
        /// which unlocks exit and share.
        /// </summary>
        private bool m_InAnim = true;
        
        /// <summary>
        /// Character path, reached only through the public overload after it has set m_InAnim and
        /// m_NewItem and shown the character part.
        /// </summary>
        private void RefreshPanel(int charid,UserItemData changeTopieceData, Callback closecallback = null)
        {
            GameCharacterData data = new GameCharacterData(charid);
            m_ExitCallBack = closecallback;
            ShowPanelDirect(UIPanelType.NewCharPanel,false);
            m_WeaponAndEquip.enabled = false;
            m_CharShow.Init(data);
            m_CharName.text = data.Data.Name;
            m_BlockTypePart.Init(data);
            m_CharInfoPart.Init(data);
            m_SkillInfoPart.Init(data);
            // The tip stays hidden until the timer fires, so it can only appear after the opening
            // delay.
            m_CharTextBg.gameObject.SetActive(false);
            m_OpenAnimator.Play("NewCharPanel_CharOpen");
            Singleton<UnityTimer>.Instance.StartTimer(MathUtility.GetAnimationTime(25), (() =>
            {
                m_CharShow.TriggerAction(CharActionType.Attack);
                if (changeTopieceData != null)
                {
                    m_CharTextBg.gameObject.SetActive(true);
                    m_CharHadCharText.text =
                        string.Format(GameUtility.GetString(StringType.NewChar_HadTip), changeTopieceData.Count,
                            changeTopieceData.Data.ItemName);
                    // The tip starts 600 units left of its resting x and slides to x 0 over 0.3
                    // seconds after a 0.5 second delay; DOKill(false) stops any slide left from an
                    // earlier opening without jumping it to its end, so only the new slide moves
                    // the tip.
                    m_CharTextBg.anchoredPosition = new Vector2(-600,-253);
                    m_CharTextBg.DOKill(false);
                    m_CharTextBg.DOAnchorPosX(0, 0.3f).SetDelay(0.5f).SetEase(Ease.OutBack);
                }
                m_InAnim = false;
            }));
        }
        public void RefreshPanel(ItemData  data,UserItemData changeTopieceData, Callback closecallback = null)
        {
            m_InAnim = true;
            m_NewItem = data;
            // Character items go through the private overload, which also stores the close
            // callback and shows the panel; every other item type is handled inline below with the
            // icon image in place of the avatar.
            if(data.ItemType == ItemType.Character)
            {
                m_CharPart.SetActive(true);
                m_ItemPart.SetActive(false);
                RefreshPanel(data.GetCharacterId(),changeTopieceData, closecallback);
                m_CharSharedRewardButton.Init();
            }
            else
            {
                m_CharPart.SetActive(false);
                m_ItemPart.SetActive(true);
                m_ExitCallBack = closecallback;
                ShowPanelDirect(UIPanelType.NewCharPanel, false);
                m_CharShow.HideRender(true);
                m_WeaponAndEquip.enabled = true;
                m_WeaponAndEquip.sprite = SpriteUtility.GetSprite(data.ItemIcon);
                m_ItemName.text = m_NewItem.ItemName;
                m_ItemDes.text = m_NewItem.ItemDes;
                m_ItemTextBg.gameObject.SetActive(false);
                m_OpenAnimator.Play("NewCharPanel_ItemOpen");
                Singleton<UnityTimer>.Instance.StartTimer(MathUtility.GetAnimationTime(25), (() =>
                {
                    if (changeTopieceData != null)
                    {
                        m_ItemTextBg.gameObject.SetActive(true);
                        m_ItemHadCharText.text =
                            string.Format(GameUtility.GetString(StringType.NewChar_HadTip), changeTopieceData.Count,
                                changeTopieceData.Data.ItemName);
                        m_ItemTextBg.anchoredPosition = new Vector2(-600, -253);
                        m_ItemTextBg.DOKill(false);
                        m_ItemTextBg.DOAnchorPosX(0, 0.3f).SetDelay(0.5f).SetEase(Ease.OutBack);
                    }
                    m_InAnim = false;
                }));
                m_ItemSharedRewardButton.Init();
            }
        }

        /// <summary>
        /// Ignored while the opening animation runs; afterwards it resets both share buttons,
        /// whichever view was used, drops the stored item, closes the panel and only then calls the
        /// callback.
        /// </summary>
        public override void OnExitButtonClick()
        {
            if (!m_InAnim)
            {
                m_CharSharedRewardButton.PanelExit();
                m_ItemSharedRewardButton.PanelExit();
                m_NewItem = null;
                m_CharShow.HideRender(true);
                ClosePanelDirect(true);
                if (m_ExitCallBack != null)
                    m_ExitCallBack();
            }
        }

        /// <summary>
        /// Depends on m_NewItem, which RefreshPanel sets and exit clears; without a UDID on the
        /// user info it only shows a message.
        /// </summary>
        public void ShareButtonClick()
        {
            if (!m_InAnim)
            {
                Singleton<AudioManager>.Instance.PlayButtonClick();
                if (Singleton<UserDataManager>.Instance.UserInfoData.HadUDID())
                {
                    Sprite itemsprite = null;
                    int count = 0;
                    itemsprite = SpriteUtility.GetSprite(m_NewItem.ItemIcon);
                    // The screenshot is built from the item's icon with a count of 0 and the
                    // item's type, and the returned path is passed to the platform's WeChat
                    // Moments share.
                    string shotpath =
                        Singleton<ScreenShotManager>.Instance.GetNewItemShot("newItemShot", itemsprite, count,
                            m_NewItem.ItemType);
                    Singleton<PlatFormManager>.Instance.ShareImgToWeChatMoments(shotpath);
                }
                else
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.NotHadUDID);
            }
        }

    }
}
