// Stand-in for the Unity Splines package (UnityEngine.Splines): open splines of cubic Bezier
// curves, with Vector3 and Quaternion where the package uses float3 and quaternion.
using System;
using System.Collections.Generic;

namespace UnityEngine.Splines
{
    public struct BezierKnot
    {
        public Vector3 Position;
        public Vector3 TangentIn;
        public Vector3 TangentOut;
        public Quaternion Rotation;

        /// <summary>The tangents are in the knot's own frame, which its rotation turns.</summary>
        public BezierKnot(Vector3 position, Vector3 tangentIn, Vector3 tangentOut)
        {
            Position = position;
            TangentIn = tangentIn;
            TangentOut = tangentOut;
            Rotation = Quaternion.identity;
        }
    }

    public class Spline
    {
        readonly List<BezierKnot> knots = new List<BezierKnot>();

        public int Count => knots.Count;
        public BezierKnot this[int index] => knots[index];

        public void Add(BezierKnot knot) => knots.Add(knot);
        public void SetKnot(int index, BezierKnot knot) => knots[index] = knot;

        public float GetLength()
        {
            const int steps = 64;
            float length = 0;
            for (int i = 0; i < steps; i++)
            {
                length += (SplineUtility.EvaluatePosition(this, (i + 1f) / steps) - SplineUtility.EvaluatePosition(this, (float)i / steps)).magnitude;
            }
            return length;
        }
    }

    public class SplineContainer : MonoBehaviour
    {
        public IReadOnlyList<Spline> Splines { get; set; } = new List<Spline>();
        public Spline this[int index] => Splines[index];
    }

    /// <summary>t runs from 0 to 1 over the whole spline, each curve between two knots taking an equal share.</summary>
    public static class SplineUtility
    {
        public static Vector3 EvaluatePosition(Spline spline, float t)
        {
            var (a, b, u) = Curve(spline, t);
            float v = 1 - u;
            return a.Position * (v * v * v) + Out(a) * (3 * v * v * u) + In(b) * (3 * v * u * u) + b.Position * (u * u * u);
        }

        public static Vector3 EvaluateTangent(Spline spline, float t)
        {
            var (a, b, u) = Curve(spline, t);
            float v = 1 - u;
            return (Out(a) - a.Position) * (3 * v * v) + (In(b) - Out(a)) * (6 * v * u) + (b.Position - In(b)) * (3 * u * u);
        }

        public static Vector3 EvaluateUpVector(Spline spline, float t)
        {
            var (a, b, u) = Curve(spline, t);
            return Vector3.Lerp(a.Rotation * Vector3.up, b.Rotation * Vector3.up, u).normalized;
        }

        static Vector3 Out(BezierKnot k) => k.Position + k.Rotation * k.TangentOut;
        static Vector3 In(BezierKnot k) => k.Position + k.Rotation * k.TangentIn;

        static (BezierKnot a, BezierKnot b, float u) Curve(Spline spline, float t)
        {
            int curves = spline.Count - 1;
            // The package maps t by distance along the spline, using the curves' lengths; here
            // each curve takes an equal span of t, so for curves of unequal length the same t
            // gives a different point.
            float x = Mathf.Clamp(t, 0, 1) * curves;
            int i = Math.Min((int)x, curves - 1);
            return (spline[i], spline[i + 1], x - i);
        }
    }
}
