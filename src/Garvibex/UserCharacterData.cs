/*
 * Keeps the player's roster in three parts and saves or loads it as JSON under the keys in
 * HEROKEY, ONBATKEY and OFFBATKEY. The parts are one HeroData, a list of on-battle
 * GameCharacterData and a list of off-battle GameCharacterData. Most queries look at the hero
 * first, then the on-battle list, then the off-battle list. GetAllOnBattleCharacter(true) builds a
 * team list with the hero at index 0, and SaveAllOnBattleCharacter takes such a list back and
 * drops element 0. Equipment changes hand the replaced item back to the package data, and moves
 * between the lists are written through UserDataManager.
 */
namespace Garvibex
{
	public class UserCharacterData : IUserData
	{
		private static readonly CodeStage.AntiCheat.ObscuredTypes.ObscuredString HEROKEY = "hero";
		private static readonly CodeStage.AntiCheat.ObscuredTypes.ObscuredString ONBATKEY = "onbat";
		private static readonly CodeStage.AntiCheat.ObscuredTypes.ObscuredString OFFBATKEY = "offbat";	
		/// <summary>
		/// ClearData resets this object in place rather than replacing it, and ReadFromFile passes
		/// this same object to JsonUtility.AnalysisT.
		/// </summary>
		private HeroData m_HeroData = new HeroData();		
		private System.Collections.Generic.List<GameCharacterData> m_OnBattleCharacter = new System.Collections.Generic.List<GameCharacterData>();		
		private System.Collections.Generic.List<GameCharacterData> m_OffBattleCharacter= new System.Collections.Generic.List<GameCharacterData>();			
		
		public HeroData HeroData{get{return m_HeroData;}set {m_HeroData = value;}}		
		public System.Collections.Generic.List<GameCharacterData> OnBattleCharacter{get{return m_OnBattleCharacter;}set{m_OnBattleCharacter=	value;}}			
		public System.Collections.Generic.List<GameCharacterData> OffBattleCharacter{get{return m_OffBattleCharacter;}set{m_OffBattleCharacter=	value;}}	

		/// <summary>
		/// Counts only the on-battle list, so the hero is not included.
		/// </summary>
		public int Progress
		{
			get
			{
				 return OnBattleCharacter.Count;
			}
		}
		
		public UserCharacterData()
		{

		}
		
		public bool ReadFromFile(SimpleJson.JsonObject data)
		{
			// Clears the hero and both lists before they are passed to JsonUtility for filling,
			// and the method returns true in every case.
			ClearData();
			
			JsonUtility.AnalysisT<HeroData>(data, HEROKEY, m_HeroData);

			JsonUtility.AnalysisTList<GameCharacterData>(data,ONBATKEY, m_OnBattleCharacter);

			JsonUtility.AnalysisTList<GameCharacterData>(data,OFFBATKEY,m_OffBattleCharacter);
			
			return true;
		}
		
		public void WriteToFile(SimpleJson.JsonObject data)
		{
			data.Add(HEROKEY, JsonUtility.AddTToJsonObject<HeroData>(m_HeroData));
			
			data.Add(ONBATKEY, JsonUtility.AddTListToJsonArray<GameCharacterData>(m_OnBattleCharacter));
			
			data.Add(OFFBATKEY, JsonUtility.AddTListToJsonArray<GameCharacterData>(m_OffBattleCharacter));
		}
		
		public void ClearData()
		{
			m_HeroData.ClearData();
			
			m_OnBattleCharacter.Clear();
			
			m_OffBattleCharacter.Clear();
		}
		
		public void SetDefaultValue()
		{
			// Appends a character built from 60003 to the on-battle list without clearing the list
			// first, so each call adds another entry.
			GameCharacterData newData = new GameCharacterData(60003);

			m_OnBattleCharacter.Add(newData);
		}
		
		/// <summary>
		/// A new character goes to the off-battle list, and only when CharacterDataManager has a
		/// record for charid. The lists are not searched first, so an id already owned gets a
		/// second entry.
		/// </summary>
		public void AddCharacter(int charid)
		{
			CharacterData data = CharacterDataManager.Instance.GetData(charid);
			
			if(data != null)
			{
				m_OffBattleCharacter.Add(new GameCharacterData(charid));
			}
		}

