namespace Garvibex{

public class BuildinBlockInstanceData
{
	public string BlockInstanceData = "id,description,prefab,name,AniName,MoveTag,MatchTag,EliminateTag,ExplodeTag,TurnTag,AutoMoveTag,CanCollect,Relocate,CanTrigger,CanUseFan,CanPlayEmotion,Score,TargetScore,fx,flyCharFx,hitCharFx,NoFaceName,NoFaceAniName,IsHadNoFacePrefab,MaskName,ChooseHalo,ChooseFX,FallFx,AddType,AddArg,BlockCollectID,GenerateBlockIds,BlockSize,ElimSound,GenSound";
}
}
