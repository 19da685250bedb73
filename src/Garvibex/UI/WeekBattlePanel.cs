/*
 * Drives the weekly battle screen: InitPanelWithOutArg reads the current level and user info,
 * then, for a week-battle level only, refreshes the start counter, fills the daily and weekly
 * reward grids and scrolls each one to its first claimable reward. The two reward scrolls report
 * their index back through SetDailyOffsetIndex and SetWeeklyOffsetIndex, and the stored index is
 * what the reward and arrow buttons act on. Starting a battle checks remaining starts first
 * (offering a purchase), then energy (offering the energy panel). It then flies an energy icon,
 * charges energy, counts the start and loads the battle level once the tween and a short timer
 * finish. Update keeps the scroll arrows and countdown text current every frame.
 */
using System;
using System.Collections.Generic;
using PelviRio.UI;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Garvibex.UI;
using PelviRio;

namespace Garvibex.UI
{
public class WeekBattlePanel : UIPanelBase
{
	public GameObject m_BuyTimeButton;
	public GameObject m_BuyTimeButtonGray;

	public Text m_CanStartTimeText;

	public UGUI_Gird m_DailyGird;
	public UGUI_Gird m_WeeklyGird;

	public GameObject m_ExistDReward;
	public GameObject m_ExistWReward;
	public GameObject m_NoDReward;
	public GameObject m_NoWReward;
	public GameObject m_CanGetDReward;
	public GameObject m_CanGetWReward;

	public Text m_DailyText;
	public Text m_WeeklyText;

	public GameObject m_DailyLeftArrow;
	public GameObject m_DailyRightArrow;
	public GameObject m_WeeklyLeftArrow;
	public GameObject m_WeeklyRightArrow;

	public LevelBattlePanel m_LevelBattlePanel;

	public Text m_BossInfoText;

	public Button m_BossInfoButton;

	public Text m_LeftTimeText;

	public RankPanel m_RankPanel;

	public Image m_MyRankItem;
	public Image m_ReplayButton;
	public Sprite m_StartRecordspr;
	public Sprite m_StopRecordspr;

	public WeekBattleInfoPanel m_WeekBattleInfoPanel;
	public WeekBattleInfoPanel m_WeekBattleInfoPanel_EN;

	public Animator m_PanelAnimator;
	public Animator m_StartButtonAnimator;

	public AvatarRenderImage bossRenderImg;

	public Text m_EnergyCost;
	public Transform m_StartButtonEnergyImage;
	public Transform[] m_EnergyFlyPos;
	public Image m_EnergyImage;

	public float m_EnergyFlyTime = 0.5f;

	int m_CanStartTime;

	public float m_BuyTimeTextNormalPosX = 27.1f;
	public float m_BuyTimeTextNoAddButtonPosX = 43.1f;

	LevelData m_CurrentLevelData;
	List<UserItemData> dailyRewardItems { get { return m_CurrentLevelData.WeekBattle.DailyReward; } }
    List<UserItemData> weeklyRewardItems { get { return m_CurrentLevelData.WeekBattle.WeeklyReward; } }

	List<int> dailyNeedNum { get { return m_CurrentLevelData.WeekBattle.DailyNeedNum; } }
	List<int> weeklyNeedNum { get { return m_CurrentLevelData.WeekBattle.WeeklyNeedNum; } }

	bool m_BossInfoOpen = false;

	UserInfoData uInfoData;

	/// <summary>
	/// Runs every frame: each arrow is hidden while its grid already sits at that end, and the
	/// countdown text is rebuilt so it stays live; RefreshLeftTime does nothing until
	/// InitPanelWithOutArg has set uInfoData.
	/// </summary>
	void Update()
	{
		if (m_DailyGird.enabled)
		{
			m_DailyLeftArrow.SetActive(!m_DailyGird.IsLeft);
			m_DailyRightArrow.SetActive(!m_DailyGird.IsRight);
		}

		if (m_WeeklyGird.enabled)
		{
			m_WeeklyLeftArrow.SetActive(!m_WeeklyGird.IsLeft);
			m_WeeklyRightArrow.SetActive(!m_WeeklyGird.IsRight);
		}

		RefreshLeftTime();
	}

