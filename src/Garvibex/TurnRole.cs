/*
 * Turn roles: None, the zero default, then Father or Child.
 */
namespace Garvibex {
    public enum TurnRole {
        None,
        Father,
        Child,
    }
}
