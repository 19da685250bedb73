/*
 * Runs a tutorial as an ordered list of steps: each direct child of this object is one step, and
 * every PlotUnitBase component on that child runs at the same time. StartPlot collects the steps,
 * subscribes to skip, back-button and force-close events, and starts step 0. Each unit reports
 * through PlotEnd into EndCallBack. When the last unit of a step reports, all of that step's units
 * clear their data and the next step starts; after the final step, EndPlot sends analytics, calls
 * the caller's callback and destroys this object. The manager also keeps a playerId-to-NPC map for
 * NPC units.
 */
using PelviRio;
using UnityEngine;
using System.Collections.Generic;
using Garvibex.Battle;
using Garvibex.PlotScene;
using Garvibex.UI;

namespace Garvibex.PlotScene
{
    public class PlotManager : MonoBehaviour
    {
        Callback m_PlotEndCallBack;
        List<List<PlotUnitBase>> m_PlotMap = new List<List<PlotUnitBase>>();
        /// <summary>
        /// Units of the current step that have not ended yet. It shrinks as each unit reports, and
        /// the step finishes when it is empty.
        /// </summary>
        List<PlotUnitBase> m_InActionUnit = new List<PlotUnitBase>();
        /// <summary>
        /// Full unit list of the current step, kept so every unit can be cleared after
        /// m_InActionUnit has emptied.
        /// </summary>
        List<PlotUnitBase> m_InActionUnitBak = new List<PlotUnitBase>();
        int m_CurrentIndex = 0;
        Dictionary<int , CreatNpcPlotUnit> m_NpcMap = new Dictionary<int, CreatNpcPlotUnit>();
        UnityEngine.Camera m_PlotCamera;
        Transform m_Transform;
        BattleMain m_Battlemain = null;
        GameObject m_SkipBox = null;

        int m_TutorialId = 0;

        public Camera PlotCamera
        {
            set { this.m_PlotCamera = value; }
            get { return this.m_PlotCamera; }
        }

        public Transform Root
        {
            get { return this.m_Transform; }
        }

        public BattleMain Battlemain
        {
            get { return m_Battlemain; }
        }

        void RegisterEvent()
        {
            Singleton<EventSystem>.Instance.SkipTutorialHandler += SkipTutorialEvent;
            Singleton<EventSystem>.Instance.AndroidBackButtonHandler += AndroidCallBackEvent;
            Singleton<EventSystem>.Instance.ForceCloseTutorialHandler += FroceCloseTutorialEvent;
        }

