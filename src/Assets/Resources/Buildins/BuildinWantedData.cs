namespace Garvibex{

public class BuildinWantedData
{
	public string WantedData = "Id,CharacterId,EnemyTip,FirstDrop,NormalDrop,AddSec,NeedLevel";
}
}
