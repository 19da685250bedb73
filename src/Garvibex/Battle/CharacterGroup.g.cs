namespace Garvibex.Battle
{
	public enum CharacterGroup
	{
		NullGroup,
		Mate,
		Enemy
	}
}
