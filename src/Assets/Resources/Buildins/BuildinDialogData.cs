/*
 * Holds seven rows; DialogSound is empty in each, so every row ends with a comma.
 */
namespace Garvibex{

public class BuildinDialogData
{
	public string DialogData = "Id,DialogString,DialogSound^51,187651,^52,187652,^61,187661,^62,187662,^63,187663,^64,187664,^65,187665,";
}
}
