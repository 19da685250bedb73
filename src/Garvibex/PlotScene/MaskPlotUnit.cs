/*
 * Shows a tutorial mask: it loads a _PlotMask instance under the plot manager, reads its
 * GuideHighlightMask and configures it by Masktype. Normal highlights a UI object found by scene
 * path, Global covers the screen and ends at once, and Pan and PanClick pass the two block lists
 * to the mask. The step ends through a callback handed to the mask or, when NotNeedClick is set,
 * through a timer after WaitTime seconds. End reports to the manager via PlotEnd. The manager
 * later calls ClearData, which detaches the mask's events and destroys the instance.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.PlotScene
{
    [AddComponentMenu("Utility/PlotUnit/Mask PlotUnit")]
    public class MaskPlotUnit : PlotUnitBase
    {
	    public MaskType Masktype;
        public string TargetUIPath;
        /// <summary>
        /// Overwritten with the object found at TargetUIPath each time a Normal mask runs and the
        /// lookup succeeds, so an Inspector value is replaced.
        /// </summary>
        public GameObject TargetUIObj;
        public bool Introduce;
        public Vector3 IntroPos;
        public bool NotNeedClick;
        /// <summary>
        /// Seconds before End is called when NotNeedClick is set; otherwise it is not used.
        /// </summary>
        public float WaitTime;
        public TargetType Targettype;
        public ArrowPos ArrowPos;
        public FingerPos FingerPos;
        public List<Vector2> PanMaskBlocks = new List<Vector2>();
        public List<Vector2> PanCanMoveBlocks = new List<Vector2>();
        public bool ShowMask = true;
        public Vector2 ArrowPosOffset = Vector2.zero;

        private GameObject m_MaskObj;

        void Awake()
        {
            Type = PlotMode.Mask;
        }

        public override void RunPlot(int index)
        {
            //加载遮罩
            GameObject mask = Singleton<AssetManager>.Instance.LoadInstance("_PlotMask", m_Manager.transform);
            // Sibling index 0 puts the mask first among the manager's children. InitPlot has
            // already collected the steps by then, so the mask is not taken as a step.
            mask.transform.SetSiblingIndex(0);
            m_MaskObj = mask;

            GuideHighlightMask Script = mask.GetComponent<GuideHighlightMask>();

            if (mask != null && Script != null)
            {
                if (Masktype == MaskType.Normal)
                {
                    // 幫MainUI Prefeb路徑做修改
                    if (TargetUIPath.StartsWith("/_WorldMain/Camera"))
                    {
                        // Rewrites the field itself, e.g. /_WorldMain/Camera/Bar/Btn becomes
                        // /_WorldMain/MainUI/Bar/Btn, so later runs already hold the MainUI path
                        // and skip this branch.
                        TargetUIPath = TargetUIPath.Replace("/_WorldMain/Camera", "/_WorldMain/MainUI");
                    }

                    // When nothing matches the path, no Init is done for the mask.
                    GameObject targetui = GameObject.Find(TargetUIPath);

                    if (targetui != null)
                    {
                        TargetUIObj = targetui;
                        RectTransform rect = TargetUIObj.GetComponent<RectTransform>();
                        if (rect != null && Script != null)
                        {
                            // On the first step Init is deferred one frame through UnityTimer, and
                            // later steps init at once. Pan and PanClick use the same split.
                            if (index == 0)
                            {
                                Singleton<UnityTimer>.Instance.WaitForFrame(1, () =>
                                {
                                    // With NotNeedClick no click callback is given, so only the
                                    // WaitTime timer ends the step.
                                    if (NotNeedClick)
                                    {
                                        Script.Init(Masktype, rect, null, ShowMask, Targettype, ArrowPos, FingerPos, ArrowPosOffset);
                                    }
                                    else
                                    {
                                        Script.Init(Masktype, rect, ButtonClickCallBack, ShowMask, Targettype, ArrowPos, FingerPos, ArrowPosOffset);
                                    }
                                });
                            }
                            else
                            {
                                if (NotNeedClick)
                                {
                                    Script.Init(Masktype, rect, null, ShowMask, Targettype, ArrowPos, FingerPos, ArrowPosOffset);
                                }
                                else
                                {
                                    Script.Init(Masktype, rect, ButtonClickCallBack, ShowMask, Targettype, ArrowPos, FingerPos, ArrowPosOffset);
                                }
                            }
                        }
                    }
                }
                else if (Masktype == MaskType.Global)
                {
                    // Global gets no target, a false show flag and no offset, and the unit ends
                    // before RunPlot returns. The manager sets its callback before RunPlot, so
                    // this synchronous end is still counted.
                    Script.Init(Masktype, null, null, false, TargetType.None, ArrowPos, FingerPos, Vector2.zero);
                    //全屏为独立unit，直接立即结束
                    End();
                }
                else if (Masktype == MaskType.Pan)
                {
                    if (index == 0)
                    {
                        Singleton<UnityTimer>.Instance.WaitForFrame(1, () =>
                        {
                            Script.InitPanMask(Masktype, PanMaskBlocks, PanCanMoveBlocks, ButtonSwitchCallBack);
                        });
                    }
                    else
                    {
                        Script.InitPanMask(Masktype, PanMaskBlocks, PanCanMoveBlocks, ButtonSwitchCallBack);
                    }
                }
                else if (Masktype == MaskType.PanClick)
                {
                    if (index == 0)
                    {
                        Singleton<UnityTimer>.Instance.WaitForFrame(1, () =>
                        {
                            Script.InitPanClickMask(Masktype, PanMaskBlocks, PanCanMoveBlocks, SceneClickCallback);
                        });
                    }
                    else
                    {
                        Script.InitPanClickMask(Masktype, PanMaskBlocks, PanCanMoveBlocks, SceneClickCallback);
                    }
                }
            }

            if (NotNeedClick)
            {
                // StartTimer calls End after WaitTime seconds, whatever the mask type.
                Singleton<UnityTimer>.Instance.StartTimer(WaitTime, End);
            }
        }

        void End()
        {
            if (m_MaskObj != null)
            {
                GuideHighlightMask script = m_MaskObj.GetComponent<GuideHighlightMask>();

                // Mask and arrow images are hidden here only when a click was required; otherwise
                // they stay until ClearData destroys the mask.
                if (script != null && !NotNeedClick)
                {
                    script.MaskImage.gameObject.SetActive(false);
                    script.ArrowImage.gameObject.SetActive(false);
                }
            }
            PlotEnd();
        }

        /// <summary>
        /// Called by the manager once every unit in the step has ended. Events are removed before
        /// the object is destroyed.
        /// </summary>
        public override void ClearData()
        {
            if (m_MaskObj != null)
            {
                GuideHighlightMask script = m_MaskObj.GetComponent<GuideHighlightMask>();

                if(script != null)
                {
                    script.RemoveEvent();
                }
            }

            Destroy(m_MaskObj);
        }

        /// <summary>
        /// The three callbacks below all lead to End, one each for the click, switch and
        /// scene-click paths.
        /// </summary>
        void ButtonClickCallBack()
        {
            End();
        }

        void ButtonSwitchCallBack()
        {
            End();
        }

        void SceneClickCallback()
        {
            End();
        }
    }
}
