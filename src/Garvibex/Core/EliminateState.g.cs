namespace Garvibex.Core
{
	public enum EliminateState
	{
		Normal, //一般模式消除	
		PreEliminate, //预消除状态	
		PreExplode // 预爆炸状态	
	}
}