	/// <summary>
	/// -1 means no index chosen yet; both are reset on every init so the first index callback from
	/// a scroll is never swallowed by the equality check in the offset setters.
	/// </summary>
	int dailyOffsetIndex = -1;
	int weeklyOffsetIndex = -1;
	/// <summary>
	/// Nothing past the reads runs unless the current level exists and is a week battle.
	/// RefreshTime runs first because later start and buy logic relies on m_CanStartTime, and
	/// CheckWeekBattleReward runs before the grids and reward indexes are read.
	/// </summary>
	public override void InitPanelWithOutArg()
	{
		dailyOffsetIndex = -1;
		weeklyOffsetIndex = -1;

		ShowPanelAnimator(true);

		m_CurrentLevelData = GameManager.Instance.CurrentLevelData;
		uInfoData = UserDataManager.Instance.UserInfoData;

        if (m_CurrentLevelData != null && m_CurrentLevelData.LevelType == LevelType.WeekBattle)
        {
            RefreshTime();
            //处理战役刷新
            uInfoData.CheckWeekBattleReward(dailyNeedNum, weeklyNeedNum);
            // MoveBossinfoPanel flips m_BossInfoOpen, so a box left open on a previous visit is
            // slid back closed here.
            if (m_BossInfoOpen) MoveBossinfoPanel();

            RefreshLeftTime();

            ShowPanelDirect(UIPanelType.WeekBattlePanel, false);

            RefreshGird();

            InitRewardInfo();
			m_BossInfoText.text = m_CurrentLevelData.LevelDes;

			bossRenderImg.Init(new GameCharacterData(m_CurrentLevelData.Enemy));
			bossRenderImg.SetRenderItemScale(Vector3.one * 0.6f);
			bossRenderImg.HideParticle();

			m_EnergyCost.text = m_CurrentLevelData.LevelCost.ToString();
			m_EnergyImage.enabled = false;
			m_LevelBattlePanel.Init();

			// One-time flag: it is cleared and saved on the first open after it was set, and only
			// then is the WeekBattleFirstOpen new-marker refreshed.
			if (UserDataManager.Instance.UserLevelData.HadNewWeekBattle)
			{
				UserDataManager.Instance.UserLevelData.HadNewWeekBattle = false;
				UserDataManager.Instance.WriterToFile(UserDataType.LevelData);

				GameUIManager.Instance.RefreshNewMask(Garvibex.UI.NewMaskType.WeekBattleFirstOpen);
			}
        }
	}

	/// <summary>
	/// Remaining starts = configured starts minus starts used; for example 5 allowed and 5 used
	/// gives 0, shown as "0/5" with the count in red. While starts remain, both buy buttons are
	/// hidden. Once they run out, the active buy button shows only while purchases so far are under
	/// the buy cap, and the gray one shows otherwise.
	/// </summary>
	void RefreshTime()
    {
		int canPlayTime = GameConfigDataManager.Instance.WeekBattleCanPlayTime;
		m_CanStartTime = canPlayTime - uInfoData.WeekBattleStartTime;
        if (m_CanStartTime > 0)
        {
            m_CanStartTimeText.text = string.Format("{0}/{1}", m_CanStartTime, canPlayTime);
        }
        else
        {
            m_CanStartTimeText.text = string.Format("<color=#FF3030>{0}</color>/{1}", m_CanStartTime, canPlayTime);
        }
		if (m_CanStartTime <= 0)
		{
			int freeplayTime = uInfoData.WeekBattleBuyTime;
			int fullTime = GameConfigDataManager.Instance.WeekBattleCanBuyTime;

			bool isPlusPayVisible = (freeplayTime < fullTime);
			m_BuyTimeButton.SetActive(isPlusPayVisible);
			m_BuyTimeButtonGray.SetActive(!isPlusPayVisible);
		}
		else
		{
			m_BuyTimeButton.SetActive(false);
			m_BuyTimeButtonGray.SetActive(false);
		}
	}

	void RefreshLeftTime()
    {
        if (uInfoData == null)
        {
            return;
        }

        // Days, hours and minutes are passed separately to the format string, so seconds never
        // appear.
        TimeSpan time = uInfoData.GetWeekBattleLeftDateTime();
		m_LeftTimeText.text = GameUtility.GetFormatString(Garvibex.StringType.WeekBattle_LeftDateTime, time.Days, time.Hours, time.Minutes);
    }

