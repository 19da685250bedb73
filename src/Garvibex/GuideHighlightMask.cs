/*
 * Dims the whole screen with a custom mesh except for a highlighted hole or a set of board cells,
 * and steers input for a tutorial step. Init, InitPanMask and InitPanClickMask each call Clear
 * first, then set the mask type, the target rect, the callback and the helper images (arrow,
 * finger, click rects). OnPopulateMesh reads that shared state to build the dark quads.
 * IsRaycastLocationValid decides which touches pass through to the UI underneath. A step ends
 * through a button listener, a raycast outside the hole, a pointer click, or an event-system block
 * switch or click. Each of these runs its stored callback and clears or unhooks the related state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using DG.Tweening;
using PelviRio;
using Garvibex.PlotScene;
using Garvibex.Core;

namespace Garvibex
{
    /// <summary>
    /// The highlight mask of bubble guide.
    /// </summary>
    public class GuideHighlightMask : MaskableGraphic, ICanvasRaycastFilter, IPointerClickHandler
    {
        /// <summary>
        /// Its anchoredPosition and sizeDelta define the undimmed hole that OnPopulateMesh cuts.
        /// Init makes it 1.5 times the target size; the pan modes resize it to cover the board
        /// root.
        /// </summary>
        public RectTransform MaskImage;
        /// <summary>
        /// The exact target-sized area in which touches pass through to the target, until the first
        /// click sets m_HadClick.
        /// </summary>
        public RectTransform MaskClickRect;
        /// <summary>
        /// Shown only for TargetType.Arrow; it is rotated to point at the hole and bobs with a
        /// looping relative tween.
        /// </summary>
        public RectTransform ArrowImage;
        public RectTransform FingerImage;
        public Animator FingerAnimator;
        public GameObject FingerSwitchWaveAni;
        public GameObject FingerOClickWaveAni;
        public GameObject FingerDClickWaveAni;
        /// <summary>
        /// In the pan modes, entry i is placed over the i-th move or click cell. A touch inside any
        /// entry passes through the mask.
        /// </summary>
        public RectTransform[] SwitchImage;

        /// <summary>
        /// Non-null enables the four hole quads in OnPopulateMesh. In the pan modes it is the board
        /// root rather than a single widget.
        /// </summary>
        private RectTransform m_TargetUI;
        /// <summary>
        /// Board cells that stay undimmed in the pan modes, keyed by coordinate. A non-empty map
        /// also switches IsRaycastLocationValid to the SwitchImage test.
        /// </summary>
        private Dictionary<Coordinate, RectTransform> m_multiTargetUI = new Dictionary<Coordinate, RectTransform>();
        /// <summary>
        /// The cells whose switch or click completes the step; HandleBlockClick accepts only these.
        /// </summary>
        private List<Coordinate> m_validCoords = new List<Coordinate>();

        /// <summary>
        /// Set by the first target-button click. After that, touches inside MaskClickRect no longer
        /// pass through.
        /// </summary>
        private bool m_HadClick = false;
        /// <summary>
        /// The callback for the normal mask. It is nulled before it is invoked, so it fires at most
        /// once per Init.
        /// </summary>
        private Callback m_ClickCallBack = null;
        /// <summary>
        /// Run once by HandleBlockSwitch, which then nulls it.
        /// </summary>
        public Callback m_SwitchCallBack = null;

        [HideInInspector]
        public Callback m_clickCallback = null;

        /// <summary>
        /// These cache the last hole centre and size. Init repositions MaskImage and MaskClickRect
        /// only when either changes; Clear does not reset them.
        /// </summary>
        private Vector2 m_MaskCenter = new Vector2(0, 0);
        private Vector2 m_MaskSize = new Vector2(200, 100);

        /// <summary>
        /// The shift from the target's pivot to its centre, so the hole stays centred on the target
        /// whatever its pivot is.
        /// </summary>
        private Vector2 m_TargetUIPivotOffset = new Vector2();

        /// <summary>
        /// The button that carries the ButtonClickCallButton listener. Its presence also stops a
        /// raycast outside the hole from firing m_ClickCallBack.
        /// </summary>
        private Button m_TargetButton;

        /// <summary>
        /// The set of cells left undimmed. OnPopulateMesh draws a dark quad over every board cell
        /// not in this set.
        /// </summary>
        private CoordGroup m_coordsGroup;

        private PuzzlePanScene m_panScene;

        /// <summary>
        /// Selects the mesh and the raycast behaviour. Global blocks and dims everything, Pan and
        /// PanClick work per cell, and Clear resets it to Normal.
        /// </summary>
        private MaskType m_maskType;

        /// <summary>
        /// Sets up a single-target step. It places the hole over targetui, optionally shows an
        /// arrow or finger beside it, and hooks the target's button (or its first child button) so
        /// a click ends the step. With a null target only the visibility flags at the end apply,
        /// and no hole is drawn.
        /// </summary>
        public void Init(MaskType maskType, RectTransform targetui, Callback callback, bool showMaskImage, TargetType type,
            ArrowPos arrowpos, FingerPos fingerpos, Vector2 arrowposoffset)
        {
            Clear();

            m_maskType = maskType;

            // Stretches the mask over the whole screen in canvas units; for example, a screen
            // width of 1080 at scaleFactor 1.5 gives 720.
            rectTransform.sizeDelta = new Vector2(Screen.width / canvas.scaleFactor, Screen.height / canvas.scaleFactor);

            m_TargetUI = targetui;
            m_ClickCallBack = callback;

            if (m_TargetUI != null)
            {
                Canvas TargetUIParent = m_TargetUI.GetComponentInParent<Canvas>();

                // The target may live on another canvas, so its position is projected through that
                // canvas's camera to screen pixels.
                Vector3 targetUIScreenPos = TargetUIParent.worldCamera.WorldToScreenPoint(m_TargetUI.transform.position);
                Vector2 maskCenter = new Vector2(targetUIScreenPos.x, targetUIScreenPos.y);
                Vector2 maskSize = new Vector2(m_TargetUI.rect.width, m_TargetUI.rect.height);

                if(m_MaskCenter != maskCenter || m_MaskSize != maskSize)
                {
                    m_MaskCenter = new Vector2(maskCenter.x, maskCenter.y);
                    // Example: pivot (0,0) with size (200,100) gives the offset (100,50), which
                    // moves the hole from the corner to the middle; pivot (0.5,0.5) gives (0,0).
                    m_TargetUIPivotOffset = new Vector2((0.5f - m_TargetUI.pivot.x) * m_TargetUI.sizeDelta.x, (0.5f - m_TargetUI.pivot.y) * m_TargetUI.sizeDelta.y);

                    m_MaskSize = maskSize;
                    MaskImage.position = m_MaskCenter;
                    MaskImage.anchoredPosition += m_TargetUIPivotOffset;
                    // The visible hole is 1.5 times the target; the click-through area below keeps
                    // the exact target size.
                    MaskImage.sizeDelta = m_MaskSize * 1.5f;

                    MaskClickRect.position = m_MaskCenter;
                    MaskClickRect.anchoredPosition += m_TargetUIPivotOffset;
                    MaskClickRect.sizeDelta = m_MaskSize;
                    SetAllDirty();
                }

                // Each arrow case rotates the arrow toward the hole and sits it just outside the
                // matching edge. When the arrow is turned 90 or 270 degrees, its height lies along
                // x, hence sizeDelta.y in the horizontal cases. Left example: half mask width 100
                // plus half arrow height 30 puts it 130 units left of centre, before
                // arrowposoffset.
                if(type == TargetType.Arrow)
                {
                    if(arrowpos == ArrowPos.Left)
                    {
                        ArrowImage.eulerAngles = new Vector3(0, 0, 90);
                        ArrowImage.position = m_MaskCenter;

                        ArrowImage.anchoredPosition = ArrowImage.anchoredPosition - new Vector2(m_MaskSize.x * 0.5f, 0)
                            - new Vector2(ArrowImage.sizeDelta.y * 0.5f, 0) + arrowposoffset;
                        // Bobs 10 units toward the target and back every 0.2 seconds, forever.
                        // ButtonClickCallButton kills it with DOKill.
                        ArrowImage.DOLocalMoveX(-10f, 0.2f).SetLoops(-1, LoopType.Yoyo).SetRelative();
                    }
                    else if(arrowpos == ArrowPos.Right)
                    {
                        ArrowImage.eulerAngles = new Vector3(0, 0, 270);
                        ArrowImage.position = m_MaskCenter;

                        ArrowImage.anchoredPosition = ArrowImage.anchoredPosition + new Vector2(m_MaskSize.x * 0.5f, 0)
                            + new Vector2(ArrowImage.sizeDelta.y * 0.5f, 0) + arrowposoffset;
                        ArrowImage.DOLocalMoveX(10f, 0.2f).SetLoops(-1, LoopType.Yoyo).SetRelative();
                    }
                    else if (arrowpos == ArrowPos.Top)
                    {
                        ArrowImage.eulerAngles = Vector3.zero;
                        ArrowImage.position = m_MaskCenter;

                        ArrowImage.anchoredPosition = ArrowImage.anchoredPosition + new Vector2(0, m_MaskSize.y * 0.5f)
                            + new Vector2(0, ArrowImage.sizeDelta.y * 0.5f) + arrowposoffset;
                        ArrowImage.DOLocalMoveY(-10f, 0.2f).SetLoops(-1, LoopType.Yoyo).SetRelative();
                    }
                    else if (arrowpos == ArrowPos.Bottom)
                    {
                        ArrowImage.eulerAngles = new Vector3(0, 0, 180);
                        ArrowImage.position = m_MaskCenter;

                        ArrowImage.anchoredPosition = ArrowImage.anchoredPosition - new Vector2(0, m_MaskSize.y * 0.5f)
                            - new Vector2(0, ArrowImage.sizeDelta.y * 0.5f) + arrowposoffset;
                        ArrowImage.DOLocalMoveY(10f, 0.2f).SetLoops(-1, LoopType.Yoyo).SetRelative();
                    }
                    else if(arrowpos == ArrowPos.Center)
                    {
                        // Center keeps the arrow on the hole centre and only applies the offset;
                        // it bobs like the Left arrow.
                        ArrowImage.eulerAngles = new Vector3(0, 0, 90);
                        ArrowImage.position = m_MaskCenter;
                        ArrowImage.anchoredPosition = ArrowImage.anchoredPosition + arrowposoffset;
                        ArrowImage.DOLocalMoveX(-10f, 0.2f).SetLoops(-1, LoopType.Yoyo).SetRelative();
                    }
                }
                else if(type == TargetType.Finger)
                {
                    if(fingerpos == FingerPos.Left)
                    {
                        // A 180-degree turn about Y mirrors the finger to point the other way; any
                        // other FingerPos keeps the current rotation.
                        FingerImage.eulerAngles = new Vector3(0, 180, 0);
                    }
                    else if(fingerpos == FingerPos.Right)
                    {
                        FingerImage.eulerAngles = new Vector3(0, 0, 0);
                    }

                    FingerImage.position = m_MaskCenter;
                    FingerImage.anchoredPosition += m_TargetUIPivotOffset;
                    FingerImage.anchoredPosition = FingerImage.anchoredPosition + arrowposoffset;
                }

                // Reopens the hole for touches; the first click on the hooked button closes it
                // again.
                m_HadClick = false;
                Button tmpButton = m_TargetUI.GetComponent<Button>();
                if (tmpButton != null)
                {
                    tmpButton.onClick.AddListener(ButtonClickCallButton);
                    m_TargetButton = tmpButton;
                }
                else
                {
                    // The listener goes on the target's own Button if it has one, otherwise on its
                    // first Button child. With neither, the step ends through
                    // IsRaycastLocationValid instead.
                    tmpButton = m_TargetUI.GetComponentInChildren<Button>();
                    if (tmpButton != null)
                    {
                        tmpButton.onClick.AddListener(ButtonClickCallButton);
                        m_TargetButton = tmpButton;
                    }
                }
            }

            // These flags are applied even with a null target, so the finger and arrow show only
            // for the chosen TargetType.
            FingerImage.gameObject.SetActive(type == TargetType.Finger);
            if (type == TargetType.Finger)
                FingerOClickWaveAni.SetActive(true);
            else
                FingerOClickWaveAni.SetActive(false);
            ArrowImage.gameObject.SetActive(type == TargetType.Arrow);
            MaskImage.gameObject.SetActive(showMaskImage);
        }

        /// <summary>
        /// Sets up a swap step on the puzzle board. Target cells stay undimmed, the movePair cells
        /// become touch-through areas with a swipe finger, and BuildTutorial gets the move cells.
        /// The next BlockSwitch event runs cb once.
        /// </summary>
        public void InitPanMask(MaskType maskType, List<Vector2> targets, List<Vector2> movePair, Callback cb)
        {
            Clear();

            m_maskType = maskType;
            m_panScene = FindObjectOfType(typeof(PuzzlePanScene)) as PuzzlePanScene;

            foreach (Vector2 target in targets)
            {
                // Floats are truncated to ints. Cells that fail ValidCoordinate are skipped; a
                // duplicate target makes Dictionary.Add throw.
                Coordinate coord = new Coordinate((int)target.x, (int)target.y);
                if (CoreUtility.ValidCoordinate(coord))
                {
                    RectTransform rt = m_panScene[coord].GetComponent<RectTransform>();
                    m_multiTargetUI.Add(coord, rt);
                }
            }

            // Snapshots the current keys; later changes to m_multiTargetUI do not reach this
            // group.
            m_coordsGroup = new CoordGroup(new List<Coordinate>(m_multiTargetUI.Keys));

            Canvas TargetUIParent = m_panScene.PanMaskRoot.GetComponentInParent<Canvas>();

            List<Vector2> switchPositions = new List<Vector2>();
            // One board block scaled by the board root, so each touch area matches a cell on
            // screen.
            Vector2 switchImageSize = new Vector2(CoreDefine.BLOCKLENTH, CoreDefine.BLOCKLENTH) * m_panScene.RootScale;
            
            for (int i = 0; i < movePair.Count; i++)
            {
                Coordinate coord = new Coordinate((int)movePair[i].x, (int)movePair[i].y);
                m_validCoords.Add(coord);
                // Each movePair cell must also be a valid target, or the dictionary lookup throws;
                // SwitchImage must have at least movePair.Count entries.
                Vector3 roomUIScreenPos = TargetUIParent.worldCamera.WorldToScreenPoint(m_multiTargetUI[coord].transform.position);
                Vector2 localPoint;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, roomUIScreenPos, canvas.worldCamera, out localPoint);
                SwitchImage[i].anchoredPosition = localPoint;
                SwitchImage[i].sizeDelta = switchImageSize;

                Vector2 switchPos = localPoint;
                switchPositions.Add(switchPos);
            }

            if (movePair.Count >= 2)
            {
                // Only the first two move cells choose the finger. Example: (2,3)->(3,3) gives
                // dx=1 and puts the finger on the first cell; (2,3)->(2,4) gives dy=1 and dx=0, so
                // it goes on the second.
                int dx = (int)(movePair[1].x - movePair[0].x);
                int dy = (int)(movePair[1].y - movePair[0].y);
                if(dx > 0 || dy < 0)
                {
                    FingerImage.anchoredPosition = switchPositions[0];
                }
                else
                {
                    FingerImage.anchoredPosition = switchPositions[1];
                }

                FingerImage.gameObject.SetActive(true);
                {
                    FingerSwitchWaveAni.SetActive(true);
                    // The larger absolute step picks a left-right or up-down swipe; a tie plays
                    // up-down.
                    dx = Mathf.Abs(dx);
                    dy = Mathf.Abs(dy);
                    if (dx > dy)
                    {
                        FingerAnimator.Play("ani_FingerLeftRight");
                    }
                    else
                    {
                        FingerAnimator.Play("ani_FingerUpDown");
                    }
                }
            }

            m_panScene.BuildTutorial(m_validCoords);

            m_SwitchCallBack = cb;

            // Unsubscribing first keeps a repeated call from adding the handler twice.
            Singleton<EventSystem>.Instance.BlockSwitchHandler -= HandleBlockSwitch;
            Singleton<EventSystem>.Instance.BlockSwitchHandler += HandleBlockSwitch;

            // Pointing the target at the board root enables the hole branch of OnPopulateMesh,
            // which sizes the hole to the board.
            m_TargetUI = m_panScene.PanBlockRoot.GetComponent<RectTransform>();
        }

        /// <summary>
        /// Like InitPanMask, but for a tap. The validCoords cells become touch-through areas, and a
        /// tap on one of them runs cb through HandleBlockClick. With no valid cells, a tap anywhere
        /// on the mask runs cb through OnPointerClick.
        /// </summary>
        public void InitPanClickMask(MaskType maskType, List<Vector2> targets, List<Vector2> validCoords, Callback cb)
        {
            Clear();

            m_maskType = maskType; 
            m_panScene = FindObjectOfType(typeof(PuzzlePanScene)) as PuzzlePanScene;

            foreach (Vector2 target in targets)
            {
                Coordinate coord = new Coordinate((int)target.x, (int)target.y);
                if (CoreUtility.ValidCoordinate(coord))
                {
                    RectTransform rt = m_panScene[coord].GetComponent<RectTransform>();
                    m_multiTargetUI.Add(coord, rt);
                }
            }

            Canvas TargetUIParent = m_panScene.PanMaskRoot.GetComponentInParent<Canvas>();

            Vector2 clickImageSize = new Vector2(CoreDefine.BLOCKLENTH, CoreDefine.BLOCKLENTH) * m_panScene.RootScale;

            for (int i = 0; i < validCoords.Count; i++)
            {
                Coordinate coord = new Coordinate((int)validCoords[i].x, (int)validCoords[i].y);
                m_validCoords.Add(coord);
                // As in InitPanMask, each click cell must be a valid target, and SwitchImage needs
                // an entry per cell.
                Vector3 roomUIScreenPos = TargetUIParent.worldCamera.WorldToScreenPoint(m_multiTargetUI[coord].transform.position);
                Vector2 localPoint;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, roomUIScreenPos, canvas.worldCamera, out localPoint);
                SwitchImage[i].anchoredPosition = localPoint;
                SwitchImage[i].sizeDelta = clickImageSize;
            }

            m_coordsGroup = new CoordGroup(new List<Coordinate>(m_multiTargetUI.Keys));

            m_clickCallback = cb;

            // With no click cells, BuildTutorial is skipped and no finger is shown.
            if(m_validCoords.Count > 0)
            {
                m_panScene.BuildTutorial(m_validCoords);
            }

            // only one click place
            if (m_validCoords.Count == 1)
            {
                FingerImage.eulerAngles = new Vector3(0, 0, 0);

                // The finger is placed from the cell's world position through the board's canvas
                // camera, then converted into this canvas's local space.
                Vector3 targetWorld = m_panScene.CoordinateToWorldPosition(m_validCoords[0]);
                Vector3 roomUIScreenPos = TargetUIParent.worldCamera.WorldToScreenPoint(targetWorld);
                Vector2 localPoint;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, roomUIScreenPos, canvas.worldCamera, out localPoint);
                FingerImage.position = roomUIScreenPos;
                FingerImage.anchoredPosition = localPoint;
                FingerImage.gameObject.SetActive(true);
                FingerDClickWaveAni.SetActive(true);
                FingerAnimator.Play("ani_FingerClick");
            }

            m_TargetUI = m_panScene.PanBlockRoot.GetComponent<RectTransform>();
            // Unlike the switch handler, this subscription is not preceded by a removal;
            // HandleBlockClick removes it once a valid cell is clicked.
            Singleton<EventSystem>.Instance.BlockClickHandler += HandleBlockClick;
        }

        /// <summary>
        /// Runs on the next block switch, whatever cells moved. Emptying m_multiTargetUI turns off
        /// the per-cell quads and the SwitchImage pass-through, and it unsubscribes itself.
        /// </summary>
        private void HandleBlockSwitch(object obj, BlockSwitchArg arg)
        {
            m_SwitchCallBack();
            m_SwitchCallBack = null;
            FingerImage.gameObject.SetActive(false);
            FingerSwitchWaveAni.SetActive(false);
            m_multiTargetUI.Clear();
            m_coordsGroup.Coords.Clear();
            m_validCoords.Clear();

            Singleton<EventSystem>.Instance.BlockSwitchHandler -= HandleBlockSwitch;
        }

        private void HandleBlockClick(object obj, BlockClickArg arg)
        {
            // Clicks on cells outside m_validCoords are ignored, and the handler stays subscribed
            // for the next click.
            if (m_validCoords.Count > 0 && m_validCoords.Contains(arg.coord))
            {
                m_clickCallback();
                m_clickCallback = null;
                FingerImage.gameObject.SetActive(false);
                FingerOClickWaveAni.SetActive(false);
                FingerDClickWaveAni.SetActive(false);
                m_multiTargetUI.Clear();
                m_coordsGroup.Coords.Clear();
                m_validCoords.Clear();

                Singleton<EventSystem>.Instance.BlockClickHandler -= HandleBlockClick;
            }
        }

        /// <summary>
        /// Listener added by Init to the target button. It records the click, unhooks itself, stops
        /// the arrow tween, hides the finger and clears the mask.
        /// </summary>
        private void ButtonClickCallButton()
        {
            m_HadClick = true;

            if(m_TargetButton != null)
            {
                m_TargetButton.onClick.RemoveListener(ButtonClickCallButton);
                m_TargetButton = null;
            }

            //kill tweening when first click button
            if(ArrowImage.gameObject.activeSelf)
            {
                // The arrow tween loops forever, so it must be killed here or it keeps running
                // after the step.
                ArrowImage.DOKill();
            }
            FingerImage.gameObject.SetActive(false);

            if (m_ClickCallBack != null)
            {
                // A fully transparent colour hides the whole mesh; Clear restores alpha 0.5.
                color = new Color(0, 0, 0, 0);
                // The field is nulled before the call, so a callback that starts a new step
                // through Init keeps its new callback.
                Callback tmpCallback = m_ClickCallBack;
                m_ClickCallBack = null;
                tmpCallback.Invoke();
            }
        }

        /// <summary>
        /// Acts only for a PanClick mask with no valid cells, meaning a tap anywhere continues. The
        /// callback is not nulled, so every later tap fires it again.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if(m_maskType == MaskType.PanClick && m_validCoords.Count == 0)
            {
                if(m_clickCallback != null)
                    m_clickCallback.Invoke();
            }
        }

        /// <summary>
        /// Returning false lets a touch pass through this graphic to the UI beneath; returning true
        /// makes the mask absorb it.
        /// </summary>
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            //for pan mask
            if (m_multiTargetUI.Count != 0)
            {
                // Every SwitchImage entry is tested, including ones not positioned by the current
                // step.
                for (int i = 0; i < SwitchImage.Length; i++)
                {
                    if (RectTransformUtility.RectangleContainsScreenPoint(SwitchImage[i], sp, eventCamera))
                    {
                        return false;
                    }
                }
                // In the pan modes, all touches outside the touch areas are blocked.
                return true;
            }
            else
            {
                // for global mask
                if (m_maskType == MaskType.Global)
                    return true;

                // Inside the exact target rect the touch reaches the target, but only until the
                // first button click.
                if (RectTransformUtility.RectangleContainsScreenPoint(MaskClickRect, sp, eventCamera) && m_HadClick == false)
                {
                    return false;
                }
                else if (m_ClickCallBack != null && m_TargetButton == null)
                {
                    // With no button to listen to, the first raycast outside the hole, or inside
                    // it after a click, ends the step. This can be any raycast that reaches this
                    // check, not only a completed click.
                    Callback tmpCallback = m_ClickCallBack;
                    m_ClickCallBack = null;
                    tmpCallback.Invoke();
                }

                // Apart from the hole, the normal mask blocks all touches.
                return true;
            }
        }

        /// <summary>
        /// Resets what the Init methods rely on. Callbacks, m_HadClick and any button listener are
        /// left as they are, and the cached hole centre and size are kept.
        /// </summary>
        public void Clear()
        {
            m_TargetUI = null;
            MaskImage.gameObject.SetActive(false);
            m_multiTargetUI.Clear();
            m_validCoords.Clear();
            FingerImage.gameObject.SetActive(false);
            FingerSwitchWaveAni.SetActive(false);
            FingerDClickWaveAni.SetActive(false);
            FingerOClickWaveAni.SetActive(false);
            // Alpha 0.5 gives the dim overlay; ButtonClickCallButton sets it to 0 to hide the
            // mask.
            color = new Color(0, 0, 0, 0.5f);

            m_maskType = MaskType.Normal;
        }

        /// <summary>
        /// Remove the event inside mask, which cannot be removed when destroy.
        /// </summary>
        public void RemoveEvent()
        {
            // Only the block-switch subscription is removed here; HandleBlockClick removes the
            // click subscription itself.
            Singleton<EventSystem>.Instance.BlockSwitchHandler -= HandleBlockSwitch;
        }

        /// <summary>
        /// Rebuilds the overlay mesh in this rect's local space. With a target it draws four strips
        /// around the hole; in the pan modes it adds one quad per board cell outside the group; for
        /// Global it adds one full quad. Areas without a quad stay clear.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();

            // The rect's edges relative to its pivot: x left, y bottom, z right, w top. Example:
            // size (720,1280) with a centre pivot gives (-360,-640,360,640).
            Vector4 tmpVec = new Vector4(-rectTransform.pivot.x * Mathf.Abs(rectTransform.sizeDelta.x),
                                        -rectTransform.pivot.y * Mathf.Abs(rectTransform.sizeDelta.y),
                                        (1f - rectTransform.pivot.x) * Mathf.Abs(rectTransform.sizeDelta.x),
                                        (1f - rectTransform.pivot.y) * Mathf.Abs(rectTransform.sizeDelta.y));

            // Scales MaskImage's size into this canvas's units; it stays 1 outside the pan modes.
            float multi = 1.0f;
            // In the pan modes the hole follows the board root on every rebuild, so it stays over
            // the board.
            if (m_maskType == MaskType.Pan || m_maskType == MaskType.PanClick)
            {
                if (m_TargetUI != null)
                {
                    Canvas TargetUIParent = m_TargetUI.GetComponentInParent<Canvas>();
                    Vector3 targetUIScreenPos = TargetUIParent.worldCamera.WorldToScreenPoint(m_TargetUI.transform.position);
                    Vector2 maskCenter = new Vector2(targetUIScreenPos.x, targetUIScreenPos.y);
                    Vector2 maskSize = new Vector2(m_TargetUI.rect.width, m_TargetUI.rect.height);
                    MaskImage.position = maskCenter;
                    MaskImage.sizeDelta = maskSize;
                    // Converts board-canvas units to this canvas: the board root scale times the
                    // board canvas scale over the target canvas scale. Example: 0.8 × 1.5 / 1.5 =
                    // 0.8.
                    multi = m_panScene.RootScale * m_panScene.GetComponentInParent<Canvas>().scaleFactor / TargetUIParent.scaleFactor;
                }
            }

            // Hole edges in the same x, y, z, w order as tmpVec, centred on MaskImage's
            // anchoredPosition. Example: centre (0,0), size (200,100), multi 1 gives
            // (-100,-50,100,50).
            Vector4 Target = new Vector4(-MaskImage.sizeDelta.x * 0.5f * multi + MaskImage.anchoredPosition.x, -MaskImage.sizeDelta.y * 0.5f * multi + MaskImage.anchoredPosition.y,
                                        MaskImage.sizeDelta.x * 0.5f * multi + MaskImage.anchoredPosition.x, MaskImage.sizeDelta.y * 0.5f * multi + MaskImage.anchoredPosition.y);
            //General Mask
            if (m_TargetUI != null)
            {
                ///UL
                UIVertex[] vertexUL = new UIVertex[4];
                // The UL quad is the full-height strip from the rect's left edge to the hole's
                // left edge; with the numbers above, x runs from -360 to -100.
                UIVertex vertULPoint1 = UIVertex.simpleVert;
                vertULPoint1.position = new Vector2(tmpVec.x, tmpVec.y);
                vertULPoint1.color = color;
                vertexUL[0] = vertULPoint1;

                UIVertex vertULPoint2 = UIVertex.simpleVert;
                vertULPoint2.position = new Vector2(tmpVec.x, tmpVec.w);
                vertULPoint2.color = color;
                vertexUL[1] = vertULPoint2;

                UIVertex vertULPoint3 = UIVertex.simpleVert;
                vertULPoint3.position = new Vector2(Target.x, tmpVec.w);
                vertULPoint3.color = color;
                vertexUL[2] = vertULPoint3;

                UIVertex vertULPoint4 = UIVertex.simpleVert;
                vertULPoint4.position = new Vector2(Target.x, tmpVec.y);
                vertULPoint4.color = color;
                vertexUL[3] = vertULPoint4;

                vh.AddUIVertexQuad(vertexUL);


                ///UR
                UIVertex[] vertexUR = new UIVertex[4];
                // The UR quad spans the hole's width from the hole's top to the rect's top, so the
                // corners are covered only by the side strips.
                UIVertex vertURPoint1 = UIVertex.simpleVert;
                vertURPoint1.position = new Vector2(Target.x, Target.w);
                vertURPoint1.color = color;
                vertexUR[0] = vertURPoint1;

                UIVertex vertURPoint2 = UIVertex.simpleVert;
                vertURPoint2.position = new Vector2(Target.x, tmpVec.w);
                vertURPoint2.color = color;
                vertexUR[1] = vertURPoint2;

                UIVertex vertURPoint3 = UIVertex.simpleVert;
                vertURPoint3.position = new Vector2(Target.z, tmpVec.w);
                vertURPoint3.color = color;
                vertexUR[2] = vertURPoint3;

                UIVertex vertURPoint4 = UIVertex.simpleVert;
                vertURPoint4.position = new Vector2(Target.z, Target.w);
                vertURPoint4.color = color;
                vertexUR[3] = vertURPoint4;

                vh.AddUIVertexQuad(vertexUR);


                ///DR
                UIVertex[] vertexDR = new UIVertex[4];
                // The DR quad is the full-height strip from the hole's right edge to the rect's
                // right edge.
                UIVertex vertDRPoint1 = UIVertex.simpleVert;
                vertDRPoint1.position = new Vector2(Target.z, tmpVec.y);
                vertDRPoint1.color = color;
                vertexDR[0] = vertDRPoint1;

                UIVertex vertDRPoint2 = UIVertex.simpleVert;
                vertDRPoint2.position = new Vector2(Target.z, tmpVec.w);
                vertDRPoint2.color = color;
                vertexDR[1] = vertDRPoint2;

                UIVertex vertDRPoint3 = UIVertex.simpleVert;
                vertDRPoint3.position = new Vector2(tmpVec.z, tmpVec.w);
                vertDRPoint3.color = color;
                vertexDR[2] = vertDRPoint3;

                UIVertex vertDRPoint4 = UIVertex.simpleVert;
                vertDRPoint4.position = new Vector2(tmpVec.z, tmpVec.y);
                vertDRPoint4.color = color;
                vertexDR[3] = vertDRPoint4;

                vh.AddUIVertexQuad(vertexDR);


                ///DL
                UIVertex[] vertexDL = new UIVertex[4];
                // The DL quad spans the hole's width from the rect's bottom to the hole's bottom,
                // which closes the frame around the hole.
                UIVertex vertDLPoint1 = UIVertex.simpleVert;
                vertDLPoint1.position = new Vector2(Target.x, tmpVec.y);
                vertDLPoint1.color = color;
                vertexDL[0] = vertDLPoint1;

                UIVertex vertDLPoint2 = UIVertex.simpleVert;
                vertDLPoint2.position = new Vector2(Target.x, Target.y);
                vertDLPoint2.color = color;
                vertexDL[1] = vertDLPoint2;

                UIVertex vertDLPoint3 = UIVertex.simpleVert;
                vertDLPoint3.position = new Vector2(Target.z, Target.y);
                vertDLPoint3.color = color;
                vertexDL[2] = vertDLPoint3;

                UIVertex vertDLPoint4 = UIVertex.simpleVert;
                vertDLPoint4.position = new Vector2(Target.z, tmpVec.y);
                vertDLPoint4.color = color;
                vertexDL[3] = vertDLPoint4;

                vh.AddUIVertexQuad(vertexDL);
            }

            // Darkens each board cell not in the group individually, leaving the target cells
            // visible through the board-sized hole.
            if (m_multiTargetUI.Count != 0)
            {
                for(int i = 0; i < CoreDefine.PANWIDTH; i++)
                {
                    for(int j = 0; j < CoreDefine.PANHEIGHT; j++)
                    {
                        Coordinate tmpCoord = new Coordinate(i, j);
                        // Coordinates run 0..PANWIDTH-1 by 0..PANHEIGHT-1, and each cell's world
                        // centre is projected through the board camera.
                        if(!m_coordsGroup.Coords.Contains(tmpCoord))
                        {
                            Vector3 targetWorld = m_panScene.CoordinateToWorldPosition(tmpCoord);
                            Vector3 roomUIScreenPos = m_panScene.PanCamera.WorldToScreenPoint(targetWorld);
                            Vector2 localPoint;
                            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, roomUIScreenPos, canvas.worldCamera, out localPoint);

                            // The same unit conversion as multi, but against this graphic's
                            // canvas. It gives the cell side in local units, and each quad is
                            // centred on the cell.
                            float multi2 = m_panScene.RootScale * m_panScene.GetComponentInParent<Canvas>().scaleFactor / canvas.scaleFactor;
                            Vector2 coordPointA = new Vector2(-CoreDefine.BLOCKLENTH * multi2 * 0.5f + localPoint.x, -CoreDefine.BLOCKLENTH * multi2 * 0.5f + localPoint.y);
                            Vector2 coordPointB = new Vector2(CoreDefine.BLOCKLENTH * multi2 * 0.5f + localPoint.x, CoreDefine.BLOCKLENTH * multi2 * 0.5f + localPoint.y);

                            UIVertex[] vert = new UIVertex[4];
                            UIVertex vertL = UIVertex.simpleVert;
                            vertL.position = new Vector2(coordPointA.x, coordPointA.y);
                            vertL.color = color;
                            vert[0] = vertL;

                            UIVertex vertC = UIVertex.simpleVert;
                            vertC.position = new Vector2(coordPointA.x, coordPointB.y);
                            vertC.color = color;
                            vert[1] = vertC;

                            UIVertex vertR = UIVertex.simpleVert;
                            vertR.position = new Vector2(coordPointB.x, coordPointB.y);
                            vertR.color = color;
                            vert[2] = vertR;

                            UIVertex vertRD = UIVertex.simpleVert;
                            vertRD.position = new Vector2(coordPointB.x, coordPointA.y);
                            vertRD.color = color;
                            vert[3] = vertRD;

                            vh.AddUIVertexQuad(vert);
                        }
                    }
                }
            }

            // Global draws one quad over the whole rect; with a target set, the hole strips
            // overlap it, so no area is left clear.
            if (m_maskType == MaskType.Global)
            {
                #region whole global
                UIVertex[] vertex1 = new UIVertex[4];
                UIVertex vertL1 = UIVertex.simpleVert;
                vertL1.position = new Vector2(tmpVec.x, tmpVec.y);
                vertL1.color = color;
                vertex1[0] = vertL1;

                UIVertex vertC1 = UIVertex.simpleVert;
                vertC1.position = new Vector2(tmpVec.x, tmpVec.w);
                vertC1.color = color;
                vertex1[1] = vertC1;

                UIVertex vertR1 = UIVertex.simpleVert;
                vertR1.position = new Vector2(tmpVec.z, tmpVec.w);
                vertR1.color = color;
                vertex1[2] = vertR1;

                UIVertex vertRD1 = UIVertex.simpleVert;
                vertRD1.position = new Vector2(tmpVec.z, tmpVec.y);
                vertRD1.color = color;
                vertex1[3] = vertRD1;

                vh.AddUIVertexQuad(vertex1);
                #endregion
            }
        }
    }
}
