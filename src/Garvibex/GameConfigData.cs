/*
 * Holds the game's global settings as a single row: costs, play and purchase limits, reward lists,
 * percentages and feature flags. ParseCSV never reads an Id, so m_Id stays 0 and the loader stores
 * the row under key 0, which is the key GameConfigDataManager reads through GetData(0). If the
 * table had several data rows, each would land on key 0 and the last one would win. Every value is
 * read in a fixed column sequence, and the manager re-exposes most of them through its own
 * properties.
 */
using PelviRio;
using System;
using System.Collections.Generic;

namespace Garvibex
{

	public class GameConfigData : CSVData
	{

		public GameConfigData ()
		{
		}
		
		private int m_ReplyEnergyTime;

		public int ReplyEnergyTime {
			get {
				return m_ReplyEnergyTime;
			}
		}

		private int m_BuyEnergyCoin;

		public int BuyEnergyCoin {
			get {
				return m_BuyEnergyCoin;
			}
		}

		/// <summary>
		/// Holds character ids. GameConfigDataManager looks them up in CharacterDataManager to get
		/// profile names and compares them with owned characters' DataId, and it exposes positions
		/// in this list as portrait indexes.
		/// </summary>
		private List < int > m_Portrait = new List < int > ();

		/// <summary>
		/// Returns the stored list itself, so any change a caller makes affects every later reader
		/// of the configuration.
		/// </summary>
		public List < int > Portrait {
			get {
				return m_Portrait;
			}
		}

		/// <summary>
		/// CallOneStoreCost, CallTenStoreCost and CallTenDefaultDisCount are three consecutive int
		/// columns. The column after them is a string id that is resolved on every read of
		/// CallTenDisCountString.
		/// </summary>
		private int m_CallOneStoreCost;

		public int CallOneStoreCost {
			get {
				return m_CallOneStoreCost;
			}
		}

		private int m_CallTenStoreCost;

		public int CallTenStoreCost {
			get {
				return m_CallTenStoreCost;
			}
		}

		private int m_CallTenDefaultDisCount;

		public int CallTenDefaultDisCount {
			get {
				return m_CallTenDefaultDisCount;
			}
		}

		private int m_CallTenDisCountString;

		public string CallTenDisCountString {
			get {
				return GameUtility.GetString (m_CallTenDisCountString);
			}
		}

		private int m_FreeCallTime;

		public int FreeCallTime {
			get {
				return m_FreeCallTime;
			}
		}

		private int m_DivinationCost;

		public int DivinationCost {
			get {
				return m_DivinationCost;
			}
		}

		private int m_CallDivCardAgainCost;

		public int CallDivCardAgainCost {
			get {
				return m_CallDivCardAgainCost;
			}
		}

		private int m_FinishLearnCost;

		public int FinishLearnCost {
			get {
				return m_FinishLearnCost;
			}
		}

		private int m_LearnSixHourCost;

		public int LearnSixHourCost {
			get {
				return m_LearnSixHourCost;
			}
		}

		private int m_LearnTwelveHourCost;

		public int LearnTwelveHourCost {
			get {
				return m_LearnTwelveHourCost;
			}
		}

		private int m_DivCardWeaponRP;

		public int DivCardWeaponRP {
			get {
				return m_DivCardWeaponRP;
			}
		}

		private int m_DivCardEquipRP;

		public int DivCardEquipRP {
			get {
				return m_DivCardEquipRP;
			}
		}

		private int m_DivCardCharRP;

		public int DivCardCharRP {
			get {
				return m_DivCardCharRP;
			}
		}

        private int m_DivCardPieceRP;

        public int DivCardPieceRP
        {
            get
            {
                return m_DivCardPieceRP;
            }
        }

		/// <summary>
		/// The HighLevel group reads CanPlayTime, BuyTimeCost and CanBuyTime in that order. The
		/// Wanted and WeekBattle groups each use a different order, so check ParseCSV before adding
		/// or moving a column.
		/// </summary>
		private int m_HighLevelCanPlayTime;

		public int HighLevelCanPlayTime {
			get {
				return m_HighLevelCanPlayTime;
			}
		}

