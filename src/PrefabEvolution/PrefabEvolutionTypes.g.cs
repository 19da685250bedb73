namespace PrefabEvolution
{
	/// <summary>
	/// Determines scene hierarchy expand states
	/// </summary>
	public enum PrefabHideMode
	{
	    /// <summary>
	    /// Open sub-prefabs when new prefab opened
	    /// </summary>
	    Open,
	    /// <summary>
	    /// Close sub-prefabs when new prefab opened
	    /// </summary>
	    Closed
	}
}