		/// <summary>
		/// A fresh list is built on each call, so changing it leaves the stored lists alone, though
		/// the elements are the same objects. With hadHero the hero sits at index 0, which is the
		/// layout SaveAllOnBattleCharacter expects.
		/// </summary>
		public System.Collections.Generic.List<GameCharacterData> GetAllOnBattleCharacter(bool hadHero)
		{
			System.Collections.Generic.List<GameCharacterData> list = new System.Collections.Generic.List<GameCharacterData>();
			
			if(hadHero)
			{
				list.Add(m_HeroData);
			}
			
			list.AddRange(m_OnBattleCharacter);
			
			return list;
		}
		
		public void SaveAllOnBattleCharacter(System.Collections.Generic.List<GameCharacterData> data)
		{
			// Element 0 is skipped and never stored, and an empty list leaves the on-battle list
			// as it was. For example, [hero, A, B] stores [A, B].
			if(data.Count > 0)
			{
				m_OnBattleCharacter.Clear();
				
				for(int i = 1;i<data.Count;i++)
				{
					m_OnBattleCharacter.Add(data[i]);
				}
			}
		}

		public void SaveAllOnBattleCharacter(GameCharacterData[] data)
		{
			// The list is cleared and refilled only when data[0] is non-null. Null entries after
			// it are skipped, so [hero, null, C] stores [C]. RefreshNewMask runs whether or not
			// anything was stored.
			if(data.Length > 0 && data[0] != null)
			{
				m_OnBattleCharacter.Clear();
				
				for(int i = 1;i<data.Length;i++)
				{
					if(data[i] != null)
					{
						m_OnBattleCharacter.Add(data[i]);
					}
				}
			}

			Garvibex.UI.GameUIManager.Instance.RefreshNewMask(Garvibex.UI.NewMaskType.NewEquip);
		}
		public void SetOffBattleCharacter(System.Collections.Generic.List<GameCharacterData> data)
		{
			// Keeps the same list object and copies the given elements into it.
			m_OffBattleCharacter.Clear();
			
			m_OffBattleCharacter.AddRange(data);
		}
		
		public void SetCharacterOnBattle(GameCharacterData data)
		{
			// Remove returns false when data is not off-battle, and then neither list changes and
			// nothing is written. On success the character goes to the end of the on-battle list
			// and CharacterData is saved.
			if(m_OffBattleCharacter.Remove(data))
			{
				m_OnBattleCharacter.Add(data);
				
				UserDataManager.Instance.WriterToFile(UserDataType.CharacterData);
			}
		}

		public void SetCharacterOffBattle(GameCharacterData data)
		{
			// Does the same as SetCharacterOnBattle in the other direction, saving only when data
			// was actually on-battle.
			if(m_OnBattleCharacter.Remove(data))
			{
				m_OffBattleCharacter.Add(data);
				
				UserDataManager.Instance.WriterToFile(UserDataType.CharacterData);
			}
		}
		
		/// <summary>
		/// Checks the on-battle list only, not the hero, and stops at the first character whose
		/// weapon block type equals type.
		/// </summary>
		public bool IsBlockTypeOnBattle(BlockType type)
		{
			bool had = false;
			
			for(int i = 0;i<OnBattleCharacter.Count;i++)
			{
				if(type == OnBattleCharacter[i].GetWeaponBlockType())
				{
					had = true;
					
					break;
				}
			}
			
			return had;
		}

