/*
 * Holds only a header of five column names; the table has no rows.
 */
namespace Garvibex{

public class BuildinUIAnimationData
{
	public string UIAnimationData = "Id,OpenTime,CloseTime,OpenNoAlphaTime,CloseNoAlphaTime";
}
}
