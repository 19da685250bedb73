using PelviRio;

namespace Garvibex.Battle
{
    /// <summary>
    /// One state of a pet (idle, run, die): entering it sets its animator bool, leaving it clears the bool.
    /// </summary>
    public class AnimalFSMState : FSMState
    {
        private AnimalState m_State;
        private string m_ParameterName;

        public AnimalFSMState(AnimalState state, string parameterName)
        {
            m_State = state;
            m_ParameterName = parameterName;
        }

        /// <summary>
        /// The id is the AnimalState value, so the three states of one machine have distinct ids.
        /// </summary>
        public override int GetUniqueId()
        {
            return (int)m_State;
        }

        public override string ToString()
        {
            return "Animal " + m_State + " state.";
        }

        /// <summary>
        /// The host must be an AnimalFSM. Any other host only logs an error, and the animator is
        /// left as it was.
        /// </summary>
        public override void DoBeforeEntering(IFSMHost host)
        {
            AnimalFSM animal = host as AnimalFSM;
            if (animal != null)
            {
                animal.SetBoolAnimatorParameter(m_ParameterName, true);
            }
            else
            {
                GameDebug.LogError("The state is attached to wrong host, AnimalFSM is expected.");
            }
        }

        /// <summary>
        /// Clears the same bool DoBeforeEntering set, so a state that was left no longer drives its
        /// animation.
        /// </summary>
        public override void DoBeforeLeaving(IFSMHost host)
        {
            AnimalFSM animal = host as AnimalFSM;
            if (animal != null)
            {
                animal.SetBoolAnimatorParameter(m_ParameterName, false);
            }
            else
            {
                GameDebug.LogError("The state is attached to wrong host, AnimalFSM is expected.");
            }
        }
    }
}