		private int m_HighLevelBuyTimeCost;

		public int HighLevelBuyTimeCost {
			get {
				return m_HighLevelBuyTimeCost;
			}
		}

		private int m_HighLevelCanBuyTime;

		public int HighLevelCanBuyTime {
			get {
				return m_HighLevelCanBuyTime;
			}
		}

		private int m_SkillCostBlock;

		public int SkillCostBlock {
			get {
				return m_SkillCostBlock;
			}
		}

		/// <summary>
		/// Unlike most list fields, this one and the iOS list start as null and are set only by
		/// ParseCSV. GameConfigDataManager.GetPassLevelReward returns this Android list.
		/// </summary>
		private List < UserItemData > m_PassLevel1_Android;

		public List < UserItemData > PassLevel1_Android {
			get {
				return m_PassLevel1_Android;
			}
		}

        private List<UserItemData> m_PassLevel1_IOS;

        public List<UserItemData> PassLevel1_IOS
        {
            get
            {
                return m_PassLevel1_IOS;
            }
        }

        private List<String> m_Scene0LoadingTip;

		private int m_LearnRewardItemSix;

		public int LearnRewardItemSix {
			get {
				return m_LearnRewardItemSix;
			}
		}

		private int m_LearnRewardItemTwelve;

		public int LearnRewardItemTwelve {
			get {
				return m_LearnRewardItemTwelve;
			}
		}

		/// <summary>
		/// GameConfigDataManager exposes this value under the name MingFruitCanPlantTime.
		/// </summary>
		private int m_MingFruitCanGetTime;

		public int MingFruitCanGetTime {
			get {
				return m_MingFruitCanGetTime;
			}
		}

		/// <summary>
		/// This is the only float scalar here, and it is read with GetFloat rather than GetInt.
		/// </summary>
		private float m_WorldTreeFinishCost;

		public float WorldTreeFinishCost {
			get {
				return m_WorldTreeFinishCost;
			}
		}

		/// <summary>
		/// FailCountBeforeAdjust and FailMinPercentage are adjacent int columns that the manager
		/// exposes unchanged.
		/// </summary>
		private int m_FailCountBeforeAdjust;

		public int FailCountBeforeAdjust {
			get {
				return m_FailCountBeforeAdjust;
			}
		}

		private int m_FailMinPercentage;

		public int FailMinPercentage {
			get {
				return m_FailMinPercentage;
			}
		}
        
		private int m_WantedBuyTimeCost;

		public int WantedBuyTimeCost {
			get {
				return m_WantedBuyTimeCost;
			}
		}

		private int m_WantedCanPlayTime;

		public int WantedCanPlayTime {
			get {
				return m_WantedCanPlayTime;
			}
		}

		private int m_WantedCanBuyTime;

		public int WantedCanBuyTime {
			get {
				return m_WantedCanBuyTime;
			}
		}

		/// <summary>
		/// A list of ints read with GetIntList, which the manager's SharedReward passes out
		/// unchanged.
		/// </summary>
		private List < int > m_SharedReward = new List < int > ();

		public List < int > SharedReward {
			get {
				return m_SharedReward;
			}
		}


		private int m_WeekBattleCanPlayTime;

		public int WeekBattleCanPlayTime {
			get {
				return m_WeekBattleCanPlayTime;
			}
		}

		private int m_WeekBattleCanBuyTime;

		public int WeekBattleCanBuyTime {
			get {
				return m_WeekBattleCanBuyTime;
			}
		}

		private int m_WeekBattleBuyTimeCost;

		public int WeekBattleBuyTimeCost {
			get {
				return m_WeekBattleBuyTimeCost;
			}
		}

		/// <summary>
		/// OpenLevelCount is the int column between the WeekBattle group and CashItemPercent.
		/// </summary>
		private int m_OpenLevelCount;

		public int OpenLevelCount {
			get {
				return m_OpenLevelCount;
			}
		}
		
		
		/// <summary>
		/// Starts as null and is set only by ParseCSV, using GetFloatList.
		/// </summary>
		private List < float > m_CashItemPercent;

