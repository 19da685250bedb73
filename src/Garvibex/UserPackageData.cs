/*
 * Keeps the player's inventory as a list of item stacks capped at m_MaxCount units each, plus two
 * maps from character id to a marked "new" weapon or equipment item id. ReadFromFile clears
 * everything and rebuilds it from a JSON object, and WriteToFile writes the same three keys back.
 * AddItem splits incoming units across stacks, while UseItem, CompoundPiece and
 * GetItemForUserToUse take units from stacks in list order. The query methods wrap stacks in
 * EquipItemData views, rank pieces as Had, CanCompound or CanCollect, and often add what
 * characters already wear, read through UserDataManager.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Garvibex.UI;

namespace Garvibex
{
    /// <summary>
    /// Implements IUserData so the save system can clear, load and write it. Every count and lookup
    /// walks m_Package in list order, so the first matching stack is always the one touched first.
    /// </summary>
    public class UserPackageData : IUserData
    {
        /// <summary>
        /// Returns the inventory list itself rather than a copy, so anything a caller adds, removes
        /// or edits here changes the saved inventory.
        /// </summary>
        public List<UserItemData>  Package { 
            get{
                return m_Package;
            }
        }
        /// <summary>
        /// Counts stacks, not units: 1500 units of one item held as stacks of 999 and 501 give a
        /// Progress of 2.
        /// </summary>
        public int Progress
        {
            get {
                return m_Package.Count;
            }
        }
        /// <summary>
        /// One item id may appear in several stacks when its total exceeds m_MaxCount; no stack is
        /// merged on load.
        /// </summary>
        private List<UserItemData> m_Package = new List<UserItemData>();
        /// <summary>
        /// Maps a character id to the item id of the highest-value equipment marked as new for that
        /// character; int keys reach it through ObscuredInt's conversions.
        /// </summary>
        private Dictionary<ObscuredInt, ObscuredInt> m_NewEquipPacakage = new Dictionary<ObscuredInt, ObscuredInt>();
        /// <summary>
        /// Same as the equipment map, but for weapons; AddNewEquip picks between the two by the
        /// item's type.
        /// </summary>
        private Dictionary<ObscuredInt, ObscuredInt> m_NewWeaponPacakage = new Dictionary<ObscuredInt, ObscuredInt>();
        /// <summary>
        /// Largest unit count one stack may hold; AddItem opens new stacks past it.
        /// </summary>
        private int m_MaxCount = 999;
        /// <summary>
        /// The three JSON keys below are shared by ReadFromFile and WriteToFile, so changing one
        /// changes the save format.
        /// </summary>
        private static readonly ObscuredString PACKAGEKEY = "package";
        private static readonly ObscuredString NEWWEAPONKEY = "newwekey";
        private static readonly ObscuredString NEWEQUIPKEY = "neweqkey";
        
        /// <summary>
        /// Loads a whole inventory, dropping any earlier state first so a reload never adds to
        /// stale stacks. The result is always true, even when the package key is absent.
        /// </summary>
        public bool ReadFromFile(SimpleJson.JsonObject data)
        {
            ClearData();
            object package = null;
            data.TryGetValue(PACKAGEKEY, out package);
            // Both new-item maps are filled by JsonUtility straight from their keys, independent
            // of whether the package array exists.
            JsonUtility.AnalysisIntDic(data, NEWEQUIPKEY, m_NewEquipPacakage);
            JsonUtility.AnalysisIntDic(data, NEWWEAPONKEY, m_NewWeaponPacakage);

            if (package != null)
            {
                // The package value is expected to be a list whose entries are JSON objects, one
                // per stack.
                List<object> packitem = (List<object>)package;
                if (packitem != null)
                {
                    for (int i = 0; i < packitem.Count; i++)
                    {
                        SimpleJson.JsonObject packdata = (SimpleJson.JsonObject)packitem[i];
                        UserItemData itemdata = new UserItemData();
                        itemdata.ReadFromFile(packdata);
                        // Entries that read back with ItemId 0 are dropped instead of becoming
                        // empty stacks.
                        if(itemdata.ItemId != 0)
                            m_Package.Add(itemdata);
                    }
                }    
            }
            return true;
        }

        /// <summary>
        /// Writes every stack as its own JSON object, so a split item is saved as several entries
        /// and ReadFromFile restores the same split.
        /// </summary>
        public void WriteToFile(SimpleJson.JsonObject data)
        {
            SimpleJson.JsonArray packarr = new SimpleJson.JsonArray();
            foreach (UserItemData item in m_Package)
            {
                SimpleJson.JsonObject newitem = new SimpleJson.JsonObject();
                item.WriteToFile(newitem);
                packarr.Add(newitem);
            }
            data.Add(PACKAGEKEY, packarr);
            data.Add(NEWEQUIPKEY, JsonUtility.AddDicToJsonObject(m_NewEquipPacakage));
            data.Add(NEWWEAPONKEY, JsonUtility.AddDicToJsonObject(m_NewWeaponPacakage));
        }

        public void ClearData()
        {
            m_Package.Clear();
            m_NewEquipPacakage.Clear();
            m_NewWeaponPacakage.Clear();
        }

        public void SetDefaultValue()
        {

        }
        /// <summary>
        /// Builds views for the weapons, equipment and pieces this character may use. With
        /// GetItemState set, each piece is ranked: Had if its compound target is the character's
        /// worn weapon or equipment, or is itself in the filtered list; else CanCompound when that
        /// entry's count reaches NeedCount; else CanCollect. Weapons and equipment become
        /// UnEquipped.
        /// </summary>
        public List<EquipItemData> GetEquipUserCanUse(GameCharacterData UserData,bool GetItemState)
        {
            List<EquipItemData> equips = new List<EquipItemData>();

            for (int i = 0; i < m_Package.Count; i++)
            {
                ItemData idata = m_Package[i].Data;

                if (idata.ItemType == ItemType.Weapon || idata.ItemType == ItemType.Equipment || idata.ItemType == ItemType.Piece)
                {
                    // IsUserLimit is given the character's DataId; items it rejects never enter
                    // the list, so the later target search only sees gear this character can use.
                    if (idata.IsUserLimit((int)UserData.DataId))
                    {
                        // Each stack becomes its own entry, so the piece test below compares one
                        // stack's count, not the item's total, with NeedCount.
                        equips.Add(new EquipItemData(Package[i], EquipState.None, -1));
                    }
                }
            }
            if (GetItemState)
            {
                for (int i = 0; i < equips.Count; i++)
                {
                    if (equips[i].ItemData.ItemType == ItemType.Piece)
                    {
                        PieceData pdata = equips[i].ItemData.GetPieceData();
                        bool isusereduced = false;
                        ItemData weapondata = UserData.GetWeaponData();
                        ItemData equipdata = UserData.GetEquipData();

                        // Either worn slot counts, so a piece whose target is worn as equipment is
                        // ranked Had even though the weapon slot does not match.
                        if ((weapondata != null && weapondata.Id == pdata.CompoundItemId) || (equipdata != null && equipdata.Id == pdata.CompoundItemId))
                        {
                            isusereduced = true;
                        }
                        if (!isusereduced)
                        {
                            // Looks for the compound target among the filtered entries only, so a
                            // target held but not usable by this character does not mark the piece
                            // as Had.
                            for (int j = 0; j < equips.Count; j++)
                            {
                                if (equips[j].EquipItemId == pdata.CompoundItemId)
                                {
                                    isusereduced = true;
                                    break;
                                }
                            }
                        }
                        if (isusereduced)
                        {
                            equips[i].ItemState = EquipState.Had;
                        }
                        else if (equips[i].EquipItemCount >= pdata.NeedCount)
                        {
                            equips[i].ItemState = EquipState.CanCompound;
                        }
                        else
                        {
                            equips[i].ItemState = EquipState.CanCollect;
                        }
                    }
                    else if (equips[i].ItemData.ItemType == ItemType.Weapon || equips[i].ItemData.ItemType == ItemType.Equipment)
                    {
                        equips[i].ItemState = EquipState.UnEquipped;
                    }
                }
            }
            return equips;
        }
        /// <summary>
        /// Same ranking as GetEquipUserCanUse, but over every stack with no character filter.
        /// Ownership is judged for all characters: a character target counts as had once that
        /// character is owned, any other target once any character wears it or it sits in the
        /// inventory.
        /// </summary>
        public List<EquipItemData> GetALLItemInPackage(bool GetItemState)
        {
            List<EquipItemData> equips = new List<EquipItemData>();

            for (int i = 0; i < m_Package.Count; i++)
            {
                equips.Add(new EquipItemData(Package[i], EquipState.None, -1));
            }

            if (GetItemState)
            {
                for (int i = 0; i < equips.Count; i++)
                {
                    if (equips[i].ItemData.ItemType == ItemType.Piece)
                    {
                        PieceData pdata = equips[i].ItemData.GetPieceData();
                        // GetSafeData is used here, whereas other lookups in this class use
                        // GetData and test for null.
                        ItemData compounditem = ItemDataManager.Instance.GetSafeData(pdata.CompoundItemId);                       
                        bool isusereduced = false;
                        if (compounditem.ItemType == ItemType.Character)
                        {
                            isusereduced = UserDataManager.Instance.UserCharacterData.IsCharacterHad(compounditem.GetCharacterId());
                        }
                        else
                        {
                            isusereduced = UserDataManager.Instance.UserCharacterData.IsAnyCharUsedEquipment(pdata.CompoundItemId);
                        }
                        if (!isusereduced)
                        {
                            for (int j = 0; j < equips.Count; j++)
                            {
                                if (equips[j].EquipItemId == pdata.CompoundItemId)
                                {
                                    isusereduced = true;
                                    break;
                                }
                            }
                        }
                        if (isusereduced)
                        {
                            equips[i].ItemState = EquipState.Had;
                        }
                        else if (equips[i].EquipItemCount >= pdata.NeedCount)
                        {
                            equips[i].ItemState = EquipState.CanCompound;
                        }
                        else
                        {
                            equips[i].ItemState = EquipState.CanCollect;
                        }
                    }
                    else if (equips[i].ItemData.ItemType == ItemType.Weapon || equips[i].ItemData.ItemType == ItemType.Equipment)
                    {
                        equips[i].ItemState = EquipState.UnEquipped;
                    }
                }
            }
            return equips;
        }
        /// <summary>
        /// Returns plain views of every stack of the given type; states stay None and no ownership
        /// check is made.
        /// </summary>
        public List<EquipItemData> GetItemInPackageByType(ItemType type)
        {
            List<EquipItemData> equips = new List<EquipItemData>();

            for (int i = 0; i < m_Package.Count; i++)
            {
                if (m_Package[i].Data.ItemType == type)
                {
                    equips.Add(new EquipItemData(Package[i], EquipState.None, -1));
                }
            }
            return equips;
        }


        /// <summary>
        /// 获取可以为指定用户使用的道具
        /// </summary>
        public int GetItemForUserToUse(int itemId, int UserId)
        {
            // Takes one unit from the first stack of itemId that still has units and that UserId
            // may use: the stack is decremented, or removed when this was its last unit. Returns
            // that item id, or 0 when nothing matched and nothing changed.
            int outItemId = 0;
            for (int i = 0; i < m_Package.Count; i++)
            {
                ItemData idata = m_Package[i].Data;
                if (idata.Id == itemId && m_Package[i].Count > 0 && idata.IsUserLimit(UserId))
                {
                    outItemId = m_Package[i].ItemId;
                    if (m_Package[i].Count > 1)
                    {
                        m_Package[i].Count -= 1;
                    }
                    else
                    {
                        m_Package.RemoveAt(i);
                    }
                    // Stops right after the removal, so the shifted indices after RemoveAt are
                    // never visited.
                    break;
                }
            }
            return outItemId;
        }
        /// <summary>
        /// Turns NeedCount pieces into one unit of the piece's compound item. The count check sums
        /// all stacks, so pieces split over several stacks still combine. Returns true only when
        /// UseItem really took the pieces; the new item is passed to UserDataManager.AddItem, and
        /// the compound sound plays after it.
        /// </summary>
        public bool CompoundPiece(ItemData data)
        {
            bool flag = false;
            if (data.ItemType == ItemType.Piece )
            {
                PieceData pdata = data.GetPieceData();
                int datacount = GetItemCount(data.Id);
                if (datacount >= pdata.NeedCount)
                {
                    if (UseItem(data.Id, pdata.NeedCount))
                    {
                        UserItemData newdata = new UserItemData(pdata.CompoundItemId, 1);
                        UserDataManager.Instance.AddItem(newdata);
                        AudioManager.Instance.Play(AudioType.Audio_Compound);
                        flag = true;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// A null item is ignored; otherwise its id and count are forwarded.
        /// </summary>
        public void AddItem(UserItemData data)
        {
            if (data != null)
            {
                AddItem(data.ItemId, data.Count);
            }
        }
        /// <summary>
        /// Adds units to the first stack of itemId that can take them. If that stack cannot take
        /// all of them but is below the cap, it is filled to m_MaxCount and the rest opens new
        /// stacks. Stacks already at the cap are skipped and the search continues. With no usable
        /// stack, the whole count is split into full stacks plus a remainder.
        /// </summary>
        public void AddItem(int itemId,int count)
        {
            bool flag = false;
            for (int i = 0; i < m_Package.Count; i++)
            {
                if (m_Package[i].ItemId == itemId)
                {
                    // Example: a stack of 500 plus 300 gives 800, which fits, so that stack simply
                    // grows.
                    if (m_Package[i].Count + count <= m_MaxCount)
                    {
                        m_Package[i].Count += count;
                        flag = true;
                        break;
                    }
                    else if(m_Package[i].Count < m_MaxCount)
                    {
                        //Add full item
                        int leftcount = count;
                        if (m_Package[i].Count < m_MaxCount)
                        {
                            // Example: a stack of 900 plus 250 gives 1150; the stack is set to 999
                            // and leftcount becomes 900 + 250 - 999 = 151.
                            leftcount = m_Package[i].Count + count - m_MaxCount;
                            m_Package[i].Count = m_MaxCount;
                        }
                        //add left
                        if (leftcount > m_MaxCount)
                        {
                            //need add a new item
                            int fullitemcount = leftcount / m_MaxCount;
                            for (int j = 0; j < fullitemcount; j++)
                            {
                                UserItemData iformatlist = new UserItemData(itemId, m_MaxCount);
                                m_Package.Add(iformatlist);
                            }
                            //less than maxcount
                            int lastcount = leftcount % m_MaxCount;
                            if (lastcount > 0)
                            {
                                UserItemData ilefmatlist = new UserItemData(itemId, lastcount);
                                m_Package.Add(ilefmatlist);
                            }
                            flag = true;
                        }
                        else
                        {
                            // A leftcount equal to m_MaxCount lands here as one full stack.
                            UserItemData ilastmatlist = new UserItemData(itemId, leftcount);
                            m_Package.Add(ilastmatlist);
                            flag = true;
                        }
                        break;
                    }
                }
            }
            if (!flag)
            {
                // Example: count 2500 makes 2 stacks of 999 and one of 502; count 1998 makes
                // exactly 2 full stacks, because the remainder 0 adds nothing.
                int left = count;
                if (left > m_MaxCount)
                {
                    int itemlist = left / m_MaxCount;
                    int lastlist = left % m_MaxCount;

                    for (int i = 0; i < itemlist; i++)
                    {
                        UserItemData iformatlist= new UserItemData(itemId, m_MaxCount);
                        m_Package.Add(iformatlist);
                    }
                    if (lastlist > 0)
                    {
                        UserItemData ilefmatlist = new UserItemData(itemId, lastlist);
                        m_Package.Add(ilefmatlist);    
                    }
                }
                else
                {
                    UserItemData ilastmatlist = new UserItemData(itemId, left);
                    m_Package.Add(ilastmatlist);
                }
            }
        }
        /// <summary>
        /// Finds the piece item that ItemDataManager links to itemid and sets its Count to the sum
        /// of every inventory stack of that piece. Returns null when no piece is linked; otherwise
        /// Count is 0 when none is held.
        /// </summary>
        public UserItemData GetPieceCountByItemId(int itemid)
        {
            UserItemData pdata = ItemDataManager.Instance.GetItemToPiece(itemid);
            if (pdata != null)
            {
                // Count is reset before summing, so the returned object never carries an earlier
                // total.
                pdata.Count = 0;
                for (int i = 0; i < m_Package.Count; i++)
                {
                    UserItemData tmpitem = m_Package[i];
                    if (tmpitem.ItemId == pdata.ItemId )
                    {
                        pdata.Count += tmpitem.Count;
                    }
                }
            }
            return pdata;
        }
        /// <summary>
        /// Maps the character to its item id first, then counts that item's pieces as above.
        /// </summary>
        public UserItemData GetPieceCountByCharId(int charid)
        {
            return GetPieceCountByItemId(ItemDataManager.Instance.GetItemIdByCharId(charid));
        }

        /// <summary>
        /// Total units of this item in the inventory plus those characters hold, as reported by
        /// GetItemHadEquipCount for its type. Returns 0 for an id ItemDataManager does not know,
        /// even if stacks of it exist.
        /// </summary>
        public int GetEquipCount(int equipid)
        {      
            int count = 0;
            ItemData iteminpack = ItemDataManager.Instance.GetData(equipid);
            if (iteminpack != null)
            {
                for (int i = 0; i < m_Package.Count; i++)
                {
                    if (m_Package[i].ItemId == equipid)
                    {
                        count += m_Package[i].Count;
                    }
                }
                count += UserDataManager.Instance.UserCharacterData.GetItemHadEquipCount(equipid, iteminpack.ItemType);
            }
            return count;
        }
        /// <summary>
        /// True when any stack holds the item, or failing that when any character wears it; false
        /// for an id ItemDataManager does not know.
        /// </summary>
        public bool IsEquipHad(int equipid)
        {
            bool isequiphad = false;
            ItemData iteminpack = ItemDataManager.Instance.GetData(equipid);
            if (iteminpack != null)
            {
                for (int i = 0; i < m_Package.Count; i++)
                {
                    if (m_Package[i].ItemId == equipid)
                    {
                        isequiphad = true;
                        break;
                    }
                }
                if (!isequiphad)
                {
                    isequiphad = UserDataManager.Instance.UserCharacterData.IsAnyCharUsedEquipment(equipid);
                }
            }
            return isequiphad;
        }

        /// <summary>
        /// Sums units across all stacks of the id; 0 when none is held.
        /// </summary>
        public int GetItemCount(int itemid)
        {     
            int count = 0;
            for (int i = 0; i < m_Package.Count; i++)
            {
                if (m_Package[i].ItemId == itemid)
                {
                    count += m_Package[i].Count;
                }
            }
            return count;
        }
        /// <summary>
        /// Returns a new object holding the summed count, not one of the inventory stacks, so
        /// changing it does not change the inventory.
        /// </summary>
        public UserItemData GetItem(int itemid)
        {
            UserItemData uItem = new UserItemData(itemid,0);
            for (int i = 0; i < m_Package.Count; i++)
            {
                if (m_Package[i].ItemId == itemid)
                {
                    uItem.Count += m_Package[i].Count;
                }
            }
            return uItem;
        }

        public bool UseItem(int Itemid)
        {
            return  UseItem (Itemid,1);
        }

        /// <summary>
        /// Takes Count units all or nothing: the total is checked first, then units come from
        /// stacks in list order. Emptied stacks are gathered and removed after the loop, so indices
        /// do not shift during it. Example: stacks of 999 and 200 with Count 1100: the first is
        /// emptied and left becomes 101, then the second drops to 99. A Count of zero or less
        /// returns true with no change.
        /// </summary>
        public bool UseItem(int Itemid,int Count)
        {
            bool isuse = false;
            if (GetItemCount(Itemid) >= Count)
            { 
                List<UserItemData> removelist = new List<UserItemData>();
                int left = Count;
                for (int i = 0; i < m_Package.Count;i++)
                {
                    if (left <= 0)
                    {
                        break;
                    }
                    if (m_Package[i].ItemId == Itemid)
                    {
                        if (m_Package[i].Count > left)
                        {
                            m_Package[i].Count -= left;
                            left = 0;
                            break;
                        }
                        else
                        {
                            left -= m_Package[i].Count;
                            removelist.Add(m_Package[i]);
                        }
                    }
                }
                if (left <= 0)
                {
                    for (int i = 0; i < removelist.Count; i++)
                    {
                        m_Package.Remove(removelist[i]);
                    }
                    isuse = true;
                }
            }
            return isuse;
        }
        /// <summary>
        /// The returned list holds the inventory's own stack objects, so editing an entry's Count
        /// changes the inventory.
        /// </summary>
        public List<UserItemData> GetAllPieceData()
        {
            List<UserItemData> res = new List<UserItemData>();
            for (int i = 0; i < m_Package.Count; i++)
            {
                if (m_Package[i].Data.ItemType == ItemType.Piece)
                {
                    res.Add(m_Package[i]);
                }
            }
            return res;
        }


        /// <summary>
        /// Counts stacks, not units, of equipment this character may use, plus one if the owned
        /// character wears equipment.
        /// </summary>
        public int GetEquipmentCountByUser(int charid)
        {
            int count = 0;
            for (int i = 0; i < m_Package.Count; i++)
            {
                if (m_Package[i].Data.ItemType == ItemType.Equipment && m_Package[i].Data.IsUserLimit(charid))
                {
                    count++;
                }
            }
            GameCharacterData gamedata = UserDataManager.Instance.UserCharacterData.GetCharacterHad(charid);
            if (gamedata != null && gamedata.GetEquipData() != null)
            {
                count++;
            }
            return count;
        }
        /// <summary>
        /// The weapon twin of GetEquipmentCountByUser: usable weapon stacks plus one for a worn
        /// weapon.
        /// </summary>
        public int GetWeaponCountByUser(int charid)
        {
            int count = 0;
            for (int i = 0; i < m_Package.Count; i++)
            {
                if (m_Package[i].Data.ItemType == ItemType.Weapon && m_Package[i].Data.IsUserLimit(charid))
                {
                    count++;
                }
            }
            GameCharacterData gamedata = UserDataManager.Instance.UserCharacterData.GetCharacterHad(charid);
            if (gamedata != null && gamedata.GetWeaponData() != null)
            {
                count++;
            }
            return count;
        }


        /// <summary>
        /// Counts inventory stacks in the group, then adds the count held by characters from the
        /// character data.
        /// </summary>
        public int GetSameGroupItemHadCount(int itemGroup)
        {
            int count = 0;
            for (int i = 0; i < m_Package.Count; i++)
            {
                if (m_Package[i].Data.ItemGroup == itemGroup)
                {
                    count++;
                }
            }
            count += UserDataManager.Instance.UserCharacterData.GetSameGroupItemHadCount(itemGroup);
            return count;
        }

        /// <summary>
        /// True as soon as one piece stack alone reaches its NeedCount and its target is not yet
        /// owned: a character target means that character is not owned, any other target means
        /// IsEquipHad is false. Pieces spread over several smaller stacks are not summed here,
        /// unlike CompoundPiece.
        /// </summary>
        public bool IsHadItemCanCompound()
        {
            bool flag = false;
            for (int i = 0; i < m_Package.Count; i++)
            {
                UserItemData itemdata = m_Package[i];
                if (itemdata.Data.ItemType == ItemType.Piece)
                {
                    PieceData pdata = itemdata.Data.GetPieceData();
                    if (itemdata.Count >= pdata.NeedCount)
                    {
                        ItemData compounddata = ItemDataManager.Instance.GetData(pdata.CompoundItemId);
                        // A target unknown to ItemDataManager leaves flag as it was, so that stack
                        // cannot end the search.
                        if (compounddata != null)
                        {
                            if (compounddata.ItemType == ItemType.Character)
                            {
                                flag  = !UserDataManager.Instance.UserCharacterData.IsCharacterHad(compounddata.GetCharacterId());
                            }
                            else
                            flag = !IsEquipHad(pdata.CompoundItemId);
                        }
                        if (flag)
                        {
                            break;
                        }
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// For each character listed in the item's ItemUserLimit, the item replaces that
        /// character's marked new item when its ItemValue is higher. A missing or unknown mark
        /// counts as value 0. Example: a mark worth 40 is replaced by a new item worth 55, but kept
        /// against one worth 40. The new-equipment UI mask is refreshed afterwards.
        /// </summary>
        public void AddNewEquip(UserItemData data)
        {
            List<int> listids = data.Data.ItemUserLimit;
            Dictionary<ObscuredInt, ObscuredInt> tmpmaps = null;
            if (data.Data.ItemType == ItemType.Weapon)
            {
                tmpmaps = m_NewWeaponPacakage;
            }
            else if (data.Data.ItemType == ItemType.Equipment)
            {
                tmpmaps = m_NewEquipPacakage; 
            }

            for (int i= 0 ; i < listids.Count; i++)
            {
                int userid = listids[i];
                int itemvalue = 0;
                if (tmpmaps.ContainsKey(userid))
                {
                    ItemData itemdata = ItemDataManager.Instance.GetData(tmpmaps[userid]);
                    if (itemdata != null)
                    {
                        itemvalue = itemdata.ItemValue;
                    }
                }
                if (data.Data.ItemValue > itemvalue)
                {
                    tmpmaps[userid] = data.ItemId;
                }
            }
            GameUIManager.Instance.RefreshNewMask(NewMaskType.NewEquip);
        }
        /// <summary>
        /// Drops the character's new mark for the given type, then refreshes the mask. Other types
        /// change nothing in the maps but still trigger the refresh.
        /// </summary>
        public void ClearNewEquip(int charid, ItemType type)
        {
            if (type == ItemType.Weapon)
            {
                m_NewWeaponPacakage.Remove(charid);
            }
            else if (type == ItemType.Equipment)
            {
                m_NewEquipPacakage.Remove(charid);
            }
            GameUIManager.Instance.RefreshNewMask(NewMaskType.NewEquip);
        }
        /// <summary>
        /// True when the marked new weapon is worth more than the worn weapon, or the marked
        /// equipment more than the worn equipment; an empty slot counts as 0. Marks not worth more
        /// than the worn item stay in the maps but do not count.
        /// </summary>
        public bool IsCharacterHadNewEquip(GameCharacterData gamechar)
        {
            bool flag = false;
            int nweaponvalue = 0;
            ItemData equipedwapon = gamechar.GetWeaponData();
            if (equipedwapon != null)
            {
                nweaponvalue = equipedwapon.ItemValue;
            }
            int nequipvalue = 0;
            ItemData equipeddata = gamechar.GetEquipData();
            if (equipeddata != null)
            {
                nequipvalue = equipeddata.ItemValue;
            }
            if (m_NewWeaponPacakage.ContainsKey(gamechar.DataId))
            {
                ItemData newinpack = ItemDataManager.Instance.GetData(m_NewWeaponPacakage[gamechar.DataId]);
                if (newinpack.ItemValue > nweaponvalue)
                {
                    flag = true;
                }
            }
            if (!flag)
            {
                if (m_NewEquipPacakage.ContainsKey(gamechar.DataId))
                {
                    ItemData newinpack = ItemDataManager.Instance.GetData(m_NewEquipPacakage[gamechar.DataId]);
                    if (newinpack.ItemValue > nequipvalue)
                    {
                        flag = true;
                    }
                }
            }          
            return flag;
        }
        /// <summary>
        /// Writes the marked weapon or equipment id to its ref argument only when it beats the worn
        /// item, by the same test as IsCharacterHadNewEquip. Otherwise the caller's value is left
        /// unchanged, so callers set a default first.
        /// </summary>
        public void IsCharacterHadNewWeaponOrEquip(GameCharacterData data,ref int hadnewweapon,ref int hadnewequip)
        {
            int nweaponvalue = 0;
            ItemData equipedwapon = data.GetWeaponData();
            if (equipedwapon != null)
            {
                nweaponvalue = equipedwapon.ItemValue;
            }
            int nequipvalue = 0;
            ItemData equipeddata = data.GetEquipData();
            if (equipeddata != null)
            {
                nequipvalue = equipeddata.ItemValue;
            }
            if (m_NewWeaponPacakage.ContainsKey(data.DataId))
            {
                ItemData newinpack = ItemDataManager.Instance.GetData(m_NewWeaponPacakage[data.DataId]);
                if (newinpack.ItemValue > nweaponvalue)
                {
                    hadnewweapon  = newinpack.Id;
                }
            }
            if (m_NewEquipPacakage.ContainsKey(data.DataId))
            {
                ItemData newinpack = ItemDataManager.Instance.GetData(m_NewEquipPacakage[data.DataId]);
                if (newinpack.ItemValue > nequipvalue)
                {
                    hadnewequip = newinpack.Id;
                }
            }  
        }

        /// <summary>
        /// Counts inventory stacks of weapons with ItemStar 5, then adds one for each listed
        /// character wearing such a weapon.
        /// </summary>
        public int GetHighLevelWeaponCount()
        {
            int count = 0;
            for (int i = 0; i < m_Package.Count; i++)
            {
                UserItemData itemdata = m_Package[i];
                if (itemdata.Data.ItemType == ItemType.Weapon && itemdata.Data.ItemStar == 5)
                {
                    count++;
                }
            }
            List<GameCharacterData> alldates = UserDataManager.Instance.UserCharacterData.GetAllCharacterID();
            for (int i = 0; i < alldates.Count; i++)
            {
                ItemData tmpweapon = alldates[i].GetWeaponData();
                if (tmpweapon != null && tmpweapon.ItemStar == 5)
                {
                    count++;
                }
            }
            return count;
        }
    }
}
