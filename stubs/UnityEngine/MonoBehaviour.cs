// Stand-in for the Unity engine: MonoBehaviour, the base of the game's scripts (messages by reflection, coroutines).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Awake has run (the object was active at least once).
        internal bool m_Awoken;
        // Start has run (before the first Update).
        internal bool m_Started;
        // OnEnable has run and OnDisable has not run since.
        internal bool m_EnableCalled;

        // Runs the routine at once up to its first yield, then each frame as its yields allow.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Logs an error and returns null; Unity throws NullReferenceException here.
            if (routine is null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (m_Destroyed || m_GameObject is null || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this);
        }
    }
}
