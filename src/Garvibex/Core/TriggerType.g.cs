using System.Collections.Generic;

namespace Garvibex.Core{
	public delegate List<Coordinate> GetCoordsDelegate(Coordinate coord);

	public delegate List<Coordinate> TriggerDelegate(TriggerInput input);

	public delegate Dictionary<TriggerInfo, List<Coordinate>> TriggerGroupDelegate(CoreBlock block1, CoreBlock block2);

	/// <summary>
	/// 引爆方式
	/// </summary>
	public enum TriggerType {
		None,
		Explode,
		SwitchMatch,
		Collect,
		AutoFall,
		AutoMove,
		Skill,
		Proper,
		LiftCD
	}
}
