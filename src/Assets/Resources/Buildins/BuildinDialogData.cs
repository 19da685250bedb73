namespace Garvibex{

public class BuildinDialogData
{
	public string DialogData = "Id,DialogString,DialogSound";
}
}
