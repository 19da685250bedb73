/*
 * Holds only a header of four column names; the table has no rows.
 */
namespace Garvibex{

public class BuildinlevelResCacheData
{
	public string levelResCacheData = "Id,HighCacheData,NormalCacheData,SpriteCacheData";
}
}
