/*
 * Shows one stop on the world map as a UI button placed over its 3D button. Init stores the world,
 * the levels of the stop, the 3D object, the position index and the type, then shows it and works
 * out its text and lock. InitPos moves and scales it over the 3D object and must be called again
 * whenever the map moves. A click, wired in Awake, starts the levels, goes to the last map or goes
 * to the next map, according to the type.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Garvibex.UI;
using PelviRio;

namespace Garvibex.World
{
    /// <summary>
    /// 世界地图上的关卡按钮(UI), 跟随3D地图上的按钮位置
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class LevelButton : MonoBehaviour
    {
        public Text m_LevelText;
        public Text m_StarText;
        public Image m_HighLevelIcon;
        public GameObject m_LockObj;
        //当前关卡标记挂点
        public GameObject m_LevelCurrent;
        public GameObject m_LevelCurrentAnim;

        private WorldMain m_World;
        /// <summary>
        /// Starts as an empty list, so the Count checks are valid even before Init.
        /// </summary>
        private List<int> m_Levels = new List<int>();
        private GameObject m_Button3dObj;
        private int m_Index;
        private LevelButtonType m_Type = LevelButtonType.None;
        private bool m_IsHide = false;
        private bool m_IsLock = false;

        public bool IsHide
        {
            get { return m_IsHide; }
        }

        public LevelButtonType Type
        {
            get { return m_Type; }
        }

        void Awake()
        {
            // The listener is added once, so Init can run many times without doubling the clicks.
            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(OnLevelButtonClick);
            }
        }

        public void Init(WorldMain world, List<int> levels, GameObject button3d, int index, LevelButtonType type)
        {
            m_World = world;
            // A null list becomes empty, which leaves a level button with no number, stars or
            // lock.
            m_Levels = levels != null ? levels : new List<int>();
            m_Button3dObj = button3d;
            m_Index = index;
            m_Type = type;
            Hide(false);
            RefreshInfo();
        }

        /// <summary>
        /// 按3D按钮刷新UI位置和显示大小
        /// </summary>
        public void InitPos()
        {
            // A hidden button keeps its last position and scale until it is shown and InitPos runs
            // again.
            if (m_World == null || m_Button3dObj == null || m_IsHide)
            {
                return;
            }
            transform.position = m_World.Get3DToUIPos(m_Button3dObj);
            float scale = m_World.GetButtonShowScale(m_Index);
            transform.localScale = new Vector3(scale, scale, scale);
        }

        public void RefreshInfo()
        {
            m_IsLock = false;
            if (m_Type == LevelButtonType.LevelButton && m_Levels.Count > 0)
            {
                int levelindex = GameUtility.GetLevelByLevelId(m_Levels[0]);
                int currentindex = UserDataManager.Instance.UserLevelData.CurrentLevelIndex;
                // Only the next level past the current one is open; for example, with current
                // index 4, level 5 is open and level 6 is locked.
                m_IsLock = levelindex > currentindex + 1;

                m_LevelText.text = levelindex.ToString();
                if (m_IsLock)
                {
                    m_StarText.text = string.Empty;
                }
                else
                {
                    // Shows the best stars across all levels of the stop, as in "2/3".
                    m_StarText.text = GameUtility.GetMaxStarInLevelList(m_Levels) + "/3";
                }
                RefreshHighLevelIcon();
            }
            else
            {
                if (m_Type == LevelButtonType.EndPortal)
                {
                    m_IsLock = !m_World.CanUseEndPortal;
                }
                m_LevelText.text = string.Empty;
                m_StarText.text = string.Empty;
                m_HighLevelIcon.gameObject.SetActive(false);
            }
            m_LockObj.SetActive(m_IsLock);
        }

        private void RefreshHighLevelIcon()
        {
            HighLevelRewardData highleveldata = null;
            // The high level icon is checked only for stops that hold more than one level, using
            // the first level's reward data.
            if (m_Levels.Count > 1)
            {
                highleveldata = HighLevelRewardDataManager.Instance.GetDataByLevel(m_Levels[0]);
            }
            if (highleveldata != null)
            {
                m_HighLevelIcon.gameObject.SetActive(true);
                m_HighLevelIcon.sprite = SpriteUtility.GetSprite(highleveldata.ShowIconName);
            }
            else
            {
                m_HighLevelIcon.gameObject.SetActive(false);
            }
        }

        public void Hide(bool hide)
        {
            m_IsHide = hide;
            // Also tracked in m_IsHide, which InitPos and clicks check.
            gameObject.SetActive(!hide);
        }

        public LevelScene GetLevelScene()
        {
            // Stays None when the stop has no levels or the first level has no data.
            LevelScene scene = LevelScene.None;
            if (m_Levels.Count > 0)
            {
                LevelData data = LevelDataManager.Instance.GetData(m_Levels[0]);
                if (data != null)
                {
                    scene = data.LevelScene;
                }
            }
            return scene;
        }

        /// <summary>
        /// 点击关卡按钮: 打开关卡界面或使用传送门; 锁住的传送门在下一区域需要解锁时打开解锁界面
        /// </summary>
        public void OnLevelButtonClick()
        {
            // Clicks are ignored until the world is set up and while the button is hidden.
            if (m_World == null || m_IsHide || !m_World.InitWorld)
            {
                return;
            }
            switch (m_Type)
            {
                case LevelButtonType.LevelButton:
                    if (m_IsLock)
                    {
                        GameUIManager.Instance.ShowMessage(StringType.LevelNotReach);
                    }
                    else
                    {
                        GameUIManager.Instance.StartLevel(m_Levels);
                    }
                    break;
                case LevelButtonType.StartPortal:
                    m_World.ChangeLastMap();
                    break;
                case LevelButtonType.EndPortal:
                    // A locked end portal opens the unlock panel only when the unlock type is
                    // NeedRequest; in every other case the click goes on to the next map.
                    if (m_IsLock && UserDataManager.Instance.UserLevelData.CanUnLockType() == UnLockType.NeedRequest)
                    {
                        GameUIManager.Instance.OpenPanel<UnLockPanel>(UIPanelType.UnLockPanel);
                    }
                    else
                    {
                        m_World.ChangeNextMap();
                    }
                    break;
                default:
                    GameDebug.LogWarning("LevelButton click without type:" + transform.name);
                    break;
            }
        }
    }
}
