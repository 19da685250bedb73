/*
 * Supplies the one shared state, with id -1, that GetNextState returns when no transition matches;
 * IsValidState rejects null and this state, and the private constructor keeps Instance the only
 * one.
 */
namespace PelviRio
{
    /// <summary>
    /// The state returned for a transition that leads nowhere.
    /// </summary>
    public sealed class InvalidState : FSMState
    {
        public static readonly InvalidState Instance = new InvalidState();

        private InvalidState()
        {
        }

        public static bool IsValidState(IFSMState state)
        {
            return state != null && !(state is InvalidState);
        }

        public override int GetUniqueId()
        {
            return -1;
        }

        public override string ToString()
        {
            return "Invalid state";
        }
    }
}
