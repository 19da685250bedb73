/*
 * Maps the core mole manager's results onto the board. Each Perform call runs the core step, reads
 * the blocks it reports, rebuilds those cells and animates them, then clears the core lists and
 * ends the check node. The Check methods only forward to the core.
 */
using PelviRio;
using UnityEngine;

namespace Garvibex.Core
{
	public class PuzzleMoleManager
	{
		private PuzzlePanScene m_panScene;

		private CoreMoleManager m_coreManager;

		private PuzzleFXManager m_fxManager;

		public PuzzleMoleManager(PuzzlePanScene pan)
		{
			m_panScene = pan;
			m_coreManager = m_panScene.Pan.MoleManager;
			m_fxManager = m_panScene.FXManager;
		}

		public bool CheckAutoMove()
		{
			return m_coreManager.CheckAutoMove();
		}

		public bool CheckAutoRecover()
		{
			return m_coreManager.CheckAutoRecover();
		}

		public bool CheckMoleAppear()
		{
			return m_coreManager.CheckMoleAppear();
		}

		public void PerformAutoMove(CheckNode node)
		{
			m_coreManager.PerformAutoMove();

			bool eInSpecialAni = false;

			for (int i = 0; i < m_coreManager.MovedBlocks.Count; i++) {
				CoreBlock coreBlock = m_coreManager.MovedBlocks[i];
				PuzzleBlockWrapper blockWrapper = m_panScene[coreBlock.Coord];
				// The eaten block's sprite is captured before RefreshCoordinate replaces the
				// wrapper, then replayed by the mole; the rebuilt wrapper must be a mole wrapper
				// for the cast.
				Sprite eatenSprite = blockWrapper.Image.sprite;
				Sprite sprite = null;
				if (eatenSprite)
					sprite = SpriteUtility.GetSprite(m_panScene[coreBlock.Coord].Image.sprite.name);

				
				m_panScene.RefreshCoordinate(coreBlock.Coord);
				PuzzleBlockWrapper newBlockWrapper = m_panScene[coreBlock.Coord];
				PuzzleBlockMoleWrapper moleWrapper = (PuzzleBlockMoleWrapper)newBlockWrapper;
				moleWrapper.SetMoleState(MoleState.MoleNormal_Eat);
				moleWrapper.PlayEatenSpriteAction(sprite);
				
				eInSpecialAni = true;
			}

			// Cells the moles left are rebuilt with their image hidden.
			for (int j = 0; j < m_coreManager.MovedFromBlocks.Count; j++) {
				CoreBlock coreBlock = m_coreManager.MovedFromBlocks[j];
				m_panScene.RefreshCoordinate(coreBlock.Coord);
				PuzzleBlockWrapper blockWrapper = m_panScene[coreBlock.Coord];
				if (blockWrapper.Image)
				{
					blockWrapper.Image.enabled = false;
				}
				eInSpecialAni = true;
			}

			if (eInSpecialAni)
			{
				Singleton<AudioManager>.Instance.Play(AudioType.Audio_MoleEat);
			}

			m_coreManager.Clear();
			// The node ends at once while the eat animations keep playing; the eliminate check is
			// readied only if a block switch happened.
			m_panScene.CheckNodes[CheckTag.EliminateCheck].SetReady(m_panScene.BlockSwitched);
			node.SetEnd();
		}

		public void PerformAutoRecover(CheckNode node)
		{
			m_coreManager.PerformAutoRecover();
			for (int i = 0; i < m_coreManager.AutoRecoverBlocks.Count; i++) {
				m_panScene.RefreshCoordinate(m_coreManager.AutoRecoverBlocks[i].Coord);
				PuzzleBlockMoleWrapper moleWrapper = (PuzzleBlockMoleWrapper)m_panScene[m_coreManager.AutoRecoverBlocks[i].Coord];
				moleWrapper.Recover();
			}
			m_coreManager.Clear();
			node.SetEnd();
		}

		public void PerformMoleAppear(CheckNode node)
		{
			m_coreManager.PerformMoleAppear();
			for (int i = 0; i < m_coreManager.AppearBlocks.Count; i++) {
				CoreBlock coreBlock = m_coreManager.AppearBlocks[i];
				m_fxManager.PlayAppearGrassAction(coreBlock.Coord, 0.7f);
			}

			// The swap waits 0.25 seconds for the grass effect. Clear runs inside this timer
			// because AppearBlocks is still read here; the node ends later, at 0.7 seconds.
			Singleton<UnityTimer>.Instance.StartTimer(0.25f, delegate()
			{

				for (int i = 0; i < m_coreManager.AppearBlocks.Count; i++) {
					CoreBlock coreBlock = m_coreManager.AppearBlocks[i];
					PuzzleBlockWrapper blockWrapper = m_panScene[coreBlock.Coord];
					Sprite eatenSprite = blockWrapper.Image.sprite;
					Sprite sprite = null;
					if (eatenSprite)
						sprite = SpriteUtility.GetSprite(m_panScene[coreBlock.Coord].Image.sprite.name);

					m_panScene.RefreshCoordinate(coreBlock.Coord);
					PuzzleBlockWrapper newBlockWrapper = m_panScene[coreBlock.Coord];
					PuzzleBlockMoleWrapper moleWrapper = (PuzzleBlockMoleWrapper)newBlockWrapper;
					moleWrapper.PlayEatenSpriteAction(sprite);
					moleWrapper.SetMoleState(MoleState.MoleNormal_Eat);

				}

				m_coreManager.Clear();
			});

			Singleton<UnityTimer>.Instance.StartTimer(0.7f, delegate()
			{
				node.SetEnd();
			});
		}
	}
}
