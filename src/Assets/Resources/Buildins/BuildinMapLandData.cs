/*
 * Holds two rows; FromLevel and EndLevel cover 1 to 15 and 16 to 30.
 */
namespace Garvibex{

public class BuildinMapLandData
{
	public string MapLandData = "Id,FromLevel,EndLevel,MapLandObj^1,1,15,MapLand_1^2,16,30,MapLand_2";
}
}
