/*
 * Runs a hero training screen. A row of block icons shows which block types are learned, which one
 * is in progress and which are not yet learned. A status area shows one of three states: start the
 * next block for cash, buy or quick-finish a timed study session, or all complete. RefreshLvData
 * rebuilds the whole view from HeroData; it runs when the panel opens, once a minute from Update,
 * and after every handler that changes HeroData. LearnEnd banks a finished session's minutes and
 * advances LearnProgress through ten steps per block, setting rewards that CheckGetRewad requires
 * to be claimed before another session or block can start.
 */
using DG.Tweening;
using PelviRio;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class LvUpSystemPanel : UIPanelBase, INeedSaveDataUI
    {
        /// <summary>
        /// Matched by index to HeroLvUpDataManager.GetAllData(); images past the data count are
        /// left untouched by RefreshLvData.
        /// </summary>
        public List<Image> m_BlockItem;

        public Text m_Dialog;

        public LvUpRewardItem m_LvUpRewardItem;
        public LvUpRewardItem m_LearnRewardItem;

        public AvatarRenderImage m_RenderImage;

        public Image m_NowLearnBlock;
        public Text m_NowBlockProgress;
        public Text m_NextBlockProgress;

        public Text m_InProgressTitle;
        public GameObject m_InProgressObj;
        public Slider m_InProgressSlider;
        public GameObject m_LeftTimeObj;
        public Text m_LeftTimeValue;
        public Text m_SliderText;

        public Image m_LearnNewBlockImage;
        public Text m_LearnNewBlockText;
        public GameObject m_LearnNewBlockTypeObj;


        public GameObject m_AllCompleteObj;

        /// <summary>
        /// Block colours for learned, in progress (this one also fades in and out in a loop) and
        /// not learned.
        /// </summary>
        public Color m_CompleteColor;
        public Color m_LearningColor;
        public Color m_NotLearnColor;

        public Animator m_LvUpRewardAnim;

        public GameObject m_StartLearnFX;
        public GameObject m_FinishLearnFX;

        public ButtonValueItem m_SixHourButtonObj;
        public ButtonValueItem m_TwelveHourButtonObj;
        public ButtonValueItem m_LearnButtonObj;
        public ButtonValueItem m_QuickEndObj;

        /// <summary>
        /// Seconds each dialog line is shown; ChangeDiglog's scroll tween lasts this value minus
        /// 0.2 seconds.
        /// </summary>
        public float m_ChangeDialogTime = 3f;
        /// <summary>
        /// Seconds between the periodic refreshes from Update, so the remaining time and the
        /// automatic LearnEnd on expiry update at most once a minute while the panel is open.
        /// </summary>
        float m_UpDateTime = 60f;

        /// <summary>
        /// First data entry whose block is neither learned nor in progress. RefreshLvData assigns
        /// it only while it is null, so it keeps its value across refreshes until InitPanel or a
        /// block completing in LearnEnd clears it.
        /// </summary>
        HeroLvUpData m_NextLvUpData;
        bool m_IsDirty = false;

        HeroData m_HeroData;

        float m_Timer = 0f;
        float m_DialogTime = 0f;

        /// <summary>
        /// Dialog category that Update keeps rotating through; RefreshLvData sets it to learn or
        /// rest depending on whether a session is running.
        /// </summary>
        DialogType m_LastDialogType = DialogType.LvUp_Learn;

        /// <summary>
        /// InitPanel runs before the base show call, so HeroData is reloaded and the view rebuilt
        /// first.
        /// </summary>
        public override void ShowPanelDirect(UIPanelType type = UIPanelType.None, bool NeedMask = false)
        {
            InitPanel();
            base.ShowPanelDirect(type, NeedMask);
        }

        /// <summary>
        /// Two independent timers. Each is reset to zero rather than reduced, so any overshoot past
        /// the interval is dropped.
        /// </summary>
        void Update()
        {
            m_Timer += Time.deltaTime;
            if (m_Timer > m_UpDateTime)
            {
                m_Timer = 0f;
                RefreshLvData();
            }
            m_DialogTime += Time.deltaTime;
            if (m_DialogTime > m_ChangeDialogTime)
            {
                m_DialogTime = 0f;
                ChangeDiglog(m_LastDialogType);
            }
        }

        /// <summary>
        /// Writes character and currency data only while m_IsDirty is set, and clears the flag so
        /// repeated calls do not write again.
        /// </summary>
        public void SaveUserData()
        {
            if (m_IsDirty)
            {
                m_IsDirty = false;
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
            }
        }

        /// <summary>
        /// Re-reads HeroData from UserDataManager and refreshes with InitPanel true, which forces
        /// the level-up reward animation trigger below even if the reward slot already holds an
        /// item.
        /// </summary>
        void InitPanel()
        {
            m_DialogTime = 0f;
            m_NextLvUpData = null;
            m_HeroData = Singleton<UserDataManager>.Instance.UserCharacterData.HeroData;
            RefreshLvData(true);
        }

        /// <summary>
        /// DOKill stops the previous scroll before the text is reset. The line moves linearly from
        /// x 200 to -100 minus its own width, so longer lines scroll faster. With a width of 300
        /// and the default 3 seconds, it travels from 200 to -400 in 2.8 seconds and ends just
        /// before Update picks the next line.
        /// </summary>
        void ChangeDiglog(DialogType type)
        {
            m_Dialog.rectTransform.DOKill();
            m_Dialog.text = DialogDataManager.Instance.RandomOne(type).Dialog;
            m_Dialog.rectTransform.anchoredPosition = new Vector2(200, 0f);
            float posx = -100 - m_Dialog.preferredWidth;
            m_Dialog.rectTransform.DOAnchorPosX(posx, (m_ChangeDialogTime - 0.2f)).SetEase(Ease.Linear);

        }

        /// <summary>
        /// Rebuilds all block colours, the status area, the character render, the dialog and both
        /// reward slots from HeroData. It may call LearnEnd, which refreshes again.
        /// </summary>
        void RefreshLvData(bool InitPanel = false)
        {
            int hadcash = (int)Singleton<UserDataManager>.Instance.UserCurrencyData.Cash;
            List<HeroLvUpData> datas = HeroLvUpDataManager.Instance.GetAllData();
            HeroLvUpData nowLearnData = HeroLvUpDataManager.Instance.GetDataByBlockType(m_HeroData.InProgressLearnBlock);

            for (int i = 0; i < m_BlockItem.Count; i++)
            {
                if (i < datas.Count)
                {
                    // Killing the tween first keeps the looping fade from piling up on refreshes,
                    // and from staying on a block that is no longer in progress.
                    m_BlockItem[i].DOKill();
                    if (m_HeroData.AddBlockType.Contains(datas[i].LearnBlockType))
                    {
                        m_BlockItem[i].color = m_CompleteColor;
                    }
                    else if (m_HeroData.InProgressLearnBlock == datas[i].LearnBlockType)
                    {
                        m_BlockItem[i].color = m_LearningColor;
                        m_BlockItem[i].DOFade(0, 1).SetLoops(-1, LoopType.Yoyo);
                    }
                    else
                    {
                        if (m_NextLvUpData == null)
                        {
                            m_NextLvUpData = datas[i];
                        }
                        m_BlockItem[i].color = m_NotLearnColor;
                    }
                }
            }


            // Every state-specific object is hidden first, so each branch below only re-enables
            // what its own state needs.
            m_InProgressObj.SetActive(false);
            m_LearnNewBlockTypeObj.SetActive(false);
            m_AllCompleteObj.SetActive(false);
            m_LearnButtonObj.SetActive(false);
            m_SixHourButtonObj.SetActive(false);
            m_TwelveHourButtonObj.SetActive(false);
            m_QuickEndObj.SetActive(false);
            m_LeftTimeObj.SetActive(false);
            bool isLearning = false;
            BlockType nowShowBlockType = BlockType.None;

            // The status area has three states: a block in progress, a next block to start, or all
            // complete. An in-progress block with no matching data falls through to the next-block
            // branch.
            if (m_HeroData.InProgressLearnBlock != BlockType.None && nowLearnData != null)
            {
                nowShowBlockType = nowLearnData.LearnBlockType;
                m_InProgressObj.SetActive(true);
                m_NowLearnBlock.sprite = GameUtility.GetBlockTypeSpriteName(nowLearnData.LearnBlockType);
                // LearnProgress counts tenths of a block, so step 3 shows 30% now and 40% next.
                m_NowBlockProgress.text = string.Format("{0}%", m_HeroData.LearnProgress * 10);
                m_NextBlockProgress.text = string.Format("{0}%", ((m_HeroData.LearnProgress + 1) * 10));
                // Minutes the current step needs: NeedHour is indexed by step, so 1.5 hours gives
                // 90.
                int needmin = (int)(nowLearnData.NeedHour[(int)m_HeroData.LearnProgress] * 60);
                // StartLearnMin above 0 means a paid session is running and 0 means idle within
                // the block; any other value goes to LearnEnd.
                if (m_HeroData.StartLearnMin > 0)
                {
                    m_InProgressTitle.text = GameUtility.GetString(StringType.LvUpSystem_InProgressTitle);
                    // The code negates the span from GetLeftTime on the start time to get the
                    // minutes elapsed since the session began.
                    System.TimeSpan usetime = Singleton<TimeManager>.Instance.GetLeftTime(m_HeroData.StartLearnTime);
                    int hadlearnmin = (int)(-usetime.TotalMinutes);
                    // Once the elapsed time reaches the purchased length, isLearning stays false
                    // and LearnEnd banks the session below.
                    if (hadlearnmin < (int)m_HeroData.StartLearnMin)
                    {

                        // Banked minutes plus elapsed minutes. Once this reaches the step's need,
                        // the step is treated as done and LearnEnd runs, even if purchased time
                        // remains.
                        int next = m_HeroData.NowMin + hadlearnmin;
                        float leftHour = (m_HeroData.StartLearnMin - hadlearnmin) / 60f;
                        if (next < needmin)
                        {
                            isLearning = true;
                            m_QuickEndObj.SetActive(true);
                            // Quick-finish price is the remaining hours rounded up, times
                            // FinishLearnCost. For example, 90 minutes left is 1.5 hours, which
                            // becomes 2.
                            m_QuickEndObj.m_ValueText.text = (Mathf.CeilToInt(leftHour) * GameConfigDataManager.Instance.FinishLearnCost).ToString();
                            RefreshSlider(next, needmin);
                        }
                        // Minutes past the whole hour. For example, 130 minutes left shows 2 hours
                        // (leftHour 2.17 truncated) and 10 minutes.
                        int leftmin = (m_HeroData.StartLearnMin - hadlearnmin) % 60;
                        m_LeftTimeObj.SetActive(true);
                        if (leftHour > 0)
                        {
                            m_LeftTimeValue.text = string.Format(GameUtility.GetString(StringType.LvUpSystem_LeftTimeHadHour), (int)leftHour, leftmin);
                        }
                        else
                        {
                            m_LeftTimeValue.text = string.Format(GameUtility.GetString(StringType.LvUpSystem_LeftTimeNoHour), leftmin);

                        }
                    }
                    // LearnEnd resets StartLearnMin to 0 and calls RefreshLvData again, so the
                    // nested refresh takes the idle or next-block branch and does not loop.
                    if (!isLearning)
                    {
                        LearnEnd();
                    }
                }
                else if (m_HeroData.StartLearnMin == 0)
                {
                    m_InProgressTitle.text = GameUtility.GetString(StringType.LvUpSystem_ResetTitle);
                    int leftmin = needmin - m_HeroData.NowMin;
                    // Whole hours still needed, floored; the remaining minutes are used only when
                    // this is 0.
                    int lefthour = Mathf.FloorToInt(leftmin / 60f);
                    int sixhour = 6;
                    int twelvehour = 12;
                    int sixhourcost = 0;
                    int twelvecost = 0;
                    m_TwelveHourButtonObj.SetActive(true);
                    m_SixHourButtonObj.SetActive(true);
                    m_SixHourButtonObj.transform.localPosition = new Vector3(-152f, 50f);
                    // Over 12 hours shows the standard 6 and 12 hour buttons. From 7 to 12 hours,
                    // the twelve button sells exactly the remaining whole hours. From 1 to 6
                    // hours, one centred button sells the remaining whole hours. Under an hour,
                    // one button sells the remaining minutes.
                    if (lefthour > 12)
                    {
                        // Button value is hours times the per-hour cost. The click handlers divide
                        // ItemValue by that same cost to recover the session length, so the value
                        // encodes the duration.
                        sixhourcost = sixhour * GameConfigDataManager.Instance.LearnSixHourCost;
                        m_SixHourButtonObj.SetButtonValue(sixhourcost);
                        m_SixHourButtonObj.m_ButtonText.text = string.Format(GameUtility.GetString(StringType.LvUpSystem_LearnHour), sixhour);
                        twelvecost = twelvehour * GameConfigDataManager.Instance.LearnTwelveHourCost;
                        m_TwelveHourButtonObj.SetButtonValue(twelvecost);
                        m_TwelveHourButtonObj.m_ButtonText.text = string.Format(GameUtility.GetString(StringType.LvUpSystem_LearnHour), twelvehour);
                    }
                    else if (lefthour > 6 && lefthour <= 12)
                    {
                        sixhourcost = sixhour * GameConfigDataManager.Instance.LearnSixHourCost;
                        m_SixHourButtonObj.SetButtonValue(sixhourcost);
                        m_SixHourButtonObj.m_ButtonText.text = string.Format(GameUtility.GetString(StringType.LvUpSystem_LearnHour), sixhour);
                        // For example, 9 whole hours left gives a 9-hour button costing 9 times
                        // LearnTwelveHourCost.
                        twelvehour = lefthour;
                        twelvecost = twelvehour * GameConfigDataManager.Instance.LearnTwelveHourCost;
                        string lefttime = string.Format(GameUtility.GetString(StringType.LvUpSystem_LearnHour), twelvehour);
                        m_TwelveHourButtonObj.SetButtonValue(twelvecost);
                        m_TwelveHourButtonObj.m_ButtonText.text = lefttime;

                    }
                    else if (lefthour <= 6 && lefthour >= 1)
                    {
                        sixhour = lefthour;
                        sixhourcost = sixhour * GameConfigDataManager.Instance.LearnSixHourCost;
                        m_SixHourButtonObj.transform.localPosition = new Vector3(0, 50f);
                        m_SixHourButtonObj.SetButtonValue(sixhourcost);
                        m_SixHourButtonObj.m_ButtonText.text = string.Format(GameUtility.GetString(StringType.LvUpSystem_LearnHour), sixhour);
                        m_TwelveHourButtonObj.SetActive(false);
                    }
                    else if (lefthour == 0)
                    {
                        // Minute price is prorated and rounded up. For example, 45 minutes at a
                        // six-hour rate of 10 gives ceil(7.5) = 8.
                        sixhourcost = Mathf.CeilToInt((leftmin / 60f * GameConfigDataManager.Instance.LearnSixHourCost));
                        m_SixHourButtonObj.transform.localPosition = new Vector3(0, 50f);
                        m_SixHourButtonObj.SetButtonValue(sixhourcost);
                        m_SixHourButtonObj.m_ButtonText.text = string.Format(GameUtility.GetString(StringType.LvUpSystem_LearnMin), leftmin);
                        m_TwelveHourButtonObj.SetActive(false);
                    }
                    // In the idle state the slider shows banked minutes only.
                    RefreshSlider(m_HeroData.NowMin, needmin);
					//AddnewMask
					bool sixobjenable= true;
					// The six-hour button is always given an enabled mask; the twelve-hour button
					// follows its current interactable state.
					bool twelveobjenable = m_TwelveHourButtonObj.m_Button.interactable;
					GameUtility.AddNewMask(m_SixHourButtonObj.m_Button.gameObject, sixobjenable);
					GameUtility.AddNewMask(m_TwelveHourButtonObj.m_Button.gameObject, twelveobjenable);

                }
                else
                {
                    LearnEnd();
                }

            }
            else if (m_NextLvUpData != null)
            {
                m_InProgressTitle.text = GameUtility.GetString(StringType.LvUpSystem_LearnNewTitle);
                nowShowBlockType = m_NextLvUpData.LearnBlockType;
                m_LearnNewBlockTypeObj.SetActive(true);
                m_LearnNewBlockImage.sprite = GameUtility.GetBlockTypeSpriteName(m_NextLvUpData.LearnBlockType);

                m_LearnNewBlockText.text = string.Format(GameUtility.GetString(StringType.LvUpSystem_UnLockTip), m_NextLvUpData.NeedLevel);
                // The unlock text turns red while the player's level is below the requirement.
                if (Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex < m_NextLvUpData.NeedLevel)
                {
                    m_LearnNewBlockText.color = Color.red;
                }
                else 
                {
                    m_LearnNewBlockText.color = new Color(0.725f, 0.325f, 0.2f);
                }
                m_LearnButtonObj.SetActive(true);
                m_LearnButtonObj.m_ValueText.text = m_NextLvUpData.NeedCash.ToString();
                // The learn button's mask shows as enabled only when both the cash and the level
                // requirements are met.
                bool isenough = (hadcash >= m_NextLvUpData.NeedCash) && (!(Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex < m_NextLvUpData.NeedLevel));
				GameUtility.AddNewMask(m_LearnButtonObj.m_Button.gameObject, isenough);
            }
            else
            {
                m_InProgressTitle.text = GameUtility.GetString(StringType.LvUpSystem_AllCompleteTitle);
                m_AllCompleteObj.SetActive(true);
                // Hides the session reward slot here; the learn reward block at the end may show
                // it again if a reward is still unclaimed.
                m_LearnRewardItem.gameObject.SetActive(false);
            }
            // The render and the dialog category follow isLearning, and m_LastDialogType is
            // updated so Update keeps rotating within the same category.
            if (isLearning)
            {
                m_RenderImage.HideRender(true);
                m_RenderImage.Init("Char_MoLi_xiulian");
                m_LastDialogType = DialogType.LvUp_Learn;
                ChangeDiglog(DialogType.LvUp_Learn);
            }
            else
            {
                m_RenderImage.HideRender(true);
                m_RenderImage.Init("Char_MoLi_toulan");
                m_LastDialogType = DialogType.LvUp_Rest;
                ChangeDiglog(DialogType.LvUp_Rest);
            }

            UserItemData mywardItem = null;
            bool showGetFx = false;
            // An unclaimed level-up reward takes precedence and shows the claim effect. Otherwise
            // a preview of the current step's reward is shown, but only while a block is actually
            // in progress, so the next-block state gets no preview.
            if (m_HeroData.LvUpRewardCanGetId != 0)
            {
                mywardItem = LvUpRewardDataManager.Instance.GetReward((int)m_HeroData.LvUpRewardCanGetId);
                showGetFx = true;
            }
            else if (nowShowBlockType != BlockType.None && m_HeroData.InProgressLearnBlock != BlockType.None)
            {
                mywardItem = LvUpRewardDataManager.Instance.GetReward(nowShowBlockType, (int)(m_HeroData.LearnProgress));
            }


            if (mywardItem != null)
            {
                // Trigger 1 plays when the slot was empty (Itemid 0) or on panel open, and trigger
                // 2 when an item leaves the slot. Both are set one frame later through
                // WaitForFrame.
                if (m_LvUpRewardItem.Itemid == 0 || InitPanel)
                {
                    Singleton<UnityTimer>.Instance.WaitForFrame(1, () =>
                    {
                        m_LvUpRewardAnim.SetInteger("Trigger", 1);
                    }
                    );
                }
                m_LvUpRewardItem.InitLvUpItem(mywardItem, showGetFx, GetLvUpRewardClick);
            }
            else
            {
                if (m_LvUpRewardItem.Itemid != 0)

                {
                    Singleton<UnityTimer>.Instance.WaitForFrame(1, () =>
                    {
                        m_LvUpRewardAnim.SetInteger("Trigger", 2);
                    }
                    );
                }
                m_LvUpRewardItem.Clear();
            }


            // The session reward slot needs both the flag and a nonzero id. Otherwise the flag is
            // forced false in memory.
            if (m_HeroData.LearnRewardCanGet && m_HeroData.LearnRewardId != 0)
            {
                m_LearnRewardItem.gameObject.SetActive(true);
                m_LearnRewardItem.InitLearnItem(m_HeroData.LearnRewardId, m_HeroData.LearnRewardCanGet);

            }
            else
            {
                m_HeroData.LearnRewardCanGet = false;
                m_LearnRewardItem.gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// Needs over 60 minutes are shown as whole hours, with the learned hours floored and the
        /// needed hours truncated; for example, 150 of 300 minutes shows 2 of 5. Smaller needs are
        /// shown in minutes. The slider always uses the exact ratio, 0.5 here.
        /// </summary>
        void RefreshSlider(int hadlearnMin, int needmin)
        {
            if (needmin > 60)
            {
                int hadlearnhour = Mathf.FloorToInt(hadlearnMin / 60f);
                int needhour = needmin / 60;
                m_SliderText.text = string.Format(GameUtility.GetString(StringType.LvUpSystem_LeftProgressTimeHour), hadlearnhour, needhour);
            }
            else
            {
                m_SliderText.text = string.Format(GameUtility.GetString(StringType.LvUpSystem_LeftProgressTimeMin), hadlearnMin, needmin);
            }
            m_InProgressSlider.value = hadlearnMin / (float)needmin;
        }

        /// <summary>
        /// Banks the purchased session length, StartLearnMin, into NowMin even when the session is
        /// quick-finished. If the step's need is met, it records the step reward, clears NowMin
        /// (any excess is discarded) and advances the step. At step 10 the block is added to the
        /// hero and the next block is cleared for RefreshLvData to recompute. For example, a need
        /// of 240 minutes with 180 banked plus a 60-minute session completes the step.
        /// </summary>
        public void LearnEnd()
        {

            m_LeftTimeObj.SetActive(false);
            HeroLvUpData data = HeroLvUpDataManager.Instance.GetDataByBlockType(m_HeroData.InProgressLearnBlock);
            if (data != null)
            {
                m_FinishLearnFX.SetActive(true);
                Singleton<UnityTimer>.Instance.StartTimer(1f, () =>
                {
                    m_FinishLearnFX.SetActive(false);
                }
                );
                // Every banked session grants the session reward flag, which CheckGetRewad then
                // requires to be claimed.
                m_HeroData.LearnRewardCanGet = true;
                m_HeroData.NowMin += m_HeroData.StartLearnMin;
                int needmin = (int)(data.NeedHour[(int)m_HeroData.LearnProgress] * 60);
                if (m_HeroData.NowMin >= needmin)
                {
                    m_HeroData.LvUpRewardCanGetId = LvUpRewardDataManager.Instance.GetRewardId(m_HeroData.InProgressLearnBlock, (int)m_HeroData.LearnProgress);
                    m_HeroData.NowMin = 0;
                    m_HeroData.LearnProgress += 1;
                    if (m_HeroData.LearnProgress == 10)
                    {
                        //完成所有进度
                        m_HeroData.LearnProgress = 0;
                        m_HeroData.AddNewBlockTypeToHero(m_HeroData.InProgressLearnBlock);
                        m_HeroData.InProgressLearnBlock = BlockType.None;
                        m_NextLvUpData = null;
                    }
                }
                // Returns the hero to the idle state within the block, or to no block if it just
                // completed.
                m_HeroData.StartLearnMin = 0;
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.CharLvUp);
            }
            else
            {
                // With no data for the in-progress block, it is dropped and the session cleared.
                m_HeroData.InProgressLearnBlock = BlockType.None;
                m_HeroData.StartLearnMin = 0;
            }
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
            RefreshLvData();

        }
        /// <summary>
        /// Refuses while a session is running or rewards are unclaimed. The session length comes
        /// from the button value divided by the six-hour rate, as float hours rounded up to
        /// minutes. For example, a minute button valued 8 at rate 10 gives 0.8 hours, which is 48
        /// minutes and covers the 45 still needed.
        /// </summary>
        public void LearnSixHourButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (m_HeroData.StartLearnMin != 0)
            {

                Singleton<GameUIManager>.Instance.ShowMessage("Already In Learn progress!");
                return;
            }
            if (!CheckGetRewad())
            {
                return;
            }
            int needcash = m_SixHourButtonObj.ItemValue;
            float minnum = m_SixHourButtonObj.ItemValue / (float)GameConfigDataManager.Instance.LearnSixHourCost;
            // needcash > 0 blocks a zero-valued button from starting a free session.
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.Cash >= needcash && needcash > 0)
            {
                m_StartLearnFX.SetActive(true);
                Singleton<UnityTimer>.Instance.StartTimer(1f, () =>
                {
                    m_StartLearnFX.SetActive(false);
                }
                );
                m_HeroData.LearnRewardId = GameConfigDataManager.Instance.LearnRewardItemSix;
                // Start time and length are set before RefreshLvData, so that refresh already
                // shows the running session and the quick-finish button.
                m_HeroData.StartLearnTime = Singleton<TimeManager>.Instance.GetTimeNow();
                m_HeroData.StartLearnMin = Mathf.CeilToInt(minnum * 60f);
                Singleton<UserDataManager>.Instance.AddCash(-needcash);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
                RefreshLvData();
                Singleton<GameAnalysisManager>.Instance.SendCharLvUpEvent(m_HeroData.InProgressLearnBlock, m_HeroData.StartLearnMin, needcash);
                Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.HeroLearn);
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.CharLvUp);
            }
            else
            {
                Singleton<GameUIManager>.Instance.OpenCashNotEnoughPanel();
            }
        }

        /// <summary>
        /// Same flow as the six-hour button, but uses integer division, so the session is whole
        /// hours: a 9-hour button gives 540 minutes.
        /// </summary>
        public void LearnTwelveHourButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (m_HeroData.StartLearnMin != 0)
            {

                Singleton<GameUIManager>.Instance.ShowMessage("Already In Learn progress!");
                return;
            }
            if (!CheckGetRewad())
            {
                return;
            }
            int needcash = m_TwelveHourButtonObj.ItemValue;

            int minnum = m_TwelveHourButtonObj.ItemValue / GameConfigDataManager.Instance.LearnTwelveHourCost;
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.Cash >= needcash && needcash > 0)
            {

                m_StartLearnFX.SetActive(true);

                Singleton<UnityTimer>.Instance.StartTimer(1f, () =>
                {
                    m_StartLearnFX.SetActive(false);
                }
                );
                m_HeroData.LearnRewardId = GameConfigDataManager.Instance.LearnRewardItemTwelve;
                m_HeroData.StartLearnTime = Singleton<TimeManager>.Instance.GetTimeNow();
                m_HeroData.StartLearnMin = minnum * 60;
                Singleton<UserDataManager>.Instance.AddCash(-needcash);

                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
                RefreshLvData();
                Singleton<GameAnalysisManager>.Instance.SendCharLvUpEvent(m_HeroData.InProgressLearnBlock, m_HeroData.StartLearnMin, needcash);
                Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.HeroLearn);
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.CharLvUp);
            }
            else
            {
                Singleton<GameUIManager>.Instance.OpenCashNotEnoughPanel();
            }
        }


        /// <summary>
        /// Remaining minutes are the purchased length plus the negative span from GetLeftTime,
        /// rounded up to hours and priced with FinishLearnCost in coin rather than cash. For
        /// example, 360 purchased minutes with 100 elapsed leaves 260, which is 4.33 and rounds up
        /// to 5 hours.
        /// </summary>
        public void QuickLearnEndButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (m_HeroData.StartLearnMin == 0)
            {
                Singleton<GameUIManager>.Instance.ShowMessage("Already End!");
                return;
            }
            System.TimeSpan usetime = Singleton<TimeManager>.Instance.GetLeftTime(m_HeroData.StartLearnTime);
            int hour = Mathf.CeilToInt((m_HeroData.StartLearnMin + (float)usetime.TotalMinutes) / 60f);
            int cost = hour * GameConfigDataManager.Instance.FinishLearnCost;
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.Coin >= cost && cost > 0)
            {
                // The analytics event is skipped only for the Sniper block at step 0; the coin is
                // charged either way.
                if (! (m_HeroData.InProgressLearnBlock == BlockType.Sniper && m_HeroData.LearnProgress == 0))
                {
                    Singleton<GameAnalysisManager>.Instance.SendQuickCompleteEvent(m_HeroData.InProgressLearnBlock, m_HeroData.StartLearnMin, cost, usetime.TotalMinutes);
                }
                Singleton<UserDataManager>.Instance.AddCoin(-cost);


                LearnEnd();
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.CharLvUp);
            }
            else
            {
                Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel();
            }
        }

        /// <summary>
        /// Guards run in order: block already in progress, nothing left to learn, unclaimed
        /// rewards, level, then cash. Success starts the block at step 0 with no session, so the
        /// refresh shows the idle session buttons.
        /// </summary>
        public void LearnNewBlockTypeButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (m_HeroData.InProgressLearnBlock != BlockType.None)
            {
                Singleton<GameUIManager>.Instance.ShowMessage("Already Learn!");
                return;
            }
            if (m_NextLvUpData == null)
            {
                Singleton<GameUIManager>.Instance.ShowMessage("All Complete!");
                return;
            }
            if (!CheckGetRewad())
            {
                return;
            }
            int needcash = m_NextLvUpData.NeedCash;
            int needlevel = m_NextLvUpData.NeedLevel;
            if (Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex < needlevel)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(string.Format(GameUtility.GetString(StringType.HeroLvUpNeedLevelTip), needlevel));
            }
            else if (Singleton<UserDataManager>.Instance.UserCurrencyData.Cash < needcash && needcash > 0)
            {
                Singleton<GameUIManager>.Instance.OpenCashNotEnoughPanel();
            }
            else
            {
                m_HeroData.InProgressLearnBlock = m_NextLvUpData.LearnBlockType;
                m_HeroData.LearnProgress = 0;
                m_HeroData.StartLearnMin = 0;
                Singleton<UserDataManager>.Instance.AddCash(-needcash);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
                RefreshLvData();
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.CharLvUp);
            }
        }

        /// <summary>
        /// The reward id is cleared and saved before the item is looked up, so it is consumed even
        /// when the lookup returns null. The data parameter is not read.
        /// </summary>
        void GetLvUpRewardClick(EquipItemData data)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (m_HeroData.LvUpRewardCanGetId != 0)
            {
                UserItemData newItem = LvUpRewardDataManager.Instance.GetReward((int)m_HeroData.LvUpRewardCanGetId);

                m_HeroData.LvUpRewardCanGetId = 0;
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);

                if (newItem != null)
                {
                    Singleton<UserDataManager>.Instance.AddItem(newItem);

                    Singleton<GameUIManager>.Instance.OpenGetRewardPanel(newItem, false);
                    RefreshLvData();

                    Singleton<GameAnalysisManager>.Instance.SendGetLvUpRewardEvent(newItem);
                }
                else
                {
                    Singleton<GameUIManager>.Instance.ShowMessage("get item error.");
                }
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.LvUpSystem_GetLearnRewardTip);
            }
        }

        /// <summary>
        /// The flag is cleared and saved first, then one random item is drawn from the reward's
        /// ItemData. The view refreshes even when that data is missing.
        /// </summary>
        public void GetLearnRewardClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (m_HeroData.LearnRewardCanGet)
            {
                m_HeroData.LearnRewardCanGet = false;

                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CharacterData);
                ItemData data = ItemDataManager.Instance.GetData(m_HeroData.LearnRewardId);
                if (data != null)
                {
                    UserItemData myGiftItem = data.GetRandomItem();
                    if (myGiftItem != null)
                    {
                        Singleton<UserDataManager>.Instance.AddItem(myGiftItem);
                        Singleton<GameUIManager>.Instance.OpenGetRewardPanel(myGiftItem, false);

                        Singleton<GameAnalysisManager>.Instance.SendGetLearnRewardEvent(myGiftItem);
                    }
                    else
                    {
                        Singleton<GameUIManager>.Instance.ShowMessage("get item error.");
                    }
                }
                RefreshLvData();

            }
        }
        /// <summary>
        /// The level-up reward is checked before the session reward, so only one prompt is shown
        /// per call.
        /// </summary>
        public bool CheckGetRewad()
        {
            bool can = true;
            if (m_HeroData.LvUpRewardCanGetId != 0)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.LvUpSystem_GetLvUpReward);
                can = false;
            }
            else if (m_HeroData.LearnRewardCanGet && m_HeroData.LearnRewardId != 0)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.LvUpSystem_GetLearnReward);
                can = false;
            }
            return can;
        }
        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            TryClosePanelWithNoAlpha();
        }
        /// <summary>
        /// Hides the character render once the close animation finishes.
        /// </summary>
        protected override void DoSomethingAfterCloseAnim()
        {
            m_RenderImage.HideRender(true);
        }
    }
}
