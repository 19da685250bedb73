namespace Garvibex{

public class BuildinLevelData
{
	public string LevelData = "id,LevelType,LevelPool,LevelScene,LevelLand,LevelPanID,LevelCost,LimitType,LimitValue,ColorCount,Star1Score,Star2Score,Star3Score,Enemy,NeedKillEnemy,EnergyDamage,CollectTarget,WantedEnemyList,ActiveId,CashCount,MaxMoleCount,RageConst,AvoidCoords,LevelIcon,LevelDes,TargetText,LevelStrategy";
}
}
