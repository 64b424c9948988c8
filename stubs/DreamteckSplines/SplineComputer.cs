// Stand-in for Dreamteck Splines' SplineComputer, SplinePoint and SplineSample: a polyline through points kept in local space.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dreamteck.Splines
{
    public struct SplinePoint
    {
        public Vector3 position;

        public SplinePoint(Vector3 p)
        {
            position = p;
        }
    }

    /// <summary>A point on the spline: its percent, world position and direction.</summary>
    public class SplineSample
    {
        public double percent;
        public Vector3 position;
        public Vector3 forward = Vector3.forward;
    }

    /// <summary>
    /// The spline runs straight from point to point; point i sits at percent i / (pointCount - 1), as in Dreamteck,
    /// so a percent is not a share of the length. It is read afresh from the points and the transform each time.
    /// </summary>
    public class SplineComputer : MonoBehaviour
    {
        public enum Space
        {
            World,
            Local
        }

        private readonly List<Vector3> points = new List<Vector3>();

        public int pointCount => points.Count;

        /// <summary>Sets the point at the index from a world position; an index past the end adds points.</summary>
        public void SetPoint(int index, SplinePoint point) => SetPointPosition(index, point.position);

        /// <summary>Replaces all the points with the given ones, from world positions.</summary>
        public void SetPoints(SplinePoint[] newPoints)
        {
            points.Clear();
            for (int i = 0; i < newPoints.Length; i++)
            {
                SetPoint(i, newPoints[i]);
            }
        }

        public Vector3 GetPointPosition(int index, Space getSpace = Space.World) =>
            getSpace == Space.World ? transform.TransformPoint(points[index]) : points[index];

        public void SetPointPosition(int index, Vector3 pos, Space setSpace = Space.World)
        {
            while (points.Count <= index)
            {
                points.Add(Vector3.zero);
            }

            points[index] = setSpace == Space.World ? transform.InverseTransformPoint(pos) : pos;
        }

        /// <summary>Nothing to do: the spline is evaluated from its points as they are.</summary>
        public void RebuildImmediate()
        {
        }

        /// <summary>Fills the sample with the world position and direction at the percent (needs two points).</summary>
        internal void Evaluate(double percent, SplineSample sample)
        {
            int segments = points.Count - 1;
            double along = Math.Clamp(percent, 0, 1) * segments;
            int i = Math.Min((int)along, segments - 1);
            Vector3 from = GetPointPosition(i), to = GetPointPosition(i + 1);
            sample.percent = percent;
            sample.position = Vector3.LerpUnclamped(from, to, (float)(along - i));
            sample.forward = (to - from).normalized;
        }

        /// <summary>The percent reached by going the distance forward from a percent, stopping at the end.</summary>
        internal double Travel(double percent, float distance)
        {
            int segments = points.Count - 1;
            double along = Math.Clamp(percent, 0, 1) * segments;
            while (distance > 0 && along < segments)
            {
                int i = (int)along;
                float length = Vector3.Distance(GetPointPosition(i), GetPointPosition(i + 1));
                double left = (i + 1 - along) * length;
                if (distance >= left)
                {
                    distance -= (float)left;
                    along = i + 1;
                }
                else
                {
                    along += distance / length;
                    distance = 0;
                }
            }

            return along / segments;
        }
    }
}
