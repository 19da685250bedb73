/*
 * Holds one level-unlock record, an id plus the list of friend icon indices collected toward it,
 * and converts it to and from a JSON object through the IUserData read, write and clear methods.
 * Progress is the number of indices the list holds.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJson;

namespace Garvibex
{
	public class LevelUnLock : IUserData
	{
		public LevelUnLock()
		{

		}

		/// <summary>
		/// Stores the caller's list reference itself, so later changes the caller makes to that
		/// list show up in UnLockFriendIconIndex and Progress.
		/// </summary>
		public LevelUnLock(int unlockid, List<int> friends)
		{
			m_UnLockId = unlockid;
			m_UnLockFriendIconIndex = friends;
		}

		#region variable
		private ObscuredInt m_UnLockId = 0;
		private List<int> m_UnLockFriendIconIndex = new List<int>();
		#endregion

		// Property
		public int UnLockId
		{
			get
			{
				return m_UnLockId;
			}
		}
		public List<int> UnLockFriendIconIndex
		{
			get
			{
				return m_UnLockFriendIconIndex;
			}
		}
		public int Progress
		{
			get
			{
				return m_UnLockFriendIconIndex.Count;
			}
		}

		private static readonly ObscuredString UNLOCKIDKEY = "unlockid";
		private static readonly ObscuredString FRIENDKEY = "unlockfriend";
		public bool ReadFromFile(JsonObject data)
		{
			ClearData();
			// The read succeeds only when both keys are found, and the friend lookup is skipped
			// once the id read fails. For example, {"unlockid":3,"unlockfriend":[2,5]} gives id 3,
			// list [2,5] and Progress 2, while a missing friend key returns false with an empty
			// list.
			bool ret = JsonUtility.TryGetInt(data, UNLOCKIDKEY, out m_UnLockId, 0);
			object friendsobject = null;
			ret = ret && data.TryGetValue(FRIENDKEY, out friendsobject);
			if (ret)
			{
				List<object> array = (List<object>)friendsobject;
				for (int i = 0; i < array.Count; i++)
				{
					// Each element is parsed through its text form, so any JSON number type ends
					// up as an int.
					m_UnLockFriendIconIndex.Add(int.Parse(array[i].ToString()));
				}
			}

			return ret;
		}
		public void WriteToFile(JsonObject data)
		{
			data.Add(UNLOCKIDKEY.ToString(), (int)m_UnLockId);
			JsonArray array = new JsonArray();
			for (int i = 0; i < m_UnLockFriendIconIndex.Count; i++)
			{
				array.Add(m_UnLockFriendIconIndex[i]);
			}
			data.Add(FRIENDKEY.ToString(), array);
		}

		public void ClearData()
		{
			m_UnLockId = 0;
			m_UnLockFriendIconIndex.Clear();
		}
		public void SetDefaultValue()
		{
		}
	}
}
