namespace Garvibex{

public class BuildinBlockInstanceData
{
	public string BlockInstanceData = "id,description,prefab,name,AniName,MoveTag,MatchTag,EliminateTag,ExplodeTag,TurnTag,AutoMoveTag,CanCollect,Relocate,CanTrigger,CanUseFan,CanPlayEmotion,Score,TargetScore,fx,flyCharFx,hitCharFx,NoFaceName,NoFaceAniName,IsHadNoFacePrefab,MaskName,ChooseHalo,ChooseFX,FallFx,AddType,AddArg,BlockCollectID,GenerateBlockIds,BlockSize,ElimSound,GenSound^140001,Warrior,Block_Warrior,Block_Warrior_Normal,,0,130011,0,0,0,0,0,1,0,1,1,10,0,0,0,0,,,0,,,,,0,0,0,,,,^140002,Sniper,Block_Sniper,Block_Sniper_Normal,,0,130012,0,0,0,0,0,1,0,1,1,10,0,0,0,0,,,0,,,,,0,0,0,,,,^140003,Wizard,Block_Wizard,Block_Wizard_Normal,,0,130013,0,0,0,0,0,1,0,1,1,10,0,0,0,0,,,0,,,,,0,0,0,,,,^140004,Healer,Block_Healer,Block_Healer_Normal,,0,130014,0,0,0,0,0,1,0,1,1,10,0,0,0,0,,,0,,,,,0,0,0,,,,^140005,Supporter,Block_Supporter,Block_Supporter_Normal,,0,130015,0,0,0,0,0,1,0,1,1,10,0,0,0,0,,,0,,,,,0,0,0,,,,^140006,Assassin,Block_Assassin,Block_Assassin_Normal,,0,130016,0,0,0,0,0,1,0,1,1,10,0,0,0,0,,,0,,,,,0,0,0,,,,";
}
}
