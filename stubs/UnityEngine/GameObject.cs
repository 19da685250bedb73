// Stand-in for the Unity engine: GameObject (components, active state, tags and layers as plain values, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Tags and layers are plain values here: unlike Unity, which rejects a tag not defined in the
    /// project and logs an error for a layer outside 0 to 31, this stub accepts any string or int.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal RectTransform m_Transform;
        internal bool m_ActiveSelf = true;
        // A dormant object is outside the running scene while it is being built or copied: no messages reach it.
        internal bool m_Dormant;
        // A prefab asset (Resources.Load, EngineHost.BuildPrefab): never active, never found, only copied.
        internal bool m_IsAsset;
        internal bool m_DontDestroyOnLoad;
        private string m_Tag = "Untagged";

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, while Unity gives a new GameObject a plain
            // Transform.
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.RegisterObject(this);
        }

        public GameObject gameObject
        {
            get
            {
                return this;
            }
        }

        public Transform transform
        {
            get
            {
                return m_Transform;
            }
        }

        public string tag
        {
            get
            {
                return m_Tag;
            }
            set
            {
                // Any non-empty string is stored, whereas Unity raises an error when the tag is
                // not defined.
                m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value;
            }
        }

        public int layer { get; set; }

        public bool activeSelf
        {
            get
            {
                return m_ActiveSelf;
            }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf || m_Dormant || m_IsAsset)
                {
                    return false;
                }
                Transform parent = m_Transform.m_Parent;
                return parent is null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            Engine.ActiveStateChanged(this, wasActive);
        }

        // Calls the method of that name on every MonoBehaviour of this object; an error is logged if none has it.
        public void SendMessage(string methodName)
        {
            Engine.SendMessage(this, methodName, null, false);
        }

        public void SendMessage(string methodName, object value)
        {
            Engine.SendMessage(this, methodName, value, true);
        }

        /// <summary>
        /// Only compares the strings; Unity logs an error when the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return Engine.AddComponent(this, componentType, true);
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_Components)
            {
                if (component is T && !component.m_Destroyed)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in m_Components)
            {
                if (type.IsInstanceOfType(component) && !component.m_Destroyed)
                {
                    return component;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            CollectComponents(result);
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        // Depth first over this object and its children; inactive objects only when includeInactive.
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (includeInactive || activeInHierarchy)
            {
                T own = GetComponent<T>();
                if (own != null)
                {
                    return own;
                }
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                T found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            CollectComponentsInChildren(result, includeInactive);
            return result.ToArray();
        }

        // This object and then its parents, active ones only, as Unity does.
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t is object; t = t.m_Parent)
            {
                GameObject go = t.gameObject;
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                T found = go.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        // Finds an active object by name, or by a path of names ("Root/Child/Leaf").
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool fromRoot = name.StartsWith("/", StringComparison.Ordinal);
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
                {
                    continue;
                }
                Transform t = go.m_Transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0; i--)
                {
                    t = t.m_Parent;
                    if (t is null || t.gameObject.name != parts[i])
                    {
                        match = false;
                        break;
                    }
                }
                if (match && fromRoot && t.m_Parent is object)
                {
                    match = false;
                }
                if (match)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// Gives null for a tag with no match, whether or not it is defined, where Unity throws for
        /// a tag that is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.activeInHierarchy && go.CompareTag(tag))
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        internal void CollectComponents<T>(List<T> result)
        {
            foreach (Component component in m_Components)
            {
                if (component is T && !component.m_Destroyed)
                {
                    result.Add((T)(object)component);
                }
            }
        }

        internal void CollectComponentsInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            CollectComponents(result);
            foreach (Transform child in m_Transform.m_Children)
            {
                child.gameObject.CollectComponentsInChildren(result, includeInactive);
            }
        }
    }
}
