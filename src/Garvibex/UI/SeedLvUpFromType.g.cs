namespace Garvibex.UI
{
	public enum SeedLvUpFromType
	{
	    Package,
	    WorldTree
	}
}
