/*
 * Plot step that cross-fades the legacy Animation on GameObject to AnimName when that component
 * exists. It then ends at once without waiting for the clip.
 */
using PelviRio;
using UnityEngine;
using Garvibex.UI;

namespace Garvibex.PlotScene
{
	[AddComponentMenu("Utility/PlotUnit/GameObject Anim PlotUnit")]
	public class GameObjectAnimPlotUnit : PlotUnitBase
	{
		public GameObject GameObject;
		public string AnimName;


		public GameObjectAnimPlotUnit()
		{

		}

		void Awake()
		{
			Type = PlotMode.GameObjectAnimation;
		}

		public override void RunPlot(int index)
		{
			Animation anim =  GameObject.GetComponent<Animation>();
			if (anim != null) 
			{
				anim.CrossFade (AnimName);
			}

			PlotEnd();

		}
	}
}