	/// <summary>
	/// Both grids are cleared and rebuilt from the level's reward lists, and each item routes its
	/// click to the matching reward handler along with its own UserItemData. Validate and
	/// SetAllItemShowCount run only for a non-empty list; the daily grid passes true, the weekly
	/// grid false.
	/// </summary>
	void RefreshGird()
    {
        m_DailyGird.ClearData();
        for (int i = 0; i < dailyRewardItems.Count; ++i)
        {
            m_DailyGird.AddData(new WeekBattleItemData(dailyRewardItems[i], OnDailyRewardButtonClick));
        } 
		if (dailyRewardItems.Count > 0)
        {
            m_DailyGird.Validate();
            m_DailyGird.SetAllItemShowCount(true);
        }

        m_WeeklyGird.ClearData();
        for (int i = 0; i < weeklyRewardItems.Count; ++i)
        {
            m_WeeklyGird.AddData(new WeekBattleItemData(weeklyRewardItems[i], OnWeekRewardButtonClick));

        }
        if (weeklyRewardItems.Count>0)
        {
            m_WeeklyGird.Validate();
            m_WeeklyGird.SetAllItemShowCount(false);
        }
    }

	/// <summary>
	/// Fetched lazily from the grids' GameObjects in InitRewardInfo and reused on later opens.
	/// </summary>
	UGUI_ScrollRectEx dailyRewardScroll;
	UGUI_ScrollRectEx weeklyRewardScroll;

	/// <summary>
	/// The index callbacks are registered again on every init, both scrolls are snapped to index 0,
	/// and MoveToNextActiveReward then jumps ahead where a reward is ready.
	/// </summary>
	void InitRewardInfo()
    {
		if (dailyRewardScroll == null)
		{
			dailyRewardScroll = m_DailyGird.GetComponent<UGUI_ScrollRectEx>();
		}
		dailyRewardScroll.SetOnIndexChangedCallback(SetDailyOffsetIndex);
		if (weeklyRewardScroll == null)
		{
			weeklyRewardScroll = m_WeeklyGird.GetComponent<UGUI_ScrollRectEx>();
		}
		weeklyRewardScroll.SetOnIndexChangedCallback(SetWeeklyOffsetIndex);

		dailyRewardScroll.SetDragIndex(0);
		weeklyRewardScroll.SetDragIndex(0);
        
		MoveToNextActiveReward();
    }

	/// <summary>
	/// A linear scan per list finds the lowest index CouldGet reports as ready. For example, with
	/// daily states [claimed, ready, not reached], the daily scroll moves to 1. If none is ready,
	/// the scroll keeps the index it already had, which is 0 when called from InitRewardInfo.
	/// </summary>
	void MoveToNextActiveReward()
    {
        int findIndex = -1;
		int i = 0;
		if (dailyRewardScroll != null)
		{
			for (i = 0; i < dailyNeedNum.Count; ++i)
			{
				if (uInfoData.CouldGetDailyReward(i, dailyNeedNum))
				{
					findIndex = i;
					break;
				}
			}

			if (findIndex >= 0)
			{
				dailyRewardScroll.SetDragIndex(findIndex);
			}
		}
		
        if (weeklyRewardScroll != null)
        {
            findIndex = -1;
            i = 0;
            for (; i < weeklyNeedNum.Count; ++i)
            {
                if (uInfoData.CouldGetWeeklyReward(i, weeklyNeedNum))
                {
                    findIndex = i;
                    break;
                }
            }

            if (findIndex >= 0)
            {
                weeklyRewardScroll.SetDragIndex(findIndex);
            }
        }
    }

	/// <summary>
	/// The two animators are never on together: true runs the panel animator, and false (after the
	/// open animation) hands control to the start button's animator.
	/// </summary>
	void ShowPanelAnimator(bool isShow)
    {
        m_PanelAnimator.enabled = isShow;
		m_StartButtonAnimator.enabled = !isShow;
    }

	/// <summary>
	/// Called by the daily scroll. A repeated index is ignored; any other is clamped to the
	/// threshold list, for example 7 with 5 thresholds becomes 4, and the reward box is then
	/// redrawn for it.
	/// </summary>
	public void SetDailyOffsetIndex(int idx)
    {
        if (dailyOffsetIndex == idx)
        {
            return;
        }

        dailyOffsetIndex = Mathf.Clamp(idx, 0, dailyNeedNum.Count - 1);
		
        RefreshDailyReward();
	}

