/*
 * Runs the result screen after a Wanted-type level. InitPanel stores the score and sends it to the
 * leaderboard, fills the grid with the enemies beaten this run and sets the background. It then
 * locks the screen and opens the panel. After the open animation, dragging and sharing are
 * enabled. A 0.6 s timer then unlocks the screen and opens one reward panel per grid item. From
 * here the player can retry (possibly after buying a play), share a screenshot of the last beaten
 * enemies, or leave for the world level. Closing the panel clears the grid, the background and the
 * shared-reward button.
 */
using PelviRio.UI;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using System;
namespace Garvibex.UI
{
    /// <summary>
    /// InitPanel passes this panel to m_DragPanel.Init. OnDrag and OnDragEnd slide m_LevelPanelUI
    /// vertically within the 0 to 324 range.
    /// </summary>
    public class WantedEndPanel : UIPanelBase, IDragPanel
    {
        public UGUI_Gird m_Gird;
        public RankPanel m_RankPanel;
        public Transform m_LevelPanelUI;
        public DragPanel m_DragPanel;

        public GameObject m_LeftArrow;
        public GameObject m_RightArrow;


        public Text m_Score;
        public Text m_NoWanted;
        public Image m_BG;
        public SharedRewardButton m_SharedRewardButton;

        public Image m_ReplayButton;


        /// <summary>
        /// Stays false until DoSomethingAfterOpenAnim runs. It gates dragging, drag snapping and
        /// the share button, so none of them act during the opening animation.
        /// </summary>
        bool m_CanDarg = false;

        private LevelData m_CurrentLevelData;
        private int m_ScoreValue;
        private int m_BeatIndex;
        /// <summary>
        /// Share state: InitPanel sets it to 0, OnSharedButtonClick sets it to 1 after requesting
        /// the share, and SharedSuccessEvent sets it to 2.
        /// </summary>
        private int m_IsShared;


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

        /// <summary>
        /// The null check lets teardown continue when the event system instance is already gone.
        /// </summary>
        void UnRegistEvent()
        {
            if(EventSystem.Instance != null)
            {
                EventSystem.Instance.SharedSuccessHandler -= SharedSuccessEvent;
            }
        }

        /// <summary>
        /// Each frame, an arrow is hidden while the grid reports it is already at that end.
        /// </summary>
        void Update()
        {
            if (m_Gird.enabled)
            {
                m_LeftArrow.SetActive(!m_Gird.IsLeft);
                m_RightArrow.SetActive(!m_Gird.IsRight);
            }
        }

        void SharedSuccessEvent(object obj, EventArgs arg)
        {
            m_IsShared = 2;
        }

        /// <summary>
        /// Does nothing unless the current level is a Wanted level. Items up to beforebeatindex
        /// were beaten in earlier runs, and items after it up to beatindex are first beats. A
        /// beatindex of -1 means nothing was beaten, which shows m_NoWanted.
        /// </summary>
        public void InitPanel(int beforebeatindex,int beatindex,int score, Texture2D bgtex)
        {
            m_CurrentLevelData = GameManager.Instance.CurrentLevelData;
            if (m_CurrentLevelData != null && m_CurrentLevelData.LevelType == LevelType.Wanted)
            {
                // A zero or negative score is neither stored nor sent to the leaderboard.
                if (score > 0)
                {
                    UserDataManager.Instance.UserInfoData.SetWantedScore(m_CurrentLevelData.LevelPool, score);

                    //上传wanted积分至排行榜
                    UpdateWantedScoreCmd cmd = new UpdateWantedScoreCmd();
                    cmd.UDID = UserDataManager.Instance.UserInfoData.UDID;
                    cmd.Score = score.ToString();
                    cmd.Index = m_CurrentLevelData.LevelPool;
                    NetworkManager.Instance.Send(cmd);
                    
                }
                m_NoWanted.enabled = (beatindex < 0);
                // Stores a count rather than an index: beatindex 4 stores 5, and -1 stores 0.
                UserDataManager.Instance.UserInfoData.WantedBeatMax = beatindex+ 1;
                m_RankPanel.InitPanel(GameManager.Instance.CurrentLevel);
                m_DragPanel.Init(this);
                m_IsShared = 0;

                m_BeatIndex = beatindex;
                m_ScoreValue = score;

                m_Score.text = score.ToString();
                RefreshGird(beforebeatindex,beatindex);
                RefreshBG(bgtex);

                m_SharedRewardButton.Init();

                // The screen stays locked until the timer started in DoSomethingAfterOpenAnim
                // unlocks it.
                GameUIManager.Instance.LockScreen(true, true);

                ShowPanelDirect(UIPanelType.WantedEndPanel, true);
                // Builds the analytics reward list from the grid after RefreshGird has filled it.
                // Each item gives FirstDrop for a first beat and NormalDrop otherwise, the same
                // choice the reward panels and WantedItem.Refresh make.
                List<UserItemData> itemlist = new List<UserItemData>();
                for (int i = 0; i < m_Gird.Items.Count; i++)
                {
                    var witem = (WantedItem)m_Gird.Items[i];
                    if (witem.Data.FirstBeat)
                    {
                        itemlist.Add(witem.Data.Data.FirstDrop);
                    }
                    else
                    {
                        itemlist.Add(witem.Data.Data.NormalDrop);
                    }
                }
                GameAnalysisManager.Instance.SendWantedComplete(m_BeatIndex, m_ScoreValue, m_IsShared, itemlist);
                UserDataManager.Instance.UploadAll(false, false, false);
            }
        }

