/*
 * Static math helpers for Unity vectors and numbers; the protected constructor on the abstract
 * class leaves only the static members in use. IsClockwise is the one composite method: it sorts
 * both endpoints by quadrant around a reference point, using the line test, Quadrant and Midpoint.
 */
using UnityEngine;

namespace MITETOR.Unity.Math
{
    public abstract class Mattf
    {
        protected Mattf() {}

        /// <param name="angle">Angle from x-axis, in radians.</param>
        public static Vector3 DirectionVector(float angle, float speed = 1f, bool timeScaled = false)
        {
            // Example: angle pi/2 with speed 2 gives (0, 2, 0), which is then multiplied by the
            // frame time when timeScaled is true.
            return (new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f)) * speed * (timeScaled ? Time.deltaTime : 1f);
        }

        public static int Factorial(int n)
        {
            int f = 1;
            // An n of zero or less returns 1; above 12 the product no longer fits in an int.
            for (int i = 1; i <= n; i++)
                f *= i;
            return f;
        }

        public static int ChooseGreater(int a, int b)
        {
            return b >= a ? b : a;
        }

        public static float ChooseGreater(float a, float b)
        {
            return b < a ? a : b;
        }

        public static int ChooseLesser(int a, int b)
        {
            return b <= a ? b : a;
        }

        public static float ChooseLesser(float a, float b)
        {
            return b > a ? a : b;
        }

        public static float EllipticCurve(float a, float b, float t)
        {

            /*
             * a is the horizontal radius
             * b is the vertical radius
             */

            float x = 2f * a * Mathf.Clamp01(t);
            // With t clamped to 0..1, x runs from 0 to 2a and traces the upper half of an ellipse:
            // t = 0 and t = 1 give 0, and t = 0.5 gives b.
            return b * Mathf.Sqrt(1f - Mathf.Pow((x - a) / a, 2f));
        }

        public static Vector3 Vector3FromVector2(Vector2 point, float z = 0)
        {
            return new Vector3(point.x, point.y, z);
        }

        public static Vector2 Vector2FromVector3(Vector3 point)
        {
            return new Vector2(point.x, point.y);
        }

        public static Vector2 NormalUnitVector(Vector2 axis, bool flipAlongYAxis = true)
        {
            // Rotates axis by 90 degrees, clockwise when flipAlongYAxis is true: (1, 0) becomes
            // (0, -1), otherwise (0, 1). The result is then scaled to length 1.
            Vector2 normal = flipAlongYAxis ?
                            new Vector2(axis.y, axis.x * -1) :
                            new Vector2(axis.y * -1, axis.x);
            return normal / normal.magnitude;
        }

        public static Vector2 NormalUnitVector(Vector3 axis, bool flipAlongYAxis = true)
        {
            return NormalUnitVector(new Vector2(axis.x, axis.y), flipAlongYAxis);
        }

        public static bool IsClockwise(Vector2 start, Vector2 end, Vector2 reference)
        {

            if (PointIsOnLine(start, end, reference))
                return true;

            // Adjacent quadrants fall to the final branch: 1 to 4 is clockwise, 4 to 1 is not, and
            // any other move to a lower quadrant number, as 2 to 1, is clockwise.
            int startQuadrant = Quadrant(start, reference);
            int endQuadrant = Quadrant(end, reference);

            // In the same quadrant, the move is clockwise when the end angle around reference is
            // not greater than the start angle.
            if (startQuadrant == endQuadrant)
            {
                Vector2 direction1 = start - reference;
                Vector2 direction2 = end - reference;

                return Mathf.Atan2(direction2.y, direction2.x) <= Mathf.Atan2(direction1.y, direction1.x) ? true : false;
            }
            else if (Mathf.Abs(startQuadrant - endQuadrant) == 2)
            {
                // For opposite quadrants, the segment is halved until its midpoint lands in one of
                // the other two quadrants, which shows which side of reference it passes.
                Vector2 midpoint = Midpoint(start, end);
                int midpointQuad = Quadrant(midpoint, reference);

                while (midpointQuad == startQuadrant || midpointQuad == endQuadrant)
                {
                    if (midpointQuad == startQuadrant)
                        start = midpoint;
                    else
                        end = midpoint;

                    midpoint = Midpoint(start, end);
                    midpointQuad = Quadrant(midpoint, reference);
                }

                if (endQuadrant > startQuadrant)
                    if (startQuadrant == 1)
                        return midpointQuad == 4;
                    else
                        return midpointQuad == 1;
                else
                    if (startQuadrant == 3)
                        return midpointQuad == 2;
                    else
                        return midpointQuad == 3;
            }
            else
                if (startQuadrant == 1 && endQuadrant == 4)
                    return true;
                else if (startQuadrant == 4 && endQuadrant == 1)
                    return false;
                else
                    return startQuadrant > endQuadrant ? true : false;
        }

        public static Vector2 Midpoint(Vector2 a, Vector2 b)
        {
            return a + (b - a) * 0.5f;
        }

        public static bool PointIsOnLine(Vector2 startLine, Vector2 endLine, Vector2 point)
        {
            Vector2 lineDirection = endLine - startLine;
            lineDirection.Normalize();

            Vector2 pointDirection = point - startLine;
            pointDirection.Normalize();

            // This is exact equality: the point counts only when its unit direction from startLine
            // matches the line's, or its reverse, with no tolerance.
            return lineDirection.Equals(pointDirection) || lineDirection.Equals((pointDirection * -1f));
        }

        public static int Quadrant(Vector2 point, Vector2 origin)
        {
            // Zero offsets count as positive, so points on an axis go to quadrant 1, 2 or 4, never
            // 3.
            if (point.x - origin.x >= 0)
            {
                if (point.y - origin.y >= 0)
                    return 1;
                return 4;
            }
            else
            {
                if (point.y - origin.y >= 0)
                    return 2;
                return 3;
            }
        }

        public static float Sign(float number)
        {
            // Only zero and magnitudes at or below float.Epsilon give 0.
            if (Mathf.Abs(number) > float.Epsilon)
                return number > 0f ? 1f : -1f;
            else
                return 0;
        }
    }
}
