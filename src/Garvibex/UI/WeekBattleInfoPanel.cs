/*
 * Declares an empty weekly battle info panel that relies only on base panel behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;

namespace Garvibex.UI
{
	public class WeekBattleInfoPanel : UIPanelBase {
		
	}
}
