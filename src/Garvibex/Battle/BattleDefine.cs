/*
 * Names the battle transitions, with Invalid as the zero default, plus two center-camera states.
 */
namespace Garvibex.Battle {
    public enum BattleTransitions {
        Invalid,
        StartInit,
        StartPlayerMove,
        StartEnemyMove,
        StartGroupMove,
        ToPassLevel,
        ToLevelFailed,
    }
    public enum BattleCenterCameraState {
        Idle,
        groupMove,
    }
}
