namespace Garvibex.Battle {
    public enum AnimalState {
        NullState, //空
        Idle, //闲置
        Die, //死亡
        Run, //奔跑
        Jump, //跳跃
        Eat, //吃
        Fly, //飞行
        Change, //变身
        EatFood, //吃食物
        Standup, //变成正立
        StateCount,
    }

    public enum BattleState {
        NullState,
        InitBattle,
        PlayerMove,
        EnemyMove,
        PassLevel,
        LevelFail,
        StateCount,
        /// <summary>
        /// Fail is another name for LevelFail, so both have the same value and a switch cannot list
        /// both.
        /// </summary>
        Fail = LevelFail,
    }
}
