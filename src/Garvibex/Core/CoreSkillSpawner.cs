/*
 * Counts blocks eliminated per battle type during a round and turns the counts into attack
 * commands. AddBlock and AddBlockRange add to the counters, and FetchCommands converts and clears
 * them. RoundEnd resets the counters and the per-type flags, which allow one skill and one normal
 * attack per type each round. Skill costs per type live in a separate table that resets leave
 * alone.
 */
using System;
using System.Collections.Generic;
using Garvibex.Core;

namespace Garvibex.Core {
//use by core game logic
//handle skill unlock and born conditions
public class CoreSkillSpawner {
	private const int LEASTATTACKCOUNT = 3;
	CoreBlockPan m_pan;

	/// <summary>
	/// Bit flags kept per type in m_skillState: bit 1 marks a skill fired this round, and bit 2
	/// marks a normal attack.
	/// </summary>
	private byte SKILLFLAG = 1;
	private byte NORMALFLAG = 2;

	private byte NONEFLAG = 0;
	//One round count
	private Dictionary<BlockType,int> m_blockCounter = new Dictionary<BlockType, int> ();
	private Dictionary<BlockType,int> m_countTable = new Dictionary<BlockType, int>();
	//One round record
	private Dictionary<BlockType,byte> m_skillState = new Dictionary<BlockType, byte>();

	public CoreSkillSpawner(CoreBlockPan pan){
		m_pan = pan;
		InitTables();
		Reset();
	}

	public Dictionary<BlockType, int> BlockCounter {
		get {
			return m_blockCounter;
		}
	}

	public Dictionary<BlockType, int> BlockCountTable {
		get {
			return m_countTable;
		}
	}

	public void Reset(){
		//one round
		m_blockCounter.Clear ();
		m_skillState.Clear ();
		for(int i = 0 ; i< m_pan.OnBattleTypes.Length;i++){
			m_skillState.Add(m_pan.OnBattleTypes[i],NONEFLAG);
		}
	}

	//Init to all 
	public void InitTables(){
		//each round
		for (int i = 0; i < m_pan.OnBattleTypes.Length; i++) {
			m_countTable.Add (m_pan.OnBattleTypes[i], GameConfigDataManager.Instance.SkillCostBlock);
		}
	}

	public void ChangeSkillCost(int count){
		List<BlockType> keyList = new List<BlockType> (m_countTable.Keys);
		for (int i = 0; i < keyList.Count; i++) {
			m_countTable [keyList[i]] = count;
		}
	}

	/// <summary>
	/// Adds the block.
	/// </summary>
	/// <param name="id">Identifier.</param>
	/// <param name="count">Count.</param>
	public void AddBlock(int id, int count){
		BlockType type = (BlockType)id;
		if(m_countTable.ContainsKey(type)){
			if (m_blockCounter.ContainsKey (type)) {
				m_blockCounter [type] += count;
			} else {
				m_blockCounter.Add (type, count);
			}
		}
	}

	public void AddBlockRange(Dictionary<int,int> range){
		foreach(KeyValuePair<int,int> pair in range){
			if (CoreDefine.IsBlock(pair.Key)) {
				AddBlock (pair.Key, pair.Value);
			}

		}
	}

	/// <summary>
	/// A type with at least three blocks fires a skill if its count reaches the cost, no skill has
	/// fired for it this round and rage is not used. Otherwise it fires a normal attack if none has
	/// fired yet; otherwise it produces nothing. For example, with cost 10, counts of 12, then 5,
	/// then 4 in one round give Skill, Normal, then no command.
	/// </summary>
	public CoreEliminateInfoCommand FetchCommands(bool rageUsed){
		CoreEliminateInfoCommand result = new CoreEliminateInfoCommand ();
		foreach (KeyValuePair<BlockType,int> pair in m_blockCounter) {
			int count = pair.Value;
			BlockType type = pair.Key;
			if (count >= LEASTATTACKCOUNT) {
				BlockEliminateInfo info = new BlockEliminateInfo ();
				info.type = type;
				info.count = count;
				if (pair.Value >= m_countTable [pair.Key] 
					&& (m_skillState [type] & SKILLFLAG) != SKILLFLAG
					&& !rageUsed) {
					info.attackType = CoreAttackType.Skill;
					m_skillState [type] |= SKILLFLAG;
				} else if((m_skillState[type] & NORMALFLAG) != NORMALFLAG){
					info.attackType = CoreAttackType.Normal;
					m_skillState [type] |= NORMALFLAG;
				}else{
					continue;
				}
				result.info.Add (info);
			}
		}
		// Counts do not carry over between fetches.
		m_blockCounter.Clear ();

		result.info.Sort ();
		return result;
	}

	public void RoundEnd(){
		Reset ();
	}
}
}
