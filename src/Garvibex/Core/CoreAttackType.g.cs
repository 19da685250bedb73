using UnityEngine;

namespace Garvibex.Core
{
	public enum CoreAttackType
	{
		Normal,
		Skill,
		Group
	}
}
