/*
 * Shows the results of a finished weekly battle and handles what the player does next. InitPanel
 * sums the collected counts into a coin reward, records the result locally and over the network,
 * and opens the panel with the screen locked. The end of the open animation unlocks the screen and
 * enables dragging and sharing. Reset reuses the level data kept by InitPanel to start a new
 * random weekly level, and exit returns to the world. The share state goes from 0 to 1 when a
 * share is requested and to 2 when the success event arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using PelviRio.UI;
using System.Collections.Generic;
using DG.Tweening;
namespace Garvibex.UI
{
	public class WeekBattleEndPanel : UIPanelBase,IDragPanel
	{

		public Transform m_LevelPanelUI;
		public DragPanel m_DragPanel;
		public Text m_Score;
		public Text m_RewardCoin;
		public RankPanel m_RankPanel;
		public SharedRewardButton m_SharedRewardButton;
		public Image m_ReplayButton;

		public Sprite m_StartRecordspr;
		public Sprite m_StopRecordspr;

		/// <summary>
		/// Stays false until the open animation finishes, and it gates both dragging and the share
		/// button so neither acts while the panel is still animating in.
		/// </summary>
		bool m_CanDarg;
		LevelData m_CurrentLevelData;

		int m_ScoreValue;//得分
		int m_CollectValue;//收集
		/// <summary>
		/// 0 after InitPanel, 1 once a share image has been handed to the platform, and 2 when the
		/// shared-success event arrives.
		/// </summary>
		int m_IsShared;
		// Use this for initialization
		void Start()
		{
			RegistEvent();
		}

		void OnDestroy()
		{
			UnRegistEvent();
		}


		void RegistEvent()
		{
			EventSystem.Instance.SharedSuccessHandler += SharedSuccessEvent;
		}

		void UnRegistEvent()
		{
			// The null check lets teardown go ahead without throwing when the event system
			// instance is already gone.
			if(EventSystem.Instance!=null)
			{
				EventSystem.Instance.SharedSuccessHandler -= SharedSuccessEvent;
			}
		}

		void SharedSuccessEvent(object obj, System.EventArgs arg)
		{
			m_IsShared = 2;
		}

		/// <summary>
		/// Does nothing unless the current level is a weekly battle. GameManager's current level
		/// data must be set before this is called, because the reset button later reads the copy
		/// kept here.
		/// </summary>
		public void InitPanel(List<BlockLimitData> limitList,int score,Texture2D bgtex)
		{
			m_CurrentLevelData = GameManager.Instance.CurrentLevelData;
			if(m_CurrentLevelData != null)
			{
				if(m_CurrentLevelData.LevelType == LevelType.WeekBattle)
				{
					m_IsShared = 0;
					int money = 0 ;

					int jewel = 0;
					// Example: limit counts of 3 and 2 with a PerCashCount of 5 give jewel 5 and
					// money 25.
					for(int i = 0 ; i < limitList.Count; i++)
					{
						jewel += limitList[i].Count;
						money += m_CurrentLevelData.WeekBattle.PerCashCount * limitList[i].Count;
					}

					m_CollectValue = jewel;
					m_ScoreValue = score;

					// Skipped when nothing was collected. The score sent is the weekly score
					// already stored in user data, not the score argument.
					if (jewel > 0)
					{
						//周战记录
						UpdateWeekBattleScoreCmd updateWeekBattleScoreCmd = new UpdateWeekBattleScoreCmd();
						updateWeekBattleScoreCmd.UDID = (string)UserDataManager.Instance.UserInfoData.UDID;
						updateWeekBattleScoreCmd.Score = UserDataManager.Instance.UserInfoData.WeekBattleWeekScore.ToString();
						updateWeekBattleScoreCmd.WeekBattleRankId = UserDataManager.Instance.UserInfoData.WeekBattleRankId.ToString();
						NetworkManager.Instance.Send(updateWeekBattleScoreCmd);
					}

					ActiveData data = ActiveDataManager.Instance.GetData(UserDataManager.Instance.UserInfoData.WeekBattleId);
					// This run's collected count is assigned to the slot chosen by the activity's
					// second argument, replacing whatever that slot held.
					if(data != null && data.ActiveArg2 == "WeekBattle2")
					{
						UserDataManager.Instance.UserInfoData.WeekBattle2CollectMax = jewel;
					}
					else
						UserDataManager.Instance.UserInfoData.WeekBattle1CollectMax = jewel;



					m_RankPanel.InitPanel(GameManager.Instance.CurrentLevel);
					m_DragPanel.Init(this);
					m_Score.text = "X" + jewel;
					m_RewardCoin.text = money.ToString();

					m_SharedRewardButton.Init();
					// Input stays locked until DoSomethingAfterOpenAnim releases it.
					GameUIManager.Instance.LockScreen(true);
					ShowPanelDirect(UIPanelType.WeekBattleEndPanel);


					UserDataManager.Instance.UploadAll(false,false,false);
					// At this point m_IsShared still holds the 0 set above.
					GameAnalysisManager.Instance.SendWeeklyCompleteEvent(m_CollectValue, m_ScoreValue,m_IsShared);
				}
			}
		}

		/// <summary>
		/// Runs after the open animation: it enables drag and share, unlocks the screen and marks
		/// the game as ended.
		/// </summary>
		protected override void DoSomethingAfterOpenAnim()
		{
			m_CanDarg = true;
			GameUIManager.Instance.LockScreen(false);
			GameManager.Instance.IsGameEnd = true;
		}

		public void OnResetButtonClick()
		{
			AudioManager.Instance.PlayButtonClick();
			if(m_CurrentLevelData.LevelType == LevelType.WeekBattle)
			{
				//活动时间范围
				int startTimes = GameConfigDataManager.Instance.WeekBattleCanPlayTime - UserDataManager.Instance.UserInfoData.WeekBattleStartTime ;
				if(startTimes <= 0)
				{
					int cur = UserDataManager.Instance.UserInfoData.WeekBattleBuyTime;
					int max = GameConfigDataManager.Instance.WeekBattleCanBuyTime;
					// Buying is offered only while the number of purchases is below the configured
					// maximum; otherwise a message is shown and nothing resets.
					if(cur < max)
					{
						GameUIManager.Instance.OpenBuyTimePanel(cur, max,UIPanelType.WeekBattlePanel,()=>ResetOkCallBack());
					}
					else
					{

						GameUIManager.Instance.ShowMessage(StringType.HighLevel_NoBuyTime);
					}
				}
				else
				{

					string tips = GameUtility.GetString(StringType.WeekBattle_ResetTip);
					GameUIManager.Instance.OpenConBox(tips,()=>
					                                  {
						ResetOkCallBack();
					}
					                                  );
				}


			}

		}

		/// <summary>
		/// Picks the new random weekly level before firing the three reset events. It then counts
		/// and saves the new start before closing the confirmation box and this panel.
		/// </summary>
		void ResetOkCallBack()
		{
			
			//上传活动开始
			GameAnalysisManager.Instance.SendWeeklyStarEvent();
			
			
			
			GameManager.Instance.CurrentLevel = LevelDataManager.Instance.RandomWeekBattleLevel();
			EventSystem.Instance.FireResetPanDataEvent(this, null);
			EventSystem.Instance.FireResetGamePuzzleEvent(this, null);
			EventSystem.Instance.FireResetGameBattleEvent(this, null);
			UserDataManager.Instance.UserInfoData.WeekBattleStartTime++;
			UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
			GameUIManager.Instance.CloseConBox();
			ClosePanelDirect();
		}
		public override void OnExitButtonClick()
		{
			AudioManager.Instance.PlayButtonClick();
			// Timers are stopped before the world level is loaded.
			UnityTimer.Instance.StopALL();
			LevelManager.Instance.LoadLevel(Level.World);
		}


		public void OnSharedButtonClick()
		{
			// Ignored until the open animation has finished.
			if(m_CanDarg)
			{
				AudioManager.Instance.PlayButtonClick();

				if(UserDataManager.Instance.UserInfoData.HadUDID())
				{
					ActiveData data = ActiveDataManager.Instance.GetData(UserDataManager.Instance.UserInfoData.WeekBattleId);
					if(data == null)
					{
						GameDebug.LogError("Can't find activeId :" + UserDataManager.Instance.UserInfoData.WeekBattleId) ;
						return;
					}
					// The caption joins "Share" with the activity's second argument, and the
					// screenshot path built from it is what gets shared.
					string text = "Share" + data.ActiveArg2;
					string path = ScreenShotManager.Instance.GetWeekBattleShot("WeekBattleShot",m_CollectValue,text);
					PlatFormManager.Instance.ShareImgToWeChatMoments(path);
					// Marks a share as requested; a successful share is reported separately
					// through SharedSuccessEvent.
					m_IsShared = 1;
				}
				else
				{
					GameUIManager.Instance.ShowMessage(StringType.NotHadUDID);
				}



			}
		}

		protected override void DoSomethingAfterCloseAnim()
		{
			// Lets the shared reward button clean up once the close animation ends.
			m_SharedRewardButton.PanelExit();
		}

		public void OnClickReplayButton()
		{
		}

		public void OnDrag(Vector2 delta)
		{
			if (m_CanDarg == true)
			{
				// The move is all or nothing. Starting at y 300, a delta of 30 gives 330, which is
				// outside the open range 0 to 324, so the panel stays where it is rather than
				// stopping at 324.
				float tempPose =  m_LevelPanelUI.localPosition.y+delta.y;
				if(tempPose<324 && tempPose>0)
				{
					m_LevelPanelUI.localPosition += new Vector3(0, delta.y, 0);
				}
			}
		}
		
		public void OnDragEnd(Vector2 delta)
		{

			if (m_CanDarg == true)
			{
				// Snaps to one of the two ends over 0.2 seconds, based on the last drag direction:
				// upward goes to 324, and zero or downward goes to 0.
				if (delta.y > 0)
				{
					m_LevelPanelUI.DOLocalMoveY(324, 0.2f);
				}
				else if (delta.y <= 0)
				{
					m_LevelPanelUI.DOLocalMoveY(0, 0.2f);
				}
			}
		}

		public void OnClick()
		{
		}
	}
}
