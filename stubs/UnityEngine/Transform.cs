// Stand-in for the Unity engine: Transform (the hierarchy and its position, rotation and scale, with real math) and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get
            {
                return m_Parent;
            }
            set
            {
                SetParent(value, true);
            }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent is object)
                {
                    t = t.m_Parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get
            {
                return m_Children.Count;
            }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        // worldPositionStays keeps the world position, rotation and scale, as Unity does by default.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent))
            {
                return;
            }
            for (Transform t = parent; t is object; t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make " + name + " a child of itself or of its own child.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            if (m_Parent is object)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = parent;
            if (parent is object)
            {
                parent.m_Children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                m_LocalScale = parent is null ? worldScale : Divide(worldScale, parent.lossyScale);
            }
            Engine.ActiveStateChanged(gameObject, wasActive);
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return m_Children[index];
        }

        // A child by name, or a path of names below this transform ("A/B/C"); inactive children too.
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next is null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public int GetSiblingIndex()
        {
            // A root transform always gives 0 here, and SetSiblingIndex leaves it where it is. In
            // Unity a root object's index is its place among the scene's root objects, and setting
            // that index reorders them.
            return m_Parent is null ? 0 : m_Parent.m_Children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent is null)
            {
                return;
            }
            List<Transform> siblings = m_Parent.m_Children;
            siblings.Remove(this);
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public IEnumerator GetEnumerator()
        {
            // Walks a copy of the child list, so reparenting or destroying children inside a
            // foreach skips or repeats none here. Unity's enumerator reads the live children by
            // index.
            return m_Children.ToArray().GetEnumerator();
        }

        public Vector3 localPosition
        {
            get
            {
                return m_LocalPosition;
            }
            set
            {
                m_LocalPosition = value;
            }
        }

        public Vector3 position
        {
            get
            {
                return m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            }
            set
            {
                m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value);
            }
        }

        public Vector3 localScale
        {
            get
            {
                return m_LocalScale;
            }
            set
            {
                m_LocalScale = value;
            }
        }

        public Vector3 lossyScale
        {
            get
            {
                // Multiplies the local scales of this transform and its parents axis by axis,
                // ignoring rotation. Unity derives lossyScale from the whole world matrix, so
                // under a rotated parent with non-uniform scale the two results differ.
                if (m_Parent is null)
                {
                    return m_LocalScale;
                }
                return Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
            }
        }

        public Quaternion localRotation
        {
            get
            {
                return m_LocalRotation;
            }
            set
            {
                m_LocalRotation = value;
            }
        }

        public Quaternion rotation
        {
            get
            {
                return m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            }
            set
            {
                m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
            }
        }

        public Vector3 eulerAngles
        {
            get
            {
                return rotation.eulerAngles;
            }
            set
            {
                rotation = Quaternion.Euler(value);
            }
        }

        public Vector3 localEulerAngles
        {
            get
            {
                return m_LocalRotation.eulerAngles;
            }
            set
            {
                m_LocalRotation = Quaternion.Euler(value);
            }
        }

        // Local space to world space: this transform's scale, rotation and position, then its parents'.
        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 result = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
            return m_Parent is null ? result : m_Parent.TransformPoint(result);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = m_Parent is null ? point : m_Parent.InverseTransformPoint(point);
            return Divide(Quaternion.Inverse(m_LocalRotation) * (local - m_LocalPosition), m_LocalScale);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(direction, Vector3.up);
            }
        }

        public void Rotate(Vector3 eulers)
        {
            m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers);
        }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }

    // Every GameObject here carries a RectTransform, since the UI code asks any object for one.
    // anchoredPosition is the local position's x and y; rect is sized by sizeDelta and the anchors' share of the parent rect.
    public sealed class RectTransform : Transform
    {
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get
            {
                return new Vector2(m_LocalPosition.x, m_LocalPosition.y);
            }
            set
            {
                m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get
            {
                return m_LocalPosition;
            }
            set
            {
                m_LocalPosition = value;
            }
        }

        public Vector2 sizeDelta
        {
            get
            {
                return m_SizeDelta;
            }
            set
            {
                m_SizeDelta = value;
            }
        }

        public Vector2 anchorMin
        {
            get
            {
                return m_AnchorMin;
            }
            set
            {
                m_AnchorMin = value;
            }
        }

        public Vector2 anchorMax
        {
            get
            {
                return m_AnchorMax;
            }
            set
            {
                m_AnchorMax = value;
            }
        }

        public Vector2 pivot
        {
            get
            {
                return m_Pivot;
            }
            set
            {
                m_Pivot = value;
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = m_SizeDelta;
                RectTransform parentRect = m_Parent as RectTransform;
                if (parentRect is object)
                {
                    Rect outer = parentRect.rect;
                    size = new Vector2(size.x + outer.width * (m_AnchorMax.x - m_AnchorMin.x), size.y + outer.height * (m_AnchorMax.y - m_AnchorMin.y));
                }
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message)
            : base(message)
        {
        }
    }
}
