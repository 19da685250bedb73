/*
 * Marks a transition that leads nowhere, with id -1; IsValidTransition rejects null and any
 * instance, so FSMState neither stores nor looks up such transitions.
 */
namespace PelviRio
{
    /// <summary>
    /// A transition that leads nowhere.
    /// </summary>
    public sealed class InvalidTransition : IFSMTransition
    {
        public static bool IsValidTransition(IFSMTransition transition)
        {
            return transition != null && !(transition is InvalidTransition);
        }

        public int GetUniqueId()
        {
            return -1;
        }

        public override string ToString()
        {
            return "Invalid transition";
        }
    }
}
