/*
 * Singleton front for the one global config row stored at key 0. Each property calls GetData(0) on
 * every read and returns the matching value unchanged, so values follow whatever the loader last
 * stored. Reading any of them before the row is loaded dereferences null and throws. GetIconStr
 * and GetCanUsePortrait join the Portrait character ids with CharacterDataManager and the player's
 * characters, and GetPassLevelReward returns the configured pass-level reward list.
 */
using PelviRio;
using System;
using System.Collections.Generic;

namespace Garvibex
{
	public class GameConfigDataManager : GameDataBase < GameConfigData >
	{
		private GameConfigDataManager ()
		{
		}

		/// <summary>
		/// Created during type initialization; the private constructor makes Instance the only way
		/// to reach it.
		/// </summary>
		private static GameConfigDataManager m_instance = new GameConfigDataManager ();

        
		/// <summary>
		/// Reads through GetData rather than GetSafeData, so missing config throws instead of
		/// yielding zeros.
		/// </summary>
		public int ReplyEnergyTime {
			get {
				GameConfigData data = GetData (0);
				return data.ReplyEnergyTime;
			}
		}

		public int BuyEnergyCoin {
			get {
				GameConfigData data = GetData (0);
				return data.BuyEnergyCoin;
			}
		}

		public List < int > Portrait {
			get {
				GameConfigData data = GetData (0);
				return data.Portrait;
			}
		}

		public int CallOneStoreCost {
			get {
				GameConfigData data = GetData (0);
				return data.CallOneStoreCost;
			}
		}

		public int CallTenStoreCost {
			get {
				GameConfigData data = GetData (0);
				return data.CallTenStoreCost;
			}
		}

		public int CallTenDefaultDisCount {
			get {
				GameConfigData data = GetData (0);
				return data.CallTenDefaultDisCount;
			}
		}

		public string CallTenDisCountString {
			get {
				GameConfigData data = GetData (0);
				return data.CallTenDisCountString;
			}
		}

		public int FreeCallTime {
			get {
				GameConfigData data = GetData (0);
				return data.FreeCallTime;
			}
		}

		public int DivinationCost {
			get {
				GameConfigData data = GetData (0);
				return data.DivinationCost;
			}
		}

		public int CallDivCardAgainCost {
			get {
				GameConfigData data = GetData (0);
				return data.CallDivCardAgainCost;
			}
		}

		public int FinishLearnCost {
			get {
				GameConfigData data = GetData (0);
				return data.FinishLearnCost;
			}
		}

		public int LearnSixHourCost {
			get {
				GameConfigData data = GetData (0);
				return data.LearnSixHourCost;
			}
		}

		public int LearnTwelveHourCost {
			get {
				GameConfigData data = GetData (0);
				return data.LearnTwelveHourCost;
			}
		}

		public int DivCardWeaponRP {
			get {
				GameConfigData data = GetData (0);
				return data.DivCardWeaponRP;
			}
		}

		public int DivCardEquipRP {
			get {
				GameConfigData data = GetData (0);
				return data.DivCardEquipRP;
			}
		}

		public int DivCardCharRP {
			get {
				GameConfigData data = GetData (0);
				return data.DivCardCharRP;
			}
		}

        public int DivCardPieceRP {
            get {
                GameConfigData data = GetData(0);
                return data.DivCardPieceRP;
            }
        }

		public int HighLevelCanPlayTime {
			get {
				GameConfigData data = GetData (0);
				return data.HighLevelCanPlayTime;
			}
		}

		public int HighLevelBuyTimeCost {
			get {
				GameConfigData data = GetData (0);
				return data.HighLevelBuyTimeCost;
			}
		}

		public int HighLevelCanBuyTime {
			get {
				GameConfigData data = GetData (0);
				return data.HighLevelCanBuyTime;
			}
		}

		public int SkillCostBlock {
			get {
				GameConfigData data = GetData (0);
				return data.SkillCostBlock;
			}
		}

		public int LearnRewardItemSix {
			get {
				GameConfigData data = GetData (0);
				return data.LearnRewardItemSix;
			}
		}

		public int LearnRewardItemTwelve {
			get {
				GameConfigData data = GetData (0);
				return data.LearnRewardItemTwelve;
			}
		}

		/// <summary>
		/// Its name differs from its source: it returns the row's MingFruitCanGetTime.
		/// </summary>
		public int MingFruitCanPlantTime {
			get {
				GameConfigData data = GetData (0);
				return data.MingFruitCanGetTime;
			}
		}

		public float WorldTreeFinishCost {
			get {
				GameConfigData data = GetData (0);
				return data.WorldTreeFinishCost;
			}
		}

