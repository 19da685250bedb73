/*
 * Displays one weekly battle reward in a draggable list. Each WeekBattleItem shows the icon and
 * count of the UserItemData wrapped by a WeekBattleItemData, and a click is passed through that
 * wrapper to its callback.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
	public class WeekBattleItem : DragItem {

		public Text m_RewardTitle;
		public Image m_RewardIcon;
		public Text m_RewardCount;
		WeekBattleItemData m_Data;
		public WeekBattleItemData Data
		{

			get
			{
				return m_Data;
			}
		}

		
		public override void ClearData()
		{
			m_Data = null;
		}
		
		public override void InitItem(IDragItemData data)
		{
			WeekBattleItemData itemData = (WeekBattleItemData)data;
			// Refreshes only when given a different data object. ClearData resets the reference,
			// so the next InitItem redraws for any non-null data.
			if (itemData != m_Data)
			{
				m_Data = itemData;
				Refresh();
			}
		}

		public override void SetShowCount(bool showCount = true)
		{
			m_RewardCount.enabled = showCount;
		}


		public override void Refresh()
		{
			// Missing data or a missing item leaves the previous icon and count on screen.
			if(m_Data != null)
			{
				UserItemData itemData = m_Data.Data;
				if(itemData != null)
				{
					m_RewardIcon.sprite  =  SpriteUtility.GetSprite(itemData.Data.ItemIcon);
					m_RewardCount.text = "X"+itemData.Count.ToString() ;
				}
			}
		}
		public void OnClick()
		{
			if(m_Data != null)
			{
				m_Data.OnClick();
			}	
		}

	}

	public class WeekBattleItemData : IDragItemData
	{
		private UserItemData m_Data;
		private PelviRio.Callback<UserItemData> m_Callback;

		public WeekBattleItemData(UserItemData data,PelviRio.Callback<UserItemData> callback)
		{
			m_Data = data;
			m_Callback = callback;
		}

		public UserItemData Data
		{
			get
			{
				return m_Data;
			}
		}

		public void OnClick()
		{
			// Without a callback, a click does nothing.
			if(m_Callback != null)
			{
				m_Callback(m_Data);
			}	
		}
	}

}
