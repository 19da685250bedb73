/*
 * Shows the world map as a drum that rolls around its x axis: each map land sits 90 degrees
 * further round m_MapRoot, and drag input sets a roll speed that Update turns into m_RollAngle,
 * with damping and a spring back past the first and last active buttons. As the angle changes, the
 * code switches land objects on and off, blends fog and sky, cloud, moon and star colours between
 * neighbouring lands, raises LevelLockT near the end, and moves a fixed pool of 2D LevelButton
 * scripts over the 3D button markers in view. Start registers event handlers and calls
 * InitWorldMap, which builds the lists and, one frame later, places the player's and friends'
 * markers and starts a tutorial or the unlock and move-to-next-level flow. Changing to another
 * land goes through ClearData and InitWorldMap again behind a loading panel, spread over frames
 * with UnityTimer.
 */
using UnityEngine;
using Garvibex.UI;
using System.Collections.Generic;
using DG.Tweening;
using PelviRio;

namespace Garvibex.World
{
    /// <summary>
    /// m_DragPanel is given this instance in InitWorldMap as its IDragPanel, and the three
    /// IDragPanel methods below take the drag and click input.
    /// </summary>
    public class WorldMain : MonoBehaviour,IDragPanel
    {
        public Canvas m_LevelButtonPanel;
        public Canvas m_MainUIRoot;
        [Multiline(3)]
        public int m_RollSpeed = 1;
        /// <summary>
        /// Written by RefreshCloud as the fraction of m_StartShowCloudAngle the roll has covered on
        /// its way to LimitMaxAngle. The map-change methods preset it to 0 (next land) or 1
        /// (previous or selected land) before rebuilding.
        /// </summary>
        public float LevelLockT;
        /// <summary>
        /// Damping factor used while the roll angle is inside the start offset to LimitMaxAngle
        /// range.
        /// </summary>
        public float m_NormalRollRATIO = 5;
        /// <summary>
        /// Stronger damping used when the map is already past a limit and still moving further away
        /// from the range.
        /// </summary>
        public float m_LimitRollRATIO = 15;
        /// <summary>
        /// Overshoot in degrees allowed past either limit; UpdateMapRoll clamps each step so the
        /// angle stays within m_MapStartRollOffset - m_LimitAngle and LimitMaxAngle + m_LimitAngle.
        /// </summary>
        public float m_LimitAngle = 20;
        /// <summary>
        /// Speed given to the map when it is out of range and almost still, so that it rolls back
        /// toward the range on its own.
        /// </summary>
        public float m_AutoRollSpeed = 100;

        public float m_RollOffset = 20;
        /// <summary>
        /// Width in degrees of the band before LimitMaxAngle over which RefreshCloud raises
        /// LevelLockT from 0 to 1.
        /// </summary>
        public float m_StartShowCloudAngle = 30;

        public WorldMainPanel m_WorldMainUI;
        public DragPanel m_DragPanel;
        public Camera m_WorldCamera;
        public Camera m_3DUICamera;
        public GameObject m_MapRoot;
        public GameObject m_WorldChangeLoadingPanel;

        [Multiline(3)]
        public float m_AutoRollRATIO;
        /// <summary>
        /// Roll velocity: set by OnDrag, decayed in UpdateMapRoll and snapped to zero by
        /// IsSpeedZero; Update does its work only while it is non-zero or an auto move is running.
        /// </summary>
        private float m_CurrentSpeed = 0;
        public float CurrentSpeed
        {
            get { return m_CurrentSpeed; }
        }
        /// <summary>
        /// Current roll of the drum in degrees, kept in step with every rotation applied to
        /// m_MapRoot; dividing it by 90 gives the land index.
        /// </summary>
        private float m_RollAngle = 0;
        private float m_ManualRoll = 0;
        /// <summary>
        /// Damping factor currently in effect; UpdateMapRoll picks one of the three ratios above on
        /// each frame, and InitWorldMap starts it at 0.5.
        /// </summary>
        private float m_RollRATIO = 0;
        /// <summary>
        /// True while the angle is outside the allowed range; a held finger then no longer stops
        /// the damping.
        /// </summary>
        private bool m_InAutoRoll = false;
        /// <summary>
        /// Land index seen by RefreshMapShow last time, so lands are only toggled when the index
        /// changes.
        /// </summary>
        private int m_LastCurrentLand = 0;
        /// <summary>
        /// False while a map is being built or replaced; Update skips all its work until
        /// InitWorldMap's deferred step sets it.
        /// </summary>
        private bool m_InitWorld = false;
        public bool InitWorld
        {
            get{ return m_InitWorld; }
        }

        /// <summary>
        /// A 3D button marker found on a land, with the angles used to place the camera on it and
        /// decide when it counts as shown.
        /// </summary>
        private class LevelButtonObj
        {
            public GameObject LevelButton3dObj;
            public int LandIndex;
            /// <summary>
            /// Elevation of the marker in its land's local space, negative when its local y is
            /// below zero.
            /// </summary>
            public float Angle;
            /// <summary>
            /// Roll angle beyond which the marker counts as reached: LandIndex * 90 + Angle -
            /// m_LevelButtonAngleOffset. For land 2, Angle 30 and offset 25 this is 185.
            /// </summary>
            public float StartShowAngle;
            /// <summary>
            /// Pooled 2D button currently bound to this marker, or null when the marker lies
            /// outside the shown window.
            /// </summary>
            public LevelButton Script;
            public Renderer ButtonRender;
        }

        /// <summary>
        /// Level index the map was built for; MoveToNextLevel measures its move from this level to
        /// the next one.
        /// </summary>
        private int m_NowLevel = 0;
        private bool m_InTutorial = false;
        private bool m_CloudShowMax = false;
        /// <summary>
        /// Active markers, in the same order as m_LevelInMap: an optional start portal, the
        /// unlocked levels, then an optional end portal. It is always a prefix of
        /// m_AllLevelButtonList.
        /// </summary>
        private List<LevelButtonObj> m_LevelButtonMap = new List<LevelButtonObj>();
        /// <summary>
        /// Every tagged marker of the loaded map, in land order; UnLockAnim takes newly unlocked
        /// markers from it.
        /// </summary>
        private List<LevelButtonObj> m_AllLevelButtonList = new List<LevelButtonObj>();
        /// <summary>
        /// Loaded lands; the land at index i is rotated to i * 90 degrees.
        /// </summary>
        private List<MapLandObj> m_LevelLandMap = new List<MapLandObj>();
        /// <summary>
        /// Number of lands per loaded map; InitMapLand adds one entry and ClearData empties it, so
        /// between changes it holds a single count.
        /// </summary>
        private List<int> m_LevelLandCount = new List<int>();
        /// <summary>
        /// Level ids for each button, with an empty list inserted at the front for a start portal
        /// and appended for an end portal, so its indices match m_LevelButtonMap.
        /// </summary>
        private List<List<int>> m_LevelInMap = new List<List<int>>();
        /// <summary>
        /// Pool of 2D buttons, created once and not cleared by ClearData, so it is reused by each
        /// map built later.
        /// </summary>
        private List<LevelButton> m_LevelButtonScript = new List<LevelButton>();
        /// <summary>
        /// Index in m_LevelButtonMap of the first button bound to the pool on the last
        /// InitButtonPos pass.
        /// </summary>
        private int m_NowStartShowButton = 0;
        /// <summary>
        /// Pool size, and the number of consecutive buttons InitButtonPos keeps bound.
        /// </summary>
        private int m_ShowButtonDefaultCount = 15;
        /// <summary>
        /// Lowest normal roll angle, read from the land prefab's MapLandManager; also the angle
        /// used for level 0.
        /// </summary>
        private float m_MapStartRollOffset = 0;
        /// <summary>
        /// Degrees the roll stays behind a level's marker when the camera is placed on it; it is
        /// also added to the roll to choose which land's fog and colours apply.
        /// </summary>
        public float m_CurrentLevelOffAngle = 35;
        public float m_LevelButtonDisOffset = 25;
        public float m_LevelButtonAngleOffset = 25;
        /// <summary>
        /// Roll angle of the last active button, no lower than m_MapStartRollOffset; set by
        /// ResetMaxAngle.
        /// </summary>
        private float LimitMaxAngle;
        /// <summary>
        /// True during the MoveToNextLevel tween: IsSpeedZero then returns false so Update keeps
        /// running, and InitButtonPos leaves the markers alone.
        /// </summary>
        private bool m_IsInAutoMove = false;
        /// <summary>
        /// Set whenever a land blend has changed render settings, so RefreshMapLandSetting restores
        /// the land's own values once when the blend band is left.
        /// </summary>
        private bool m_HadChangeSetting = false;
        private bool m_HadStartTutorial = false;
        public int m_DefualtShowLevel = 3;
        /// <summary>
        /// FromLevel of the loaded land, the level index of the first non-portal button.
        /// </summary>
        private int m_LevelButtonMapStartFrom = 0;

        private bool m_CanShowEndPortal = false;
        private bool m_HadShowStartPortal = false;
        private bool m_CanUseEndPortal = false;
        public bool HadShowStartPortal
        {
            get { return m_HadShowStartPortal; }
        }
        public bool CanUseEndPortal
		{
			get { return m_CanUseEndPortal; }
		}