		public List < float > CashItemPercent {
			get {
				return m_CashItemPercent;
			}
		}

		/// <summary>
		/// OpenCodePanel and ShowQQ are consecutive boolean columns read with GetBool.
		/// </summary>
		private bool m_OpenCodePanel;

		public bool OpenCodePanel {
			get {
				return m_OpenCodePanel;
			}
		}
        
        private bool m_ShowQQ;

        public bool ShowQQ {
            get {
                return m_ShowQQ;
            }
        }

		/// <summary>
		/// AdCanPlayTime and AdCanAddMoveTime are the last two columns of the row.
		/// </summary>
		private int m_AdCanPlayTime;

		public int AdCanPlayTime {
			get {
				return m_AdCanPlayTime;
			}
		}

        private int m_AdCanAddMoveTime;

        public int AdCanAddMoveTime
        {
            get
            {
                return m_AdCanAddMoveTime;
            }
        }


		/// <summary>
		/// Reading starts at the first column with no Id, so ReplyEnergyTime comes first, and
		/// inserting a column anywhere shifts every later field. It always returns true.
		/// </summary>
		public override bool ParseCSV (string[] ItemData)
		{
			bool ret = true;
		
			CSVUtility csvUtil = new CSVUtility (ItemData);
			m_ReplyEnergyTime = csvUtil.GetInt;
			m_BuyEnergyCoin = csvUtil.GetInt;
			m_Portrait = csvUtil.GetIntList;
			m_CallOneStoreCost = csvUtil.GetInt;
			m_CallTenStoreCost = csvUtil.GetInt;
			m_CallTenDefaultDisCount = csvUtil.GetInt;
			m_CallTenDisCountString = csvUtil.GetInt;
			m_FreeCallTime = csvUtil.GetInt;
			m_DivinationCost = csvUtil.GetInt;
			m_CallDivCardAgainCost = csvUtil.GetInt;
			m_FinishLearnCost = csvUtil.GetInt;
			m_LearnSixHourCost = csvUtil.GetInt;
			m_LearnTwelveHourCost = csvUtil.GetInt;
			m_DivCardWeaponRP = csvUtil.GetInt;
			m_DivCardEquipRP = csvUtil.GetInt;
			m_DivCardCharRP = csvUtil.GetInt;
            m_DivCardPieceRP = csvUtil.GetInt;
			m_HighLevelCanPlayTime = csvUtil.GetInt;
			m_HighLevelBuyTimeCost = csvUtil.GetInt;
			m_HighLevelCanBuyTime = csvUtil.GetInt;
			m_SkillCostBlock = csvUtil.GetInt;
            m_PassLevel1_Android = csvUtil.GetListT<UserItemData>();
            m_PassLevel1_IOS = csvUtil.GetListT<UserItemData>();
			m_LearnRewardItemSix = csvUtil.GetInt;
			m_LearnRewardItemTwelve = csvUtil.GetInt;
			m_MingFruitCanGetTime = csvUtil.GetInt;
			m_WorldTreeFinishCost = csvUtil.GetFloat;
			m_FailCountBeforeAdjust = csvUtil.GetInt;
			m_FailMinPercentage = csvUtil.GetInt;
			m_WantedBuyTimeCost = csvUtil.GetInt;
			m_WantedCanPlayTime = csvUtil.GetInt;
			m_WantedCanBuyTime = csvUtil.GetInt;
			m_SharedReward = csvUtil.GetIntList;
			m_WeekBattleCanPlayTime = csvUtil.GetInt;
			m_WeekBattleCanBuyTime = csvUtil.GetInt;
			m_WeekBattleBuyTimeCost = csvUtil.GetInt;
			m_OpenLevelCount = csvUtil.GetInt;
			m_CashItemPercent = csvUtil.GetFloatList;
			m_OpenCodePanel = csvUtil.GetBool;
            m_ShowQQ = csvUtil.GetBool;
			m_AdCanPlayTime = csvUtil.GetInt;
            m_AdCanAddMoveTime = csvUtil.GetInt;
			return ret;
		}
		
	}
}