		/// <summary>
		/// Works over the hero and the on-battle characters that have an equip item. GroupNeedCheck
		/// counts, per group id, the characters that pass both the user check and the scene check.
		/// Every effect tier of that group whose NeedCount is at or below the count is added, so
		/// tiers stack: with 3 qualifying characters, tiers needing 2 and 3 both apply.
		/// MatesNeedCheck collects qualifying DataIds per mates id.
		/// </summary>
		public System.Collections.Generic.List<EquipEffectData> GetGroupAndMatesEffectData(LevelScene scene)
		{
			System.Collections.Generic.List<EquipEffectData> GroupMatesActive = new System.Collections.Generic.List<EquipEffectData>();
			
			System.Collections.Generic.Dictionary<int, int> GroupNeedCheck = new System.Collections.Generic.Dictionary<int, int>();
			
			System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> MatesNeedCheck = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();
			
			System.Collections.Generic.List<GameCharacterData> users = GetAllOnBattleCharacter(true);
			
			for(int i = 0;i<users.Count;i++)
			{
				ItemData equip = users[i].GetEquipData();

				if(equip != null)
				{
					int equip_group = equip.GroupEquipData.Id;

					if(equip.GroupEquipData.IsUserCanTrigger((int)users[i].DataId) && equip.GroupEquipData.IsSceneCanTrigger(scene))
					{
						if(GroupNeedCheck.ContainsKey(equip_group))
						{
							GroupNeedCheck[equip_group]++;	
						}
						else
						{
							GroupNeedCheck[equip_group] = 1;
						}
					}
					
					int mates_id = equip.MatesEquipData.Id;

					if(equip.MatesEquipData.IsUserCanTrigger((int)users[i].DataId) && equip.MatesEquipData.IsSceneCanTrigger(scene))
					{
						if(MatesNeedCheck.ContainsKey(mates_id))
						{
							MatesNeedCheck[mates_id].Add((int)users[i].DataId);	
						}
						else
						{
							System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
							
							list.Add((int)users[i].DataId);
							
							MatesNeedCheck.Add(mates_id,list);
						}
					}
				}
			}

			var enumerator1 = GroupNeedCheck.GetEnumerator();
			
			while(enumerator1.MoveNext())
			{
				int groupid = enumerator1.Current.Key;
				
				// Group ids without a GroupEquipDataManager record add no effects.
				GroupEquipData group_setting = GroupEquipDataManager.Instance.GetData(groupid);
				
				if(group_setting != null)
				{
					for(int i = 0;i<group_setting.EffectData.Count;i++)
					{
						GroupEquipEffectData group_effect = group_setting.EffectData[i];
						
						if(group_effect.NeedCount <= GroupNeedCheck[groupid])
						{
							GroupMatesActive.AddRange(group_effect.Data);
						}
					}
				}
			}

			var enumerator2 = MatesNeedCheck.GetEnumerator();
			
			while(enumerator2.MoveNext())
			{
				int MatesId = enumerator2.Current.Key;
				
				MatesEquipData Mates_setting = MatesEquipDataManager.Instance.GetData(MatesId);
				
				if(Mates_setting != null)
				{
					// Mates effects are added only when every id in MatesUserLimit is among the
					// collected DataIds. An empty MatesUserLimit leaves needMets true, so those
					// effects are always added.
					bool needMets = true;
					
					System.Collections.Generic.List<int> users_mates = enumerator2.Current.Value;
					
					for(int i = 0;i<Mates_setting.MatesUserLimit.Count;i++)
					{
						if(!users_mates.Contains(Mates_setting.MatesUserLimit[i]))
						{
							needMets = false;
							
							break;
						}
					}
					
					if(needMets)
					{
						GroupMatesActive.AddRange(Mates_setting.EffectData.Effect);
					}
				}
			}
			return GroupMatesActive;
		}
		
		/// <summary>
		/// Counts the hero and the on-battle characters whose id data accepts. Scene and worn items
		/// are not checked, and a null data gives 0.
		/// </summary>
		public int IsGroupEquipEffectTriggerCount(GroupEquipData data)
		{
			int num = 0;
			
			System.Collections.Generic.List<GameCharacterData> users = GetAllOnBattleCharacter(true);
			
			for(int i = 0;i<users.Count;i++)
			{
				if(data != null && data.IsUserCanTrigger((int)users[i].DataId))
				{
					num++;
				}
			}
			
			return num;
		}
		
