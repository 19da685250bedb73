namespace Garvibex.UI
{
	public enum FruitType {
	    None,
	    NormalFruit,
	    MingFruit
	}
}
