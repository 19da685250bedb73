/*
 * Turns a pointer click on this cell's collider into a PuzzlePanScene.Click for the block at the
 * matching grid coordinate. Clicks are ignored while the scene disables them, on invalid
 * coordinates and on empty cells.
 */
using UnityEngine;
using PelviRio;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace Garvibex.Core
{
	public class PuzzleCollider : MonoBehaviour, IPointerClickHandler
	{
		private PuzzlePanScene m_panScene;
		
		private void Start()
		{
			InitPanScene();
		}
		
		private void InitPanScene()
		{
			m_panScene = GetComponentInParent<PuzzlePanScene>();
		}
		
		public void OnPointerClick(PointerEventData eventData)
		{
			// A click can arrive before Start has run, so the parent scene is looked up here as
			// well.
			if(m_panScene == null)
			{
				InitPanScene();
			}
			if(m_panScene.IsClickDisabled)
			{
				return;
			}
			Coordinate coord = CoreUtility.PositionToCoordinate(transform.localPosition);
			if(CoreUtility.ValidCoordinate(coord))
			{
				CorePanBlock node = m_panScene.Pan.PanBlockArray[coord.x, coord.y];
                if (node!=null)
				{
					m_panScene.Click(node);
				}
			}
		}
	}
}