        /// <summary>
        /// Id of the loaded land, used to look up the previous and next lands and the land's
        /// EndLevel.
        /// </summary>
        private int m_CurrentMapLandId = 1;
        /// <summary>
        /// Level index where the player's marker sits; -1 means AnalysisCurrentLevel has not yet
        /// worked it out.
        /// </summary>
        private int m_CurrentLevel = -1;

        private GameObject m_MapLand = null;

        //当前关卡特效
        private GameObject m_CurrentObj = null;
        private Animator m_CurrentObjAnimator = null;
        private GameObject m_CurrentAnimObj = null;

        /// <summary>
        /// One entry per level index that a friend has reached; InitFriendLevelCurrent keeps the
        /// first friend found for each level, and ClearData does not empty it.
        /// </summary>
        private Dictionary<int, FirendLevelCurrentObj> m_FriendsLevelCurrent = new Dictionary<int, FirendLevelCurrentObj>();

        public MeshRenderer m_SkyMat;
        public MeshRenderer m_CloudMat;
        public MeshRenderer m_MoonMat;
        public MeshRenderer m_StarMat;
        /// <summary>
        /// Depth thresholds and brightness values used by RefreshFlare.
        /// </summary>
        public FlareLightLimite m_FlaerLight;

        private float deltaTime
        {
            get
            {
                return Time.deltaTime;
            }
        }

        void Awake()
        {
            // Sends the analytics event and announces m_3DUICamera to the listeners of the
            // refresh-camera event.
            GameAnalysisManager.Instance.SendFinishEnterMap();
            RefreshGameUICameraArg arg = new RefreshGameUICameraArg();
            arg.mainCamera = m_3DUICamera;
            EventSystem.Instance.FireRefreshGameUICameraEvent(this, arg);
        }

        // Use this for initialization
        void Start()
        {
            m_InitWorld = false;
            // Registered before the map is built; OnDestroy removes the same five handlers.
            RegistEvent();
            // Builds the map around GameManager's current level index.
            InitWorldMap(GameManager.Instance.CurrentIndex);
            PlatFormManager.Instance.DoSomethingAftterInWorld();
        }

        void OnDestroy()
        {
            UnRegistEvent();
        }

		/// <summary>
		/// Resets the state of one map before InitWorldMap builds another. It leaves the button
		/// pool, the player and friend markers and m_CanUseEndPortal as they are.
		/// </summary>
		void ClearData()
		{
			if (m_MapLand != null)
			{
				Destroy(m_MapLand);
			}

			m_LevelButtonMap.Clear();
            m_AllLevelButtonList.Clear();
			m_LevelLandMap.Clear();
            m_LevelLandCount.Clear();
            m_LevelInMap.Clear();

            m_CurrentSpeed = 0;

            m_LevelButtonMapStartFrom = 0;
            m_CanShowEndPortal = false;
            m_CurrentLevel = -1;
            m_HadShowStartPortal = false;
            m_CloudShowMax = false;
		}

        void RegistEvent()
        {
            EventSystem.Instance.RefreshCurrentLevelHandler += RefershCurrentLevelEvent;
            EventSystem.Instance.UnLockLevelHandler += UnLockAnim;
            EventSystem.Instance.RefreshPortraitHandler += RefreshPortrait;
			EventSystem.Instance.HideWorldCameraHandler += HideWorldMap;
            EventSystem.Instance.ShowMainUIHandler += ShowMainUI;
        }

        void UnRegistEvent()
        {
            // OnDestroy can run when EventSystem.Instance is null, and then there are no handlers
            // to remove.
            if (EventSystem.Instance != null)
            {
                EventSystem.Instance.RefreshCurrentLevelHandler -= RefershCurrentLevelEvent;
                EventSystem.Instance.UnLockLevelHandler -= UnLockAnim;
                EventSystem.Instance.RefreshPortraitHandler -= RefreshPortrait;
				EventSystem.Instance.HideWorldCameraHandler -= HideWorldMap;
                EventSystem.Instance.ShowMainUIHandler -= ShowMainUI;
            }
        }

        public void OnDrag(Vector2 delta)
        {
            // An upward drag clears the latch so that RefreshCloud measures the cloud again.
            if (delta.y > 0)
            {
                m_CloudShowMax = false;
            }
            // Turns pixels per frame into a speed, with a downward drag rolling the angle forward:
            // delta.y -6 over a 0.02 s frame gives -300 / -30 = 10.
            m_CurrentSpeed = delta.y / deltaTime / -30;
            m_WorldMainUI.CloseMoreMenu();
        }

        public void OnDragEnd(Vector2 delta)
        {

        }

        public void OnClick()
        {
            m_WorldMainUI.CloseMoreMenu();
        }

        // Update is called once per frame
        void Update()
        {
            // Nothing runs while the map is being built or is at rest; during a tutorial the roll
            // and land updates are skipped but cloud, buttons and UI still refresh.
            if (m_InitWorld && !IsSpeedZero())
            {
                if (!GameUIManager.Instance.InTutorial)
                {
                    UpdateMapRoll();
                    RefreshMapShow();
                    RefreshMapLandSetting();
                }

                RefreshCloud();
                InitButtonPos();

                m_WorldMainUI.RefreshUIByWorldMnager();
            }
        }

        private bool IsSpeedZero()
        {
            // During an auto move the speed is zero but the tween still changes m_RollAngle, so
            // this reports movement for the whole move.
            bool ret = false;
            if (!m_IsInAutoMove)
            {
                if (m_CurrentSpeed == 0)
                {
                    ret = true;
                }
                else if (m_CurrentSpeed < 0.01f && m_CurrentSpeed > -0.01f)
                {
                    m_CurrentSpeed = 0;
                    ret = true;
                }
            }
            return ret;
        }

        void UpdateMapRoll()
        {
            // A finger that is down and moving or just landed keeps the speed as it is; a resting
            // finger, no touch, or a spring back lets it decay.
            if (Input.touchCount > 0 && !m_InAutoRoll)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Began)
                {
                }
                else
                {
                    // Mathf.Lerp clamps its factor to 1; with ratio 5 and a 0.02 s frame the speed
                    // loses 10 percent each frame.
                    m_CurrentSpeed = Mathf.Lerp(m_CurrentSpeed, 0, m_RollRATIO * Time.deltaTime);
                }
            }
            else
            {
                m_CurrentSpeed = Mathf.Lerp(m_CurrentSpeed, 0, m_RollRATIO * Time.deltaTime);
            }

            // Below the first button: an almost still or backward-drifting map gets the forward
            // spring-back speed, while a map still moving backward fast is braked harder first.
            if (m_RollAngle < m_MapStartRollOffset)
            {
                m_InAutoRoll = true;
                if (m_CurrentSpeed <= 0 && m_CurrentSpeed > -2)
                {
                    m_CurrentSpeed = m_AutoRollSpeed;
                    m_RollRATIO = m_AutoRollRATIO;
                }
                else if (m_CurrentSpeed < 0)
                {
                    m_RollRATIO = m_LimitRollRATIO;
                }
            }
            else if (m_RollAngle > LimitMaxAngle)
            {
                m_InAutoRoll = true;
                if (m_CurrentSpeed >= 0 && m_CurrentSpeed < 2)
                {
                    m_CurrentSpeed = -m_AutoRollSpeed;
                    m_RollRATIO = m_AutoRollRATIO;
                }
                else if (m_CurrentSpeed > 0)
                {
                    m_RollRATIO = m_LimitRollRATIO;
                }
            }
            else
            {
                m_RollRATIO = m_NormalRollRATIO;
            }


            // Degrees to roll this frame.
            float speedRoll = m_CurrentSpeed * m_RollSpeed * deltaTime;

            if (speedRoll != 0)
            {
                // Clamp the step to the overshoot range. With LimitMaxAngle 200, m_LimitAngle 20,
                // angle 215 and a step of 10, the step is cut to 5 and the angle stops at 220.
                if (speedRoll + m_RollAngle > LimitMaxAngle + m_LimitAngle)
                {
                    speedRoll = (LimitMaxAngle + m_LimitAngle) - m_RollAngle;
                }
                else if (speedRoll + m_RollAngle < m_MapStartRollOffset - m_LimitAngle)
                {
                    speedRoll = (m_MapStartRollOffset - m_LimitAngle) - m_RollAngle;
                }
                // The root turns by the negative step, and m_RollAngle gets the same step so the
                // two stay in step.
                m_MapRoot.transform.Rotate(new Vector3(-speedRoll, 0, 0));
                m_RollAngle += speedRoll;
                m_ManualRoll += speedRoll;
            }

