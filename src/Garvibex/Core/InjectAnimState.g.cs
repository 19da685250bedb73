using UnityEngine;

namespace Garvibex.Core
{
	public enum InjectAnimState
	{
		None,
		InfectSource_Infect
	}
}
