/*
 * Runs the activities screen: a scrolling grid of ActiveItem entries, and beside it either a
 * dedicated BaseActiveUI subpanel or a generic image panel for the selected activity. InitPanel
 * builds the type-to-subpanel map, fills the grid from ActiveDataManager, selects the first entry,
 * applies any pending new-content badges and shows the panel. Clicking an entry goes through
 * OnActiveClick, which highlights the entry, hides every subpanel and shows the matching one,
 * loading it the first time it is needed. Badge events that arrive while the panel is shown update
 * cached grid objects, and that cache is cleared when the panel exits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    public class ActivePanel : UIPanelBase
    {
        public UGUI_Gird m_Gird;
        public Transform m_ActiveBg;
        public SignPanel m_SignPanel;
        public DailyTaskPanel m_DailyTaskPanel;
        public GameObject m_NormalAcitvePanel;
        public GameObject m_Arrow;
        public GameObject m_LeftArrow;
        public GameObject m_RightArrow;
        public Text m_AcitveName;
        public Image m_AcitveInfo;
        public SignDesPanel m_SignDesObj;
        public TotalSignInfoPanel m_SignInfoPanel;
        public GameObject m_NormalActiveButton;

        ActiveData m_CurrentActiveData;
        /// <summary>
        /// Caches the grid entry object for each activity type. GetItemObj fills it lazily and
        /// OnExitButtonClick empties it.
        /// </summary>
        Dictionary<ActiveType, GameObject> m_ToggleGameObject = new Dictionary<ActiveType, GameObject>();

        /// <summary>
        /// Maps an activity type to its subpanel. A null value means CheckActiveUI loads the
        /// subpanel on demand. A missing key means the type uses the generic panel.
        /// </summary>
        Dictionary<ActiveType, BaseActiveUI> m_UIDic = new Dictionary<ActiveType, BaseActiveUI>(new ActiveTypeCompare());
        private void Start()
        {
            RegistEvent();
        }
        /// <summary>
        /// The order matters. The map must exist before the grid is filled, because RefershGird
        /// selects the first entry. The grid must be filled before badges are applied, because
        /// GetItemObj searches the grid's items.
        /// </summary>
        public void InitPanel()
        {
            InitUIDic();
            RefershGird();
            RefreshAllMask();
            ShowPanelDirect(UIPanelType.ActivePanel, false);
        }

        /// <summary>
        /// Runs every frame while the arrows are shown. It hides the left arrow when the grid is at
        /// its left end and the right arrow when it is at its right end.
        /// </summary>
        private void Update()
        {
            if (m_Arrow.activeSelf)
            {
                m_LeftArrow.SetActive(!m_Gird.IsLeft);
                m_RightArrow.SetActive(!m_Gird.IsRight);
            }
        }

        private void OnDestroy()
        {
            UnRegistEvent();
        }

        /// <summary>
        /// The handler is added in Start and removed in OnDestroy. Removal is skipped when the
        /// event system instance is null.
        /// </summary>
        private void RegistEvent() 
        {
            Singleton<EventSystem>.Instance.RefreshNewMaskHandler += RefreshNewMask;
        }

        private void UnRegistEvent() 
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshNewMaskHandler -= RefreshNewMask;
            }
        }

        protected override void DoSomethingAfterCloseAnim()
        {
            base.DoSomethingAfterCloseAnim();
        }

        /// <summary>
        /// Only turns badges on for the four marked types. Badges are turned off through
        /// RefreshNewMask events or in OnExitButtonClick.
        /// </summary>
        private void RefreshAllMask()
        {
            if (Singleton<GameUIManager>.Instance.GetIsNewMask(NewMaskType.Sign))
            {
                GameUtility.AddNewMask(GetItemObj(ActiveType.Sign), true);
            }
            if (Singleton<GameUIManager>.Instance.GetIsNewMask(NewMaskType.SevenDayReward))
            {
                GameUtility.AddNewMask(GetItemObj(ActiveType.SevenDayReward), true);
            }
            if (Singleton<GameUIManager>.Instance.GetIsNewMask(NewMaskType.DailyTask))
            {
                GameUtility.AddNewMask(GetItemObj(ActiveType.DailyTask), true);
            }
            if (Singleton<GameUIManager>.Instance.GetIsNewMask(NewMaskType.SpeLoginReward))
            {
                GameUtility.AddNewMask(GetItemObj(ActiveType.SpeLoginReward), true);
            }
        }

        /// <summary>
        /// Badge events are ignored while the panel is hidden; RefreshAllMask applies the current
        /// state on the next InitPanel.
        /// </summary>
        void RefreshNewMask(object obj, RefreshNewMaskArg arg)
        {
            if (m_IsPanelShow)
            {
                switch (arg.type)
                {
                    case NewMaskType.Sign:
                        GameUtility.AddNewMask(GetItemObj(ActiveType.Sign), arg.HadNew);
                        break;
                    case NewMaskType.SevenDayReward:
                        GameUtility.AddNewMask(GetItemObj(ActiveType.SevenDayReward), arg.HadNew);
                        break;
                    case NewMaskType.DailyTask:
                        GameUtility.AddNewMask(GetItemObj(ActiveType.DailyTask), arg.HadNew);
                        break;
                    case NewMaskType.SpeLoginReward:
                        GameUtility.AddNewMask(GetItemObj(ActiveType.SpeLoginReward), arg.HadNew);
                        break;
                }
            }
        }

        /// <summary>
        /// Repeats the grid search when the cache has no entry for the type or holds null. Can
        /// return null when no grid entry has that type; the null is stored and retried on the next
        /// call.
        /// </summary>
        GameObject GetItemObj(ActiveType type)
        {
            if (!m_ToggleGameObject.ContainsKey(type) || m_ToggleGameObject[type] == null)
            {
                m_ToggleGameObject[type] = GetItemObjByType(type);
            }

            return m_ToggleGameObject[type];
        }

        /// <summary>
        /// Does a linear search over the grid items, casting each one to ActiveItem, and returns
        /// the first entry whose activity type matches.
        /// </summary>
        GameObject GetItemObjByType(ActiveType type)
        {
            GameObject data = null;

            List<DragItem> itemList = m_Gird.Items;
            for (int i = 0; i < itemList.Count; i++)
            {
                ActiveItem item = (ActiveItem)itemList[i];
                if (item.Data.Data.Type == type)
                {
                    data = item.gameObject;
                    break;
                }
            }

            return data;
        }

        /// <summary>
        /// Filled only once, while the map is still empty. Sign and DailyTask use panels already
        /// assigned in the scene. The four null entries are loaded by name the first time each is
        /// selected.
        /// </summary>
        private void InitUIDic()
        {
            if (m_UIDic.Count == 0)
            {
                m_UIDic[ActiveType.Sign] = m_SignPanel;
                m_UIDic[ActiveType.DailyTask] = m_DailyTaskPanel;
                m_UIDic[ActiveType.OneRMBBuy] = null;
                m_UIDic[ActiveType.SevenDayReward] = null;
                m_UIDic[ActiveType.SpeLoginReward] = null;
                m_UIDic[ActiveType.SixRMBBuy] = null;
            }
        }

        /// <summary>
        /// Rebuilds the grid from all activity data, binds each entry's click to OnActiveClick, and
        /// then selects the first entry if there is one.
        /// </summary>
        private void RefershGird()
        {
            List<ActiveData> activeList = ActiveDataManager.Instance.GetAllActiveData();
            m_Gird.ClearData(true);
            for (int i = 0; i < activeList.Count; i++)
            {
                m_Gird.AddData(new ActiveItemData(activeList[i], OnActiveClick));
            }
            m_Gird.Validate();
            if (activeList.Count > 0)
            {
                OnActiveClick(activeList[0]);
            }

            // When the grid content fits without scrolling, the arrows are hidden and the content
            // is moved right: 120 units for two entries, 40 for three, and left unchanged for any
            // other count.
            if (m_Gird.Scroll.enabled)
            {
                m_Arrow.SetActive(true);
            }
            else
            {
                //摆放点调整
                if (m_Gird.DataCount == 2)
                {
                    m_Gird.SetContentAnchoredPos(new Vector3(120, 0, 0));
                }
                else if (m_Gird.DataCount == 3)
                {
                    m_Gird.SetContentAnchoredPos(new Vector3(40, 0, 0));
                }
                m_Arrow.SetActive(false);
            }
        }

        /// <summary>
        /// The single selection path, used by grid clicks, the first selection and SelectSign.
        /// Everything is hidden first, so only one subpanel is ever visible. If CheckActiveUI finds
        /// or loads a subpanel, that subpanel is shown and initialised with this panel as its
        /// manager. Otherwise the generic panel shows the activity's name and localized image, and
        /// its store button appears only for DisCount.
        /// </summary>
        void OnActiveClick(ActiveData data)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            RefreshSelect(data);
            CloseAllActiveUI();
            m_CurrentActiveData = data;
            if (CheckActiveUI(data.Type))
            {
                m_UIDic[data.Type].gameObject.SetActive(true);
                m_UIDic[data.Type].InitPanel(this, data);
            }
            else
            {
                m_NormalActiveButton.SetActive(data.Type == ActiveType.DisCount);
                m_NormalAcitvePanel.SetActive(true);
                m_AcitveName.text = data.ActiveName;
                SpriteUtility.GetLocalizeSprite(m_AcitveInfo, data.ActiveImage, true);
            }
        }

        void CloseAllActiveUI()
        {
            m_NormalAcitvePanel.SetActive(false);
            foreach (var ui in m_UIDic)
            {
                if (ui.Value != null)
                {
                    ui.Value.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// For a mapped type whose value is null, loads a BaseActiveUI named after the enum value
        /// under m_ActiveBg and stores it, so a successful load happens only once. Returns false
        /// for unmapped types or when loading gives null; a failed load is tried again on the next
        /// selection.
        /// </summary>
        bool CheckActiveUI(ActiveType type)
        {
            bool hasui = false;
            if (m_UIDic.ContainsKey(type))
            {
                if (m_UIDic[type] == null)
                {
                    m_UIDic[type] = Singleton<AssetManager>.Instance.LoadUIScript<BaseActiveUI>(type.ToString(), m_ActiveBg);
                }
                if (m_UIDic[type] != null)
                {
                    hasui = true;
                }
            }
            return hasui;
        }

        /// <summary>
        /// Acts only while the current activity is DisCount: it closes this panel first and then
        /// opens the item store.
        /// </summary>
        public void NormalAcitveOnClick()
        {
            if (m_CurrentActiveData != null && m_CurrentActiveData.Type == ActiveType.DisCount)
            {
                OnExitButtonClick();
                Singleton<GameUIManager>.Instance.OpenStorePanel(StoreType.Item);
            }
        }

        /// <summary>
        /// Compares ActiveData instances by reference, not by type.
        /// </summary>
        void RefreshSelect(ActiveData data)
        {
            for (int i = 0; i < m_Gird.Items.Count; i++)
            {
                ActiveItem item = (ActiveItem)m_Gird.Items[i];
                if (item.Data.Data == data)
                {
                    item.Select(true);
                }
                else
                {
                    item.Select(false);
                }
            }
        }

        /// <summary>
        /// Lets DailyTaskPanel switch the view to the sign-in activity. Does nothing when no grid
        /// entry has the Sign type.
        /// </summary>
        public void SelectSign()
        {
            for (int i = 0; i < m_Gird.Items.Count; i++)
            {
                ActiveItem item = (ActiveItem)m_Gird.Items[i];
                if (item.Data.Data.Type == ActiveType.Sign)
                {
                    OnActiveClick(item.Data.Data);
                    break;
                }
            }
        }

        /// <summary>
        /// Besides closing the panel, clears the badge on every cached entry and empties the cache,
        /// so the next InitPanel rebuilds the cache from a new grid.
        /// </summary>
        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);

            foreach (var obj in m_ToggleGameObject)
            {
                if (obj.Value != null)
                {
                    GameUtility.AddNewMask(obj.Value, false);
                }
            }
            m_ToggleGameObject.Clear();
        }

        public void OnSignDesButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_SignDesObj.ShowPanel(UIPanelType.SignDesPanel, true, true);
        }

        public void OnSignMoreButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_SignInfoPanel.InitPanel();
        }
    }
}
