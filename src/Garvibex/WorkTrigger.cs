/*
 * Trigger kinds for work; None, value zero, is the default.
 */
namespace Garvibex {
    public enum WorkTrigger {
        None,
        EveryRound,
        AfterCD,
        RightNow,
        Eliminated,
    }
}
