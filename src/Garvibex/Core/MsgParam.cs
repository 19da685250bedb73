/*
 * Carries a spawn restriction type, with RESTRICT_TYPE.PREVENT_MATCH as a constant alias for
 * NotMatch.
 */
using UnityEngine;

namespace Garvibex.Core {
public class SpawnRestrictArg {
	public static class RESTRICT_TYPE {
		public const SpawnRestrictType PREVENT_MATCH = SpawnRestrictType.NotMatch;
	}

	public SpawnRestrictType Type;

	public SpawnRestrictArg(SpawnRestrictType type) {
		Type = type;
	}
}
}
