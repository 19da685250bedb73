namespace Garvibex{

public class BuildinLevelPanData
{
	public string LevelPanData = "id,description,PanSize,PanConfig,BlockConfig,BuffConfig,TransporterConfig,ExtraBlocks,SpecialBlocks,CollectBlocks,CollectSpots,BigBlocks,Percentages,GeneratePercents,IsLevelHadBet,OwlAtk,PillHeal,RageAddValue,MovePans";
}
}
