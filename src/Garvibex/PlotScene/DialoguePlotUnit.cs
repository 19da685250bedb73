/*
 * Plot step that shows one or more dialogue lines through a UIDialogueUnit and ends after the last
 * one. The lines are loaded once into m_DialogueData, and m_Step indexes the line on screen. The
 * UI calls OnOneDialogueFinished after each line, which advances m_Step and shows the next line in
 * the same UI instance. With NotNeedClick clear, FinishDialogue animates the UI out, despawns it
 * and then ends the step. With NotNeedClick set, the step ends at once, and ClearData removes the
 * UI later.
 */
using PelviRio;
using Garvibex.UI;

using System.Collections.Generic;
using UnityEngine;

namespace Garvibex.PlotScene
{
    [AddComponentMenu("Utility/PlotUnit/Dialogue PlotUnit")]
    public class DialoguePlotUnit : PlotUnitBase
    {
        public DialoguePlotType DialogueUIType;

        public PlotDataIdType PlotDataType;
        public string TutorialPlotIndex;
        public int TutorialPlotId;

        public bool CanSkip = true;
        public bool NotNeedClick;
        public bool ShowTip;

        public string Title;
        public string Content;
        public bool NotNeedType;

        private int m_Step;

        public string ManualName;

        public Vector2 ManualPosition;

        List<TutorialPlotData> m_DialogueData = new List<TutorialPlotData>();

        UIDialogueUnit m_UI;

        public DialoguePlotUnit()
        {

        }

        void Awake()
        {
            Type = PlotMode.Dialogue;
            m_Step = 0;
        }
		
        public override void RunPlot(int index)
        {
            DoPlot();
        }

        void DoPlot()
        {
            // Data is fetched only while the list is empty, so later calls reuse it. A Tutorial
            // type loads every line for TutorialPlotIndex, and any other type loads the single
            // line for TutorialPlotId.
            if (m_DialogueData.Count == 0)
            {
                if (PlotDataType == PlotDataIdType.Tutorial)
                {
                    m_DialogueData = TutorialPlotDataManager.Instance.GetPlotDataByIndex(TutorialPlotIndex);
                }
                else
                {
                    TutorialPlotData data = TutorialPlotDataManager.Instance.GetData(TutorialPlotId);
                    if (data != null)
                    {
                        m_DialogueData.Add(data);
                    }
                }
            }

            StartStep();
        }

        public void OnOneDialogueFinished()
        {
            ++m_Step;
            // With three lines, the third callback makes m_Step 3, and the dialogue finishes.
            if (m_Step >= m_DialogueData.Count)
            {
                FinishDialogue();
                return;
            }
            else
            {
                DoPlot();
            }
        }

        public void StartStep()
        {
            // The UI is created once and reused for every line. Common and Battle use fixed prefab
            // names. Manual uses ManualName with _EN or _TC appended for those languages, and
            // ManualName alone otherwise. A failed load leaves m_UI null, and the dialogue then
            // finishes at once.
            if (m_UI == null)
            {
				string uiName = string.Empty;
				if (DialogueUIType == DialoguePlotType.Common)
				{
					uiName = "_NormalPlotDialogue";
				}
				else if (DialogueUIType == DialoguePlotType.Battle)
				{
					uiName = "_BattlePlotDialogue";
				}
				else if(DialogueUIType == DialoguePlotType.Manual)
				{
					LanguageType languagetype = GameUtility.GetLanguageType ();
					if (languagetype == LanguageType.EN) 
					{
						uiName = ManualName+"_EN";
					} 
					else if(languagetype == LanguageType.TC)
					{
						uiName = ManualName+"_TC";
					}
					else
					{
						uiName = ManualName;
					}
				}
					
                GameObject obj = Singleton<AssetManager>.Instance.LoadInstance(uiName, m_Manager.transform, Vector3.zero, Vector3.zero, Vector3.one);
                UIDialogueUnit uiDialog = obj != null ? obj.GetComponent<UIDialogueUnit>() : null;
                m_UI = uiDialog;
            }

            if (m_UI != null)
            {
                // Zeroing sizeDelta and anchoredPosition fits the UI exactly to its anchors, and
                // Bg is then placed at ManualPosition.
                RectTransform trans = m_UI.GetComponent<RectTransform>();
                trans.sizeDelta = Vector2.zero;
                trans.anchoredPosition = Vector2.zero;

                 m_UI.Bg.anchoredPosition = ManualPosition;

                m_UI.Init(m_DialogueData[m_Step], new Callback(OnOneDialogueFinished), ShowTip, NotNeedClick, DialogueUIType, Title, Content, NotNeedType,CanSkip);
            }
            else
            {
                FinishDialogue();
            }
        }

        public void FinishDialogue()
        {
            if (!NotNeedClick && m_UI != null)
            {
                m_UI.PlayAnimator("MoveOut");
                m_UI.ClearData();
                // The 0.391 s wait lets MoveOut play before the despawn. PlotEnd is skipped if the
                // manager has been cleared by then.
                Singleton<UnityTimer>.Instance.StartTimer(MathUtility.GetAnimationTime(23), delegate()
                    {
                        if (m_UI != null)
                        {
                            Singleton<AssetManager>.Instance.DeSpawn(m_UI.gameObject);
                            m_UI = null;
                        }

                        if (m_Manager != null)
                        {
                            PlotEnd();
                        }
                    });
            }
            else
            {
                PlotEnd();
            }
        }

        public override void ClearData()
        {
            // Handles the NotNeedClick case, whose UI FinishDialogue leaves on screen. It plays
            // MoveOut and despawns the UI after 0.391 s, without calling PlotEnd.
            if (NotNeedClick && m_UI != null)
            {
                m_UI.PlayAnimator("MoveOut");
                m_UI.ClearData();
                Singleton<UnityTimer>.Instance.StartTimer(MathUtility.GetAnimationTime(23), delegate()
                    {
                        if (m_UI != null)
                        {
                            Singleton<AssetManager>.Instance.DeSpawn(m_UI.gameObject);
                            m_UI = null;
                        }
                    });
            }
        }
    }
}
