// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object (name, Destroy, Instantiate, "destroyed equals null").
using System;

namespace UnityEngine
{
    public class Object
    {
        private string m_Name = string.Empty;
        // Set once the object is destroyed; from then on it compares equal to null, as in Unity.
        internal bool m_Destroyed;

        public virtual string name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        // Destroys the object at the end of the current frame (Unity defers it the same way).
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        // Destroys the object once t seconds of game time have passed.
        public static void Destroy(Object obj, float t)
        {
            if (IsDead(obj))
            {
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Instantiate(original, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Engine.Instantiate(original, parent);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Engine.Instantiate(original, parent);
        }

        // Keeps the object's root alive when another scene is loaded.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            Component component = target as Component;
            if (component is object)
            {
                go = component.gameObject;
            }
            if (IsDead(go))
            {
                return;
            }
            // The root of any object is marked here, whether the object is a child or not. Unity
            // acts only on a root object or a component on one, and warns otherwise.
            go.transform.root.gameObject.m_DontDestroyOnLoad = true;
        }

        // The first component of that type on an active object of the loaded scenes, or null.
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    return go;
                }
                Component component = go.GetComponent(type);
                if (component is object)
                {
                    return component;
                }
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        // True when the reference is null or the object was destroyed.
        internal static bool IsDead(Object obj)
        {
            return obj is null || obj.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xDead = IsDead(x);
            bool yDead = IsDead(y);
            if (xDead || yDead)
            {
                return xDead && yDead;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsDead(exists);
        }

        public override bool Equals(object other)
        {
            Object otherObject = other as Object;
            if (other != null && otherObject is null)
            {
                return false;
            }
            return this == otherObject;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }
}
