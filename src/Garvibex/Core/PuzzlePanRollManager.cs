/*
 * Plays the visuals for rolling pan cells, whose state lives in CorePanRollManager. A roll hides
 * the cell image and plays a pooled roll effect chosen by the cell's PanRollState. It then shows a
 * countdown hint coloured by the current round CD and restores the image. It also picks the sprite
 * a rolled cell shows and fades wrapper images back in, and its Timer advances only when Update is
 * called.
 */
using UnityEngine;
using System.Collections.Generic;
using PelviRio;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.UI;

namespace Garvibex.Core
{
    public class PuzzlePanRollManager
	{
		private PuzzlePanScene m_panScene;
		private CorePanRollManager m_corePanRollManager;
        private Timer m_timer;

        /// <summary>
        /// Only the Pan and Block states have a roll effect, so looking up any other state in
        /// PlayPanRollAction throws KeyNotFoundException.
        /// </summary>
        private Dictionary<PanRollState, string> actionDict = new Dictionary<PanRollState, string>();

        public PuzzlePanRollManager(PuzzlePanScene pan)
		{
			m_panScene = pan;
			m_corePanRollManager = pan.Pan.PanRollManager;
            m_timer = new PelviRio.Timer();
            initActionDict();
        }

        private void initActionDict()
        {
            actionDict.Add(PanRollState.Pan, "FX_PanBlock_Roll_Roll1");
            actionDict.Add(PanRollState.Block, "FX_PanBlock_Roll_Roll2");
        }
		
		public void Update()
		{
			m_timer.Update();
		}
		
		public string GetCurrentPanSpriteName(Coordinate coord)
		{
            var orignName = m_panScene.Pan.PanBlockArray[coord.x, coord.y].PanData.Name;
            var state = m_panScene.Pan.PanRollManager.GetPanRollState(coord);
            // A cell in the Block state shows the roll-pan sprite instead of its own pan sprite.
            if (state == PanRollState.Block)
            {
                orignName = "PanBlock_RollPan";
            }
			return orignName;
		}

		public void PlayPanRollAction(Coordinate coord)
		{
            PanRollState state = m_panScene.Pan.PanRollManager.GetPanRollState(coord);
            var assetname = actionDict[state];
            var image = m_panScene.PanBlockArray[coord.x, coord.y];
            // The cell image stays hidden while the effect runs and is turned back on in the
            // completion callback, after the hint starts.
            image.enabled = false;
			m_panScene.FXManager.PlayGeneralBlockFXFromPool(
				coord,
				assetname,
				m_panScene.FXManager.BackRoot.transform,
				0.8f,
				delegate(GameObject obj)
                {
                    PlayPanRollHintAction(coord, m_corePanRollManager.RoundCD);
                    image.enabled = true;
                });
        }

        public void PlayPanRollHintAction(Coordinate coord, int currentCD)
        {
            string[] PanRollHints = {
                "FX_PanBlock_Roll_Tips_Red",
                "FX_PanBlock_Roll_Tips_Yellow",
                "FX_PanBlock_Roll_Tips_Green"
            };

            // currentCD indexes the three hint names, so it must be 0, 1 or 2: 0 gives red and 2
            // gives green.
            string assetname = PanRollHints[currentCD];

            m_panScene.FXManager.PlayGeneralBlockFXFromPool(
                coord,
                assetname,
                m_panScene.FXManager.BackRoot.transform,
                1f);
        }

        public void PlayWrapperAction(Coordinate coord)
        {
            var wrapper = m_panScene[coord];
            if (wrapper != null && wrapper.Image != null)
            {
                Color initColor = wrapper.Image.color;
                // The wrapper becomes fully transparent at once, then after a 0.5 s delay fades to
                // opaque over 0.2 s.
                wrapper.Image.color = new Color(initColor.r, initColor.g, initColor.b, 0.0f);
                Tween seq = DOTween.Sequence();
                seq.SetDelay(0.5f).OnComplete(delegate ()
                {
                    wrapper.Image.DOFade(1.0f, 0.2f);
                });
            }
        }
	}
}
