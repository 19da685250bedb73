/*
 * Maps a code string to a list of reward items parsed from one row.
 */
using System;
using System.Collections.Generic;

namespace Garvibex
{

    public class CodeRewardData : CSVData    {
		
		public CodeRewardData () {		}
		
		private String m_Code;
		public String Code
		{
			get
			{
				return m_Code;
			}		
		}

        private List<UserItemData> m_Reward = new List<UserItemData>();
        public List<UserItemData> Reward {
			get {
                return m_Reward;
			}		
		}
		
		/// <summary>
		/// Reads the Id, the code text and then the reward list, in that order, and always returns
		/// true. The loader splits columns on commas, so a code cannot contain one.
		/// </summary>
		public override bool ParseCSV (string[] ItemData)    {
			
			bool ret = true;
		
			CSVUtility csvUtil = new CSVUtility (ItemData);
			m_Id = csvUtil.GetInt;
			m_Code = csvUtil.GetString;
            m_Reward = csvUtil.GetListT<UserItemData>();           
			
			return ret;
		}
		
    }
}