	/// <summary>
	/// Whether the reward box or the empty state shows and whether the claim marker shows are
	/// decided separately; the threshold text is only updated when the box is shown.
	/// </summary>
	void RefreshDailyReward()
    {
		if (uInfoData.IsDailyRewardEnabled(dailyOffsetIndex, dailyNeedNum))
        {
            m_ExistDReward.SetActive(true);
            m_NoDReward.SetActive(false);
			
			m_DailyText.text = GameUtility.GetFormatString(Garvibex.StringType.WeekBattle_Num, dailyNeedNum[dailyOffsetIndex]);
        }
        else
        {
            m_ExistDReward.SetActive(false);
            m_NoDReward.SetActive(true);
        }

		if (uInfoData.CouldGetDailyReward(dailyOffsetIndex, dailyNeedNum))
        {
            m_CanGetDReward.SetActive(true);
        }
        else
        {
            m_CanGetDReward.SetActive(false);
        }
	}

	public void SetWeeklyOffsetIndex(int idx)
    {
        if (weeklyOffsetIndex == idx)
       	{
            return;
        }

		weeklyOffsetIndex = Mathf.Clamp(idx, 0, weeklyNeedNum.Count - 1);
		
        RefreshWeeklyReward();
    }

    /// <summary>
    /// Weekly counterpart of RefreshDailyReward, driven by weeklyOffsetIndex and weeklyNeedNum.
    /// </summary>
    void RefreshWeeklyReward()
    {
        if (uInfoData.IsWeeklyRewardEnabled(weeklyOffsetIndex, weeklyNeedNum))
        {
            m_ExistWReward.SetActive(true);
            m_NoWReward.SetActive(false);

			m_WeeklyText.text = GameUtility.GetFormatString(Garvibex.StringType.WeekBattle_Num, weeklyNeedNum[weeklyOffsetIndex]);
        }
        else
        {
            m_ExistWReward.SetActive(false);
            m_NoWReward.SetActive(true);
        }

        if (uInfoData.CouldGetWeeklyReward(weeklyOffsetIndex, weeklyNeedNum))
        {
            m_CanGetWReward.SetActive(true);
        }
        else
        {
            m_CanGetWReward.SetActive(false);
        }
    }

	public void OnRankButtonClick()
	{
		m_RankPanel.InitPanel(GameManager.Instance.CurrentLevel);
		m_RankPanel.ShowPanel();
	}

	/// <summary>
	/// Starts are re-read first, and with none left the flow goes to BuyTime, whose success path
	/// calls back into this method. Energy passes when there is enough of it or unlimited energy is
	/// active. m_EnergyImage.enabled is set true by EnergyFly, so further taps during the flight do
	/// nothing.
	/// </summary>
	public void OnStartButtonClick()
    {
        AudioManager.Instance.PlayButtonClick();

        RefreshTime();
		if (m_CanStartTime <= 0)
		{
			BuyTime();
			return;
		}
		if (UserDataManager.Instance.UserCurrencyData.Energy >= m_CurrentLevelData.LevelCost || UserDataManager.Instance.UserCurrencyData.IsInUnLimitEnergyTime())
        {
			if (m_EnergyImage.enabled == false)
			{
				EnergyFly();
				DoSomethingWhenEnterBattle();
			}
        }
        else
        {
            GameUIManager.Instance.OnOpenEnergyPanel(OnBuyEnergyCallBack);
        }
    }
	/// <summary>
	/// Reached after the energy panel; only the raw energy amount is checked here, not unlimited
	/// energy time.
	/// </summary>
	void OnBuyEnergyCallBack()
	{
		if (UserDataManager.Instance.UserCurrencyData.Energy >= m_CurrentLevelData.LevelCost)
		{
			if (m_EnergyImage.enabled == false)
			{
				EnergyFly();
				DoSomethingWhenEnterBattle();
			}
		}
	}

