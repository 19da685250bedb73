/*
 * Holds one dialog row: a list of string ids and a parallel list of sound names, matched by index.
 */
using System.Collections.Generic;


namespace Garvibex
{
	public class DialogData : CSVData
	{

		public DialogData () { }
        
        private List<int> m_DialogString = new List<int>();
		public List < int > DialogString {
			get {
				return m_DialogString;
			}
		}

		private List < string > m_DialogSound = new List < string > ();
		public List < string > DialogSound {
			get {
				return m_DialogSound;
			}
		}
		
		/// <summary>
		/// Reads the Id, the string id list and then the sound list, and always returns true.
		/// </summary>
		public override bool ParseCSV (string[] ItemData)
		{
			bool ret = true;
		
			CSVUtility csvUtil = new CSVUtility (ItemData);
			m_Id = csvUtil.GetInt;
			m_DialogString = csvUtil.GetIntList;
			m_DialogSound = csvUtil.GetStringList;
			return ret;
		}
		
	}
}
