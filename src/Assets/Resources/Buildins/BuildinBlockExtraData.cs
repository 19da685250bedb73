/*
 * Built-in conveyor-belt block table held as a single delimited string.
 */
namespace Garvibex{

public class BuildinBlockExtraData
{
	/// <summary>
	/// Rows split on '^', columns on ','. Row 0 has empty text fields, depth 0 and direction -1.
	/// The straight-belt rows pair Left, Right, Up and Down with directions 0 to 3.
	/// </summary>
	public string BlockExtraData = "id,description,prefab,name,depth,direction^0,,,,0,-1^230001,传送带（左）,Pre_Belt_Line,Block_Belt_Left,1,0^230002,传送带（右）,Pre_Belt_Line,Block_Belt_Right,1,1^230003,传送带（上）,Pre_Belt_Line,Block_Belt_Up,1,2^230004,传送带（下）,Pre_Belt_Line,Block_Belt_Down,1,3^230005,传送带顺时针（上右）,Pre_Belt_Conner,Block_Belt_UpRight,1,1^230006,传送带顺时针（右下）,Pre_Belt_Conner,Block_Belt_RightDown,1,3^230007,传送带顺时针（下左）,Pre_Belt_Conner,Block_Belt_DownLeft,1,0^230008,传送带顺时针（左上）,Pre_Belt_Conner,Block_Belt_LeftUp,1,2^230009,传送带逆时针（左下）,Pre_Belt_Conner,Block_Belt_LeftDown,1,3^230010,传送带顺时针（下右）,Pre_Belt_Conner,Block_Belt_DownRight,1,1^230011,传送带顺时针（右上）,Pre_Belt_Conner,Block_Belt_RightUp,1,2^230012,传送带顺时针（上左）,Pre_Belt_Conner,Block_Belt_UpLeft,1,0";
}
}
