/*
 * Plot step that drives the plot camera. For Move, RunPlot tweens the camera; for LookAtPlayer, it
 * only looks up an NPC by PlayerId. For any other type, or when the manager has no PlotCamera, the
 * step ends at once. A Move step ends through OnEnd when its whole DOTween sequence finishes.
 */
using DG.Tweening;

using UnityEngine;

namespace Garvibex.PlotScene
{
    [AddComponentMenu("Utility/PlotUnit/Camera PlotUnit")]
    public class CameraPlotUnit : PlotUnitBase
    {
        public CameraActionType ActionType;

        public float Duartion;
        public bool FromCurrentPos;
        public Vector3 PositionFrom;
        public Vector3 PositionTo;

        public Vector3 RotationFrom;
        public Vector3 RotationTo;

		public int PlayerId;

        public CameraPlotUnit()
        {

        }

        void Awake()
        {
            Type = PlotMode.CameraAction;
        }

        public override void RunPlot(int index)
        {
            if (m_Manager.PlotCamera != null)
            {
                switch (ActionType)
                {
                    case CameraActionType.Move:
                        ActionMove();
                        break;

					case CameraActionType.LookAtPlayer:
						ActionLookAtPlayer(PlayerId);
						break;

					default:
                        PlotEnd();
                        break;
                }
            }
            else
            {
                //找不到camera
                PlotEnd();
            }
        }

        private void ActionMove()
        {
            var mySequencea = DOTween.Sequence();

            // OnComplete is attached to the sequence that Insert returns, so PlotEnd waits for the
            // move and for any rotation tween added below.
            mySequencea.Insert(0, m_Manager.PlotCamera.transform.DOMove(PositionTo, Duartion)).OnComplete(OnEnd);

            // Unless FromCurrentPos is set, the camera snaps to PositionFrom and RotationFrom
            // before the sequence plays, and a rotation tween is added only if RotationFrom
            // differs from RotationTo. With FromCurrentPos set, RotationTo is compared with the
            // camera's current angles instead.
            if (FromCurrentPos == false)
            {
				m_Manager.PlotCamera.transform.position = PositionFrom;
				m_Manager.PlotCamera.transform.eulerAngles = RotationFrom;

				if (RotationFrom != RotationTo)
				{
					mySequencea.Insert (0, m_Manager.PlotCamera.transform.DORotate (RotationTo, Duartion, RotateMode.Fast));
				}
            }
			else if(m_Manager.PlotCamera.transform.eulerAngles != RotationTo)
			{
				mySequencea.Insert (0, m_Manager.PlotCamera.transform.DORotate (RotationTo, Duartion, RotateMode.Fast));
			}
				
            mySequencea.PrependInterval(0);
            mySequencea.Play();
        }

        private void ActionLookAtPlayer(int PlayerId)
        {
			CreatNpcPlotUnit npc = m_Manager.GetNpc (PlayerId);
			if (npc != null) 
			{
				
			}
        }

        void OnEnd()
        {
            PlotEnd();
        }
    }
}
