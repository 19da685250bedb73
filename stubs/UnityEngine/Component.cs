// Stand-in for the Unity engine: Component and Behaviour (a component's object, lookups forwarded to it, enabled).
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get
            {
                return m_GameObject;
            }
        }

        public Transform transform
        {
            get
            {
                // A component with no game object gives a null transform and keeps its own name
                // here; in Unity every component sits on a game object.
                return m_GameObject is null ? null : m_GameObject.transform;
            }
        }

        public override string name
        {
            get
            {
                return m_GameObject is null ? base.name : m_GameObject.name;
            }
            set
            {
                if (m_GameObject is null)
                {
                    base.name = value;
                }
                else
                {
                    m_GameObject.name = value;
                }
            }
        }

        public string tag
        {
            get
            {
                return m_GameObject.tag;
            }
            set
            {
                m_GameObject.tag = value;
            }
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public Component GetComponent(System.Type type)
        {
            return m_GameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        // Turning a MonoBehaviour on or off on an active object sends it OnEnable or OnDisable.
        public bool enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                MonoBehaviour behaviour = this as MonoBehaviour;
                if (behaviour is object)
                {
                    Engine.EnabledChanged(behaviour);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get
            {
                return m_Enabled && m_GameObject is object && m_GameObject.activeInHierarchy;
            }
        }
    }
}
