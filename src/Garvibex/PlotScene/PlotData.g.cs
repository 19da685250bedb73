using UnityEngine;
using System;

namespace Garvibex.PlotScene
{
	#region PlotScriptable

	[Serializable]
	public enum PlotDataIdType
	{
	    Index,
	    Id,
	    Tutorial = Index
	}

	[Serializable]
	public enum PlotMode
	{
	    CreatNpc,
	    NpcAction,
	    Effect,
	    CameraAction,
	    GameObjectAnimation,
	    Dialogue,
	    Audio,
	    Wait,
	    DestroyNpc,
	    BattleAction,
	    Mask,
	    ScreenClick,
	    UnLockFucType,
	    LockScene,
	    GetReward,
	    Moive,
	    Count
	}

	[Serializable]
	public enum WaitPlotType
	{
	    Time,
	    PanelShow,
	    RoundEnd
	}

	[Serializable]
	public enum TargetType
	{
	    None,
	    Arrow,
	    Finger
	}
	#endregion
}
