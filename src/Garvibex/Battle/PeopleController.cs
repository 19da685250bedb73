/*
 * Finds the Animator on start and, when PlayFeedingEnd is called, sets its feedingEnd bool to
 * true; a missing Animator is logged at start and again on each call.
 */
using UnityEngine;
using PelviRio;
using Garvibex.UI;
using Garvibex;
using Garvibex.Battle;

namespace Garvibex.Battle
{
    public class PeopleController : MonoBehaviour
    {
        public const string PutDownParameterName = "feedingEnd";

        private Animator m_animator;

        void Start()
        {
            m_animator = this.GetComponent<Animator>();
            if (m_animator == null)
            {
                GameDebug.LogError("Cannot find animator on game object, missing component");
            }
        }

        void Update()
        {

        }

        public void PlayFeedingEnd()
        {
            if(m_animator != null)
            {
                m_animator.SetBool(PutDownParameterName, true);
            }
            else
            {
                GameDebug.LogError("The animator is null.");
            }
        }
    }
}
