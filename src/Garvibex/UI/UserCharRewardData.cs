/*
 * Tracks one character reward quest for the player: the quest definition, how far the player has
 * got, the target, and the resulting display state. RefreshType fills these from the user data
 * singletons, choosing the progress source by quest type, then sets the state and caps progress at
 * the target. Until it is called the state is None and both counts are zero. CompareTo orders
 * quests by state, then quest group, then id, and the task panel sorts the character reward tab
 * with it.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using System;

    public class UserCharRewardData : IComparable
    {
        private CharRewardData m_Data;
        /// <summary>
        /// None until RefreshType runs; after that it is Complete, InProgress or CanReward.
        /// </summary>
        private UIRewardType m_Type = UIRewardType.None;
        private int m_HadCount;
        private int m_NeedCount;

        public UserCharRewardData(CharRewardData data)
        {
            this.m_Data = data;
        }

        public CharRewardData Data
        {
            get
            {
                return this.m_Data;
            }
            set
            {
                this.m_Data = value;
            }
        }

        public UIRewardType Type
        {
            get
            {
                return this.m_Type;
            }
        }

        public int HadCount
        {
            get
            {
                return this.m_HadCount;
            }
        }

        public int NeedCount
        {
            get
            {
                return this.m_NeedCount;
            }
        }

        public int CompareTo(object obj)
        {
            int num = 0;
            UserCharRewardData data = obj as UserCharRewardData;
            // 0x186a0 is 100,000 and 0x3e8 is 1,000, so state outweighs group and group outweighs
            // id while ids stay below 1,000 and group indexes below 100; e.g. equal state, groups
            // 2 and 1 with ids 7 and 900 give 2007 - 1900, which is positive, so the other quest
            // sorts first.
            num = ((((int)this.Type) * 0x186a0) + (this.m_Data.QuestGroupIndex * 0x3e8)) + this.m_Data.Id - (((((int)data.Type) * 0x186a0) + (data.m_Data.QuestGroupIndex * 0x3e8)) + data.Data.Id);
            return num;
        }

        public void RefreshType()
        {
            // Collecting a given character or item is a yes-or-no goal with target 1; every other
            // type takes its target from TypeArg2.
            if ((this.m_Data.Type == CharQuestType.CollectChar) || (this.m_Data.Type == CharQuestType.CollectItem))
            {
                this.m_NeedCount = 1;
            }
            else
            {
                this.m_NeedCount = this.m_Data.TypeArg2;
            }
            // Each case reads a count from user data, with TypeArg1 naming the character, item or
            // group where one is needed; a quest type not listed keeps the previous HadCount.
            switch (this.m_Data.Type)
            {
                case CharQuestType.CollectChar:
                    this.m_HadCount = Singleton<UserDataManager>.Instance.UserCharacterData.IsCharacterHad(this.m_Data.TypeArg1) ? 1 : 0;
                    break;

                case CharQuestType.CollectCharCount:
                    this.m_HadCount = Singleton<UserDataManager>.Instance.UserCharacterData.GetHadCharacterCount();
                    break;

                case CharQuestType.CollectEquipForChar:
                    this.m_HadCount = Singleton<UserDataManager>.Instance.UserPackageData.GetEquipmentCountByUser(this.m_Data.TypeArg1);
                    break;

                case CharQuestType.CollectItem:
                {
                    this.m_HadCount = 0;
                    ItemData safeData = ItemDataManager.Instance.GetSafeData(this.m_Data.TypeArg1);
                    // Equipment and weapons are counted through the equipment lookup, all other
                    // items through the item count; with a target of 1, owning any copy is enough.
                    if ((safeData.ItemType == ItemType.Equipment) || (safeData.ItemType == ItemType.Weapon))
                    {
                        this.m_HadCount = Singleton<UserDataManager>.Instance.UserPackageData.GetEquipCount(this.m_Data.TypeArg1);
                        break;
                    }
                    this.m_HadCount = Singleton<UserDataManager>.Instance.UserPackageData.GetItemCount(this.m_Data.TypeArg1);
                    break;
                }
                case CharQuestType.CollectSameGroupItem:
                    this.m_HadCount = Singleton<UserDataManager>.Instance.UserPackageData.GetSameGroupItemHadCount(this.m_Data.TypeArg1);
                    break;

                case CharQuestType.CollectWeaponForChar:
                    this.m_HadCount = Singleton<UserDataManager>.Instance.UserPackageData.GetWeaponCountByUser(this.m_Data.TypeArg1);
                    break;

                case CharQuestType.CostEnergyCount:
                    this.m_HadCount = Singleton<UserDataManager>.Instance.UserInfoData.CostEnergyCount;
                    break;

                case CharQuestType.HadFriendCount:
                    this.m_HadCount = Singleton<UserDataManager>.Instance.UserInfoData.Friends.Count;
                    break;

                case CharQuestType.EliminateFiveCount:
                    this.m_HadCount = Singleton<UserDataManager>.Instance.UserInfoData.EliminateFiveCount;
                    break;

                case CharQuestType.CostCoinCount:
                    this.m_HadCount = Singleton<UserDataManager>.Instance.UserInfoData.CostCoinCount;
                    break;

                case CharQuestType.LearnBlockTypeCount:
                    this.m_HadCount = Singleton<UserDataManager>.Instance.UserCharacterData.HeroData.AllBlockType.Count;
                    break;

                case CharQuestType.PlantTreeCount:
                    this.m_HadCount = Singleton<UserDataManager>.Instance.UserInfoData.PlantTreeCount;
                    break;

                case CharQuestType.CollectHighLevelWeapon:
                    this.m_HadCount = Singleton<UserDataManager>.Instance.UserPackageData.GetHighLevelWeaponCount();
                    break;

                case CharQuestType.EliminateCombom:
                    this.m_HadCount = Singleton<UserDataManager>.Instance.UserInfoData.EliminateCombomMax;
                    break;
                case CharQuestType.WantedBeatEnemyCount:
                    this.m_HadCount = Singleton<UserDataManager>.Instance.UserInfoData.WantedBeatMax;
                    break;
                case CharQuestType.WeekBattle1Collect:
                    this.m_HadCount = Singleton<UserDataManager>.Instance.UserInfoData.WeekBattle1CollectMax;
                    break;
                case CharQuestType.WeekBattle2Collect:
                    this.m_HadCount = Singleton<UserDataManager>.Instance.UserInfoData.WeekBattle2CollectMax;
                    break;
                case CharQuestType.CallTenGetEquip:
                    this.m_HadCount = Singleton<UserDataManager>.Instance.UserInfoData.CallTenGetEquipMax;
                    break;
                case CharQuestType.LevelFailCount:
                    this.m_HadCount = Singleton<UserDataManager>.Instance.UserInfoData.LevelFailMax;
                    break;
            }
            // A claimed reward is Complete whatever the count; otherwise reaching the target makes
            // it claimable.
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsCharRewardHadGet(this.m_Data.Id))
            {
                this.m_Type = UIRewardType.Complete;
            }
            else if (this.m_HadCount < this.m_NeedCount)
            {
                this.m_Type = UIRewardType.InProgress;
            }
            else if (this.m_HadCount >= this.m_NeedCount)
            {
                this.m_Type = UIRewardType.CanReward;
            }
            // The cap comes after the state is chosen, so a count above the target still gives
            // CanReward; e.g. target 500 with 730 spent gives CanReward and HadCount 500.
            this.m_HadCount = this.m_HadCount > this.m_NeedCount ? this.m_NeedCount : this.m_HadCount;
        }
    }
}
