/*
 * Models one board cell's base tile and its optional transporter. It fills their data from the
 * data managers by type id and tracks the cell's coordinate and a juice-ready flag. Eliminate
 * wears down the tile's eliminate counter and reports when it is used up.
 */
using System;
using UnityEngine;
using Garvibex.Core;

namespace Garvibex.Core {
public class CorePanBlock : ICollectable {
	private PanBlockData m_panBlockData;
	private PanBlockData m_transporterData;

	private PanBlockType m_type;
	private TransporterType m_transporterType;

	private Coordinate m_coord;

	private bool m_isJuicePrepared;

	/// <summary>
	/// When the manager has no data for id, an error is logged and the tile keeps an empty
	/// PanBlockData. Transporter data is filled only when the id names a transporter; otherwise it
	/// stays empty.
	/// </summary>
	public CorePanBlock(int id,int transId,Coordinate coord){
		m_type = (PanBlockType)id;
		m_coord = new Coordinate(coord);
		m_panBlockData = new PanBlockData ();
		PanBlockData data = PanBlockDataManager.Instance.GetData (id);
		if (data != null) {
			m_panBlockData.CopyDataFrom (data);
		} else {
			Debug.LogError("CorePanBlock data is null");
		}
		 
		m_transporterData = new PanBlockData ();
		if (CoreDefine.IsTransporter ((TransporterType)transId)) {
			m_transporterData.CopyDataFrom (TransporterDataManager.Instance.GetData (transId));
		}
		m_transporterType = (TransporterType)transId;
	}

	public CorePanBlock(PanBlockType type, TransporterType transType,Coordinate coord){
		m_type = type;
		m_coord = new Coordinate(coord);
		m_panBlockData = new PanBlockData ();
		PanBlockData data = PanBlockDataManager.Instance.GetData ((int)type);
		if (data != null) {
			m_panBlockData.CopyDataFrom (data);
		} else {
			Debug.LogError("CorePanBlock data is null");
		}

		m_transporterData = new PanBlockData ();
		if (CoreDefine.IsTransporter(transType)) {
			m_transporterData.CopyDataFrom (TransporterDataManager.Instance.GetData ((int)transType));
		}
		m_transporterType = transType;
	}
	/// <summary>
	/// Gets the type.
	/// </summary>
	/// <value>The type.</value>
	public PanBlockType Type {
		get {
			return m_type;
		}
	}

	public TransporterType TransporterType {
		get {
			return m_transporterType;
		}
	}


	/// <summary>
	/// Gets the coord.
	/// </summary>
	/// <value>The coord.</value>
	public Coordinate Coord {
		get {
			return m_coord;
		}
	}

	public int ID {
		get {
			return m_panBlockData.Id;
		}
	}

	public bool IsJuicePrepared {
		get {
			return m_isJuicePrepared;
		}

		set {
			m_isJuicePrepared = value;
		}
	}

	public PanBlockData PanData {
		get {
			return m_panBlockData;
		}
		set {
			m_panBlockData = value;
		}
	}

	public PanBlockData TransporterData {
		get {
			return m_transporterData;
		}
	}

	public void ChangeToType(int id){
		ChangeToType ((PanBlockType)id);
	}

	/// <summary>
	/// Refills the tile data for the new type and clears the juice flag when the tile becomes
	/// Juice, so a new juice tile starts unprepared.
	/// </summary>
	public void ChangeToType(PanBlockType type){
		m_type = type;
		m_panBlockData.CopyDataFrom (PanBlockDataManager.Instance.GetData ((int)type));
		if (m_type == PanBlockType.Juice) {
			m_isJuicePrepared = false;
		}
	}

	/// <summary>
	/// A tile whose eliminate data has Id 0 or a negative EliminateArg1 is never reported
	/// destroyed. Otherwise the fan takes the whole remaining count and a normal hit takes 1: with
	/// 3 left, a hit leaves 2 and returns false, while the fan leaves 0 and returns true.
	/// </summary>
	public bool Eliminate(bool useFan){
		CoreEliminateData data = m_panBlockData.EliminateData;
		bool destory = false;
		if(data.Id != 0){
			if(data.EliminateArg1 >= 0){
				int rate = useFan?data.EliminateArg1:1;
				data.EliminateArg1 -= rate;
				if(data.EliminateArg1 <=0){
					destory = true;
				}
			}
		}
		return destory;
	}

	/// <summary>
	/// Writes x and y into the existing coordinate object instead of replacing it; a null argument
	/// is ignored.
	/// </summary>
	public void SetCoord(Coordinate coord){
		if (coord == null) {
			return;
		}
		m_coord.x = coord.x;
		m_coord.y = coord.y;
	}

	public bool IsObstacle(){
		return CoreDefine.IsObstacle (ID);
	}
}
}
