/*
 * Drives the picture of one big block. Init binds the wrapper to a CoreBigBlock and resets its
 * position, scale and alpha. Refresh loads the block's sprite by name and writes its life into
 * LifeNum. SetBigBlockState squashes the picture on a hit or fades it out on death. Remove unbinds
 * the block, clears timer events and despawns the object through AssetManager, either at once or
 * after 1.1 seconds. m_block stays null throughout, so the big block is reached only through
 * m_bigBlock.
 */
using PelviRio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.Core
{
    /// <summary>
    /// The picture of a big block (a block covering several cells). The cells themselves hold
    /// PuzzleBlockBlankWrapper; this wrapper shows the big block and its remaining life.
    /// </summary>
    public class PuzzleBlockBigWrapper : PuzzleBlockWrapper
    {
        public Text LifeNum;

        protected CoreBigBlock m_bigBlock;

        public CoreBigBlock BigBlock
        {
            get { return m_bigBlock; }
        }

        public virtual void Init(BlockWrapperInitArg arg, CoreBigBlock bigBlock)
        {
            IsActive = true;
            // Cleared because this wrapper is bound through m_bigBlock, not through a single
            // cell's block.
            m_block = null;
            m_bigBlock = bigBlock;
            m_panScene = arg.PanScene;
            m_coord = new Coordinate(bigBlock.Coord);
            m_timer = new Timer();
            transform.localPosition = bigBlock.Position;
            transform.localScale = Vector3.one;
            if (m_image != null)
            {
                // Kills any running fade, such as the death fade, and restores full alpha, so a
                // wrapper that has faded out shows again when it is initialised anew.
                m_image.DOKill();
                Color color = m_image.color;
                color.a = 1f;
                m_image.color = color;
                m_image.enabled = true;
            }
            Refresh(arg.isFirstInPan);
        }

        public override void Refresh(bool isIgnoreAnim = false)
        {
            if (m_bigBlock == null)
            {
                GameDebug.LogError("Error: big block is null in wrapper");
                return;
            }
            if (m_image != null)
            {
                string spriteName = m_bigBlock.Name;
                // The sprite is fetched only when the name is set and differs from the current
                // sprite's name, so repeated Refresh calls skip the lookup.
                if (!string.IsNullOrEmpty(spriteName) && (m_image.sprite == null || !m_image.sprite.name.Equals(spriteName)))
                {
                    m_image.sprite = SpriteUtility.GetSprite(spriteName);
                }
            }
            SetLifeNum(m_bigBlock.Life);
        }

        /// <summary>
        /// Shows the big block being hit (eliminate) or dying.
        /// </summary>
        public virtual void SetBigBlockState(BigBlockState state)
        {
            if (state == BigBlockState.BigBlock_Eliminate)
            {
                if (m_bigBlock != null)
                {
                    SetLifeNum(m_bigBlock.Life);
                }
                // DOKill(true) completes any running tween first, so each squash starts from the
                // finished scale and quick hits don't stack; the yoyo then plays out and back over
                // 0.1 s each way.
                transform.DOKill(true);
                transform.DOScale(new Vector3(1.1f, 0.9f, 1f), 0.1f).SetLoops(2, LoopType.Yoyo);
            }
            else if (state == BigBlockState.BigBlock_Dead)
            {
                if (LifeNum != null)
                {
                    LifeNum.text = string.Empty;
                }
                if (m_image != null)
                {
                    // The fade lasts as long as the block data's ExpTime, or 0.3 s when no big
                    // block is bound.
                    m_image.DOFade(0f, m_bigBlock != null ? m_bigBlock.Data.ExpTime : 0.3f);
                }
            }
        }

        public Vector3 GetLifeNumPos()
        {
            if (LifeNum != null)
            {
                return LifeNum.transform.position;
            }
            // Falls back to the wrapper's own position when there is no life label.
            return transform.position;
        }

        public void SetLifeNum(int life)
        {
            if (LifeNum != null)
            {
                // Zero or negative life shows an empty label: life 3 shows "3", life 0 shows
                // nothing.
                LifeNum.text = life > 0 ? life.ToString() : string.Empty;
            }
        }

        public override void Remove(bool shouldImmediately = true)
        {
            IsActive = false;
            m_bigBlock = null;
            m_coord = Coordinate.Default;
            if (m_timer != null)
            {
                m_timer.RemoveAllTimerEvent();
            }
            transform.DOKill(true);
            if (shouldImmediately)
            {
                Singleton<AssetManager>.Instance.DeSpawn(gameObject);
            }
            else
            {
                // Delayed despawn: the object is handed back to AssetManager after 1.1 seconds.
                Singleton<AssetManager>.Instance.DeSpawn(gameObject, 1.1f);
            }
        }
    }
}
