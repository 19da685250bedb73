/*
 * Does nothing at runtime: the component's only method, Start, is empty.
 */
using UnityEngine;
using Garvibex.Battle;
using Garvibex.PlotScene;

public class PlotSceneInit : MonoBehaviour {
	
	void Start () {

	}

}