        /// <summary>
        /// Adds only enemies with index up to beatindex, all marked as beaten. An item is a first
        /// beat only when its index is after beforebeatindex. Example: beforebeatindex 1 and
        /// beatindex 3 give items 0 and 1 as repeats and items 2 and 3 as first beats. A beatindex
        /// of -1 leaves the grid empty.
        /// </summary>
        void RefreshGird(int beforebeatindex,int beatindex)
        {
            m_Gird.ClearData(true);
            for(int i = 0; i < m_CurrentLevelData.WantedEnemyList.Count; i++)
            {
                if (i <= beatindex)
                {
                    if (i <= beforebeatindex)
                    {
                        m_Gird.AddData(new WantedItemData(m_CurrentLevelData.WantedEnemyList[i], true, false, null));
                    }
                    else
                    {
                        m_Gird.AddData(new WantedItemData(m_CurrentLevelData.WantedEnemyList[i], true, true, null));
                    }
                }
            }
            m_Gird.Validate();
            // With more than three items, the content scrolls after 0.67 s. The target x is
            // (beatindex - 2) * -140 + 40 and the duration is (beatindex - 2) * 0.17 s. For
            // beatindex 5, that is x = -380 over 0.51 s.
            if(beatindex > 2)
            {
                UnityTimer.Instance.StartTimer(0.67f, ()=> {
                    float pos = (beatindex - 2) * -140 + 40;
                    float time = (beatindex - 2) * 0.17f;
                    m_Gird.Scroll.content.DOAnchorPosX(pos, time);
                });
            }
        }

        protected override void DoSomethingAfterOpenAnim()
        {
            m_CanDarg = true;
            // One reward panel is opened per grid item, using the same first-beat or normal drop
            // choice as the analytics list.
            UnityTimer.Instance.StartTimer(0.6f, () => {
                GameUIManager.Instance.LockScreen(false, true);
                for (int i = 0; i < m_Gird.Items.Count; i++)
                {
                    var witem = (WantedItem)m_Gird.Items[i];
                    if (witem.Data.FirstBeat)
                    {
                        GameUIManager.Instance.OpenGetRewardPanel(witem.Data.Data.FirstDrop);
                    }
                    else
                    {
                        GameUIManager.Instance.OpenGetRewardPanel(witem.Data.Data.NormalDrop);
                    }
                }
                
            });
            // Set immediately, not when the timer fires.
            GameManager.Instance.IsGameEnd = true;
        }

        public void OnResetButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

            if (m_CurrentLevelData.LevelType == LevelType.Wanted)
            {
                // Counts the plays left: allowed plays minus plays already started. Zero or fewer
                // sends the player to the buy path, and ResetOkCallBack runs after a purchase.
                int can = GameConfigDataManager.Instance.WantedCanPlayTime - UserDataManager.Instance.UserInfoData.WantedStartTime;
                if (can <= 0)
                {
                    //购买时间
                    int cur = UserDataManager.Instance.UserInfoData.WantedBuyTime;
                    int uplimit = GameConfigDataManager.Instance.WantedCanBuyTime;

                    if (cur < uplimit)
                    {
                        GameUIManager.Instance.OpenBuyTimePanel(cur, uplimit, UIPanelType.WantedPanel, ResetOkCallBack);
                    }
                    else
                    {
                        GameUIManager.Instance.ShowMessage(StringType.HighLevel_NoBuyTime);
                    }
                }
                else
                {
                    string msg = GameUtility.GetString(StringType.Wanted_ResetTip);
                    GameUIManager.Instance.OpenConBox(msg, ResetOkCallBack);
                }
            }
        }