            // The spring back ends only once the angle is strictly inside the range again.
            if (m_InAutoRoll && m_RollAngle > m_MapStartRollOffset && m_RollAngle < LimitMaxAngle)
            {
                m_InAutoRoll = false;
            }
        }

        void RefreshMapShow()
        {
            // The cast applies before the division, so this is integer division of the truncated
            // angle: 200.7 degrees gives land 2.
            int currentLand = (int)m_RollAngle / 90;
            if (currentLand >= 0 && currentLand != m_LastCurrentLand)
            {
                m_LastCurrentLand = currentLand;
                // Keeps the current land and its two neighbours active and hides the rest.
                // InitMapLand leaves only lands 0 and 1 active, which matches land 0 set in
                // InitWorldMap.
                for (int i = 0; i < m_LevelLandMap.Count; i++)
                {
                    if (i >= (currentLand - 1) && i <= (currentLand + 1))
                    {
                        m_LevelLandMap[i].GameObj.SetActive(true);
                    }
                    else
                    {
                        m_LevelLandMap[i].GameObj.SetActive(false);
                    }
                }
            }
        }

        void RefreshMapLandSetting()
        {
            // Chooses the land from the roll plus m_CurrentLevelOffAngle, and the whole degree
            // within it; the part of the code that reads the land map needs the index below the
            // land count.
            int currentLand = (int)(m_RollAngle + m_CurrentLevelOffAngle) / 90;
            
            if(currentLand < m_LevelLandMap.Count)
            {
                float t = 0;

                int theNextLand = currentLand + 1;
                int theLastLand = currentLand - 1;
                int angleInLand = (int)(m_RollAngle + m_CurrentLevelOffAngle) % 90;

                MapLandObj currentObj = m_LevelLandMap[currentLand];
                MapLandObj theNextLandObj = null;
                if (m_LevelLandMap.Count > theNextLand)
                {
                    theNextLandObj = m_LevelLandMap[theNextLand];
                }
                MapLandObj theLastLandObj = null;
                if (currentLand > 0)
                {
                    theLastLandObj = m_LevelLandMap[theLastLand];
                }

                // Flares are updated for the current and next land only; RefreshFlare skips a null
                // land.
                RefreshFlare(currentObj);
                RefreshFlare(theNextLandObj);

                // After the current land's StartChangeAngle, blend toward the next land. t runs
                // from 0 at StartChangeAngle to 1 at the next land's EndChangeAngle: with 60 and
                // 20, angleInLand 75 gives t = 15 / 50 = 0.3.
                if (angleInLand > currentObj.StartChangeAngle && theNextLandObj != null)
                {
                    t = (float)(angleInLand - currentObj.StartChangeAngle) / (90 - currentObj.StartChangeAngle + theNextLandObj.EndChangeAngle);

                    if (currentObj.FogColor != theNextLandObj.FogColor)
                    {
                        RenderSettings.fogColor = MathUtility.LerpColor(currentObj.FogColor, theNextLandObj.FogColor, t);
                        m_HadChangeSetting = true;
                    }
                    if (currentObj.FogSetting != theNextLandObj.FogSetting)
                    {
                        RenderSettings.fogStartDistance = Mathf.Lerp(currentObj.FogSetting.x, theNextLandObj.FogSetting.x, t);
                        RenderSettings.fogEndDistance = Mathf.Lerp(currentObj.FogSetting.y, theNextLandObj.FogSetting.y, t);
                        m_HadChangeSetting = true;
                    }
                    if (currentObj.SkyColor != theNextLandObj.SkyColor)
                    {
                        m_SkyMat.material.color = MathUtility.LerpColor(currentObj.SkyColor, theNextLandObj.SkyColor, t);
                        m_HadChangeSetting = true;
                    }
                    if (currentObj.CloudColor != theNextLandObj.CloudColor)
                    {
                        m_CloudMat.material.color = MathUtility.LerpColor(currentObj.CloudColor, theNextLandObj.CloudColor, t);
                        m_HadChangeSetting = true;
                    }
                    if (currentObj.MoonColor != theNextLandObj.MoonColor)
                    {
                        m_MoonMat.material.color = MathUtility.LerpColor(currentObj.MoonColor, theNextLandObj.MoonColor, t);
                        m_HadChangeSetting = true;
                    }
                    if (currentObj.StarColor != theNextLandObj.StarColor)
                    {
                        // Star colour is written through sharedMaterial, which changes the
                        // material asset shared by every renderer using it, while the other
                        // colours go through per-renderer material copies.
                        m_StarMat.sharedMaterial.color = MathUtility.LerpColor(currentObj.StarColor, theNextLandObj.StarColor, t);
                        m_HadChangeSetting = true;
                    }
                }
                else if(theLastLandObj != null && angleInLand < currentObj.EndChangeAngle)
                {
                    t = (float)(angleInLand - theLastLandObj.StartChangeAngle + 90) / (90 - theLastLandObj.StartChangeAngle + currentObj.EndChangeAngle);

                    if (theLastLandObj.FogColor != currentObj.FogColor)
                    {
                        RenderSettings.fogColor = MathUtility.LerpColor(theLastLandObj.FogColor, currentObj.FogColor, t);
                        m_HadChangeSetting = true;
                    }
                    if (theLastLandObj.FogSetting != currentObj.FogSetting)
                    {
                        RenderSettings.fogStartDistance = Mathf.Lerp(theLastLandObj.FogSetting.x, currentObj.FogSetting.x, t);
                        RenderSettings.fogEndDistance = Mathf.Lerp(theLastLandObj.FogSetting.y, currentObj.FogSetting.y, t);
                        m_HadChangeSetting = true;
                    }
                    if (theLastLandObj.SkyColor != currentObj.SkyColor)
                    {
                        m_SkyMat.material.color = MathUtility.LerpColor(theLastLandObj.SkyColor, currentObj.SkyColor, t);
                        m_HadChangeSetting = true;
                    }
                    if (theLastLandObj.CloudColor != currentObj.CloudColor)
                    {
                        m_CloudMat.material.color = MathUtility.LerpColor(theLastLandObj.CloudColor, currentObj.CloudColor, t);
                        m_HadChangeSetting = true;
                    }
                    if (theLastLandObj.MoonColor != currentObj.MoonColor)
                    {
                        m_MoonMat.material.color = MathUtility.LerpColor(theLastLandObj.MoonColor, currentObj.MoonColor, t);
                        m_HadChangeSetting = true;
                    }
                    if (theLastLandObj.StarColor != currentObj.StarColor)
                    {
                        m_StarMat.sharedMaterial.color = MathUtility.LerpColor(theLastLandObj.StarColor, currentObj.StarColor, t);
                        m_HadChangeSetting = true;
                    }
                }
                else if(m_HadChangeSetting)
                {
                    m_HadChangeSetting = false;
                    ResetMapLandObjSetting();
                }
            }
        }

        private void ResetMapLandObjSetting()
        {
            // Snaps fog and sky colours to the exact values of the land chosen by the same index
            // as RefreshMapLandSetting; used after a blend and when a map or level is first shown.
            int currentLand = (int)(m_RollAngle + m_CurrentLevelOffAngle) / 90;
            MapLandObj currentObj = m_LevelLandMap[currentLand];
            if (currentObj != null)
            {
                RenderSettings.fogColor = currentObj.FogColor;
                RenderSettings.fogStartDistance = currentObj.FogSetting.x;
                RenderSettings.fogEndDistance = currentObj.FogSetting.y;

                m_SkyMat.material.color = currentObj.SkyColor;
                m_CloudMat.material.color = currentObj.CloudColor;
                m_MoonMat.material.color = currentObj.MoonColor;
                m_StarMat.sharedMaterial.color = currentObj.StarColor;
            }
        }

        void RefreshCloud()
        {
            if (!m_CloudShowMax)
            {
                // While not latched, the cloud ratio rises over the last m_StartShowCloudAngle
                // degrees before LimitMaxAngle. With 30 and LimitMaxAngle 200, an angle of 185
                // gives (185 + 30 - 200) / 30 = 0.5.
                bool needShow = (m_RollAngle + m_StartShowCloudAngle) > LimitMaxAngle ? true : false;

                if (needShow)
                {
                    float showRatio = (m_RollAngle + m_StartShowCloudAngle - LimitMaxAngle) / m_StartShowCloudAngle;
                    LevelLockT = showRatio;
                    // The ratio is not clamped; once it reaches 1 the latch freezes LevelLockT
                    // until an upward drag, an unlock or a level refresh clears it.
                    if (showRatio >= 1)
                    {
                        m_CloudShowMax = true;
                    }
                }
                else
                {
                    LevelLockT = 0;
                }
            }
        }

        void RefreshFlare(MapLandObj obj)
        {
            if (obj != null)
            {
                if (obj.LensFlares.Count > 0)
                {
                    // Flare depth is measured as a fraction of the distance from the camera plane
                    // to the cloud plane along z.
                    float toP = m_WorldCamera.transform.position.z;
                    float fromP = Mathf.Abs(m_CloudMat.transform.position.z - toP);
                    float normalRatio = m_FlaerLight.MiddleRatio - m_FlaerLight.BottomRatio;
                    for (int i = 0; i < obj.LensFlares.Count; i++)
                    {
                        LensFlare f = obj.LensFlares[i];
                        // Flares below y 0 or beyond z 0 are left at their current brightness.
                        if (f.transform.position.y < 0 || f.transform.position.z > 0)
                        {
                            continue;
                        }
                        // Above TopRatio the flare is off, between Middle and Top it is at
                        // TopLight, below Bottom at BottomLight, and between Bottom and Middle it
                        // is blended. With Bottom 0.2 and Middle 0.6, a fraction of 0.4 gives the
                        // midpoint.
                        float fromRatio = (f.transform.position.z - toP) / fromP;
                        if (fromRatio > m_FlaerLight.TopRatio)
                        {
                            f.brightness = 0;
                        }
                        else if (fromRatio > m_FlaerLight.MiddleRatio)
                        {
                            f.brightness = m_FlaerLight.TopLight;
                        }
                        else if (fromRatio > m_FlaerLight.BottomRatio)
                        {
                            f.brightness = Mathf.Lerp(m_FlaerLight.BottomLight, m_FlaerLight.TopLight, (fromRatio - m_FlaerLight.BottomRatio) / normalRatio);
                        }
                        else
                        {
                            f.brightness = m_FlaerLight.BottomLight;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 进入下一大关
        /// </summary>
        public void ChangeNextMap()
        {
            // Moves on only when the end portal is usable and a next land exists; otherwise it
            // shows one of two messages depending on whether a next land exists below
            // OpenLevelCount.
            MapLandData nextland = MapLandDataManager.Instance.GetData(m_CurrentMapLandId + 1);
            if (m_CanUseEndPortal)
            {
                if (nextland != null)
                {
                    m_WorldChangeLoadingPanel.SetActive(true);
                    // Stopping Update first keeps the per-frame code away from the lists while
                    // they are torn down.
                    m_InitWorld = false;
                    GameManager.Instance.CurrentLevel = LevelDataManager.Instance.GetLevelIdByIndex(nextland.FromLevel);
                    // The rebuild runs one frame after the loading panel is activated; unused
                    // assets are unloaded and the panel is hidden one frame after that.
                    UnityTimer.Instance.WaitForFrame(1, delegate ()
                    {
                        ClearData();
                        LevelLockT = 0;
                        // The next land opens at its first level.
                        InitWorldMap(nextland.FromLevel);
                        UnityTimer.Instance.WaitForFrame(1, delegate ()
                        {
                            Resources.UnloadUnusedAssets();
                            m_WorldChangeLoadingPanel.SetActive(false);
                        });
                    });

                    //这里需要立即转入下一bigmap
                }
            }
            else
            {
                // Message when there is no next land or it starts at or beyond the open level
                // count.
                if (nextland == null || (nextland != null && nextland.FromLevel >= GameConfigDataManager.Instance.OpenLevelCount))
                {
                    GameUIManager.Instance.ShowMessage(StringType.WorldMain_EndPortal_NoNextTip);
                }
                else
                {
                    GameUIManager.Instance.ShowMessage(StringType.WorldMain_EndPortal_HadNextTip);
                }
            }
        }

        /// <summary>
        /// 进入上一大关
        /// </summary>
        public void ChangeLastMap()
        {
            // Same frame-by-frame sequence as ChangeNextMap, but it opens the previous land at its
            // last level with LevelLockT preset to 1; no portal check is made.
            MapLandData lastland = MapLandDataManager.Instance.GetData(m_CurrentMapLandId - 1);
            if (lastland != null)
            {
                m_WorldChangeLoadingPanel.SetActive(true);
                m_InitWorld = false;
                GameManager.Instance.CurrentLevel = LevelDataManager.Instance.GetLevelIdByIndex(lastland.EndLevel);
                UnityTimer.Instance.WaitForFrame(1, delegate ()
                {
                    ClearData();
                    LevelLockT = 1;
                    InitWorldMap(lastland.EndLevel);
                    UnityTimer.Instance.WaitForFrame(1, delegate ()
                    {
                        Resources.UnloadUnusedAssets();
                        m_WorldChangeLoadingPanel.SetActive(false);
                    });
                });
            }
        }

        /// <summary>
        /// 直接传送到大关卡
        /// </summary>
        /// <param name="level"></param>
        private void ChangeToSelectLand(int level)
        {
            // Switches to whichever land holds the given level index and opens it there; used when
            // a level refresh names a level in another land.
            MapLandData land = MapLandDataManager.Instance.GetDataByLevel(level);
            if (land != null)
            {
                m_WorldChangeLoadingPanel.SetActive(true);
                m_InitWorld = false;
                GameManager.Instance.CurrentLevel = LevelDataManager.Instance.GetLevelIdByIndex(level);
                UnityTimer.Instance.WaitForFrame(1, delegate ()
                {
                    ClearData();
                    LevelLockT = 1;
                    InitWorldMap(level);
                    UnityTimer.Instance.WaitForFrame(1, delegate ()
                    {
                        Resources.UnloadUnusedAssets();
                        m_WorldChangeLoadingPanel.SetActive(false);
                    });
                });
            }
        }

        /// <summary>
        /// 世界初始入口
        /// </summary>
        /// <param name="nowlevel"></param>
        private void InitWorldMap(int nowlevel)
        {
            // Builds the map for a level index. When the current level data is neither Normal nor
            // High, the last normal level is used instead. Order matters: InitMapLand sets the
            // roll to the start offset and fills the lists, and RefreshCurrentLevelButton then
            // needs them to move the roll to the level.
            PlatFormManager.Instance.ShowSDKButton(true);
            m_NowLevel = nowlevel;
            if (GameManager.Instance.CurrentLevelData.LevelType != LevelType.Normal && GameManager.Instance.CurrentLevelData.LevelType != LevelType.High)
            {
                m_NowLevel = GameUtility.GetLevelByLevelId(GameManager.Instance.LastNormalLevel);
            }
            m_DragPanel.Init(this);

            m_InAutoRoll = false;
            // A gentle starting damping, which UpdateMapRoll replaces on its first frame.
            m_RollRATIO = 0.5f;
            m_LastCurrentLand = 0;
            InitMapLand(m_NowLevel);
            RefreshCurrentLevelButton(m_NowLevel);

            RefreshCloud();
            ResetMapLandObjSetting();
            RefreshMapLandSetting();

            // InitButtonPos reads Renderer.isVisible, which follows rendering, so the binding
            // waits a frame after the roll is set. m_InitWorld is set only at the end of this
            // step, so Update stays idle until then.
            UnityTimer.Instance.WaitForFrame(1, delegate ()
            {
                InitButtonPos(false);
                SetLevelCurrent();
                InitFriendLevelCurrent();
                m_WorldMainUI.InitUI(this);
                TutorialData data = TutorialDataManager.Instance.GetCanStartTutorialData(TutorialStartType.PassLevel);

                // If a PassLevel tutorial can start, TutorialEndCallBack runs when it ends;
                // otherwise it runs straight away.
                if (data != null)
                {
                    m_HadStartTutorial = true;
                    GameUIManager.Instance.StartTutorial(data, TutorialEndCallBack);
                }
                else
                {
                    TutorialEndCallBack();
                }

                m_InitWorld = true;
                GameUIManager.Instance.CheckOpenMainUIWhenEnterWorld();
            });
        }

        /// <summary>
        /// 读取当前大关地图并初始化位置
        /// </summary>
        /// <param name="nowlevel"></param>
        private void InitMapLand(int nowlevel)
        {
            // Loads the land holding the level index and fills the marker lists; when no land data
            // is found nothing is built.
            MapLandData land = MapLandDataManager.Instance.GetDataByLevel(nowlevel);
            if (land != null)
            {
                m_CurrentMapLandId = land.Id;
                m_LevelInMap = LevelDataManager.Instance.GetDataIdList(UserDataManager.Instance.UserLevelData.UnLockLevelId, land);



                m_LevelButtonMapStartFrom = land.FromLevel;
                
                // Number of active buttons: the unlocked levels up to OpenLevelCount, plus one for
                // a start portal in every land but id 1, plus one for an end portal. With 12
                // unlocked levels in land 2 and an end portal shown this is 14, and m_LevelInMap
                // gets empty lists at indices 0 and 13.
                int cachecount = Mathf.Min(m_LevelInMap.Count, GameConfigDataManager.Instance.OpenLevelCount);

                if (land.Id != 1)
                {
                    m_HadShowStartPortal = true;
                    cachecount++;
                    m_LevelInMap.Insert(0, new List<int>());
                }

                //检查是否需要创建最后关卡
                if (UserDataManager.Instance.UserLevelData.CanShowEndPortal(land))
                {
                    m_CanShowEndPortal = true;
                    cachecount++;
                    m_LevelInMap.Add(new List<int>());
                    m_CanUseEndPortal = UserDataManager.Instance.UserLevelData.CanUseEndPortal(land);
                }

                int MapIndex = 0;
                // The land prefab is created under m_MapRoot, so rotating the root rolls every
                // land.
                m_MapLand = AssetManager.Instance.LoadInstance(land.MapLandObj, m_MapRoot.transform, Vector3.zero);
                if (m_MapLand != null)
                {
                    MapLandManager landmanager = m_MapLand.GetComponent<MapLandManager>();
                    if (landmanager != null)
                    {
                        landmanager.LoadMapLands();
                        m_MapStartRollOffset = landmanager.MapStartRollAngle;
                        // The roll starts at the first button's limit; RefreshCurrentLevelButton
                        // moves it on later.
                        m_RollAngle = m_MapStartRollOffset;
                        m_MapRoot.transform.localEulerAngles = new Vector3(m_RollAngle, 0, 0);
                        for (int i = 0, iMax = landmanager.MapLandList.Count; i < iMax; i++)
                        {
                            landmanager.MapLandList[i].GameObj.SetActive(true);
                            // Each land is turned a further 90 degrees round x, which is why roll
                            // / 90 gives the land index.
                            landmanager.MapLandList[i].transform.localEulerAngles = new Vector3(MapIndex * 90, 0, 0);
                            MapIndex++;
                            List<GameObject> levelButtons = GameUtility.FindAllChildrenByTag(landmanager.MapLandList[i].gameObject, "LevelButton");
                            for (int j = 0; j < levelButtons.Count; j++)
                            {
                                LevelButtonObj obj = new LevelButtonObj();
                                obj.LevelButton3dObj = levelButtons[j];
                                //计算按钮位置
                                float targety = Mathf.Abs(levelButtons[j].transform.localPosition.y);
                                float targetz = Mathf.Abs(levelButtons[j].transform.localPosition.z);
                                obj.Angle = MathUtility.GetAngleByRad(Mathf.Atan2(targety, targetz));
                                if (levelButtons[j].transform.localPosition.y < 0)
                                {
                                    obj.Angle = -obj.Angle;
                                }
                                obj.LandIndex = i;
                                obj.StartShowAngle = obj.LandIndex * 90 + obj.Angle - m_LevelButtonAngleOffset;

                                obj.ButtonRender = obj.LevelButton3dObj.GetComponent<Renderer>();
                                m_AllLevelButtonList.Add(obj);
                                // The first cachecount markers, in land order then tag-search
                                // order, become the active buttons; later ones are hidden but kept
                                // for UnLockAnim.
                                if (m_LevelButtonMap.Count < cachecount)
                                {
                                    levelButtons[j].SetActive(true);
                                    obj.Script = null;
                                    m_LevelButtonMap.Add(obj);
                                }
                                else
                                {
                                    levelButtons[j].SetActive(false);
                                }
                            }

                            // Every land after the first two starts hidden, matching
                            // RefreshMapShow for land 0.
                            if (m_LevelLandMap.Count >= 2)
                            {
                                landmanager.MapLandList[i].GameObj.SetActive(false);
                            }
                            m_LevelLandMap.Add(landmanager.MapLandList[i]);
                        }
                        landmanager.InitChar();
                    }
                }

                m_LevelLandCount.Add(MapIndex);

                //初始化默认按钮
                if (m_LevelButtonScript.Count == 0)
                {
                    for (int i = m_ShowButtonDefaultCount - 1; i >= 0; i--)
                    {
                        GameObject obj = AssetManager.Instance.LoadInstance("LevelButton");
                        obj.transform.SetParent(m_LevelButtonPanel.transform);
                        obj.transform.localScale = Vector3.one;
                        LevelButton script = obj.GetComponent<LevelButton>();
                        m_LevelButtonScript.Add(script);
                    }
                }
                for (int i = 0; i < m_ShowButtonDefaultCount; i++)
                {
                    // Binds the first 15 buttons; earlier buttons get higher sibling indices, so
                    // they are drawn above later ones. Indices at or past the active button count
                    // go to InitButtonByIndex's error branch.
                    InitButtonByIndex(i, m_LevelButtonScript[i], m_ShowButtonDefaultCount - i);
                }
                m_NowStartShowButton = 0;

                // Caches the reward icon of every button that carries more than one level id.
                for (int i = 0; i < m_LevelInMap.Count; i++)
                {
                    if (m_LevelInMap[i].Count > 1)
                    {
                        HighLevelRewardData highleveldata = HighLevelRewardDataManager.Instance.GetDataByLevel(m_LevelInMap[i][0]);
                        if (highleveldata != null)
                        {
                            SpriteUtility.CacheSprite(highleveldata.ShowIconName);
                        }
                    }
                }

                // Needs at least one active button, as ResetMaxAngle reads the last one.
                ResetMaxAngle();
            }
        }

        /// <summary>
        /// 根据按钮id初始化按钮节点
        /// </summary>
        private void InitButtonByIndex(int i,LevelButton script,int sibling)
        {
            // Binds a pooled script to button i, names it and sets its type. Index 0 is the start
            // portal when the land starts past level 1, and the last index is the end portal when
            // one is shown.
            if (i >= 0 && i < m_LevelButtonMap.Count)
            {
                m_LevelButtonMap[i].Script = script;
                LevelButtonType type = LevelButtonType.None;
                string objname = string.Empty;
                if (i == 0 && m_LevelButtonMapStartFrom > 1)
                {
                    type = LevelButtonType.StartPortal;
                    objname = "StartPortal";
                }
                else if (i == m_LevelButtonMap.Count - 1 && m_CanShowEndPortal)
                {
                    type = LevelButtonType.EndPortal;
                    objname = "EndPortal";
                }
                else
                {
                    type = LevelButtonType.LevelButton;
                    if (m_HadShowStartPortal)
                    {
                        // Name index with the portal slot removed: land FromLevel 21 with a start
                        // portal gives "LevelButton20" for i 1.
                        objname = "LevelButton" + (i + m_LevelButtonMapStartFrom - 2);
                    }
                    else
                    {
                        objname = "LevelButton" + (i + m_LevelButtonMapStartFrom - 1);
                    }
                }

                script.transform.name = objname;
                // The level id list for the same index is passed in, with i + FromLevel as the
                // index argument.
                m_LevelButtonMap[i].Script.Init(this, m_LevelInMap[i], m_LevelButtonMap[i].LevelButton3dObj, i + m_LevelButtonMapStartFrom, type);
                m_LevelButtonMap[i].Script.transform.SetSiblingIndex(sibling);
            }
            else
            {
                Debug.LogError("setButtonError,index out:" + i);
            }
        }

        /// <summary>
        /// 刷新滚动过程中的按钮位置和按钮实例化
        /// </summary>
        private void InitButtonPos(bool forceRefresh = false)
        {
            //先获取开始按钮，判断是否超出屏幕
            int theStartShow = 0;
            // The window starts at the first active marker that is rendered and already passed by
            // the roll; if there is none it starts at 0.
            for(int i=0;i< m_LevelButtonMap.Count;i++)
            {
                if (m_LevelButtonMap[i].ButtonRender.isVisible && m_RollAngle > m_LevelButtonMap[i].StartShowAngle)
                {
                    theStartShow = i;
                    break;
                }
            }
            int maxButton = m_LevelButtonMap.Count;
            int nowToTheStartShowButton = theStartShow - m_NowStartShowButton;
            int initcount = 0;
            int showTo = Mathf.Min(theStartShow + m_ShowButtonDefaultCount, maxButton);
            // Near the end the window is pulled back so it still covers 15 buttons: with 40
            // buttons and a start of 30, it becomes 25 to 40.
            if (showTo == maxButton)
            {
                theStartShow = Mathf.Max(0, showTo - m_ShowButtonDefaultCount);
            }
            //如果超过数量按钮要扔到后台清除所有，重新设置
            if (Mathf.Abs(nowToTheStartShowButton) > m_ShowButtonDefaultCount)
            {
                int hideOld = Mathf.Min(m_NowStartShowButton + m_ShowButtonDefaultCount, maxButton);

                for (int i = m_NowStartShowButton; i < hideOld; i++)
                {
                    m_LevelButtonMap[i].Script = null;
                }

                for (int i = theStartShow; i < showTo; i++)
                {
                    InitButtonByIndex(i, m_LevelButtonScript[initcount], m_ShowButtonDefaultCount - initcount);
                    m_LevelButtonMap[i].Script.InitPos();
                    initcount++;
                }

                for (int i = initcount; i < m_LevelButtonScript.Count; i++)
                {
                    m_LevelButtonScript[i].Hide(true);
                }
            }
            else
            {
                // Moving forward: each script leaving the front is passed to the button 15 places
                // on, at the back of the draw order, or hidden past the end.
                if (nowToTheStartShowButton > 0)
                {
                    for (int i = m_NowStartShowButton; i < theStartShow; i++)
                    {
                        int nextIndex = i + m_ShowButtonDefaultCount;
                        if (nextIndex >= maxButton)
                        {
                            m_LevelButtonMap[i].Script.Hide(true);
                        }
                        else
                        {
                            InitButtonByIndex(nextIndex, m_LevelButtonMap[i].Script, 1);
                            m_LevelButtonMap[i].Script = null;
                        }
                    }
                }
                else if (nowToTheStartShowButton < 0)
                {
                    // Moving back: each script leaving the back is passed to the button 15 places
                    // earlier, at sibling index 16 on top, or hidden below index 0.
                    int startShow = Mathf.Min(theStartShow + m_ShowButtonDefaultCount, maxButton);
                    int endHide = Mathf.Min(m_NowStartShowButton + m_ShowButtonDefaultCount, maxButton);
                    for (int i = endHide - 1; i >= startShow; i--)
                    {
                        int nextIndex = i - m_ShowButtonDefaultCount;
                        if (nextIndex < 0)
                        {
                            m_LevelButtonMap[i].Script.Hide(true);
                        }
                        else
                        {
                            InitButtonByIndex(nextIndex, m_LevelButtonMap[i].Script, 16);
                            m_LevelButtonMap[i].Script = null;
                        }
                    }
                }

                // Every bound button is placed again; forceRefresh also makes them reload their
                // info.
                for (int i = theStartShow; i < showTo; i++)
                {
                    if (forceRefresh)
                    {
                        m_LevelButtonMap[i].Script.RefreshInfo();
                    }
                    m_LevelButtonMap[i].Script.InitPos();
                    initcount++;
                }
            }
            // Skipped while a new level is waiting to be shown or the move tween is running, since
            // MoveToNextLevel places the marker itself.
            if (!HadNewLevel() && !m_IsInAutoMove)
            {
                // Level range of the window, with the portal slots removed from each end.
                int minshowlevel = theStartShow + m_LevelButtonMapStartFrom;
                int maxshowlevel = showTo + m_LevelButtonMapStartFrom;

                if (m_HadShowStartPortal)
                {
                    minshowlevel--;
                    maxshowlevel--;
                }
                if (showTo == m_LevelButtonMap.Count && m_CanShowEndPortal)
                {
                    maxshowlevel--;
                }
                // The player's marker is hidden when its level lies outside the window, and
                // reattached to its button otherwise.
                if (m_CurrentLevel < minshowlevel || m_CurrentLevel >= maxshowlevel)
                {
                    if (m_CurrentObj != null)
                    {
                        m_CurrentObj.gameObject.SetActive(false);
                        m_CurrentAnimObj.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (m_CurrentObj != null)
                    {
                        m_CurrentObj.gameObject.SetActive(true);
                        m_CurrentAnimObj.gameObject.SetActive(true);
                    }
                    ResetLevelCurrent();
                }

                RefreshAllFriendCurrent(minshowlevel,maxshowlevel);
            }
            m_NowStartShowButton = theStartShow;
        }


        public void RefreshCurrentLevelButton(int levelindex)
        {
            // Level index 0 or below leaves the map where it is.
            if (levelindex > 0)
            {
                RefreshCameraCurrent(levelindex);
                RefreshMapShow();
            }
        }

        private void SetLevelCurrent()
        {
            AnalysisCurrentLevel();
            RefreshLevelCurrent(m_CurrentLevel);
        }

        private void AnalysisCurrentLevel()
        {
            // Works the level out only once. The marker stays on CurrentLevelIndex when a new
            // level came from a battle, so MoveToNextLevel can move it on, or when the player is
            // at the last level; otherwise it goes on the next level. MoveToNextLevel clears
            // GameManager.HadNewLevel before re-analysing, so the second pass gives the next
            // level.
            if (m_CurrentLevel == -1)
            {
                if ((UserDataManager.Instance.UserLevelData.CurrentLevelIndex > 0 && HadNewLevel()) || 
                    UserDataManager.Instance.UserLevelData.IsCurrentMaxLevel())
                {
                    m_CurrentLevel = UserDataManager.Instance.UserLevelData.CurrentLevelIndex;
                }
                else
                {
                    m_CurrentLevel = UserDataManager.Instance.UserLevelData.CurrentLevelIndex + 1;
                }
            }
        }

        private void ReAnalysisCurrentLevel()
        {
            m_CurrentLevel = -1;
            AnalysisCurrentLevel();
        }

        private void RefreshLevelCurrent(int level)
        {
            // CanLevelCurrentIn turns the level into a button index; the marker is created on
            // first use with its Animator off until PlayCurrentObjAnim.
            if (CanLevelCurrentIn(ref level))
            {
                if (m_CurrentObj == null)
                {
                    m_CurrentObj = AssetManager.Instance.LoadInstance("LevelCurrent");
                    m_CurrentObjAnimator = m_CurrentObj.GetComponent<Animator>();
                    m_CurrentObjAnimator.enabled = false;
                }

                if (m_CurrentObj != null)
                {
                    m_CurrentObj.transform.SetParent(m_LevelButtonMap[level].Script.m_LevelCurrent.transform);
                    RectTransform rt = m_CurrentObj.GetComponent<RectTransform>();
                    rt.anchoredPosition = Vector2.zero;
                    rt.localScale = Vector3.one;
                    // Sets the player's portrait on the marker.
                    RefreshPortrait(this,null);
                    m_CurrentObj.SetActive(true);
                }
                RefreshLevelCurrentAnim(level);
            }
        }

        private void RefreshLevelCurrentAnim(int index)
        {
			if (m_CurrentAnimObj == null)
			{
                m_CurrentAnimObj = AssetManager.Instance.LoadInstance("LevelCurrentAnim");
            }

            if (m_CurrentAnimObj != null)
            {
                m_CurrentAnimObj.transform.SetParent(m_LevelButtonMap[index].Script.m_LevelCurrentAnim.transform);
                m_CurrentAnimObj.transform.localPosition = Vector3.zero;
                m_CurrentAnimObj.transform.localScale = Vector3.one;
                // The moving effect stays hidden until MoveNextEnd shows it.
                m_CurrentAnimObj.SetActive(false);
            }
        }

        private void ResetLevelCurrent()
        {
            int level = m_CurrentLevel;
            // Reattaches both markers to the current level's button after the pool has shifted;
            // unlike RefreshLevelCurrent it does not hide the moving effect.
            if (CanLevelCurrentIn(ref level))
            {
                if (m_CurrentObj == null)
                {
                    m_CurrentObj = AssetManager.Instance.LoadInstance("LevelCurrent");
                    m_CurrentObjAnimator = m_CurrentObj.GetComponent<Animator>();
                    m_CurrentObjAnimator.enabled = false;
                    RefreshPortrait(this, null);
                }

                if (m_CurrentObj != null)
                {
                    m_CurrentObj.transform.SetParent(m_LevelButtonMap[level].Script.m_LevelCurrent.transform);
                    RectTransform rt = m_CurrentObj.GetComponent<RectTransform>();
                    rt.anchoredPosition = Vector2.zero;
                    rt.localScale = Vector3.one;
                }

                if (m_CurrentAnimObj == null)
                {
                    m_CurrentAnimObj = AssetManager.Instance.LoadInstance("LevelCurrentAnim");
                }

                if (m_CurrentAnimObj != null)
                {
                    m_CurrentAnimObj.transform.SetParent(m_LevelButtonMap[level].Script.m_LevelCurrentAnim.transform);
                    m_CurrentAnimObj.transform.localPosition = Vector3.zero;
                    m_CurrentAnimObj.transform.localScale = Vector3.one;
                }
            }
        }

        private void InitFriendLevelCurrent()
        {
            List<FriendInfo> friends = UserDataManager.Instance.UserInfoData.Friends;
            // Looks at no more than MaxFriendCount friends, skips those at the player's own level
            // and keeps one friend per level.
            for (int i = 0, iMax = Mathf.Min(friends.Count, (int)UserDataManager.Instance.UserInfoData.MaxFriendCount); i < iMax; i++)
            {
                FriendInfo info = friends[i];
                if(info.Progress != m_CurrentLevel && !m_FriendsLevelCurrent.ContainsKey(info.Progress))
                {
                    m_FriendsLevelCurrent[info.Progress] = new FirendLevelCurrentObj(info);
                }
            }
        }

        private void RefreshAllFriendCurrent(int startlimit,int endlimit)
        {
            foreach(KeyValuePair<int, FirendLevelCurrentObj> kvp in m_FriendsLevelCurrent)
            {
                // Friend markers outside the window go back to AssetManager, and those inside get
                // one; the bounds are the same as for the player's marker.
                if (kvp.Key < startlimit || kvp.Key >= endlimit)
                {
                    if (kvp.Value.LevelCurrent != null)
                    {
                        AssetManager.Instance.DeSpawn(kvp.Value.LevelCurrent.gameObject);
                        kvp.Value.LevelCurrent = null;
                    }
                }
                else
                {
                    if (kvp.Value.LevelCurrent == null)
                    {
                        GameObject obj = AssetManager.Instance.LoadInstance("FriendLevelCurrent");
                        if (obj != null)
                        {
                            int tolevel = kvp.Value.Info.Progress;
                            // If the friend's button has no bound script the marker is still
                            // initialised, just not moved under a button.
                            if (CanLevelCurrentIn(ref tolevel))
                            {
                                obj.transform.SetParent(m_LevelButtonMap[tolevel].Script.m_LevelCurrent.transform);
                                RectTransform rt = obj.GetComponent<RectTransform>();
                                rt.anchoredPosition = Vector2.zero;
                                rt.localScale = Vector3.one;
                            }

                            FriendLevelCurrent script = obj.GetComponent<FriendLevelCurrent>();
                            if (script != null)
                            {
                                script.Init(kvp.Value.Info);
                                kvp.Value.LevelCurrent = script;
                            }
                        }
                    }
                }
            }
        }

        private bool CanLevelCurrentIn(ref int level)
        {
            bool ret = false;
            // Turns a level index into a button index and returns true only when the level lies
            // within the non-portal buttons and that button has a script bound. With FromLevel 21
            // and a start portal, level 23 becomes 2 and then 3. The ref value is changed only on
            // success.
            int thelevel = level - m_LevelButtonMapStartFrom;
            int count = m_LevelButtonMap.Count;
            if (m_CanShowEndPortal)
            {
                count--;
            }

            if (m_HadShowStartPortal)
            {
                count--;
            }

            if (thelevel >= 0 && thelevel < count)
            {
                if (m_HadShowStartPortal)
                {
                    thelevel++;
                }
                if (m_LevelButtonMap[thelevel].Script != null)
                {
                    ret = true;
                    level = thelevel;
                }
            }
            return ret;
        }

        private void RefreshPortrait(object obj, System.EventArgs arg)
        {
            if (m_CurrentObj != null)
            {
                UnityEngine.UI.Image image = m_CurrentObj.GetComponent<UnityEngine.UI.Image>();
                if (image != null)
                {
                    image.sprite = UserDataManager.Instance.UserInfoData.GetMyPortrait();
                }
            }
        }

        private void RefreshCameraCurrent(int level)
        {
            // Jumps the roll straight to the level's angle with no animation.
            m_RollAngle = GetAngleByLevel(level);
            m_MapRoot.transform.localEulerAngles = new Vector3(-m_RollAngle, 0, 0);
        }

        public LevelScene GetCurrentLevelScene()
        {
            LevelScene scene = LevelScene.None;
            // Scans from the last button back to find the scene of the last bound, visible normal
            // level button.
            for (int i = m_LevelButtonMap.Count - 1; i >= 0; i--)
            {
                if (m_LevelButtonMap[i].Script != null && !m_LevelButtonMap[i].Script.IsHide
                    && m_LevelButtonMap[i].Script.Type == LevelButtonType.LevelButton)
                {
                    scene = m_LevelButtonMap[i].Script.GetLevelScene();
                    break;
                }
            }
            return scene;
        }

        public float GetButtonShowScale(int index)
        {
            float ret = 0;
            // The level index is turned into a button index without the start-portal shift used
            // elsewhere.
            index = index - m_LevelButtonMapStartFrom;
            if (index < m_LevelButtonMap.Count)
            {
                LevelButtonObj obj = m_LevelButtonMap[index];
                bool canshow = true;
                // Scale is 0 before the marker's StartShowAngle and 1 after. Inside the range it
                // ramps over two degrees: a roll of 186 with StartShowAngle 185 gives 0.5.
                if (canshow && m_RollAngle >= obj.StartShowAngle)
                {
                    ret = 1;
                }
                if(obj.StartShowAngle > (-1 - m_CurrentLevelOffAngle) && ret == 1 && m_RollAngle > m_MapStartRollOffset)
                {
                    float showlevel = (m_RollAngle - obj.StartShowAngle) / 2;
                    ret = showlevel > 1 ? 1 : showlevel;
                }
            }

            return ret;
        }

        private float GetAngleByLevel(int level)
        {
            // Level 0, or a level with no button, gives the start offset.
            float ret = m_MapStartRollOffset;
            if (level != 0)
            {
                level = level - m_LevelButtonMapStartFrom;
                if (m_HadShowStartPortal)
                {
                    level++;
                }
                if (level >= 0 && level < m_LevelButtonMap.Count)
                {
                    // Keeps the roll m_CurrentLevelOffAngle behind the marker: land 2, Angle 30
                    // and offset 35 give 180 - 5 = 175. The result is never below the start
                    // offset.
                    ret = m_LevelButtonMap[level].LandIndex * 90 - (m_CurrentLevelOffAngle - m_LevelButtonMap[level].Angle);
                }
                ret = ret < m_MapStartRollOffset ? m_MapStartRollOffset : ret;
            }

            return ret;
        }

        private float GetOneLevelAngleInLand(int nowlevel, int nextlevel)
        {
            float ret = 0;
            // Angle from one level's camera position to another's, positive when the second lies
            // further on.
            ret = GetAngleByLevel(nextlevel) - GetAngleByLevel(nowlevel);
            return ret;
        }

        private void ResetMaxAngle()
        {
            int index = (m_LevelButtonMap.Count - 1);
            // Same formula as GetAngleByLevel, for the last active button; it sets the upper roll
            // limit and the cloud band.
            LimitMaxAngle = m_LevelButtonMap[index].LandIndex * 90 - (m_CurrentLevelOffAngle - m_LevelButtonMap[index].Angle);
            LimitMaxAngle = LimitMaxAngle < m_MapStartRollOffset ? m_MapStartRollOffset : LimitMaxAngle;
        }
        private int GetMapIndexByLand(int landIndex)
        {
            int mapindex = 0;
            int land = 0;
            // Adds up the land counts until the total reaches landIndex; if it never does, the
            // result is the list count.
            for (mapindex = 0; mapindex < m_LevelLandCount.Count; mapindex++)
            {
                land += m_LevelLandCount[mapindex];
                if (landIndex <= land)
                {
                    break;
                }
            }
            return mapindex;
        }
        /// <summary>
        /// 返回当前在每张小地图中的位置
        /// </summary>
        private float GetCurrentPrecentInMap(int mapindex)
        {
            float thelevel = 0;
            float mapchange = 0;
            // Sums 90 degrees per land over the earlier maps, then divides the roll past them by
            // the angle of map mapindex. With one map of 4 lands and a roll of 90, the result is
            // 90 / 360 = 0.25. When mapindex is past the list, mapchange stays 0 and the float
            // division gives infinity or NaN instead of throwing.
            for (int i = 0; i < m_LevelLandCount.Count; i++)
            {
                if (i >= mapindex)
                {
                    if (i == mapindex)
                    {
                        mapchange = m_LevelLandCount[i] * 90;
                    }
                    break;
                }
                thelevel += m_LevelLandCount[i] * 90;
            }
            float ret = (m_RollAngle - thelevel) / mapchange;
            return ret;
        }

        public Vector3 Get3DToUIPos(GameObject obj)
        {
            Vector3 ret = new Vector3();
            Vector3 objscreen = obj.transform.position;
            // Projects through the world camera to screen space and back through the UI camera, so
            // a UI element can sit over the 3D object.
            Vector3 pos = m_WorldCamera.WorldToScreenPoint(objscreen);
            ret = m_3DUICamera.ScreenToWorldPoint(pos);
            return ret;
        }


        /// <summary>
        /// 关闭隐藏正在世界地图上显示的UI
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="arg"></param>
        public void HideWorldMap(object obj, HideWorldCameraArg arg)
        {
            // Turns the world camera and both canvases off or on together.
            m_WorldCamera.enabled = !arg.isHide;
            m_LevelButtonPanel.enabled = !arg.isHide;
            m_MainUIRoot.enabled = !arg.isHide;

            // Once shown again, buttons are bound a frame later, after isVisible has been updated
            // by rendering.
            if (!arg.isHide && m_InitWorld)
            {
                UnityTimer.Instance.WaitForFrame(1, delegate ()
                {
                    InitButtonPos();
                });
            }
        }

        private void ShowMainUI(object obj, ShowMainUIArg arg)
        {
            m_LevelButtonPanel.enabled = arg.isShow;
            m_MainUIRoot.enabled = arg.isShow;
        }

        public void RefershCurrentLevelEvent(object obj, RefreshCurrentLevelArg arg)
        {
            m_CloudShowMax = false;
            // The level is capped at the player's current level index; a level in another land
            // reloads the map, otherwise the roll just moves.
            int level = GameUtility.GetLevelByLevelId(arg.Levelid);
            level = Mathf.Min(level, UserDataManager.Instance.UserLevelData.CurrentLevelIndex);
            MapLandData land = MapLandDataManager.Instance.GetDataByLevel(level);
            if (land.Id != m_CurrentMapLandId)
            {
                ChangeToSelectLand(level);
            }
            else
            {
                RefreshCurrentLevelButton(level);
                RefreshCloud();
                InitButtonPos();
                UnityTimer.Instance.WaitForFrame(1, delegate ()
                {
                    // Land settings and UI are refreshed a frame after the roll moves.
                    m_WorldMainUI.RefreshUIByWorldMnager();
                    ResetMapLandObjSetting();
                    RefreshMapLandSetting();
                });
            }
        }

        /// <summary>
        /// 扮演主键 飞向下一关卡
        /// </summary>
        private void MoveToNextLevel()
        {
            // Clearing the flag first means the ReAnalysisCurrentLevel call at the end places the
            // marker on the next level.
            GameManager.Instance.HadNewLevel = false;
            MapLandData land = MapLandDataManager.Instance.GetData(m_CurrentMapLandId);
            // Moves only when the player is not at the last level and the marker is before the
            // land's last level; otherwise it goes straight to MoveNextEnd.
            if (!UserDataManager.Instance.UserLevelData.IsCurrentMaxLevel() && m_CurrentLevel < land.EndLevel)
            {
                GameUIManager.Instance.LockScreen(true, true);

                m_IsInAutoMove = true;
                float willMoveAngle = GetOneLevelAngleInLand(m_NowLevel, m_NowLevel + 1);

                Vector3 targetMapRootTest = new Vector3();
                // Unity can report an x rotation past 90 degrees as a y and z of 180, so the y
                // component decides which sign the relative rotation needs.
                if (m_MapRoot.transform.localEulerAngles.y > 170)
                {
                    targetMapRootTest = new Vector3(willMoveAngle, 0, 0);
                }
                else
                {
                    targetMapRootTest = new Vector3(-willMoveAngle, 0, 0);
                }
                // Button index of the next level, shifted past the start portal slot in the same
                // way as CanLevelCurrentIn.
                int targetindex = m_NowLevel + 1 - m_LevelButtonMapStartFrom;
                if (HadShowStartPortal)
                {
                    targetindex += 1;
                }

                if (m_CurrentAnimObj != null)
                {
                    m_CurrentAnimObj.transform.SetParent(m_LevelButtonMap[targetindex].Script.m_LevelCurrentAnim.transform);
                    m_CurrentAnimObj.transform.localScale = Vector3.one;
                    m_CurrentAnimObj.transform.localPosition = Vector3.zero;
                }

                // Timeline: after 0.5 s the sound and hide animation play and the root rolls for 1
                // s; at 1.15 s the marker reappears on the next button; at 1.7 s the level is
                // worked out again and the screen unlocks.
                UnityTimer.Instance.StartTimer(0.5f, delegate ()
                {
                    AudioManager.Instance.Play(AudioType.Audio_CharMove);
                    PlayCurrentObjAnim(false);
                    UnityTimer.Instance.StartTimer(0.65f, delegate ()
                    {
                        m_CurrentObj.transform.SetParent(m_LevelButtonMap[targetindex].Script.m_LevelCurrent.transform);
                        m_CurrentObj.transform.localPosition = Vector3.zero;
                        PlayCurrentObjAnim(true);
                    });
                    m_MapRoot.transform.DORotate(targetMapRootTest, 1, RotateMode.Fast).SetRelative();

                    UnityTimer.Instance.StartTimer(1.2f, delegate ()
                    {
                        ReAnalysisCurrentLevel();
                        m_IsInAutoMove = false;
                        MoveNextEnd();
                        GameUIManager.Instance.LockScreen(false, true);
                    });


                    float old = m_RollAngle;
                    float now = m_RollAngle + willMoveAngle;

                    // m_RollAngle is tweened alongside the rotation so that the angle still
                    // matches the root once the tween ends.
                    DOTween.To((x) =>
                    {
                        m_RollAngle = x;
                    }, old, now, 1);
                });
            }
            else
            {
                MoveNextEnd();
            }
        }

        private void MoveNextEnd()
        {
			// Shows the moving effect once the player's marker is in place and active.
			if (m_CurrentAnimObj != null && m_CurrentObj != null && m_CurrentObj.activeSelf)
			{
				m_CurrentAnimObj.SetActive(true);
			}

            MapLandData land = MapLandDataManager.Instance.GetData(m_CurrentMapLandId);
            TutorialData data = TutorialDataManager.Instance.GetCanStartTutorialData(TutorialStartType.ReceiveNewLevel);
            // A ReceiveNewLevel tutorial takes priority while the marker is before the land's last
            // level, and it clears both pending level requests.
            if (m_CurrentLevel < land.EndLevel && data != null)
            {
				GameManager.Instance.StartLevelLoadWorldEnd = 0;
				GameManager.Instance.OpenNextLevel = false;
                GameUIManager.Instance.StartTutorial(data, null);
            }
            else
            {
                // Otherwise a pending level start runs first, then an automatic start of the next
                // level when it is in this land and within the open count. When neither applies
                // and no tutorial was started, the seven-day reward or a game notice is shown.
                if (GameManager.Instance.StartLevelLoadWorldEnd != 0)
                {
                    GameUIManager.Instance.StartLevel(GameManager.Instance.StartLevelLoadWorldEnd);
                    GameManager.Instance.StartLevelLoadWorldEnd = 0;
                }
                else
                {
                    if (GameManager.Instance.OpenNextLevel)
                    {
                        GameManager.Instance.OpenNextLevel = false;
                        int nextIndex = GameManager.Instance.CurrentIndex + 1;
                        List<int> nextlevels = LevelDataManager.Instance.GetLevelIdsByIndex(nextIndex);
                        MapLandData mapLandData = MapLandDataManager.Instance.GetData(m_CurrentMapLandId);

                        if (nextIndex <= mapLandData.EndLevel && nextlevels.Count > 0 && GameManager.Instance.CurrentIndex < GameConfigDataManager.Instance.OpenLevelCount)
                        {
                            GameUIManager.Instance.StartLevel(nextlevels);
                        }
                    }
                    else if (!m_HadStartTutorial)
                    {
                        if (GameUIManager.Instance.GetIsNewMask(NewMaskType.SevenDayReward))
                        {
                            GameUIManager.Instance.OpenPanel<SevenDayRewardPanel>(UIPanelType.SevenDayRewardPanel);
                        }
                        else
                        {
                            UserNoticeData noticeData = UserDataManager.Instance.UserNoticeBoxData.GetGameNotice(false);
                            if (noticeData != null)
                            {
                                GameUIManager.Instance.OpenGameNoticePanel(noticeData);
                            }
                        }
                    }
                }
            }
        }

        private void UnLockAnim(object obj, System.EventArgs arg)
        {
            m_CloudShowMax = false;
            // Old number of active entries, portal slots included; the markers from this index up
            // to the new count get switched on.
            int hadshow = m_LevelInMap.Count;
            MapLandData land = MapLandDataManager.Instance.GetDataByLevel(UserDataManager.Instance.UserLevelData.CurrentLevelIndex);

            bool doforcerefresh = false;
            if (land != null)
            {
                // The UI unlock animation plays only while the current index is before the land's
                // last level.
                if (GameManager.Instance.CurrentIndex < land.EndLevel)
                {
                    m_WorldMainUI.UnLockAnim();
                }

                m_LevelInMap = LevelDataManager.Instance.GetDataIdList(UserDataManager.Instance.UserLevelData.UnLockLevelId, land);
                int cachecount = Mathf.Min(m_LevelInMap.Count, GameConfigDataManager.Instance.OpenLevelCount);

                if (land.Id != 1)
                {
                    cachecount++;
                    m_LevelInMap.Insert(0, new List<int>());
                }

                //检查是否需要创建最后关卡
                if (UserDataManager.Instance.UserLevelData.CanShowEndPortal(land))
                {
                    m_CanShowEndPortal = true;
                    cachecount++;
                    m_LevelInMap.Add(new List<int>());
                    // A portal that has just become usable forces every shown button to reload its
                    // info.
                    bool canuseportal = UserDataManager.Instance.UserLevelData.CanUseEndPortal(land);
                    if (!m_CanUseEndPortal && canuseportal)
                    {
                        doforcerefresh = true;
                    }
                    m_CanUseEndPortal = canuseportal;
                }

                // Adds the newly unlocked markers. In land 2 with no end portal, going from 12 to
                // 13 levels moves the count from 13 to 14 and adds marker 13.
                for (int i = 0; i < m_AllLevelButtonList.Count; i++)
                {
                    if (i >= hadshow && i < cachecount)
                    {
                        LevelButtonObj buttonObj = m_AllLevelButtonList[i];
                        buttonObj.LevelButton3dObj.SetActive(true);
                        m_LevelButtonMap.Add(m_AllLevelButtonList[i]);
                    }
                }
                ResetMaxAngle();
            }

            // One frame later the buttons are rebound and the flow moves on to the move or end
            // step.
            UnityTimer.Instance.WaitForFrame(1, delegate ()
            {
                InitButtonPos(doforcerefresh);
                OnUnLockAnimEnd();
            });
        }

        private void OnUnLockAnimEnd()
        {
            // A new level from a battle is animated into place; otherwise the flow goes straight
            // to the end step.
            if (HadNewLevel())
            {
                MoveToNextLevel();
            }
            else
            {
                MoveNextEnd();
            }
        }

        private void TutorialEndCallBack()
        {
            // On the auto unlock type this method does not move on itself; UnLockAnim, the handler
            // for the unlock event, ends in OnUnLockAnimEnd, which makes the same choice as the
            // else branch.
            if (UserDataManager.Instance.UserLevelData.CanUnLockType() == UnLockType.Auto)
            {
                UserDataManager.Instance.UserLevelData.UnLockLevel();
            }
            else
            {
                if (HadNewLevel())
                {
                    MoveToNextLevel();
                }
                else
                {
                    MoveNextEnd();
                }
            }
        }

        /// <summary>
        /// 上一关结束是否是获得了新关卡
        /// </summary>
        /// <returns></returns>
        private bool HadNewLevel()
        {
            // True only when the last level was a battle and GameManager's new-level flag is still
            // set.
            return LevelManager.Instance.LastLevel == Level.Battle && GameManager.Instance.HadNewLevel;
        }

        private void PlayCurrentObjAnim(bool isShow)
        {
            if (m_CurrentObjAnimator != null)
            {
                // The marker's Animator stays off from its creation until its first move, and is
                // switched on here.
                m_CurrentObjAnimator.enabled = true;
                if (isShow)
                {
                    m_CurrentObjAnimator.Play("LevelCurrent_Show");
                }
                else
                {
                    m_CurrentObjAnimator.Play("LevelCurrent_Hide");
                }
            }
        }
    }
}
