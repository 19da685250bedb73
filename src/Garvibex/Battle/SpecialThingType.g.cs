namespace Garvibex.Battle
{
	public enum SpecialThingType
	{
		Feed,
		Tempted
	}
}
