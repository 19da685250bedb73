/*
 * Singleton table of character rows.
 */
using PelviRio;
using System.Collections.Generic;

namespace Garvibex
{
	public class CharacterDataManager : GameDataBase < CharacterData >
	{
		private CharacterDataManager ()
		{
		}

		private static CharacterDataManager m_Instance = new CharacterDataManager ();

		/// <summary>
		/// Returns the dictionary keys, which equal each row's Id, of every character whose Hp is
		/// exactly zero. An empty table gives an empty list.
		/// </summary>
		public List < int > GetAllCanUseCharacter ()
		{
			List < int > List = new List < int > ();

			foreach (var Temp in m_DataList) {
				CharacterData Data = (CharacterData)Temp.Value;

				if (Data.Hp == 0) {
					List.Add (Temp.Key);
				}
               
			}

			return List;
		}

		public static CharacterDataManager Instance {
			get {
				return m_Instance;
			}
		}

	}
}
