/*
 * Maps a fraction of a rectangle's perimeter to a point on its border, with the rectangle centred
 * on the origin. The path starts at the top-left corner, runs down the left edge and right along
 * the bottom, then goes up the right edge and left along the top.
 */
using UnityEngine;

namespace Garvibex
{
    public class RectangleUtility
    {
        private float m_Width;
        private float m_Height;
        private float m_TotalLenght;

        public RectangleUtility(float width, float height)
        {
            m_Width = width;
            m_Height = height;
            m_TotalLenght = (width + height) * 2;
        }

        public Vector2 GetPosByPercent(float percent)
        {
            Vector2 result;
            result = new Vector2();
            // With width 4 and height 2 the perimeter is 12. 0.25 gives length 3, one unit past
            // the bottom-left corner, so (-1, -1), and 1 returns to (-2, 1). Values outside 0..1
            // are not wrapped.
            float lengthByPercent = m_TotalLenght * percent;
            if (lengthByPercent <= m_Height)
            {
                result = new Vector2(-m_Width / 2.0f, m_Height / 2.0f - lengthByPercent);
            }
            else if (lengthByPercent <= (m_Width + m_Height))
            {
                result = new Vector2(lengthByPercent - m_Height - m_Width / 2.0f, -m_Height / 2.0f);
            }
            else if (lengthByPercent <= (m_Width + m_Height * 2))
            {
                result = new Vector2(m_Width / 2.0f, lengthByPercent - m_Width - m_Height - m_Height / 2.0f);
            }
            else
            {
                result = new Vector2(m_Width / 2.0f - (lengthByPercent - m_Width - m_Height * 2), m_Height / 2.0f);
            }
            return result;
        }
    }
}
