// Stand-in for DOTween: the path tween of DOPath/DOLocalPath. It moves a transform at an even speed from where it
// is through the waypoints, along straight lines (PathType.Linear) or a Catmull-Rom curve through them, calls
// OnWaypointChange(i) when it reaches waypoint i (an index into the array it was given), and with SetLookAt turns the
// transform along the way (TopDown2D: about z, with its x axis ahead; Full3D: its forward axis ahead).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal class PathTweener : Tweener
    {
        private readonly Transform m_Transform;
        private readonly Vector3[] m_Waypoints;
        private readonly PathType m_PathType;
        private readonly PathMode m_PathMode;
        private readonly int m_Resolution;
        private readonly bool m_Local;
        // The path as a polyline, the distance along it at each point, and the point index of each waypoint
        // (built when the tween starts, from where the transform is then).
        private List<Vector3> m_Points;
        private List<float> m_Distances;
        private int[] m_WaypointPoints;
        private int m_CurrentWaypoint = -1;

        internal PathTweener(Transform transform, Vector3[] waypoints, float duration, PathType pathType, PathMode pathMode,
            int resolution, bool local) : base(transform, duration)
        {
            m_Transform = transform;
            m_Waypoints = waypoints == null ? new Vector3[0] : (Vector3[])waypoints.Clone();
            m_PathType = pathType;
            m_PathMode = pathMode;
            m_Resolution = Math.Max(1, resolution);
            m_Local = local;
        }

        private Vector3 Position
        {
            get
            {
                return m_Local ? m_Transform.localPosition : m_Transform.position;
            }
            set
            {
                if (m_Local)
                {
                    m_Transform.localPosition = value;
                }
                else
                {
                    m_Transform.position = value;
                }
            }
        }

        internal override float Distance()
        {
            if (!m_Started)
            {
                Build(IsTargetGone ? Vector3.zero : Position);
            }
            return m_Distances[m_Distances.Count - 1];
        }

        internal override void Startup()
        {
            if (IsTargetGone)
            {
                Build(Vector3.zero);
                return;
            }
            Build(Position);
            if (m_SpeedBased)
            {
                m_Duration = LoopDuration();
                m_SpeedBased = false;
            }
        }

        private void Build(Vector3 start)
        {
            List<Vector3> nodes = new List<Vector3>();
            nodes.Add(start);
            foreach (Vector3 waypoint in m_Waypoints)
            {
                nodes.Add(m_IsRelative ? start + waypoint : waypoint);
            }
            m_Points = new List<Vector3>();
            m_Points.Add(start);
            m_WaypointPoints = new int[m_Waypoints.Length];
            for (int i = 0; i + 1 < nodes.Count; i++)
            {
                if (m_PathType == PathType.CatmullRom)
                {
                    Vector3 p0 = nodes[Math.Max(i - 1, 0)];
                    Vector3 p1 = nodes[i];
                    Vector3 p2 = nodes[i + 1];
                    Vector3 p3 = nodes[Math.Min(i + 2, nodes.Count - 1)];
                    for (int j = 1; j <= m_Resolution; j++)
                    {
                        m_Points.Add(CatmullRom(p0, p1, p2, p3, (float)j / m_Resolution));
                    }
                }
                else
                {
                    m_Points.Add(nodes[i + 1]);
                }
                m_WaypointPoints[i] = m_Points.Count - 1;
            }
            m_Distances = new List<float>();
            float total = 0f;
            m_Distances.Add(0f);
            for (int i = 1; i < m_Points.Count; i++)
            {
                total += Vector3.Distance(m_Points[i - 1], m_Points[i]);
                m_Distances.Add(total);
            }
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t;
            float t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2
                + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        // The point at `distance` along the path, and the index of the polyline segment it is on.
        private Vector3 PointAt(float distance, out int segment)
        {
            float total = m_Distances[m_Distances.Count - 1];
            if (m_Points.Count == 1 || distance <= 0f)
            {
                segment = 0;
                return m_Points[0];
            }
            if (distance >= total)
            {
                segment = m_Points.Count - 2;
                return m_Points[m_Points.Count - 1];
            }
            segment = 0;
            while (segment < m_Points.Count - 2 && m_Distances[segment + 1] < distance)
            {
                segment++;
            }
            float length = m_Distances[segment + 1] - m_Distances[segment];
            float t = length > 0f ? (distance - m_Distances[segment]) / length : 1f;
            Vector3 a = m_Points[segment];
            Vector3 b = m_Points[segment + 1];
            return a + (b - a) * t;
        }

        internal override void Apply(int loop, float time, float loopDuration, bool final)
        {
            if (IsTargetGone)
            {
                return;
            }
            float total = m_Distances[m_Distances.Count - 1];
            float distance = total * Progress(loop, time, loopDuration, final);
            int segment;
            Vector3 point = PointAt(distance, out segment);
            Position = point;
            if (m_LookAhead >= 0f && m_PathMode != PathMode.Ignore && m_Points.Count > 1)
            {
                // The transform faces along the polyline segment it is on. SetLookAt's lookAhead
                // is only checked for being non-negative here, whereas DOTween uses it as the
                // fraction of the path to look ahead to.
                LookAlong(m_Points[segment + 1] - m_Points[segment]);
            }
            UpdateWaypoint(distance);
        }

        private void LookAlong(Vector3 direction)
        {
            if (direction == Vector3.zero)
            {
                return;
            }
            Quaternion rotation;
            if (m_PathMode == PathMode.TopDown2D)
            {
                rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
            }
            else
            {
                rotation = Quaternion.LookRotation(direction);
            }
            if (m_Local)
            {
                m_Transform.localRotation = rotation;
            }
            else
            {
                m_Transform.rotation = rotation;
            }
        }

        private void UpdateWaypoint(float distance)
        {
            int reached = -1;
            for (int i = 0; i < m_WaypointPoints.Length; i++)
            {
                if (m_Distances[m_WaypointPoints[i]] <= distance + 0.0001f)
                {
                    reached = i;
                }
            }
            // Each waypoint passed since the last update is reported, in the order they were passed.
            int step = reached > m_CurrentWaypoint ? 1 : -1;
            while (m_CurrentWaypoint != reached)
            {
                m_CurrentWaypoint += step;
                if (m_CurrentWaypoint >= 0 && m_OnWaypointChange != null)
                {
                    int index = m_CurrentWaypoint;
                    Fire(() => m_OnWaypointChange(index));
                }
            }
        }
    }
}
