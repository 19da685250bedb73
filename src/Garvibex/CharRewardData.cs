/*
 * Holds one character reward quest row: a quest group, a quest type with two arguments, a reward
 * item, and string ids for the name and description that are resolved through
 * GameUtility.GetString on every read. CharRewardDataManager groups these rows by QuestGroupIndex.
 */
using UnityEngine;
using Garvibex.UI;

namespace Garvibex{
public class CharRewardData : CSVData
{
	public CharRewardData ()
	{	}
	
	private int m_QuestGroupIndex;
	public int QuestGroupIndex
	{
		get
		{
			return m_QuestGroupIndex;
		}
	}

	private CharQuestType m_Type;
	public CharQuestType Type
	{
		get
		{
			return m_Type;
		}
	}

	private int m_TypeArg1;
	public int TypeArg1
	{
		get
		{
			return m_TypeArg1;
		}
	}

	private int m_TypeArg2;
	public int TypeArg2
	{
		get
		{
			return m_TypeArg2;
		}
	}

	private UserItemData m_Reward;
	public UserItemData Reward
	{
		get
		{
            return m_Reward;
		}
	}

    private int m_QuestName;
    public string QuestName
    {
        get
        {
            return GameUtility.GetString(m_QuestName);
        }
    }

    private int m_QuestDes;
    public string QuestDes
    {
        get
        {
            return GameUtility.GetString(m_QuestDes);
        }
    }

	/// <summary>
	/// Reads eight values in a fixed order, starting with the Id, and that order must match the
	/// table columns. It always returns true, so the loader never counts a row as failed through
	/// its return value.
	/// </summary>
	public override bool ParseCSV(string[] ItemData)
	{
		bool ret = true;

		CSVUtility csvUtil = new CSVUtility(ItemData);
		m_Id = csvUtil.GetInt;
        m_QuestGroupIndex = csvUtil.GetInt;
		m_Type = (CharQuestType)csvUtil.GetInt;
		m_TypeArg1 = csvUtil.GetInt;
		m_TypeArg2 = csvUtil.GetInt;
        m_Reward = csvUtil.GetT<UserItemData>();
        m_QuestName = csvUtil.GetInt;
        m_QuestDes = csvUtil.GetInt;
		return ret;
	}

}
}