	/// <summary>
	/// Runs right after EnergyFly starts, so energy is charged and the start is counted and saved
	/// while the tween is still moving; the cost is skipped during unlimited energy.
	/// </summary>
	void DoSomethingWhenEnterBattle()
	{
        if (!UserDataManager.Instance.UserCurrencyData.IsInUnLimitEnergyTime())
        {
			UserDataManager.Instance.AddEnergy(-m_CurrentLevelData.LevelCost);
        }

		AudioManager.Instance.Play(AudioType.Audio_LevelStart);
        GameAnalysisManager.Instance.SendWeeklyStarEvent();
		uInfoData.WeekBattleStartTime += 1;
		UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
        ShowPanelAnimator(true);
    }

	/// <summary>
	/// Screen input stays locked from here until FlyEnd's timer releases it just before the level
	/// loads.
	/// </summary>
	void EnergyFly()
    {
        GameUIManager.Instance.LockScreen(true, true);

		m_EnergyImage.enabled = true;
		TweenUtility.DoEaseMove(m_EnergyImage.transform, m_EnergyFlyPos, m_EnergyFlyTime, FlyEnd);
	}

	void FlyEnd()
	{
		// 0.6 s after the particle spawns, the screen is unlocked and the battle level loads.
		ParticleFactory.CreatParticle((int)ParticleType.Battle_EnergyToSword, m_StartButtonEnergyImage);

		UnityTimer.Instance.StartTimer(0.6f, () =>
		{
			GameUIManager.Instance.LockScreen(false, true);
			LevelManager.Instance.LoadLevel(Level.Battle);
		});
	}

	/// <summary>
	/// This panel closes first and passes the character system a callback that reopens the week
	/// battle panel.
	/// </summary>
	public void OnCharButtonClick()
    {
        AudioManager.Instance.PlayButtonClick();

        ClosePanelDirect(false);
        GameUIManager.Instance.OpenCharSystemPanel(() =>
        {
            GameUIManager.Instance.OpenWeekBattlePanel();
        });
    }

    public override void OnExitButtonClick()
    {
        AudioManager.Instance.PlayButtonClick();

        ShowPanelAnimator(true);

        ChangePanelDirect(UIPanelType.AdventurePanel, () =>
        {
            GameUIManager.Instance.OpenPanel<AdventurePanel>(UIPanelType.AdventurePanel);
        });
	}

    public void OnHelpButtonClick()
    {
        AudioManager.Instance.PlayButtonClick();

		m_WeekBattleInfoPanel.ShowPanel();
	}

    /// <summary>
    /// All daily grid items share this handler. A claim always uses dailyOffsetIndex, the scroll's
    /// current reward, not the clicked item, which is used only to show item info when nothing is
    /// claimable. The claim is marked first, then the reward panel is shown, the item is added, the
    /// box is redrawn and the event is sent.
    /// </summary>
    public void OnDailyRewardButtonClick(UserItemData data)
    {
        AudioManager.Instance.PlayButtonClick();

		if (uInfoData.CouldGetDailyReward(dailyOffsetIndex, dailyNeedNum))
		{
			uInfoData.GainWeekBattleDailyReward(dailyOffsetIndex);

			UserItemData itemData = m_CurrentLevelData.WeekBattle.DailyReward[dailyOffsetIndex];
			GameUIManager.Instance.OpenGetRewardPanel(itemData, false);
			UserDataManager.Instance.AddItem(itemData);

			RefreshDailyReward();
            GameAnalysisManager.Instance.SendWeeklyGetRewardEvent((int)itemData.ItemId);
		}
		else
		{
            GameUIManager.Instance.OpenItemInfo((int)data.ItemId);
		}
	}

    /// <summary>
    /// Weekly counterpart of OnDailyRewardButtonClick; claims use weeklyOffsetIndex, not the
    /// clicked item.
    /// </summary>
    public void OnWeekRewardButtonClick(UserItemData data)
    {
        AudioManager.Instance.PlayButtonClick();

		if (uInfoData.CouldGetWeeklyReward(weeklyOffsetIndex, weeklyNeedNum))
        {
			uInfoData.GainWeekBattleWeeklyReward(weeklyOffsetIndex);
            
            UserItemData itemData = m_CurrentLevelData.WeekBattle.WeeklyReward[weeklyOffsetIndex];
			GameUIManager.Instance.OpenGetRewardPanel(itemData, false);
			UserDataManager.Instance.AddItem(itemData);

			RefreshWeeklyReward();
            GameAnalysisManager.Instance.SendWeeklyGetRewardEvent((int)itemData.ItemId);
        }
		else
		{
            GameUIManager.Instance.OpenItemInfo((int)data.ItemId);
		}
    }

