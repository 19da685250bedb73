using UnityEngine;

namespace PelviRio
{
    /// <summary>
    /// Base of the game's managers: one live component of type T.
    /// Instance finds the live one in the scene, or creates it on a new GameObject named after T
    /// that survives scene loads.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T m_Instance;

        public static T Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    // A component already in the scene is reused before a new one is made, so one
                    // placed by hand becomes the instance.
                    m_Instance = FindObjectOfType(typeof(T)) as T;
                    if (m_Instance == null)
                    {
                        GameObject obj = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(obj);
                        m_Instance = obj.AddComponent<T>();
                    }
                }
                return m_Instance;
            }
        }

        protected virtual void OnDestroy()
        {
            // Only the registered instance clears the field, so destroying a duplicate leaves the
            // live one in place.
            if (m_Instance == this)
            {
                m_Instance = null;
            }
        }
    }
}