        void UnRegisterEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.SkipTutorialHandler -= SkipTutorialEvent;
                Singleton<EventSystem>.Instance.AndroidBackButtonHandler -= AndroidCallBackEvent;
                Singleton<EventSystem>.Instance.ForceCloseTutorialHandler -= FroceCloseTutorialEvent;
            }
        }

        void OnDestroy()
        {
            UnRegisterEvent();
            m_PlotEndCallBack = null;
            m_PlotMap.Clear();
            m_CurrentIndex = 0;
            m_NpcMap.Clear();
            m_PlotCamera = null;
            m_Transform = null;
            m_Battlemain = null;
        }

        public void StartPlot(int tutorialid , Callback callback)
        {
            m_TutorialId = tutorialid;

            // In a battle level the camera comes from the object tagged BattleMain, which must
            // exist. Elsewhere PlotCamera keeps whatever was set through the property.
            if (LevelManager.Instance.CurrentLevel == Level.Battle)
            {
                m_Battlemain = GameObject.FindGameObjectWithTag("BattleMain").GetComponent<BattleMain>();
                m_PlotCamera = m_Battlemain.m_3DCamera;
            }

            m_Transform = this.transform;

            m_PlotEndCallBack = callback;
            // Steps must be collected before the analytics call, which sends m_PlotMap.Count, and
            // before StartNextPlot indexes into them.
            RegisterEvent();
            InitPlot();
            Singleton<GameAnalysisManager>.Instance.SendStartTutorial(m_TutorialId, m_PlotMap.Count);
            StartNextPlot();
        }

        void AndroidCallBackEvent(object obj, System.EventArgs arg)
        {
            // The confirm box is loaded once, parented here and reused by later back-button
            // presses.
            if (m_SkipBox == null)
            {
                m_SkipBox = Singleton<AssetManager>.Instance.LoadInstance("ConfBoxPanel");
                m_SkipBox.transform.parent = this.transform;
                m_SkipBox.transform.localPosition = Vector3.zero;
                m_SkipBox.transform.localScale = Vector3.zero;
                m_SkipBox.transform.SetAsLastSibling();
            }

            if (m_SkipBox != null)
            {
                ConfBoxPanel Script = m_SkipBox.GetComponent<ConfBoxPanel>();
                if (Script != null)
                {
                    Script.Open(GameUtility.GetString(StringType.SkipTutorialTip), SkipOkButtonClick);
                }
            }
        }

        void SkipOkButtonClick()
        {
            Singleton<GameUIManager>.Instance.LockScreen(false, true);
            SkipTutorial();
        }

        void InitPlot()
        {
            // Appends without clearing, so a second StartPlot would add every step again. Child
            // order is step order.
            foreach (Transform plot in transform)
            {
                List<PlotUnitBase> plotlist = new List<PlotUnitBase>();
                plotlist.AddRange(plot.GetComponents<PlotUnitBase>());

                for (int i = 0; i < plotlist.Count; i++ )
                {
                    plotlist[i].m_Manager = this;
                }
                m_PlotMap.Add(plotlist);
            }
        }

        void StartNextPlot()
        {
            m_InActionUnit.Clear();
            m_InActionUnitBak.Clear();
            // Needs at least one child step; with none, index 0 throws
            // ArgumentOutOfRangeException.
            List<PlotUnitBase> plotlist = m_PlotMap[m_CurrentIndex];
            // Both lists are filled before any unit runs. A unit that ends synchronously inside
            // RunPlot therefore cannot empty m_InActionUnit while later units have not started.
            m_InActionUnit.AddRange(plotlist);
            m_InActionUnitBak.AddRange(plotlist);
            for (int i = 0; i < plotlist.Count; i++)
            {
                // The callback is assigned before RunPlot because some units, such as movie units
                // or Global masks, call PlotEnd from inside RunPlot.
                plotlist[i].m_EndCallBack = EndCallBack;
                plotlist[i].RunPlot(m_CurrentIndex);
            }
        }

        void EndCallBack(PlotUnitBase Unit)
        {
            m_InActionUnit.Remove(Unit);
            if (m_InActionUnit.Count == 0)
            {
                m_InActionUnitBak.ForEach(s => s.ClearData());
                EndStep();
            }
        }

        void EndStep()
        {
            // Finishes after the last step: with 3 steps and index 2, 3 > 2 so EndPlot runs; with
            // index 1 it moves on to step 2.
            if (m_CurrentIndex + 1 > m_PlotMap.Count - 1)
            {
                EndPlot();
            }
            else
            {
                m_CurrentIndex++;
                List<PlotUnitBase> plotlist = m_PlotMap[m_CurrentIndex];

                for (int i = 0; i < plotlist.Count; i++)
                {
                    if (plotlist[i].Type == PlotMode.Dialogue)
                    {
                        DialoguePlotUnit Unit = (DialoguePlotUnit)plotlist[i];
                        if (Unit.CanSkip)
                        {
                            break;
                        }
                    }
                }

                StartNextPlot();
            }
        }

        void FroceCloseTutorialEvent(object obj, System.EventArgs arg)
        {
            Destroy(this.gameObject);
        }

        void SkipTutorialEvent(object obj, System.EventArgs arg)
        {
            SkipTutorial();
        }

        void SkipTutorial()
        {
            // The step reached is sent 1-based, so index 0 is reported as 1.
            Singleton<GameAnalysisManager>.Instance.SendSkipTutorial(m_TutorialId, m_PlotMap.Count, m_CurrentIndex + 1);

            // A demo-level tutorial also loads the World level before the plot is ended.
            if (Singleton<GameUIManager>.Instance.InTutorialType == TutorialType.DemoLevel)
            {
                LevelManager.Instance.LoadLevel(Level.World, null);
            }
            EndPlot();
        }

        void EndPlot()
        {
            Singleton<GameAnalysisManager>.Instance.SendEndTutorial(m_TutorialId, m_PlotMap.Count);
            m_InActionUnitBak.ForEach(s => s.ClearData());
            m_InActionUnit.ForEach(s => s.ClearData());
            if (m_PlotEndCallBack != null)
                m_PlotEndCallBack();
            // Destroying this object runs OnDestroy, which unsubscribes the events.
            Destroy(this.gameObject);
        }

        //npc管理
        public void AddNpc(CreatNpcPlotUnit npcunit)
        {
            // PlayerId 0 is never stored, and a repeated id replaces the earlier NPC.
            if (npcunit.PlayerId != 0)
            {
                this.m_NpcMap[npcunit.PlayerId] = npcunit;
            }
        }

        /// <summary>
        /// Returns null for an unknown id.
        /// </summary>
        public CreatNpcPlotUnit GetNpc(int playerid)
        {
            CreatNpcPlotUnit npc = null;
            if (m_NpcMap.ContainsKey(playerid))
            {
                npc = m_NpcMap[playerid];
            }
            return npc;
        }

        public void ClearNpc()
        {
            this.m_NpcMap.Clear();
        }

        #region 消耗城
        public void DestroyNpc(int playerId)
        {
            if (m_NpcMap.ContainsKey(playerId))
            {
                Singleton<AssetManager>.Instance.DeSpawn(m_NpcMap[playerId].NpcFSM.gameObject);
                m_NpcMap.Remove(playerId);
            }
        }

        public void DestroyLand()
        {
            // Uses m_Battlemain, which StartPlot sets only in a battle level.
            if (m_Battlemain.LevelLandManager != null)
            {
                Singleton<AssetManager>.Instance.DeSpawn(m_Battlemain.LevelLandManager.gameObject);
            }
        }
        #endregion
    }

    /// <summary>
    /// Base for plot step units: a subclass sets Type in Awake, does its work in RunPlot and calls
    /// PlotEnd when done. The manager fills m_Manager and m_EndCallBack before running the unit,
    /// and calls ClearData once the whole step has ended.
    /// </summary>
    public class PlotUnitBase : MonoBehaviour
    {
        [HideInInspector]public Callback<PlotUnitBase> m_EndCallBack;
        [HideInInspector]public PlotManager m_Manager;
        /// <summary>
        /// Stays PlotMode.Count until a subclass's Awake sets its own mode.
        /// </summary>
        [HideInInspector]public PlotMode Type = PlotMode.Count;

        public virtual void RunPlot(int index)
        {

        }

        public void PlotEnd()
        {
            // Does nothing if the manager has not yet assigned the callback.
            if (m_EndCallBack != null)
                m_EndCallBack(this);
        }

        public virtual void ClearData()
        {
        }
    }
}
