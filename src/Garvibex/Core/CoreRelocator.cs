/*
 * Plans a rearrangement of the board that leaves a match one switch away, and writes the plan into
 * RelocateArray without moving any block. Perform visits valid cells in random order and pairs
 * each with a relocatable cell up to two steps along its row or column. It lists the cells that a
 * switch through a bridge cell would line up with the pair, and checks each one with
 * CanRelocateThenMatch. For the first combination that passes, it places three or more blocks of
 * one type and scatters the other relocatable blocks. Entries from an earlier call stay unless
 * Reset or ClearArray runs first.
 */
using UnityEngine;
using System.Collections.Generic;
using Garvibex.Core;

namespace Garvibex.Core {
public class CoreRelocator {
	//可以交换的块
	CoreBlockPan m_pan;
	/// <summary>
	/// Indexed [x, y] over the full board; a null entry means the plan puts no block on that cell.
	/// </summary>
	CoreBlock[,]m_relocateArray=new CoreBlock[CoreDefine.PANWIDTH, CoreDefine.PANHEIGHT];

	public CoreRelocator(CoreBlockPan pan){
		m_pan = pan;
	}

	public CoreBlock[,] RelocateArray {
		get {
			return m_relocateArray;
		}
	}

	public void Reset(){
		ClearArray();
	}

	public void ClearArray(){
		for(int i =0;i< CoreDefine.PANWIDTH;i++){
			for(int j = 0;j<CoreDefine.PANHEIGHT;j++){
				m_relocateArray[i,j]=null;
			}
		}
	}

	/// <summary>
	/// Returns if find a way to relocate to matchable blocks
	/// </summary>
	/// <returns><c>true</c>, if perform was found, <c>false</c> otherwise.</returns>
	public bool Perform(){
		bool result = false;
		// Cells that have already failed go into filter, so later searches skip them as partners.
		List<Coordinate> coordList = new List<Coordinate>(m_pan.ValidCoords);
		List<Coordinate> shuffled = CoreUtility.Shuffle (coordList);
		List<Coordinate> filter = new List<Coordinate>();

		for(int i = 0;i<shuffled.Count;i++){
			Coordinate coord = shuffled[i];
			//Find out pair to switch to match
			List<Coordinate[]> matchCoordsList = new List<Coordinate[]>();
			if(FetchRelocateCoordPair(coord,matchCoordsList,filter)){
				for(int j = 0;j<matchCoordsList.Count;j++){
					Coordinate[] relocatePair = matchCoordsList[j];
					//Find out the bridge to build the pair to Matchable
					List<Coordinate[]> possibleMatchCoords = FetchPossibleMatchCoords(relocatePair);
					for(int k = 0;k< possibleMatchCoords.Count;k++){
						Coordinate[] matchPair = possibleMatchCoords[k];
						MatchType type = MatchType.None;
						if(CanRelocateThenMatch(relocatePair[0],relocatePair[1],matchPair[0],matchPair[1],ref type)){
							List<Coordinate> coords = new List<Coordinate>();
							coords.Add(relocatePair[0]);
							coords.Add(relocatePair[1]);
							// The bridge is left out: these three cells must hold one type, so
							// that switching the candidate into the bridge completes a line.
							coords.Add(matchPair[0]);

							List<CoreBlock> baseRelocateList = new List<CoreBlock>();
							bool founded =false;
							// None means the pair sets no type limit, so a random type is tried;
							// otherwise the type taken from a fixed block at the pair is required.
							if(type == MatchType.None){
								founded = FetchBaseRelocateBlocks(baseRelocateList);
							}else{
								founded = FetchBaseRelocateBlocks(baseRelocateList,type);
							}
							if(founded){
								if(TryPlaceBlockToCoordinate(baseRelocateList,coords)){
									result = true;
								}
							}
						}
						if(result){
							break;
						}
					}
					if(result){
						break;
					}
				}
			}
			if(!result){
				filter.Add(coord);
			}else { 
				break;
			}
		}
		return result;
	}

	bool CanRelocate(Coordinate coord){
		return m_pan.CanRelocate(coord);
	}

	bool CanSwitch(Coordinate coord){
		return m_pan.CanSwitch(coord);
	}

	bool CanMatch(Coordinate coord){
		return m_pan.CanMatch(coord);
	}

	//找出交换信息
	bool FetchRelocateCoordPair(Coordinate coord,List<Coordinate[]> matchCoordsList,List<Coordinate> buffer){
		bool result = false;
		if(CanRelocate(coord)){
			//横向找
			for(int i = coord.x - 2 ;i <= coord.x+2;i++) {
				Coordinate tempCoord = new Coordinate (i, coord.y);
				if (tempCoord != coord && !buffer.Contains (tempCoord) && CanRelocate(tempCoord)) {
					Coordinate[] newArray = new Coordinate[2];
					newArray [0] = coord;
					newArray [1] = tempCoord;
					matchCoordsList.Add (newArray);
					if(!result){
						result = true;
					}
				}
			}
			//纵向找
			for(int i = coord.y - 2 ;i <= coord.y+2;i++) {
				Coordinate tempCoord = new Coordinate (coord.x, i);
				if (tempCoord != coord && !buffer.Contains (tempCoord) && CanRelocate(tempCoord)) {
					Coordinate[] newArray = new Coordinate[2];
					newArray [0] = coord;
					newArray [1] = tempCoord;
					matchCoordsList.Add (newArray);
					if(!result){
						result = true;
					}
				}
			}
		}
		return result;
	}

