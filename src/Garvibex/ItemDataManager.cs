/*
 * Singleton query layer over the loaded item table, answering questions that need a scan of every
 * row. Each query walks m_DataList, casts each value to ItemData and filters by item type, then by
 * piece recipe, character id or user restriction.
 */
using UnityEngine;
using System.Collections.Generic;
using Garvibex;

namespace Garvibex
{
    public class ItemDataManager : GameDataBase<ItemData>
    {
        private ItemDataManager() { }
        /// <summary>
        /// Created eagerly; the private constructor makes this the only instance, reached through
        /// Instance.
        /// </summary>
        private static ItemDataManager m_Instance = new ItemDataManager();
        /// <summary>
        /// Finds a piece item whose recipe makes itemid and returns that piece's id with the
        /// required count. The loop does not stop at the first match, so when several pieces match,
        /// the last one visited wins; null means none matched.
        /// </summary>
        public UserItemData GetItemToPiece(int itemid)
        {
            UserItemData data = null;
            foreach (var pair in m_DataList)
            {
                ItemData itemdata = (ItemData)pair.Value;
                if (itemdata.ItemType == ItemType.Piece)
                {
                    PieceData piece = itemdata.GetPieceData();
                    if (piece.CompoundItemId == itemid)
                    {
                        data = new UserItemData();
                        data.ItemId = itemdata.Id;
                        data.Count = piece.NeedCount;
                    }
                }
            }

            return data;
        }

        /// <summary>
        /// Returns the id of the first Character item whose effect column names charid, or 0 when
        /// none does.
        /// </summary>
        public int GetItemIdByCharId(int charid)
        {
            int findid = 0;
            foreach(var pair in m_DataList)
            {
                ItemData data = (ItemData)pair.Value;
                if(data.ItemType == ItemType.Character && data.GetCharacterId() == charid)
                {
                    findid = data.Id;
                    break;
                }
            }
            return findid;
        }

        /// <summary>
        /// Counts only Equipment items, not weapons, that charid may use; unrestricted items count
        /// for every character.
        /// </summary>
        public int GetEquipmentCountByCharId(int charid)
        {
            int count = 0;
            foreach (var pair in m_DataList)
            {
                ItemData data = (ItemData)pair.Value;
                if (data.ItemType == ItemType.Equipment)
                {
                    if (data.IsUserLimit(charid))
                    {
                        count++;
                    }
                }
            }
            return count;
        }

		/// <summary>
		/// Collects Equipment and Weapon items that charid may use, leaving out the three listed
		/// ids whatever their type.
		/// </summary>
		public List<ItemData> GetEquipUserCanUseByCharId(int charid)
		{
			List<ItemData> datalist = new List<ItemData>();
			foreach (var pair in m_DataList) 
			{
				ItemData data = (ItemData)pair.Value;
				if (data.Id != 90122 && data.Id != 90123 && data.Id != 90124) 
				{
					if (data.ItemType == ItemType.Equipment || data.ItemType == ItemType.Weapon) {
						if (data.IsUserLimit (charid)) {
							datalist.Add (data);
						}
					}
				}

			}
			return datalist;

		}

        public static ItemDataManager Instance { get { return m_Instance; } }
    }
}