		/// <summary>
		/// True when every id in MatesUserLimit matches the DataId of the hero or of an on-battle
		/// character. An empty limit list gives true.
		/// </summary>
		public bool IsMatesEquipEffectTrigger(MatesEquipData data)
		{
			bool Trigger = true;
			
			System.Collections.Generic.List<GameCharacterData> users = GetAllOnBattleCharacter(true);
			
			for(int i = 0;i<data.MatesUserLimit.Count;i++)
			{
				int TargetId = data.MatesUserLimit[i];
				
				bool HadTarget = false;
				
				for(int j = 0;j<users.Count;j++)
				{
					if(TargetId == (int)users[j].DataId)
					{
						HadTarget = true;
						
						break;
					}
				}
				
				if(!HadTarget)
				{
					Trigger = false;
					
					break;
				}
			}
			
			return Trigger;
		}
		
		/// <summary>
		/// Searches the hero, then the on-battle list, then the off-battle list, and changes only
		/// the first match. Any item already in the slot goes back to the package with a count of 1
		/// before EquipId is set. Returns false and changes nothing when no character has UserId.
		/// </summary>
		public bool UseEquipForUser(int ItemId,int UserId)
		{
			bool used = false;

			if((int)m_HeroData.DataId == UserId)
			{
				ItemData lastItem = m_HeroData.GetEquipData();
				
				if(lastItem != null)
				{
					UserDataManager.Instance.UserPackageData.AddItem(lastItem.Id,1);
				}

				m_HeroData.EquipId = ItemId;
				
				used = true;
			}
			else
			{
				for(int i = 0;i<m_OnBattleCharacter.Count;i++)
				{
					if((int)m_OnBattleCharacter[i].DataId == UserId)
					{
						ItemData lastItem = m_OnBattleCharacter[i].GetEquipData();
						
						if(lastItem != null)
						{
							UserDataManager.Instance.UserPackageData.AddItem(lastItem.Id,1);
						}

						m_OnBattleCharacter[i].EquipId = ItemId;
						
						used = true;
						
						break;
					}
				}

				if(!used)
				{
					for(int i = 0;i<m_OffBattleCharacter.Count;i++)
					{
						if((int)m_OffBattleCharacter[i].DataId == UserId)
						{
							ItemData lastItem = m_OffBattleCharacter[i].GetEquipData();
							
							if(lastItem != null)
							{
								UserDataManager.Instance.UserPackageData.AddItem(lastItem.Id,1);
							}

							m_OffBattleCharacter[i].EquipId = ItemId;
							
							used = true;
							
							break;
						}
					}
				}
			}

			return used;
		}
		
		/// <summary>
		/// Uses the same search and hand-back as UseEquipForUser, but for the weapon slot and
		/// WeaponId.
		/// </summary>
		public bool UseWeaponForUser(int ItemId,int UserId)
		{
			bool used = false;

			if((int)m_HeroData.DataId == UserId)
			{
				ItemData lastItem = m_HeroData.GetWeaponData();
				
				if(lastItem != null)
				{
					UserDataManager.Instance.UserPackageData.AddItem(lastItem.Id,1);
				}

				m_HeroData.WeaponId = ItemId;
				
				used = true;
			}
			else
			{
				for(int i = 0;i<m_OnBattleCharacter.Count;i++)
				{
					if((int)m_OnBattleCharacter[i].DataId == UserId)
					{
						ItemData lastItem = m_OnBattleCharacter[i].GetWeaponData();
						
						if(lastItem != null)
						{
							UserDataManager.Instance.UserPackageData.AddItem(lastItem.Id,1);
						}

						m_OnBattleCharacter[i].WeaponId = ItemId;
						
						used = true;
						
						break;
					}
				}

				if(!used)
				{
					for(int i = 0;i<m_OffBattleCharacter.Count;i++)
					{
						if((int)m_OffBattleCharacter[i].DataId == UserId)
						{
							ItemData lastItem = m_OffBattleCharacter[i].GetWeaponData();
							
							if(lastItem != null)
							{
								UserDataManager.Instance.UserPackageData.AddItem(lastItem.Id,1);
							}

							m_OffBattleCharacter[i].WeaponId = ItemId;
							
							used = true;
							
							break;
						}
					}
				}
			}

			return used;
		}
		
