using DG.Tweening;
using UnityEngine;

namespace Garvibex.Core
{
    /// <summary>
    /// The wrapper of a bat block: it climbs up the board each turn and flies away at the top.
    /// </summary>
    public class PuzzleBlockBatWrapper : PuzzleBlockWrapper
    {
        /// <summary>
        /// Animator state names played through PlayEmotion(string). They must match the bat's
        /// animator.
        /// </summary>
        private const string BAT_FLY = "Bat_Fly";
        private const string BAT_MOVE = "Bat_Move";
        private const string BAT_ANGRY = "Bat_Angry";

        private bool m_isAngry = false;

        public bool IsAngry
        {
            get { return m_isAngry; }
        }

        /// <summary>
        /// The bat leaves the board.
        /// </summary>
        public void SetFly()
        {
            // Anger is cleared so the next CheckAngry compares against a calm bat.
            m_isAngry = false;
            PlayEmotion(BAT_FLY);
        }

        /// <summary>
        /// The bat climbs one cell.
        /// </summary>
        public void SetMove()
        {
            PlayEmotion(BAT_MOVE);
            // Completes any running tween first, so the squash starts from the finished scale
            // rather than a half-squashed one.
            transform.DOKill(true);
            // Two yoyo loops of 0.1 s each: the bat squashes to 0.9 x 1.1 and back in 0.2 s.
            transform.DOScale(new Vector3(0.9f, 1.1f, 1f), 0.1f).SetLoops(2, LoopType.Yoyo);
        }

        /// <summary>
        /// The bat gets angry when it reaches the top row: it flies away next turn.
        /// </summary>
        public void CheckAngry()
        {
            if (m_block == null || m_panScene == null)
            {
                return;
            }
            // Tests the cell one row up. For a bat at (3,7), that is (3,8).
            Coordinate upCoord = m_block.Coord + new Coordinate(0, 1);
            bool angry = m_panScene.Pan.Envelop.UponEnvelop(upCoord);
            // Only a change of anger plays or hides anything, so calling this every turn does not
            // restart the animation.
            if (angry != m_isAngry)
            {
                m_isAngry = angry;
                if (angry)
                {
                    PlayEmotion(BAT_ANGRY);
                }
                else
                {
                    HideAnim();
                }
            }
        }
    }
}