	//在选取的交换信息里找到可以match的组合
	List<Coordinate[]> FetchPossibleMatchCoords(Coordinate[] coordPair){
		List<Coordinate[]> result = new List<Coordinate[]> ();
		Coordinate coord1 = coordPair [0];
		Coordinate coord2 = coordPair [1];
		if(coord1.x == coord2.x){
			int pair = coord1.y - coord2.y;
			if(pair == 1){
				Coordinate bridge = new Coordinate(coord1.x,coord1.y+1);
				result.Add( new Coordinate[]{new Coordinate(coord1.x-1,coord1.y+1),bridge});
				result.Add( new Coordinate[]{new Coordinate(coord1.x+1,coord1.y+1),bridge});
				result.Add( new Coordinate[]{new Coordinate(coord1.x,coord1.y+2),bridge});

				Coordinate bridge1 = new Coordinate (coord2.x, coord2.y - 1);
				result.Add( new Coordinate[]{new Coordinate(coord2.x-1,coord2.y-1),bridge1});
				result.Add( new Coordinate[]{new Coordinate(coord2.x+1,coord2.y-1),bridge1});
				result.Add( new Coordinate[]{new Coordinate(coord2.x,coord2.y-2),bridge1});
			}else if(pair == -1){
				Coordinate bridge = new Coordinate (coord1.x, coord1.y - 1);
				result.Add( new Coordinate[]{new Coordinate(coord1.x-1,coord1.y-1),bridge});
				result.Add( new Coordinate[]{new Coordinate(coord1.x+1,coord1.y-1),bridge});
				result.Add( new Coordinate[]{new Coordinate(coord1.x,coord1.y-2),bridge});

				Coordinate bridge1 = new Coordinate (coord2.x, coord2.y + 1);
				result.Add( new Coordinate[]{new Coordinate(coord2.x-1,coord2.y+1),bridge1});
				result.Add( new Coordinate[]{new Coordinate(coord2.x+1,coord2.y+1),bridge1});
				result.Add( new Coordinate[]{new Coordinate(coord2.x,coord2.y+2),bridge1});
			}else if(pair == 2 || pair == -2){
				Coordinate bridge = new Coordinate (coord1.x, (coord1.y + coord2.y)/2);
				result.Add (new Coordinate[]{ new Coordinate (coord1.x + 1, (coord1.y + coord2.y)/2), bridge});
				result.Add (new Coordinate[]{ new Coordinate (coord1.x - 1, (coord1.y + coord2.y)/2), bridge});
			}else{
				Debug.LogError("Not an match pair");
			}
		}else if(coord1.y == coord2.y){
			int pair = coord1.x - coord2.x;
			if(pair == -1){
				Coordinate bridge = new Coordinate (coord1.x - 1, coord2.y);
				result.Add (new Coordinate[]{ new Coordinate (coord1.x - 1, coord1.y + 1), bridge});
				result.Add (new Coordinate[]{ new Coordinate (coord1.x - 1, coord1.y - 1), bridge});
				result.Add (new Coordinate[]{ new Coordinate (coord1.x - 2, coord1.y), bridge});
				Coordinate bridge1 = new Coordinate (coord2.x + 1, coord2.y);
				result.Add (new Coordinate[]{ new Coordinate (coord2.x + 1, coord2.y + 1), bridge1});
				result.Add (new Coordinate[]{ new Coordinate (coord2.x + 1, coord2.y - 1), bridge1});
				result.Add (new Coordinate[]{ new Coordinate (coord2.x + 2, coord2.y), bridge1});
			}else if(pair == 1){
				Coordinate bridge = new Coordinate (coord1.x + 1, coord2.y);
				result.Add (new Coordinate[]{ new Coordinate (coord1.x + 1, coord1.y - 1), bridge});
				result.Add (new Coordinate[]{ new Coordinate (coord1.x + 1, coord1.y + 1), bridge});
				result.Add (new Coordinate[]{ new Coordinate (coord1.x + 2, coord1.y), bridge});
				Coordinate bridge1 = new Coordinate (coord2.x - 1, coord2.y);
				result.Add (new Coordinate[]{ new Coordinate (coord2.x - 1, coord2.y + 1), bridge1});
				result.Add (new Coordinate[]{ new Coordinate (coord2.x - 1, coord2.y - 1), bridge1});
				result.Add (new Coordinate[]{ new Coordinate (coord2.x - 2, coord2.y), bridge1});
			}else if(pair == 2 || pair == -2){
				Coordinate bridge = new Coordinate ((coord1.x+coord2.x)/2, coord1.y);
				result.Add (new Coordinate[]{ new Coordinate((coord1.x+coord2.x)/2 , coord1.y+1), bridge});
				result.Add (new Coordinate[]{ new Coordinate((coord1.x + coord2.x)/2 , coord2.y-1), bridge});
			}else{
				Debug.LogError("Not a Match pair ");
			}
		}else{
			Debug.LogError("Not a matchPair ");
		}
		return result;
	}