		/// <summary>
		/// A matching hero is returned at once. Neither list loop breaks, so the last match wins
		/// and an off-battle match replaces an on-battle one. Returns null when no character has
		/// charId.
		/// </summary>
		public GameCharacterData GetCharacterHad(int charId)
		{
			GameCharacterData target = null;

			if((int)m_HeroData.DataId == charId)
			{
				target = m_HeroData;
			}
			else
			{
				for(int i = 0;i<m_OnBattleCharacter.Count;i++)
				{
					if((int)m_OnBattleCharacter[i].DataId == charId)
					{
						target = m_OnBattleCharacter[i];
					}
				}
				
				for(int i = 0;i<m_OffBattleCharacter.Count;i++)
				{
					if((int)m_OffBattleCharacter[i].DataId == charId)
					{
						target =  m_OffBattleCharacter[i];
					}
				}
			}
			
			return target;
		}
		
		/// <summary>
		/// Counts characters, hero included, that wear itemid in either slot, and a character
		/// wearing it in both slots counts once. Both handled types run the same count, and any
		/// other type returns 0.
		/// </summary>
		public int GetItemHadEquipCount(int itemid,ItemType type)
		{
			int num = 0;
			
			if(type == ItemType.Weapon)
			{
				if(IsCharacterUsedEquipment(m_HeroData,itemid))
				{
					num++;
				}
				
				for(int i = 0;i<m_OnBattleCharacter.Count;i++)
				{
					if(IsCharacterUsedEquipment(m_OnBattleCharacter[i],itemid))
					{
						num++;
					}
				}
				
				for(int i = 0;i<m_OffBattleCharacter.Count;i++)
				{
					if(IsCharacterUsedEquipment(m_OffBattleCharacter[i],itemid))
					{
						num++;
					}
				}
			}
			else if(type == ItemType.Equipment)
			{
				if(IsCharacterUsedEquipment(m_HeroData,itemid))
				{
					num++;
				}

				for(int i = 0;i<m_OnBattleCharacter.Count;i++)
				{
					if(IsCharacterUsedEquipment(m_OnBattleCharacter[i],itemid))
					{
						num++;
					}
				}
				
				for(int i = 0;i<m_OffBattleCharacter.Count;i++)
				{
					if(IsCharacterUsedEquipment(m_OffBattleCharacter[i],itemid))
					{
						num++;
					}
				}
			}
			
			return num;
		}
		
		/// <summary>
		/// Looks for a piece usable by data, taken from GetEquipUserCanUse(data, false), that is
		/// ready to combine. A piece is skipped when its compound item is already worn by data or
		/// is already among the usable items. Otherwise it qualifies once EquipItemCount reaches
		/// NeedCount, so 12 pieces with NeedCount 10 returns true, and the first such piece ends
		/// the search.
		/// </summary>
		public bool IsHadCompoundEquipment(GameCharacterData data)
		{
			bool had = false;
			
			System.Collections.Generic.List<Garvibex.UI.EquipItemData> myEquip = UserDataManager.Instance.UserPackageData.GetEquipUserCanUse(data,false);
			
			for(int i = 0;i<myEquip.Count;i++)
			{
				if(myEquip[i].ItemData.ItemType == ItemType.Piece)
				{
					PieceData pieceData = myEquip[i].ItemData.GetPieceData();
					
					bool alreadyUsed = false;
					
					ItemData weapon = data.GetWeaponData();
		
					ItemData equip = data.GetEquipData();
					
					if((weapon != null && weapon.Id == pieceData.CompoundItemId) || (equip != null && equip.Id == pieceData.CompoundItemId))
					{
						alreadyUsed = true;
					}
					
					if(!alreadyUsed)
					{
						for(int j = 0;j<myEquip.Count;j++)
						{
							if(myEquip[j].EquipItemId == pieceData.CompoundItemId)
							{
								alreadyUsed = true;
								
								break;
							}
						}
					}
					
					if(!alreadyUsed)
					{
						if(myEquip[i].EquipItemCount >= pieceData.NeedCount)
						{
							had = true;
							
							break;
						}
					}
				}
			}
			
			return had;
		}
		