		public int FailCountBeforeAdjust {
			get {
				GameConfigData data = GetData (0);
				return data.FailCountBeforeAdjust;
			}
		}

		public int FailMinPercentage {
			get {
				GameConfigData data = GetData (0);
				return data.FailMinPercentage;
			}
		}
        
		public int WantedBuyTimeCost {
			get {
				GameConfigData data = GetData (0);
				return data.WantedBuyTimeCost;
			}
		}

		public int WantedCanPlayTime {
			get {
				GameConfigData data = GetData (0);
				return data.WantedCanPlayTime;
			}
		}

		public int WantedCanBuyTime {
			get {
				GameConfigData data = GetData (0);
				return data.WantedCanBuyTime;
			}
		}

        public List<int> SharedReward
        {
            get
            {
                GameConfigData data = GetData(0);
                return data.SharedReward;
            }
        }


		public int WeekBattleCanPlayTime {
			get {
				GameConfigData data = GetData (0);
				return data.WeekBattleCanPlayTime;
			}
		}

		public int WeekBattleCanBuyTime {
			get {
				GameConfigData data = GetData (0);
				return data.WeekBattleCanBuyTime;
			}
		}

		public int WeekBattleBuyTimeCost {
			get {
				GameConfigData data = GetData (0);
				return data.WeekBattleBuyTimeCost;
			}
		}

		public int OpenLevelCount {
			get {
				GameConfigData data = GetData (0);
				return data.OpenLevelCount;
			}
		}
		
		
		/// <summary>
		/// CashItemPercent and Portrait hand out the row's own list instances, so a caller that
		/// edits them changes the configuration for every later reader.
		/// </summary>
		public List < float > CashItemPercent {
			get {
				GameConfigData data = GetData (0);
				return data.CashItemPercent;
			}
		}

		public bool OpenCodePanel {
			get {
				GameConfigData data = GetData (0);
				return data.OpenCodePanel;
			}
		}

        public bool ShowQQ {
            get {
                GameConfigData data = GetData(0);
                return data.ShowQQ;
            }
        }



		public int AdCanPlayTime {
			get {
				GameConfigData data = GetData (0);
				return data.AdCanPlayTime;
			}
		}

        public int AdCanAddMoveTime
        {
            get
            {
                GameConfigData data = GetData(0);
                return data.AdCanAddMoveTime;
            }
        }


		/// <summary>
		/// Treats iconindex as a position in Portrait and checks only the upper bound, so the index
		/// must be non-negative. The character is fetched with GetSafeData, so an id missing from
		/// the character table yields a default record whose ProfileName was never set and is null.
		/// Example: with Portrait [5, 9], index 1 gives character 9's profile name and index 2
		/// gives an empty string.
		/// </summary>
		public string GetIconStr (int iconindex)
		{
			string returnstring = string.Empty;
			if (iconindex < GetData (0).Portrait.Count) {
				int Cid = GetData (0).Portrait [iconindex];
				returnstring = CharacterDataManager.Instance.GetSafeData (Cid).ProfileName;
			}
			return returnstring;		
		}

		/// <summary>
		/// Returns positions in Portrait, not character ids, so the results can be passed to
		/// GetIconStr. Owned characters are the on-battle list, fetched with true, plus
		/// OffBattleCharacter. A position is kept when any of them has a DataId equal to the id at
		/// that position. Example: Portrait [5, 9, 12] with characters 9 and 12 owned gives [1, 2].
		/// </summary>
		public List < int > GetCanUsePortrait ()
		{
			List < int > List = new List < int > ();

			List<GameCharacterData> OnBattleCharacter =  UserDataManager.Instance.UserCharacterData.GetAllOnBattleCharacter(true);
			// AddRange appends to the list that GetAllOnBattleCharacter returned, so the check
			// below covers both groups.
			OnBattleCharacter.AddRange(UserDataManager.Instance.UserCharacterData.OffBattleCharacter);

			for (int i = 0; i < Portrait.Count; i++) {
				if (OnBattleCharacter.Exists (s => (int)s.DataId == Portrait [i])) {
					List.Add (i);
				}			
			}

			return List;
		}

        /// <summary>
        /// Returns the row's PassLevel1_Android list on every platform; PassLevel1_IOS is not read
        /// here.
        /// </summary>
        public List<UserItemData> GetPassLevelReward()
        {
            List<UserItemData> Reward = null;
            Reward = GetData(0).PassLevel1_Android;
			return Reward;
        }

		public static GameConfigDataManager Instance {
			get {
				return m_instance;
			}
		}

	}
}
