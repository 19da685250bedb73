/*
 * Binds an image to one CoreSpecialBlock. Init stores the block, loads a sprite named after the
 * block data and clears the moving flag. Place later copies the block's position, scale and Euler
 * rotation onto the transform, so Init must run before Place.
 */
using UnityEngine;
using UnityEngine.UI;
using Garvibex;
using Garvibex.UI;

namespace Garvibex.Core
{
    /// <summary>
    /// 特殊方块
    /// </summary>
    public class PuzzleSpecialBlock : MonoBehaviour
    {
        private CoreSpecialBlock m_specialBlock;
        private Image m_image;

        private bool m_IsInMoving;

        public CoreSpecialBlock Block
        {
            get
            {
                return m_specialBlock;
            }
        }
        public bool IsInMoving
        {
            get
            {
                return m_IsInMoving;
            }
            set
            {
                m_IsInMoving = value;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="block"></param>
        public void Init(CoreSpecialBlock block)
        {
            m_specialBlock = block;
            // Assumes an Image component sits on the same GameObject, since the next line assigns
            // its sprite.
            m_image = GetComponent<Image>();

            m_image.sprite = SpriteUtility.GetSprite(block.Data.Name);

            m_IsInMoving = false;
        }

        /// <summary>
        /// 摆放方块
        /// </summary>
        public void Place()
        {
            transform.localPosition = m_specialBlock.Position;

            transform.localScale = m_specialBlock.Scale;

            // The block keeps its rotation as Euler angles, and they are converted to a quaternion
            // here.
            transform.rotation = Quaternion.Euler(m_specialBlock.Rotation);
        }
    }
}
