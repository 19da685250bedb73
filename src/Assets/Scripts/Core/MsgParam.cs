using UnityEngine;

namespace Garvibex.Core {
public class SpawnRestrictArg {
	public SpawnRestrictType Type;

	public SpawnRestrictArg(SpawnRestrictType type) {
		Type = type;
	}
}
}
