/*
 * Renders one row of a week battle ranking list from a WeekBattleRankItemData. InitItem redraws
 * only when given a different data object than it holds. Refresh fills portrait, name, rank and
 * score, picks a rank sprite or a plain number, and restyles the reward UI for the player's own
 * row or another player's row.
 */
using System.Collections.Generic;
using DG.Tweening;
using PelviRio.UI;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;
using Garvibex.UI;

namespace Garvibex.UI
{
public class WeekBattleRankItem : DragItem
{
    public Text m_FriendRank;
    public Image m_RankImage;
	public GameObject m_RankObj;

    public Image m_FriendPortrait;
    public Image m_TargetIcon;
    public Text m_FriendName;
    public Text m_FriendScore;

    WeekBattleRankItemData m_Data;

	public List<RewardItemSprite> m_WillChangeSprite = new List<RewardItemSprite>();
	public List<RewardItemText> m_WillChangeText = new List<RewardItemText>();

	public override void ClearData()
    {
        m_Data = null;
    }

	public override void InitItem(IDragItemData data)
    {
        WeekBattleRankItemData tempData = (WeekBattleRankItemData)data;
        // Reference comparison: passing the same object again skips Refresh, so a changed score on
        // that same object is not redrawn by this call.
        if (tempData != m_Data)
        {
			m_Data = tempData;
			Refresh();
        }
    }

	public override void InitItem(IDragItemData data, string targetIconName)
	{
		if(m_TargetIcon != null)
        {
			if (string.IsNullOrEmpty(targetIconName))
			{
				m_TargetIcon.enabled = false;
			}
			else
			{
				m_TargetIcon.enabled = true;
				m_TargetIcon.sprite = SpriteUtility.GetSprite(targetIconName);
			}
        }

        InitItem(data);
	}

	public override void Refresh()
    {
        if (m_Data != null)
        {
            m_FriendPortrait.sprite = m_Data.Portrait;
            m_FriendName.text = m_Data.Info.Name;
            m_FriendRank.text = m_Data.Rank.ToString();
            m_FriendScore.text = m_Data.Data.Score;

			// Ranks below 4 show a sprite named from the rank, for example rank 2 loads
			// "RankPanel_Rank2"; higher ranks show the numeric rank object instead.
			bool visibleRankImage = m_Data.Rank < 4;
			m_RankImage.enabled = visibleRankImage;
			m_RankObj.SetActive(!visibleRankImage);

            if (visibleRankImage)
            {
                string rankImageName = string.Format("RankPanel_Rank{0}", m_Data.Rank);
                m_RankImage.sprite = SpriteUtility.GetSprite(rankImageName);
            }

			var rewardUiType = m_Data.IsMy ? UIRewardType.SelfRankList : UIRewardType.OtherRankList;
			GameUIManager.Instance.ChangeAllRewardUIType(m_WillChangeSprite, rewardUiType);
			GameUIManager.Instance.ChangeAllRewardUIType(m_WillChangeText, rewardUiType);
		}
	}
}
}
