/*
 * Holds only a header of five column names; the table has no rows.
 */
namespace Garvibex{

public class BuildinBlockSpecialData
{
	public string BlockSpecialData = "id,description,name,Score,ElimSound";
}
}
