namespace Garvibex.Battle
{
	public enum CharacterState
	{
		NullState,
		Idle,
		Attack,
		Hit,
		Die,
		Disappear,
		Run,
		Vertigo,
		Talk,
		Conjure,
		HeavyAttack,
		FallDown,
		HeavyRun,
		Victory,
		Fail,
		MoveBack,
		Show,
		Holdon,
		PreAttack,
		StateCount
	}
}
