/*
 * Holds only a header of four column names; the table has no rows.
 */
namespace Garvibex{

public class BuildinPRIDETOChannelData
{
	public string PRIDETOChannelData = "Id,ChannelEnName,ChannelId,ChannelName";
}
}