	//测试是否交换后一定能匹配
	bool CanRelocateThenMatch(Coordinate coord1, Coordinate coord2, Coordinate coord3 , Coordinate coord4,ref MatchType type){
		bool result = false;
		if(CanRelocate(coord3) &&CanSwitch(coord4) && CanSwitch(coord3)){
			if(!CanRelocate(coord1) && !CanRelocate(coord2)){
				if(m_pan.CheckTwoBlockMatched(m_pan[coord1] , m_pan[coord2])){
					result = true;
					type = m_pan[coord1].MatchType;
				}
			}else if(!CanRelocate(coord1) && CanMatch(coord1)){
				result = true;
				type = m_pan[coord1].MatchType;
			}else if(!CanRelocate(coord2) && CanMatch(coord2)){
				result = true;
				type = m_pan[coord2].MatchType;
			}else{
				result = true;
				type = MatchType.None;
			}
		}
		return result;
	}

	//找基本交换，且在重排之后能保证存在
	//at least 3
	bool FetchBaseRelocateBlocks(List<CoreBlock> result,MatchType type){
		bool findThree =false;
		CoreBlock[,] array = m_pan.BlockArray;
		int xLen = array.GetLength(0);
		int yLen = array.GetLength(1);
		for(int i = 0;i<xLen;i++){
			for(int j = 0;j<yLen;j++){
				CoreBlock block = array[i,j];
				if(block != null && block.Data.MatchData.MatchType == type){
					result.Add(block);
				}
			}
		}
		if(result.Count >= 3){
			findThree = true;
		}else{
			result.Clear();
		}
		return findThree;
	}

	/// <summary>
	/// Starts from a random match type and keeps every matchable block of it. If fewer than three
	/// exist, that type is dropped and another random one is tried, until one works or none remain.
	/// </summary>
	bool FetchBaseRelocateBlocks(List<CoreBlock> result){
		bool findThree = false;
		List<MatchType> typesList = CoreDefine.GetAllMatchTypes();
		MatchType type = typesList[UnityEngine.Random.Range(0,typesList.Count)];
		while(!findThree){
			CoreBlock[,] array = m_pan.BlockArray;
			int xLen = array.GetLength(0);
			int yLen = array.GetLength(1);
			for(int i = 0;i<xLen;i++){
				for(int j = 0;j<yLen;j++){
					CoreBlock block = array[i,j];
					if(block == null){
						continue;
					}
					if(block.MatchType == type && CanMatch(block.Coord)){
						result.Add(block);
						if(result.Count >= 3){
							findThree = true;
						}
					}
				}
			}
			if(!findThree){
				result.Clear();
				typesList.Remove(type);
				if(typesList.Count == 0){
					Debug.Log("Can't Find Matched Blocks ");
					break;
				}else{
					type = typesList[UnityEngine.Random.Range(0,typesList.Count)];
				}
			}
		}
		return (findThree);
	}

	//尝试摆放relocateblocks中的block到coords所包含的坐标中
	bool TryPlaceBlockToCoordinate(List<CoreBlock> blocks , List<Coordinate> coords){
		bool result = false;
		List<CoreBlock> removeList= new List<CoreBlock>(blocks);
		List<Coordinate> removeCoordList = new List<Coordinate>(coords);
		for(int i =0;i<blocks.Count;i++){
			CoreBlock block = blocks[i];
			if(!CanRelocate(block.Coord)){
				removeList.Remove(block);
				if(coords.Contains(block.Coord)){
					removeCoordList.Remove(block.Coord);
				}
			}
		}
		if(removeList.Count >= removeCoordList.Count){
			List<CoreBlock> removeList1 = new List<CoreBlock>();
			List<Coordinate> removeCoordList1 = new List<Coordinate>();
			List<Coordinate> validCoords = m_pan.ValidCoords;
			for(int i =0;i<validCoords.Count;i++){
				Coordinate coord = validCoords[i];
				CoreBlock block = m_pan[coord];
				if(block != null && CanRelocate(block.Coord)){
					removeList1.Add(block);
					removeCoordList1.Add(coord);
				}
			}
			for(int i = 0;i< removeCoordList.Count;i++){
				CoreBlock block = removeList[i];
				Coordinate coord = removeCoordList[i];
				m_relocateArray[coord.x,coord.y] = block;
				if(removeCoordList1.Contains(coord)){
					removeList1.Remove(block);
					removeCoordList1.Remove(coord);
				}
			}
			CoreUtility.Shuffle(removeCoordList1);
			for(int i = 0;i<removeCoordList1.Count;i++){
				Coordinate coord = removeCoordList1[i];
				CoreBlock block = removeList1[i];
				m_relocateArray[coord.x,coord.y] = block;
			}
			result = true;
		}
		return result;
	}
}
}
