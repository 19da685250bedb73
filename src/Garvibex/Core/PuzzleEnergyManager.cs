/*
 * Holds an energy attack duration of 0.8 seconds; the constructor ignores its scene.
 */
using UnityEngine;
using PelviRio;

namespace Garvibex.Core
{
	public class PuzzleEnergyManager
	{
		public float m_energyAttackTime = 0.8f;

		public PuzzleEnergyManager(PuzzlePanScene pan)
		{

		}
	}
}
