/*
 * Links a pooled game object to a CoreBlock and keeps its sprite, mask, buff overlay, countdown
 * text and emotion animator in step with the block's data. It also turns pointer input into pick,
 * click and swap requests on the pan scene. The static Instantiate chooses the prefab, including a
 * no-face variant, finds the wrapper component, then calls Init and Refresh; subclasses override
 * both and call the base first. Refresh is the central redraw. Remove unlinks the block and
 * returns the object to the asset pool, either at once or after a delay. A per-wrapper Timer,
 * ticked in Update, repeats the hint.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace Garvibex.Core
{
    /// <summary>
    /// Inputs for one wrapper setup. InitTrans false keeps the transform where it is instead of
    /// moving it to the block's position, and isFirstInPan makes the first Refresh skip animations.
    /// </summary>
    public class BlockWrapperInitArg
    {
        public CoreBlock Block;
        public PuzzlePanScene PanScene;
        public Coordinate Coord;
        public bool isFirstInPan;
        public bool InitTrans = true;
    }

    /// <summary>
    /// Subclasses hook in through the virtual Init, Refresh, SetCoord, Remove, EndFallAction and
    /// PlayInitAnimation.
    /// </summary>
    public class PuzzleBlockWrapper : MonoBehaviour, IPointerClickHandler, IDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        public CoreBlock m_block;
        public Animator m_emotionAnimator;

        public GameObject m_buff;
        public Image m_image;
        public Image m_maskImage;
        public Image m_subImage;

        protected PuzzlePanScene m_panScene;
        protected Timer m_timer;
        /// <summary>
        /// Init and Remove reset this to Coordinate.Default; SetCoord copies x and y into it.
        /// </summary>
        protected Coordinate m_coord;

        /// <summary>
        /// Init and Remove reset this to false.
        /// </summary>
        public bool IsActive = false;
        public CoreBlock Block
        {
            get { return m_block; }
        }
        public Coordinate BlockCoord
        {
            // Returns Coordinate.Default when no block is linked, for example after Remove.
            get { return m_block != null ? m_block.Coord : Coordinate.Default; }
        }
        public Coordinate Coord
        {
            get { return m_coord; }
        }
        public Image Image
        {
            get { return m_image; }
        }

        private bool m_isSwelling; //合体前的膨胀动作
        private Vector3 m_originalScale; //原始缩放值
        private bool m_IsNoFace; //无脸方块

        public bool IsNoFace
        {
            get
            {
                return m_IsNoFace;
            }
            set
            {
                m_IsNoFace = value;
            }
        }
        /// <summary>
        /// Cuts the object name at the first " (", so a name like "Mole (2)" gives "Mole".
        /// </summary>
        public string PrefabName
        {
            get
            {
                string name = transform.name;
                int pos = name.IndexOf(" (", StringComparison.Ordinal);
                if (pos > -1)
                {
                    name = name.Substring(0, pos);
                }

                return name;
            }
        }

        public static PuzzleBlockWrapper Instantiate(BlockWrapperInitArg arg)
        {
            // A missing block or ID 0 gets no wrapper. A block that already has a wrapper keeps
            // it, and that wrapper is returned after the error is logged.
            if (arg.Block == null || arg.Block.ID == 0)
            {
                return null;
            }
            if (arg.Block.Wrapper != null)
            {
                GameDebug.LogError("Exist block wrapper :" + arg.Coord.ToString());
                return arg.Block.Wrapper;
            }
            GameObject go = null;
            bool noFace = false;
            // A no-face block whose match type is not valid in this pan loads the prefab name plus
            // "_NoFace" when that prefab exists. Otherwise it falls back to the normal prefab but
            // is still flagged no-face, so it draws the no-face sprite.
            if (arg.Block.Data.IsHadNoFace)
            {
                BlockType _type = (BlockType)CoreDefine.MatchTypeToBlockType(arg.Block.Data.MatchData.MatchType);
                if (!arg.PanScene.IsBlockValidType(_type))
                {
                    if (arg.Block.Data.IsHadNoFacePrefab)
                    {
                        go = Singleton<AssetManager>.Instance.LoadInstance(arg.Block.Data.Prefab + "_NoFace");
                    }
                    noFace = true;
                }
            }
            if (go == null)
            {
                go = Singleton<AssetManager>.Instance.LoadInstance(arg.Block.Data.Prefab);
            }

            PuzzleBlockWrapper wrapper = null;
            // Blank blocks are looked up as PuzzleBlockBlankWrapper and all others by the base
            // type, which also matches subclass components.
            if (CoreDefine.IsBlankBlock(arg.Block.ID))
            {
                wrapper = go.GetComponent<PuzzleBlockBlankWrapper>();
            }
            else
            {
                wrapper = go.GetComponent<PuzzleBlockWrapper>();
            }

            if (wrapper == null)
            {
                GameDebug.LogError("Wrapper not found : " + arg.Block.Data.Prefab);
                return null;
            }

            wrapper.transform.localPosition = Vector3.zero;
            wrapper.transform.localScale = Vector3.one;

            wrapper.Init(arg);
            // IsNoFace is set after Init and before Refresh, so the first Refresh already uses the
            // no-face sprite and animation names.
            wrapper.IsNoFace = noFace;
            if (wrapper.Image != null)
            {
                wrapper.Image.enabled = true;
            }
            if (arg.isFirstInPan)
            {
                wrapper.Refresh(true);
            }
            else
            {
                wrapper.Refresh();
            }

            return wrapper;
        }

        /// <summary>
        /// Links the block both ways through SetWrapper and parents the transform under the pan's
        /// move-block root. It also creates a fresh Timer, which Update needs before it ticks
        /// anything. m_buff is cleared without despawning.
        /// </summary>
        protected virtual void Init(BlockWrapperInitArg arg)
        {
            IsActive = false;
            m_block = arg.Block;
            m_block.SetWrapper(this);
            m_panScene = arg.PanScene;
            m_coord = Coordinate.Default;
            // Baseline scale for StopExplodeSwellAction; PlayExplodeSwellAction captures it again
            // when a swell starts.
            m_originalScale = transform.localScale;
            m_buff = null;
            CoreUtility.AddChild(m_panScene.moveVars.MoveBlock, transform);
            if (arg.InitTrans)
            {
                transform.localPosition = m_block.Position;
            }
            m_timer = new Timer();

        }

        /// <summary>
        /// Recomputes the no-face flag from the pan's valid types and redraws only when the flag
        /// changed. Only the sprite and animation names switch; the loaded prefab stays the same.
        /// </summary>
        public void RefreshIsNoFace()
        {
            bool noface = false;
            if (m_block.Data.IsHadNoFace)
            {
                BlockType _type = (BlockType)CoreDefine.MatchTypeToBlockType(m_block.Data.MatchData.MatchType);
                if (!m_panScene.IsBlockValidType(_type))
                {
                    noface = true;
                }
                else
                {
                    noface = false;
                }
            }

            if (m_IsNoFace != noface)
            {
                m_IsNoFace = noface;
                Refresh();
            }
        }

        /// <summary>
        /// Order matters here. The sprite is set before the swell check, followed by the mask,
        /// countdown text and buff. Animations come last and are skipped when isIgnoreAnim is true,
        /// as on a block's first placement in the pan.
        /// </summary>
        public virtual void Refresh(bool isIgnoreAnim = false)
        {
            if (m_block == null)
            {
                Debug.LogError("Error: m_block is null in Wrapper");
                return;
            }

            if (m_image != null)
            {
                string spriteName = GetBlockName();

                if (!string.IsNullOrEmpty(spriteName))
                {
                    // Comparing sprite names avoids reloading and re-enabling the image when it
                    // already shows the right sprite.
                    if (m_image.sprite == null || !m_image.sprite.name.Equals(spriteName))
                    {
                        m_image.sprite = SpriteUtility.GetSprite(spriteName);
                        m_image.enabled = true;
                    }
                }

                CheckRefreshExplodeSwellAction();
            }

            if (m_maskImage != null)
            {
                string maskName = m_block.Data.MaskName;
                // An empty mask name leaves the mask image as it was; this method never turns it
                // off.
                if (!string.IsNullOrEmpty(maskName))
                {
                    if (!m_maskImage.enabled)
                    {
                        m_maskImage.enabled = true;
                    }

                    m_maskImage.sprite = SpriteUtility.GetSprite(maskName);
                }
            }

            CheckLifeCD();
            CheckBuff();
            if (!isIgnoreAnim)
            {
                CheckAnimation();
            }
        }

        public string GetBlockName()
        {
            if(IsNoFace)
            {
                return m_block.Data.NoFaceName;
            }

            return m_block.Name;
        }

        private string GetBlockAniName()
        {
            if(IsNoFace)
            {
                return m_block.Data.NoFaceAniName;
            }

            return m_block.Data.AniName;
        }

        public void RefreshPosition()
        {
            transform.localPosition = m_block.Position;
        }

        private void PlayExplodeSwellAction()
        {
            m_isSwelling = true;
            m_originalScale = transform.localScale;
            // Pulses between the starting scale and 10% larger, 0.3 seconds each way, until
            // killed.
            Vector3 scaleTo = m_originalScale * 1.1f;
            transform.DOScale(scaleTo, 0.3f).SetLoops(-1, LoopType.Yoyo);
        }

        private void StopExplodeSwellAction()
        {
            m_isSwelling = false;
            // DOKill(true) completes and then kills the transform's tweens, and the scale is then
            // set back explicitly.
            transform.DOKill(true);
            transform.localScale = m_originalScale;
        }

        public void CheckRefreshExplodeSwellAction()
        {
            // The swell runs exactly while the explode manager counts this block in its combo
            // blocks, and the flag keeps a second looping tween from stacking.
            bool isPlay = m_panScene.Pan.ExplodeManager.IsInComboBlocks(Block);
            if (isPlay && !m_isSwelling)
            {
                PlayExplodeSwellAction();
            }
            else if (!isPlay && m_isSwelling)
            {
                StopExplodeSwellAction();
            }
        }

        private void PlayInitAnimationDelay()
        {
            // Only when no animator exists yet, it waits a random 1 to 3.5 seconds before
            // PlayInitAnimation, which staggers the start across blocks.
            if (m_emotionAnimator == null)
            {
                UnityTimer.Start(this, UnityEngine.Random.Range(1f, 3.5f), PlayInitAnimation);
            }
        }

        protected virtual void PlayInitAnimation()
        {
            // Emotion None goes through PlayEmotion to load the animator and then hide it, leaving
            // the static image visible.
            if (m_emotionAnimator == null)
            {
                PlayEmotion(EmotionType.None);
            }
        }


        public void CheckLifeCD()
        {
            // A nonzero countdown needs a child named LifeCD with a Text component.
            if (Block.LifeCD != 0)
            {
                Text countDownText = transform.FindChild("LifeCD").GetComponent<Text>();
                countDownText.text = Block.LifeCD.ToString();
            }
        }

        public void CheckBuff()
        {
            if (m_block == null)
            {
                return;
            }
            // The overlay is loaded once and then kept, and each refresh only toggles its image.
            // RemoveBuff re-enables the image before despawning, so the overlay returns to the
            // pool with its image on.
            if (m_block.IsBuffEffected)
            {
                if (m_buff == null)
                {
                    // 加载buff表现
                    string spriteName = m_block.BuffData.Name;
                    m_buff = Singleton<AssetManager>.Instance.LoadInstance(m_block.BuffData.Prefab, transform);
                    m_buff.GetComponent<Image>().sprite = SpriteUtility.GetSprite(spriteName);
                }
                // 在第2次剩余回合时不显示
                m_buff.GetComponent<Image>().enabled = !(Block.ID == 140111 && Block.Life == 2);
            }
            else
            {
                RemoveBuff();
            }
        }

        public void RemoveBuff()
        {
            if (m_buff != null)
            {
                m_buff.GetComponent<Image>().enabled = true;
                Singleton<AssetManager>.Instance.DeSpawn(m_buff);
                m_buff = null;
            }
        }

        public void CheckAnimation()
        {
            if (m_emotionAnimator != null)
            {
                // Without emotion support or an animation name, the animator is dropped. If the
                // loaded animator's object name differs from the wanted name, it is replaced. A
                // matching animator is kept and nothing else happens.
                if (!m_block.Data.CanPlayEmotion || string.IsNullOrEmpty(m_block.Data.AniName))
                {
                    RemoveAnimator(false);
                    return ;
                }
                else if (m_block.Data.AniName != m_emotionAnimator.name)
                {
                    RemoveAnimator(false);
                 }
                else
                {
                    return;
                }
            }
            // Crystal blocks never get the delayed init animation.
            if (!CoreDefine.IsCrystal(m_block.ID))
            {
                PlayInitAnimationDelay();
            }
        }

        public void Hint()
        {
            // Replays the hint emotion and reschedules itself every 4 seconds until UnHint removes
            // the callback.
            PlayEmotion(EmotionType.Emotion_Hint);
            m_timer.AddTimerEvent(4.0f, new TimerCallback(Hint));
        }

        public void UnHint()
        {
            PlayEmotion(EmotionType.None);
            m_timer.RemoveTimerEvent(new TimerCallback(Hint));
        }


        public void Pick()
        {
            // Pick sets a fixed scale of 1.2 and UnPick sets 1, not the saved original scale.
            transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            m_block.Pick();
        }

        public void UnPick()
        {
            transform.localScale = Vector3.one; ;
            m_block.UnPick();
        }

        public virtual void SetCoord(Coordinate coord)
        {
            // A null coordinate is ignored; otherwise x and y are copied into the wrapper's own
            // coordinate object.
            if (coord == null)
            {
                return;
            }
            
            m_coord.x = coord.x;
            m_coord.y = coord.y;
        }

        /// <summary>
        /// With a linked block, this undoes the pick, buff, animator and timers, stops any swell
        /// and unlinks the block before despawning. Immediate removal despawns at once. Otherwise
        /// the object is hidden, despawned with a delay and handed to the blocks manager's remove
        /// list. A wrapper with no block is destroyed outright instead of pooled.
        /// </summary>
        public virtual void Remove(bool shouldImmediately = true)
        {
            IsActive = false;
            if (m_block != null)
            {
                UnPick();
                RemoveBuff();
                RemoveAnimator(shouldImmediately);
                m_timer.RemoveAllTimerEvent();

                // this.DOKill targets tweens whose target is this component; the swell tween
                // targets the transform, so it has a separate stop.
                this.DOKill(true);
                if (m_isSwelling)
                {
                    StopExplodeSwellAction();
                }

                m_coord = Coordinate.Default;

                // Unlinking leaves the block free for a new wrapper; while linked, Instantiate
                // would return this one.
                m_block.SetWrapper(null);
                m_block = null;
                if (shouldImmediately)
                {
                    Singleton<AssetManager>.Instance.DeSpawn(gameObject);
                }
                else
                {
                    gameObject.SetActive(false);
                    Singleton<AssetManager>.Instance.DeSpawn(gameObject, 1.1f, 0.4f);
                    m_panScene.BlocksManager.AddRemoveWrapperList(this);
                }
            }
            else
            {
                GameObject.Destroy(gameObject);
            }
        }

        public void InitAnimator()
        {
            if (m_emotionAnimator == null)
            {
                string aniName = GetBlockAniName();
                // Sibling index 0 draws the animator first among the children, which places it
                // behind them in UI order.
                GameObject Animator = Singleton<AssetManager>.Instance.LoadInstance(aniName, transform, Vector3.zero, Vector3.zero, new Vector3(1f, 1f, 1f));
                if (Animator != null)
                {
                    Animator.transform.SetSiblingIndex(0);
                    m_emotionAnimator = Animator.GetComponent<UnityEngine.Animator>();
                }
            }
        }

        public void PlayEmotion(EmotionType type)
        {
            // Typed emotions need an animation name and CanPlayEmotion; the string overload below
            // skips both checks and plays any non-empty name.
            if (m_block != null && !string.IsNullOrEmpty(m_block.Data.AniName) && m_block.Data.CanPlayEmotion)
            {
                if (type != EmotionType.None)
                {
                    InitAnimator();
                    m_emotionAnimator.gameObject.SetActive(true);
                    // Normalized time 0 restarts the clip from its start even when it is already
                    // playing.
                    m_emotionAnimator.Play(type.ToString(), -1, 0f);
                    // While the animator shows, the static image is hidden; HideAnim and
                    // RemoveAnimator turn it back on.
                    if (m_image != null)
                    {
                        m_image.enabled = false;
                    }
                }
                else
                {
                    InitAnimator();
                    HideAnim();
                }
            }
        }

        public void PlayEmotion(string animName)
        {
            if (!string.IsNullOrEmpty(animName))
            {
                InitAnimator();
                m_emotionAnimator.gameObject.SetActive(true);
                m_emotionAnimator.Play(animName, -1, 0f);

                if (m_image != null)
                {
                    m_image.enabled = false;
                }
            }
        }

        public void HideAnim()
        {
            if (m_image != null && m_emotionAnimator != null)
            {
                m_emotionAnimator.gameObject.SetActive(false);
                m_image.enabled = true;
            }
        }

        public void RemoveAnimator(bool shouldImmediately = true)
        {
            // Coroutines are stopped even when the animator itself is kept.
            this.StopAllCoroutines();
            if (m_emotionAnimator != null)
            {
                // Blocks with an idle animation keep their animator here.
                if(m_block != null && CoreDefine.IsHadIdleAnim(m_block.ID))
                {
                    return;
                }
                if (shouldImmediately)
                {
                    Singleton<AssetManager>.Instance.DeSpawn(m_emotionAnimator.gameObject);
                }
                else
                {
                    Singleton<AssetManager>.Instance.DeSpawn(m_emotionAnimator.gameObject, 0f, 1f);
                }
                
                m_emotionAnimator = null;
                if (m_image != null)
                {
                    m_image.enabled = true;
                }
            }
        }


        public void Update()
        {
            // m_timer is null until Init, so Update does nothing before then.
            if (m_timer != null)
            {
                m_timer.Update();
            }
        }
        #region Callback

        public void OnPointerDown(PointerEventData eventData)
        {
            // Each pointer handler forwards to the pan scene only while clicks are enabled.
            if (!m_panScene.IsClickDisabled)
            {
                m_panScene.Pick(m_block);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!m_panScene.IsClickDisabled)
            {
                m_panScene.UnPick();
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!m_panScene.IsClickDisabled)
            {
                m_panScene.Click(m_block);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_block == null || m_panScene.IsClickDisabled)
            {
                return;
            }
            // The target is one neighbour, chosen from the total offset since the press and tried
            // on every drag event while picked. The larger axis wins and its sign sets the
            // direction; a tie goes to the vertical axis. For example, a press at (100,100)
            // dragged to (140,110) gives delta (40,10), so the target is one cell to the right.
            if (m_block.IsPicked)
            {
                Vector3 pressPos = eventData.pressPosition;
                Vector3 dragPos = eventData.position;
                Vector3 delta = dragPos - pressPos;
                Coordinate destCoord = m_block.Coord;
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                {
                    if (delta.x > 0)
                    {
                        destCoord += new Coordinate(1, 0);
                    }
                    else
                    {
                        destCoord += new Coordinate(-1, 0);
                    }
                }
                else
                {
                    if (delta.y > 0)
                    {
                        destCoord += new Coordinate(0, 1);
                    }
                    else
                    {
                        destCoord += new Coordinate(0, -1);
                    }
                }
                m_panScene.TrySwitch(destCoord);
            }
        }
        #endregion

        #region 方块表现
        /// <summary>
        /// No-face blocks keep their sprite, and others switch to the instance data's choose sprite
        /// when one is set. UnChooseBlock restores the normal sprite.
        /// </summary>
        public void ChooseBlock()
        {
            if(m_IsNoFace)
            {
                return;
            }
            
            string chooseFxName = BlockInstanceDataManager.Instance.GetData(Block.ID).ChooseFX;
            if (m_image != null && !string.IsNullOrEmpty(chooseFxName))
            {
                if (m_image.sprite == null || !m_image.sprite.name.Equals(chooseFxName))
                {
                    m_image.sprite = SpriteUtility.GetSprite(chooseFxName);
                    m_image.enabled = true;
                }
            }
        }

        public void UnChooseBlock()
        {
            if (m_IsNoFace)
            {
                return;
            }

            string spriteName = GetBlockName();
            if (m_image != null)
                m_image.sprite = SpriteUtility.GetSprite(spriteName);
        }

        /// <summary>
        /// Works like ChooseBlock but with the fall sprite; EndFallAction restores the normal
        /// sprite.
        /// </summary>
        public void StartFallAction()
        {
            if (m_IsNoFace)
            {
                return;
            }

            if (m_image != null)
            {
                string fallFxName = BlockInstanceDataManager.Instance.GetData(Block.ID).FallFx;

                if (!string.IsNullOrEmpty(fallFxName))
                {
                    if (m_image.sprite == null || !m_image.sprite.name.Equals(fallFxName))
                    {
                        m_image.sprite = SpriteUtility.GetSprite(fallFxName);
                        m_image.enabled = true;
                    }
                }
            }
        }

        public virtual void EndFallAction()
        {
            if (!m_IsNoFace && m_image != null)
            {
                string spriteName = GetBlockName();
                if (!string.IsNullOrEmpty(spriteName))
                {
                    if (m_image.sprite == null || !m_image.sprite.name.Equals(spriteName))
                    {
                        m_image.sprite = SpriteUtility.GetSprite(spriteName);
                    }
                }
            }
            // The position snap runs even for no-face blocks.
            RefreshPosition();
        }

        public void MoveToFrontRoot()
        {
            // SetParent without a flag keeps the object's world position under the new parent.
            transform.SetParent(m_panScene.FXManager.FrontRoot.transform);
        }
        #endregion
    }
}
