/*
 * Gives points on an ellipse centred on the origin, with half-width a along x and half-height b
 * along y, for a direction given in degrees. GetPosByAngle finds where a ray at that angle meets
 * the ellipse. It returns that point with a z value that rises from 0 at 0 degrees to 2z at 180,
 * then falls back toward 0 near 360.
 */
using UnityEngine;

namespace Garvibex
{
    public class OvalUtility
    {
        private float m_Ovala;
        private float m_Ovalb;
        private float m_Ovalz;

        public OvalUtility(float a, float b, float z = 0)
        {
            m_Ovala = a;
            m_Ovalb = b;
            m_Ovalz = z;
        }

        public Vector3 GetPosByAngle(float angle)
        {
            bool xdir = true;
            bool ydir = true;
            // Negative angles get whole turns added, so -30 becomes 330 and -400 becomes 320.
            if (angle < 0f)
            {
                int count = Mathf.Abs((int)angle) / 360;
                angle += (count + 1) * 360;
            }
            float a1 = angle % 360;
            float a2 = a1;
            if (a1 > 180)
            {
                ydir = false;
                a2 = 360 - a1;
            }
            // The quadrant decides the signs: x is negative strictly between 90 and 270, and y is
            // negative above 180. For angles above 180, a2 mirrors the angle into 0..180 for the
            // depth lerp.
            if (a1 > 90 && a1 < 270)
            {
                xdir = false;
            }
            float x, y;
            float t = Mathf.Lerp(0, m_Ovalz * 2, a2 / 180.0f);
            // At exactly 90 and 270 the tangent is unbounded, so these points are set directly:
            // (0, b) and, after the sign step, (0, -b).
            if (a1 == 90 || a1 == 270)
            {
                x = 0;
                y = m_Ovalb;
            }
            else
            {
                float numOfRadian = 57.295776f;
                float angle2 = a1 / numOfRadian;
                float a = this.m_Ovala;
                float b = this.m_Ovalb;
                float atanOfangle2 = Mathf.Tan(angle2);
                // Solves x²/a² + y²/b² = 1 with y = x·tan(angle); 57.295776 is degrees per radian.
                // With a = 2, b = 1 and 45 degrees, tan is 1, and x = y ≈ 0.894.
                x = Mathf.Abs(Mathf.Sqrt(a * a * b * b / (b * b + a * a * atanOfangle2 * atanOfangle2)));
                y = Mathf.Abs(atanOfangle2 * x);
            }
            if (xdir == false)
                x = -x;
            if (ydir == false)
                y = -y;

            return new Vector3(x, y, t);
        }

    }
}
