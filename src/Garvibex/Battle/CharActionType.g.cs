namespace Garvibex.Battle
{
	public enum CharActionType
	{
		NullState,
		Idle,
		Attack,
		Hit,
		Die,
		Run,
		Rebirth,
		Vertigo,
		Stop,
		Burst,
		Repel,
		Talk,
		Conjure,
		HeavyAttack,
		FallDown,
		Victory,
		Fail,
		HeavyRun,
		MoveBack,
		Show,
		StateCount,
		Null = NullState
	}
}
