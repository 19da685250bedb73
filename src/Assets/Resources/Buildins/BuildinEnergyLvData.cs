/*
 * Holds four rows whose MaxEnergy rises by 5 per row, from 30 to 45.
 */
namespace Garvibex{

public class BuildinEnergyLvData
{
	public string EnergyLvData = "Id,MaxEnergy,UnLockType,UnLockValue,RMBProductId^1,30,0,0,^2,35,1,500,^3,40,2,10,^4,45,3,0,garvibex_energy_45";
}
}
