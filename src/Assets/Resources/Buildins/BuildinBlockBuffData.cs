/*
 * Built-in block buff table kept as one text string, parsed elsewhere.
 */
namespace Garvibex{

public class BuildinBlockBuffData
{
	/// <summary>
	/// Rows split on '^' and columns on ','; the first row names the eighteen columns. Rows with an
	/// empty ElimSound end in a trailing comma, so that field is an empty string.
	/// </summary>
	public string BlockBuffData = "id,description,prefab,name,EditorName,MoveTag,MatchTag,EliminateTag,ExplodeTag,CanCollect,TurnTag,Relocate,Score,TargetScore,CanUseFan,fx,flyFx,ElimSound^700001,冰块,Pre_Buff_Normal,Buff_Ice,Editor_Buff_Ice,80002,130007,110001,120001,1,1,0,0,1000,1,65,0,Audio_IceEliminate^700002,中毒,Pre_Buff_Normal,Buff_Toxic,Editor_Buff_Toxic,80001,130007,110001,120001,0,1,0,0,0,1,0,0,^700003,锁链,Pre_Buff_Normal,Buff_Chain,Editor_Buff_Chain,80002,130007,110006,120001,0,1,0,0,0,1,0,0,^700004,肉包,Pre_Buff_Normal,Buff_Berry,Editor_Buff_Berry,80002,130006,110017,120008,1,1,0,1000,0,1,0,93,Audio_BaoziEliminate";
}
}