        /// <summary>
        /// Fires the puzzle and battle reset events, then counts the new play in WantedStartTime
        /// and saves it. ClearBG sends the camera event that shows the battle camera again. Finally
        /// the confirm box and this panel close.
        /// </summary>
        private void ResetOkCallBack()
        {
            GameAnalysisManager.Instance.SendWantedStart();

            EventSystem.Instance.FireResetGamePuzzleEvent(this, null);
            EventSystem.Instance.FireResetGameBattleEvent(this, null);
            UserDataManager.Instance.UserInfoData.WantedStartTime += 1;
            UserDataManager.Instance.WriterToFile(UserDataType.InfoData);
            ClearBG();
            GameUIManager.Instance.CloseConBox();
            ClosePanelDirect();
        }

        public override void OnExitButtonClick()
        {
            AudioManager.Instance.PlayButtonClick();

            // Stops UnityTimer's timers before leaving, so the pending reward and scroll callbacks
            // started here are not left queued.
            UnityTimer.Instance.StopALL();
            LevelManager.Instance.LoadLevel(Level.World);
        }

        public void OnSharedButtonClick()
        {
            if (m_CanDarg) 
            {
                AudioManager.Instance.PlayButtonClick();
                if (UserDataManager.Instance.UserInfoData.HadUDID())
                {
                    List<GameObject> GoList = new List<GameObject>();
                    List<Vector3> posList = new List<Vector3>();
                    // Captures at most the last three items: with 5 items, indexes 2 to 4; with 2
                    // items, indexes 0 and 1.
                    int start = m_Gird.Items.Count - 3;
                    start = start < 0 ? 0 : start;
                    for (int i = start; i < m_Gird.Items.Count; i++)
                    {
                        GoList.Add(m_Gird.Items[i].gameObject);
                        posList.Add(m_Gird.Items[i].transform.localPosition);
                    }
                    string name = ScreenShotManager.Instance.GetWantedShot("WantedShot", GoList, m_ScoreValue);
                    // Puts each captured item back under the scroll content with its saved local
                    // position, zero rotation and unit scale. This undoes any layout change the
                    // capture made.
                    for (int i = 0; i < GoList.Count; i++)
                    {
                        GoList[i].transform.SetParent(m_Gird.Scroll.content.transform);
                        GoList[i].transform.localPosition = posList[i];
                        GoList[i].transform.localEulerAngles = Vector3.zero;
                        GoList[i].transform.localScale = Vector3.one;
                    }
                    PlatFormManager.Instance.ShareImgToWeChatMoments(name);
                    m_IsShared = 1;
                }
                else
                {
                    GameUIManager.Instance.ShowMessage(StringType.NotHadUDID);
                }
            }
        }

        /// <summary>
        /// ClearData(true) and ClearBG repeat work ResetOkCallBack may already have done. ClearBG's
        /// own texture check stops the camera event from being sent twice.
        /// </summary>
        protected override void DoSomethingAfterCloseAnim()
        {
            m_Gird.ClearData(true);
            ClearBG();
            m_SharedRewardButton.PanelExit();
        }

        /// <summary>
        /// A null texture leaves the background as it was. Otherwise the texture is shown and the
        /// battle camera is told to hide (isshow false).
        /// </summary>
        public void RefreshBG(Texture2D tex)
        {
            if(tex != null)
            {
                m_BG.material.mainTexture = tex;
                m_BG.gameObject.SetActive(true);
                SendHideBattleCameraEvent(false);
            }
        }

        /// <summary>
        /// The material's texture doubles as the shown flag, so only the first call after RefreshBG
        /// hides the image and sends the camera event.
        /// </summary>
        void ClearBG()
        {
            if (m_BG.material.mainTexture != null)
            {
                m_BG.gameObject.SetActive(false);
                m_BG.material.mainTexture = null;
                SendHideBattleCameraEvent(true);
            }
        }
        void SendHideBattleCameraEvent(bool isshow)
        {
            var arg = new HideBattleCameraArg();
            arg.isshow = isshow;
            EventSystem.Instance.FireHideBattleCameraEvent(this, arg);
        }

        public void OnClickReplayButton()
        {

        }

        /// <summary>
        /// A move is applied only if the resulting y stays strictly between 0 and 324. An
        /// overshooting delta is dropped, not clamped: y 300 plus delta 30 gives 330, so nothing
        /// moves.
        /// </summary>
        public void OnDrag(Vector2 delta)
        {
            if (m_CanDarg)
            {
                float pos = m_LevelPanelUI.localPosition.y + delta.y;
                if (pos < 324 && pos > 0)
                {
                    m_LevelPanelUI.localPosition = m_LevelPanelUI.localPosition + new Vector3(0, delta.y, 0);
                }
            }
        }
        /// <summary>
        /// Snaps to the top (324) when the last delta pointed upward and to 0 otherwise, tweening
        /// over 0.2 s.
        /// </summary>
        public void OnDragEnd(Vector2 delta)
        {
            if (m_CanDarg)
            {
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
