/*
 * Groups the blocks that take part in one match, keeps the block or blocks that set it off, and
 * works out the match's shape. The constructors fill different parts: a coordinate list only, a
 * block list with a switch trigger, or one, two or a list of trigger blocks with the method fixed
 * to Trigger. Append merges another unit's blocks and marks the unit dirty. The next read of
 * Method then reruns CaculateEnvelop, which classifies the shape and, for AutoFall, picks the
 * trigger block at the point the shape gives. Setting Method clears the dirty flag, so a set value
 * holds until Append adds a block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex {
	namespace Core {

		/// <summary>
		/// Object to hold the match array 
		/// for blocks that can form match situations.
		/// 
		/// </summary>
		public class CoreMatchListUnit {
			private List<CoreBlock> m_matchList = new List<CoreBlock> ();
			private List<Coordinate> m_coords = new List<Coordinate> ();

			private MatchMethod m_matchMethod;
			private TriggerType m_triggerType;
			private BlockProperType m_triggerProperType;

			/// <summary>
			/// Slot 0 is filled by every block-based constructor and, for AutoFall, by
			/// CaculateEnvelop; slot 1 is filled only by the two-trigger constructor.
			/// </summary>
			private CoreBlock[] m_triggerBlock = new CoreBlock[2];
			/// <summary>
			/// True while the stored method may not fit the block list; only the switch constructor
			/// and Append set it.
			/// </summary>
			private bool m_dirty = false; 
			private Coordinate m_triggerCoord;

			/// <summary>
			/// Holds coordinates only, so MatchList starts empty and Method returns the default
			/// MatchMethod value unless it is set.
			/// </summary>
			public CoreMatchListUnit(List<Coordinate> list, TriggerType type, BlockProperType properType, Coordinate triggerCoord) {
				m_coords.AddRange (list);
				m_triggerCoord = triggerCoord;
				TriggerType = type;
				TriggerProperType = properType;
				m_dirty = false;
			}

			/// <summary>
			/// Starts dirty, so the first read of Method classifies the shape of the given blocks.
			/// </summary>
			public CoreMatchListUnit(List<CoreBlock> list, CoreBlock trigger) {
				m_matchList.AddRange (list);
				m_triggerBlock [0] = trigger;
				m_triggerType = TriggerType.SwitchMatch;
				m_dirty = true;
			}

			public CoreMatchListUnit(CoreBlock trigger, TriggerType type) {
				m_matchList.Add (trigger);
				m_triggerBlock [0] = trigger;
				m_triggerType = type;
				m_matchMethod = MatchMethod.Trigger;
				m_dirty = false;
			}

			public CoreMatchListUnit(CoreBlock trigger1, CoreBlock trigger2, TriggerType type) {
				m_matchList.Add (trigger1);
				m_matchList.Add (trigger2);
				m_triggerBlock [0] = trigger1;
				m_triggerBlock [1] = trigger2;
				m_triggerType = type;
				m_matchMethod = MatchMethod.Trigger;
				m_dirty = false;
			}

			/// <summary>
			/// Indexing trigger[0] throws if the list is empty.
			/// </summary>
			public CoreMatchListUnit(List<CoreBlock> trigger, TriggerType type) {
				m_matchList.AddRange (trigger);
				m_triggerBlock [0] = trigger [0];
				m_triggerType = type;
				m_matchMethod = MatchMethod.Trigger;
				m_dirty = false;
			}

			public List<CoreBlock> MatchList {
				get{ return m_matchList; }
			}

			public List<Coordinate> Coords {
				get{ return m_coords; }
			}

			public CoreBlock[] TriggerBlock {
				get{ return m_triggerBlock; }
			}

			public Coordinate TriggerCoord {
				get{ return m_triggerCoord; }
			}

			public MatchMethod Method {
				get {
					// Recomputes lazily; if CaculateEnvelop's guards skip the work, the flag stays
					// set and each later read tries again.
					if (m_dirty) {
						CaculateEnvelop ();
					}
					return m_matchMethod;
				}

				set { 
					m_matchMethod = value;
					m_dirty = false;
				}
			}

			public TriggerType TriggerType {
				get { 
					return m_triggerType;
				}

				set { 
					m_triggerType = value;
				}
			}

			public BlockProperType TriggerProperType {
				get { return m_triggerProperType; }

				set { m_triggerProperType = value; }
			}

			/// <summary>
			/// Runs only for three or more blocks under AutoFall or SwitchMatch. It takes the
			/// bounding box of the block coordinates and collects the blocks on each edge: left is
			/// the min x column, right the max x column, up the max y row and down the min y row.
			/// The branches below pick the shape from those edge counts.
			/// </summary>
			private void CaculateEnvelop() {
				if (m_matchList.Count >= 3) {
					if (m_triggerType == TriggerType.AutoFall || m_triggerType == TriggerType.SwitchMatch) {
						List<Coordinate> left = new List<Coordinate>();
						List<Coordinate> right = new List<Coordinate>();
						List<Coordinate> up= new List<Coordinate>();
						List<Coordinate> down=new List<Coordinate>();

						int minX = CoreDefine.PANWIDTH;
						int maxX = -1;
						int maxY = -1;
						int minY = CoreDefine.PANHEIGHT;
						
						for(int i = 0;i<m_matchList.Count;i++){
							minX = m_matchList[i].Coord.x<minX?m_matchList[i].Coord.x:minX;
							maxX = m_matchList[i].Coord.x>maxX?m_matchList[i].Coord.x:maxX;
							maxY = m_matchList[i].Coord.y>maxY?m_matchList[i].Coord.y:maxY;
							minY = m_matchList[i].Coord.y<minY?m_matchList[i].Coord.y:minY;
						}
						
						for(int i = 0;i<m_matchList.Count;i++){
							Coordinate coord =m_matchList[i].Coord;
							if(coord.x == minX){
								left.Add(coord);
							}

							if(coord.x == maxX){
								right.Add(coord);
							}

							if(coord.y == maxY){
								up.Add(coord);
							}

							if(coord.y == minY){
								down.Add(coord);
							}
						}
						Coordinate fallCoord = Coordinate.Default;
						// A straight row of five, e.g. x from 2 to 6 on one y, gives left and
						// right 1 and up and down 5; its fall point is the middle, x = (2+6)/2 =
						// 4.
						if(left.Count == 1 && right.Count == 1 && (up.Count >= 5 || down.Count >=5)){
//							Match Five
							m_matchMethod = MatchMethod.MatchFive;
							if(m_triggerType == TriggerType.AutoFall){
								fallCoord = new Coordinate((left[0].x+right[0].x)/2,left[0].y);
							}
						}else if(up.Count == 1 && down.Count == 1&& (left.Count >= 5 || right.Count >=5)){
//							Match Five
							m_matchMethod = MatchMethod.MatchFive;
							if(m_triggerType == TriggerType.AutoFall){
								fallCoord = new Coordinate((left.Count >= 5 ? left[0].x : right[0].x),(down[0].y+up[0].y)/2);
							}
						}else if(left.Count == 1 && right.Count == 1 && up.Count !=1 && down.Count !=1){
							if(up.Count == down.Count){
								switch(up.Count){
								case 3: m_matchMethod = MatchMethod.MatchThree; break;
								case 4: m_matchMethod = MatchMethod.MatchFourV; break;
								}
							}else{
								Debug.LogWarning("Error to set match method !");
							}
							if(m_triggerType == TriggerType.AutoFall){
								fallCoord = new Coordinate((left[0].x+right[0].x)/2,left[0].y);
							}
						}else if(up.Count == 1 && down.Count == 1 && left.Count !=1 && right.Count !=1){
							if(left.Count == right.Count){
								switch(left.Count){
								case 3: m_matchMethod = MatchMethod.MatchThree; break;
								case 4: m_matchMethod = MatchMethod.MatchFourH; break;
								}
							}else{
								Debug.LogWarning("Error to set match method !");
							}
							if(m_triggerType == TriggerType.AutoFall){
								fallCoord = new Coordinate(left[0].x,(down[0].y+up[0].y)/2);
							}
						}else if(up.Count == 1 && down.Count == 1){
							Coordinate vailedLeft = (left.Count==1 ? left[0] : right[0]);
							m_matchMethod = MatchMethod.MatchT;
							if(m_triggerType == TriggerType.AutoFall){
								fallCoord = new Coordinate(up[0].x,vailedLeft.y);
							}
						}else if(left.Count == 1 && right.Count == 1){
							Coordinate vailedUp = (up.Count ==1 ?up[0] :down[0]);
							m_matchMethod = MatchMethod.MatchT;
							if(m_triggerType == TriggerType.AutoFall){
								fallCoord = new Coordinate(vailedUp.x,left[0].y);
							}
						}else{
							m_matchMethod = MatchMethod.MatchL;
							if(left.Count == 1 && up.Count == 1){
								fallCoord = new Coordinate(up[0].x,left[0].y);
							}
							else if(left.Count == 1 && down.Count == 1){
								fallCoord = new Coordinate(down[0].x,left[0].y);
							}
							else if(right.Count == 1 && up.Count == 1){
								fallCoord = new Coordinate(up[0].x,right[0].y);
							}else{
								fallCoord = new Coordinate(down[0].x,right[0].y);
							}
						}

						// The block at the fall point becomes trigger 0. If none is found, slot 0
						// keeps its earlier value, and the error is logged only when that value is
						// null.
						if(m_triggerType == TriggerType.AutoFall){
							for(int i =0; i < m_matchList.Count ; i++){
								Coordinate tempCoord = m_matchList[i].Coord;
								if(tempCoord == fallCoord){
									m_triggerBlock[0] = m_matchList[i];
									break;
								}
							}
							if(m_triggerBlock[0] == null){
								Debug.LogError("Auto fall cant found trigger !");
							}

						}
						m_dirty = false;
					}
				}
			}

			/// <summary>
			/// Walks the other unit's list in order and returns the first block also held here, or
			/// null when the two units share none.
			/// </summary>
			public CoreBlock GetOverlapedBlock(CoreMatchListUnit unit) {
				for(int i = 0;i<unit.MatchList.Count;i++){
					CoreBlock block = unit.MatchList[i];
					if(m_matchList.Contains(block)){
						return block;
					}
				}
				return null;
			}

			/// <summary>
			/// Skips blocks already present, so merging the same unit twice adds nothing and leaves
			/// the dirty flag unchanged.
			/// </summary>
			public void Append(CoreMatchListUnit unit) {
				List<CoreBlock> temp = unit.MatchList;
				for(int i = 0;i<temp.Count;i++){
					CoreBlock block = temp[i];
					if(!m_matchList.Contains(block)){
						m_matchList.Add(block);
						m_dirty = true;
					}
				}
			}
		}
	}
}
