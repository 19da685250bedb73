/*
 * Plays the juice-appear effect from the FX pool at a board cell under the effect manager's back
 * root, passing 1.2 and no callback.
 */
using PelviRio;
using UnityEngine;

namespace Garvibex.Core
{
	public class PuzzleJuiceManager
	{
		private PuzzlePanScene m_panScene;
        
		public PuzzleJuiceManager(PuzzlePanScene pan)
		{
			m_panScene = pan;
		}

		public static string FX_JuiceAppear1 = "FX_PanBlock_Juice_Appear1";
		public static string FX_JuiceAppear2 = "FX_PanBlock_Juice_Appear2";

		public void PlayJuiceAppearFx(Coordinate coord)
		{
			m_panScene.FXManager.PlayGeneralBlockFXFromPool(coord, FX_JuiceAppear2, m_panScene.FXManager.BackRoot.transform, 1.2f, null);
		}
	}
}