		/// <summary>
		/// Stops at the first character, hero first, that wears itemId as weapon or equip.
		/// </summary>
		public bool IsAnyCharUsedEquipment(int itemId)
		{
			bool had = false;
			
			had = IsCharacterUsedEquipment(m_HeroData,itemId);
			
			if(!had)
			{
				for(int i = 0;i<m_OnBattleCharacter.Count;i++)
				{
					if(IsCharacterUsedEquipment(m_OnBattleCharacter[i],itemId))
					{
						had = true;
						break;
					}
				}
			}

			if(!had)
			{
				for(int i = 0;i<m_OffBattleCharacter.Count;i++)
				{
					if(IsCharacterUsedEquipment(m_OffBattleCharacter[i],itemId))
					{
						had = true;
						break;
					}
				}
			}
			return had;
		}
		
		/// <summary>
		/// Compares itemId against both slots, and an empty slot with a null item never matches.
		/// </summary>
		public bool IsCharacterUsedEquipment(GameCharacterData userdata,int itemId)
		{
			bool used = false;
			
			ItemData weapon = userdata.GetWeaponData();
		
			ItemData equip = userdata.GetEquipData();
			
			if((weapon != null && weapon.Id == itemId) || (equip != null && equip.Id == itemId))
			{
				used = true;
			}
			
			return used;
		}

		/// <summary>
		/// Checks the DataIds of the hero, then the on-battle list, then the off-battle list, and
		/// stops at the first match.
		/// </summary>
		public bool IsCharacterHad(int charid)
		{
			bool had = false;
			
			if((int)m_HeroData.DataId == charid)
			{
				had = true;
			}

			if(!had)
			{
				for(int i = 0;i<m_OnBattleCharacter.Count;i++)
				{
					if((int)m_OnBattleCharacter[i].DataId == charid)
					{
						had = true;
						break;
					}
				}
			}

			if(!had)
			{
				for(int i = 0;i<m_OffBattleCharacter.Count;i++)
				{
					if((int)m_OffBattleCharacter[i].DataId == charid)
					{
						had = true;
						break;
					}
				}
			}
			
			return had;
		}
		
		/// <summary>
		/// True when at least one character is off-battle and fewer than 3 are on-battle, with the
		/// hero not counted among them.
		/// </summary>
		public bool IsOnBattleHadNewMask()
		{
			bool had = false;
			
			if(m_OffBattleCharacter.Count > 0 && m_OnBattleCharacter.Count < 3)
			{
				had = true;
			}

			return had;
		}
		
		public int GetHadCharacterCount()
		{
			// The 1 is the hero, who is counted in addition to both lists.
			return 1 + m_OnBattleCharacter.Count + m_OffBattleCharacter.Count;
		}
		
		/// <summary>
		/// Counts equipped slots rather than characters, so a character whose weapon and equip are
		/// both in itemGroup adds 2.
		/// </summary>
		public int GetSameGroupItemHadCount(int itemGroup)
		{
			int num = 0;
			
			if(m_HeroData.GetWeaponData() != null && m_HeroData.GetWeaponData().ItemGroup == itemGroup)
			{
				num++;
			}
			
			if(m_HeroData.GetEquipData() != null && m_HeroData.GetEquipData().ItemGroup == itemGroup)
			{
				num++;
			}
			
			for(int i = 0;i<m_OnBattleCharacter.Count;i++)
			{
				if(m_OnBattleCharacter[i].GetWeaponData() != null && m_OnBattleCharacter[i].GetWeaponData().ItemGroup == itemGroup)
				{
					num++;
				}

				if(m_OnBattleCharacter[i].GetEquipData() != null && m_OnBattleCharacter[i].GetEquipData().ItemGroup == itemGroup)
				{
					num++;
				}
			}
			
			for(int i = 0;i<m_OffBattleCharacter.Count;i++)
			{
				if(m_OffBattleCharacter[i].GetWeaponData() != null && m_OffBattleCharacter[i].GetWeaponData().ItemGroup == itemGroup)
				{
					num++;
				}

				if(m_OffBattleCharacter[i].GetEquipData() != null && m_OffBattleCharacter[i].GetEquipData().ItemGroup == itemGroup)
				{
					num++;
				}
			}
			return num;
		}
		
