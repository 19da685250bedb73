namespace Garvibex{

public class BuildinEnergyLvData
{
	public string EnergyLvData = "Id,MaxEnergy,UnLockType,UnLockValue,RMBProductId^1,30,0,0,";
}
}