	/// <summary>
	/// Steps from the current index (for example -1 from 2 asks for 1); the scroll's index callback
	/// then updates dailyOffsetIndex and redraws the box.
	/// </summary>
	public void OnDRewardArrowClick(int changeNum)
    {
		int selectIndex = dailyOffsetIndex + changeNum;
		dailyRewardScroll.SetDragIndex(selectIndex, true);
	}

	public void OnWRewardArrowClick(int changeNum)
    {
		int selectIndex = weeklyOffsetIndex + changeNum;
		weeklyRewardScroll.SetDragIndex(selectIndex, true);
	}

	public void OnBossInfoButtonClick()
    {
        AudioManager.Instance.PlayButtonClick();

		MoveBossinfoPanel();
    }

	/// <summary>
	/// Slides the boss info button 270 units right (0.5 s, elastic) or back left (0.3 s, back ease)
	/// from its current position. It stays disabled until the tween completes, so clicks during the
	/// motion are ignored.
	/// </summary>
	void MoveBossinfoPanel()
    {
		if (!m_BossInfoOpen)
        {
			m_BossInfoButton.transform.DOLocalMoveX(m_BossInfoButton.transform.localPosition.x + 270.0f, 0.5f).SetEase(Ease.InOutElastic).OnComplete(()=> m_BossInfoButton.enabled = true);
		}
		else
        {
			m_BossInfoButton.transform.DOLocalMoveX(m_BossInfoButton.transform.localPosition.x - 270.0f, 0.3f).SetEase(Ease.InBack).OnComplete(()=> m_BossInfoButton.enabled = true);
		}
		
		m_BossInfoOpen = !m_BossInfoOpen;
		
        m_BossInfoButton.enabled = false;
	}

	/// <summary>
	/// Acts only when no starts remain; a successful purchase just refreshes the counter, unlike
	/// BuyTime, which goes on into a start.
	/// </summary>
	public void OnBuyTimeButtonClick()
    {
        AudioManager.Instance.PlayButtonClick();

		if (m_CanStartTime <= 0)
		{
			int freeTime = uInfoData.WeekBattleBuyTime;
			int fullTime = GameConfigDataManager.Instance.WeekBattleCanBuyTime;
			if (freeTime < fullTime)
			{
				GameUIManager.Instance.OpenBuyTimePanel(freeTime, fullTime, ThisPanel, RefreshTime);
			}
			else
			{
				GameUIManager.Instance.ShowMessage(Garvibex.StringType.HighLevel_NoBuyTime);
			}
		}
	}
	/// <summary>
	/// Same cap check as OnBuyTimeButtonClick, but on success it continues through OnBuyTimeSuccess
	/// into the start flow.
	/// </summary>
	void BuyTime()
	{
		if (m_CanStartTime <= 0)
		{
			int freeTime = uInfoData.WeekBattleBuyTime;
			int fullTime = GameConfigDataManager.Instance.WeekBattleCanBuyTime;
			if (freeTime < fullTime)
			{
				GameUIManager.Instance.OpenBuyTimePanel(freeTime, fullTime, ThisPanel, OnBuyTimeSuccess);
			}
			else
			{
				GameUIManager.Instance.ShowMessage(Garvibex.StringType.HighLevel_NoBuyTime);
			}
		}
	}

	/// <summary>
	/// If the purchase still leaves no starts, OnStartButtonClick routes back to BuyTime.
	/// </summary>
	void OnBuyTimeSuccess()
	{
		RefreshTime();
		OnStartButtonClick();
	}

	protected override void DoSomethingAfterOpenAnim()
    {
        ShowPanelAnimator(false);
    }

	/// <summary>
	/// Grid data is dropped on close and rebuilt by RefreshGird on the next init.
	/// </summary>
	protected override void DoSomethingAfterCloseAnim()
    {
		m_DailyGird.ClearData();
		m_WeeklyGird.ClearData();

		bossRenderImg.HideRender();
	}

	public void OnClickReplayButton()
    {
    }

}
}
