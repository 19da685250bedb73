/*
 * Holds one ranking entry: player info, score, portrait, rank and whether it is the local player.
 * The friend constructor takes the social portrait when present and otherwise an icon by index.
 * The int constructor builds the local player's own entry and always marks it as theirs. The
 * UserScore constructor marks the entry as the player's when its UDID matches. Rank stays 0 until
 * SetRank is called.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using PelviRio.UI;
using PelviRio;
using UnityEngine;

namespace Garvibex.UI
{
public class WeekBattleRankItemData : IComparable, IDragItemData
{
    FriendInfo m_Info;
    FriendScore m_Data;

    Sprite m_Portrait;

    int m_Rank;

	bool m_IsMy;

	public WeekBattleRankItemData(FriendInfo info, FriendScore data)
    {
        m_Info = info;
        m_Data = data;
        if (info.SocialPortrait != null)
        {
            m_Portrait = info.SocialPortrait;
        }
        else
        {
            m_Portrait = SpriteUtility.GetPortrait(info.IconIndex);
        }
    }

	public WeekBattleRankItemData(int myscore)
    {
		FriendInfo info = new FriendInfo
		{
			IconIndex = UserDataManager.Instance.UserInfoData.IconIndex,
			Name = UserDataManager.Instance.UserInfoData.Name,
		};
		m_Info = info;
		FriendScore data = new FriendScore
		{
			Score = myscore.ToString(),
		};
		m_Data = data;
		m_Portrait = UserDataManager.Instance.UserInfoData.GetMyPortrait();

		m_IsMy = true;
	}

	public WeekBattleRankItemData(UserScore score)
    {
		FriendInfo info = new FriendInfo
		{
			IconIndex = score.IconIndex,
			Name = score.Name,
		};
		m_Info = info;
		FriendScore data = new FriendScore
		{
			Score = score.Score,
			UDID = score.UDID,
		};
		m_Data = data;
		m_Portrait = UserDataManager.Instance.UserInfoData.GetUserPortrait(score.UDID, score.IconIndex);

		// The entry UDID is wrapped as an ObscuredString to compare it with the stored UDID.
		if ((ObscuredString)m_Data.UDID == UserDataManager.Instance.UserInfoData.UDID)
		{
			m_IsMy = true;
		}
		else
		{
			m_IsMy = false;
		}
	}

	public FriendInfo Info { get { return m_Info; } }
    public FriendScore Data { get { return m_Data; } }

    public Sprite Portrait { get { return m_Portrait; } }

    public int Rank { get { return m_Rank; } }
	public bool IsMy { get { return m_IsMy; } }
    
	public void SetRank(int rank)
    {
        m_Rank = rank;
    }
    
    public int CompareTo(object obj)
    {
        int compare = 0;
        WeekBattleRankItemData the = obj as WeekBattleRankItemData;

        // Other minus this orders higher scores first: this 120 and other 300 give 180, so this
        // entry sorts after. Both scores must parse as integers.
        compare = int.Parse(the.Data.Score) - int.Parse(Data.Score);
        
        return compare;
    }
}
}
