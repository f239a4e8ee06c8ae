// Stand-in for UnityEngine.Splines: SplineContainer evaluates position, tangent and up along cubic Bezier
// curves through the knots that the host sets, with t proportional to the distance along the spline.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Mathematics;

namespace UnityEngine.Splines
{
    /// <summary>A knot: position, and the in/out handles as offsets from it (zero handles give straight lines).</summary>
    [Serializable]
    public struct BezierKnot
    {
        public float3 Position, TangentIn, TangentOut;
        public BezierKnot(float3 position) : this(position, default, default) { }
        public BezierKnot(float3 position, float3 tangentIn, float3 tangentOut) { Position = position; TangentIn = tangentIn; TangentOut = tangentOut; }
    }

    [Serializable]
    public partial class Spline
    {
        List<BezierKnot> knots = new List<BezierKnot>();
        public Spline() { }
        public Spline(IEnumerable<BezierKnot> knots, bool closed = false) { this.knots.AddRange(knots); Closed = closed; }
        public bool Closed { get; set; }
        public float GetLength() => Curves(null).Sum(c => c.Length);

        internal int CurveCount => knots.Count < 2 ? 0 : Closed ? knots.Count : knots.Count - 1;
        /// <summary>The curves between consecutive knots, with their control points in the space of a transform (null: local).</summary>
        internal List<Curve> Curves(Transform space)
        {
            Vector3 P(Vector3 p) => space == null ? p : space.TransformPoint(p);
            var list = new List<Curve>();
            for (int i = 0; i < CurveCount; i++)
            {
                BezierKnot a = knots[i], b = knots[(i + 1) % knots.Count];
                list.Add(new Curve(P(a.Position), P(a.Position + a.TangentOut), P(b.Position + b.TangentIn), P(b.Position)));
            }
            return list;
        }

        internal sealed class Curve
        {
            const int Samples = 64;
            readonly Vector3 p0, p1, p2, p3;
            readonly float[] arc = new float[Samples + 1];
            public Curve(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
            {
                this.p0 = p0; this.p1 = p1; this.p2 = p2; this.p3 = p3;
                for (int i = 1; i <= Samples; i++) arc[i] = arc[i - 1] + Vector3.Distance(Position((i - 1) / (float)Samples), Position(i / (float)Samples));
            }
            public float Length => arc[Samples];
            public Vector3 Position(float u)
            {
                float v = 1 - u;
                return p0 * (v * v * v) + p1 * (3 * v * v * u) + p2 * (3 * v * u * u) + p3 * (u * u * u);
            }
            public Vector3 Tangent(float u)
            {
                float v = 1 - u;
                return (p1 - p0) * (3 * v * v) + (p2 - p1) * (6 * v * u) + (p3 - p2) * (3 * u * u);
            }
            /// <summary>Curve parameter at a distance along this curve.</summary>
            public float ParameterAt(float distance)
            {
                if (Length <= 0) return 0;
                int i = Array.BinarySearch(arc, Mathf.Clamp(distance, 0, Length));
                if (i >= 0) return i / (float)Samples;
                i = ~i;
                float seg = arc[i] - arc[i - 1];
                return (i - 1 + (seg > 0 ? (distance - arc[i - 1]) / seg : 0)) / Samples;
            }
        }
    }

    public partial class SplineContainer : MonoBehaviour
    {
        List<Spline> m_Splines = new List<Spline> { new Spline() };
        public IReadOnlyList<Spline> Splines { get => m_Splines; set => m_Splines = value.ToList(); }
        public Spline Spline { get => m_Splines.FirstOrDefault(); set { if (m_Splines.Count == 0) m_Splines.Add(value); else m_Splines[0] = value; } }

        public float CalculateLength(int splineIndex) => m_Splines[splineIndex].Curves(transform).Sum(c => c.Length);

        public bool Evaluate(float t, out float3 position, out float3 tangent, out float3 upVector) => Evaluate(0, t, out position, out tangent, out upVector);
        /// <summary>World position, tangent and up at t in 0..1 of the spline's length; false when the spline has no curve.</summary>
        public bool Evaluate(int splineIndex, float t, out float3 position, out float3 tangent, out float3 upVector)
        {
            var curves = m_Splines[splineIndex].Curves(transform);
            position = tangent = upVector = default;
            if (curves.Count == 0) return false;
            float d = Mathf.Clamp01(t) * curves.Sum(c => c.Length);
            int i = 0;
            while (i < curves.Count - 1 && d > curves[i].Length) d -= curves[i++].Length;
            float u = curves[i].ParameterAt(d);
            position = curves[i].Position(u);
            tangent = curves[i].Tangent(u);
            upVector = transform.up;
            return true;
        }
    }
}