		public bool IsOnlyHeroOnBattle()
		{
			bool HeroOnly = false;
			
			// Requires both an empty on-battle list and a hero with nothing in AllBlockType.
			if(m_OnBattleCharacter.Count == 0 && m_HeroData.AllBlockType.Count == 0)
			{
				HeroOnly = true;
			}
			
			return HeroOnly;
		}
		
		/// <summary>
		/// Returns the character objects, not their ids, with the hero first, then the on-battle
		/// list, then the off-battle list.
		/// </summary>
		public System.Collections.Generic.List<GameCharacterData> GetAllCharacterID()
		{
			System.Collections.Generic.List<GameCharacterData> list = new System.Collections.Generic.List<GameCharacterData>();
			
			list.Add(m_HeroData);
			
			list.AddRange(m_OnBattleCharacter);
			
			list.AddRange(m_OffBattleCharacter);
			
			return list;
		}
		
		public void HeroGetAllBlock()
		{
			
		}
		
		/// <summary>
		/// Acts only during the StartGame tutorial. If the character with DataId 60003 is
		/// off-battle and not on-battle, it moves to the end of the on-battle list and
		/// CharacterData is saved.
		/// </summary>
		public void ForStartGame()
		{
			if(UI.GameUIManager.Instance.InTutorialType == UI.TutorialType.StartGame)
			{
				if(!m_OnBattleCharacter.Exists(s=>(int)s.DataId == 60003))
				{
					if(m_OffBattleCharacter.Exists(s=>(int)s.DataId == 60003))
					{
						GameCharacterData move = m_OffBattleCharacter.Find(s=>(int)s.DataId == 60003);
						
						if(move != null)
						{
							m_OnBattleCharacter.Add(move);
							
							m_OffBattleCharacter.Remove(move);
							
							UserDataManager.Instance.WriterToFile(UserDataType.CharacterData);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Builds three new characters with fixed weapon and equip ids on each call. They are not
		/// added to the stored lists.
		/// </summary>
		public System.Collections.Generic.List<GameCharacterData> GetDemoLevelOnBattleCharacter()
		{
			System.Collections.Generic.List<GameCharacterData> UserList = new System.Collections.Generic.List<GameCharacterData>();
			
			GameCharacterData data1 = new GameCharacterData(60003);
			data1.WeaponId = 90123;
			data1.EquipId = 91305;
			
			UserList.Add(data1);
			
			GameCharacterData data2 = new GameCharacterData(60002);
			data2.WeaponId = 90122;
			data2.EquipId = 91205;
			
			UserList.Add(data2);
			
			GameCharacterData data3 = new GameCharacterData(60004);
			data3.WeaponId = 90124;
			data3.EquipId = 91405;
			
			UserList.Add(data3);

			return UserList;
		}
		
		/// <summary>
		/// Returns a new hero with fixed ids and six block types added, leaving the stored hero
		/// unchanged.
		/// </summary>
		public HeroData GetDemoHero()
		{
			HeroData Hero = new HeroData(60001);
			
			Hero.AddNewBlockTypeToHero(BlockType.Assassin);
			
			Hero.AddNewBlockTypeToHero(BlockType.Warrior);
			
			Hero.AddNewBlockTypeToHero(BlockType.Wizard);
			
			Hero.AddNewBlockTypeToHero(BlockType.Sniper);
			
			Hero.AddNewBlockTypeToHero(BlockType.Healer);
			
			Hero.AddNewBlockTypeToHero(BlockType.Supporter);
			
			Hero.WeaponId = 90203;
			
			Hero.EquipId = 91105;
			
			return Hero;
		}
	}
}
