/*
 * Holds one row; ImagePos is two values joined by '|'.
 */
namespace Garvibex{

public class BuildinTipImageData
{
	public string TipImageData = "Id,ImageName,ImagePos^1,Tip_Image_1,0|0";
}
}
