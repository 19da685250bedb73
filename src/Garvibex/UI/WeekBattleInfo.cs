/*
 * Shows a popup with the name of the NPC tied to a weekly battle spawn point and its tip text,
 * plus helpers that give the popup's size and place its arrow.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio;
using PelviRio.UI;
namespace Garvibex.UI
{
	public class WeekBattleInfo : UIPanelBase {

		public Text m_EnemyName;
		public Text m_EnemyInfo;
		public RectTransform m_Rect;
		public RectTransform m_Arrow;
		// 周赛出生点对应NPC数据
		WantedData m_Data;

		bool m_InitSize = false;
		Vector3 m_HalfSize;
		
		public void InitInfo(WantedData data)
		{
			m_Data = data;

			// Null data leaves the panel hidden and unchanged.
			if (m_Data != null)
			{
				RefreshPanel();
				ShowPanel(UIPanelType.None, false);
			}
		}

		void RefreshPanel()
		{
			CharacterData data = CharacterDataManager.Instance.GetSafeData(m_Data.CharacterId);
			m_EnemyName.text = data.Name;
			m_EnemyInfo.text = m_Data.EnemyTip;
		}

		public Vector3 GetPanelHalfSize()
		{
			if (!m_InitSize)
			{
				// Half the rect's width, and half its height plus 20: a 200 by 100 rect gives
				// (100, 70, 0).
				m_HalfSize = new Vector3(m_Rect.sizeDelta.x * 0.5f, m_Rect.sizeDelta.y * 0.5f + 20, 0);
			}
			return m_HalfSize;
		}

		public void SetArrow(float x)
		{
			m_Arrow.anchoredPosition = new Vector2(x, m_Arrow.anchoredPosition.y);
		}

		public override void ClosePanel()
		{
			// Closes only when the panel is shown, so repeated closes are ignored.
			if(this.m_IsPanelShow)
			{
				base.ClosePanel();
			}
		}
	}
}
