/*
 * Events that can start a tutorial; None is the zero default.
 */
namespace Garvibex {
    public enum TutorialStartType {
        None,
        PassLevel,
        StartBattle,
        ReceiveNewLevel,
    }
}
