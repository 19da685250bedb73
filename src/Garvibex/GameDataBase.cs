/*
 * Generic in-memory table keyed by record Id, which each data manager in these files builds on.
 * LoadDataFromAsset splits the text into rows and lets T.ParseCSV fill each record. GetData,
 * GetSafeData and GetAllData then read m_DataList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelviRio;

namespace Garvibex
{
	public class GameDataBase < T > : IDataResolver where T : CSVData, new()
	{
		public GameDataBase ()
		{
		}

		public Dictionary < int, CSVData > m_DataList = new Dictionary < int, CSVData > ();

		public bool LoadDataFromAsset (string asset, bool isbuildin = true)
		{
			bool ret = true;
			try {
				string temp = asset;

				string[] Lines;
				if (isbuildin) {
					// Built-in text separates rows with '^', and other text splits on both
					// line-break characters. Any empty entries left by the split are skipped
					// below.
					Lines = temp.Split (new char[]{ '^' });
				} else {
					Lines = temp.Split (new char[]{ '\n', '\r' });
				}

				//FirstLine is tag only
				for (int i = 1; i < Lines.Length; i++) {
					if (string.IsNullOrEmpty (Lines [i])) {
						continue;
					}

					// Columns are split on every comma with no quoting, so a value cannot contain
					// a comma.
					string[] ItemData = Lines [i].Split (new char[]{ ',' });

					T data = new T ();				

					if (data.ParseCSV (ItemData)) {
						// A later row with the same Id overwrites an earlier one.
						m_DataList [data.Id] = data;
					} else {
						ret = false;
					}
				}
			} catch (Exception exception) {
				// Rows stored before the exception stay in m_DataList.
				ret = false;
				GameDebug.LogError ("load CSV error:" + exception.Message);
			}

			return ret;
		}

		public void ResetData ()
		{
			m_DataList.Clear ();
		}

		public T GetData (int id)
		{
			T data = null;
			if (m_DataList.ContainsKey (id)) {
				data = m_DataList [id] as T;
			}
			return data;
		}

		public T GetSafeData (int id)
		{
			// Returns a fresh default T when the id is missing, without adding it to the table.
			T data = new T ();
			if (m_DataList.ContainsKey (id)) {
				data = m_DataList [id] as T;
			}
			return data;
		}

		public List < T > GetAllData ()
		{
			List < T > List = new List < T > ();

			foreach (var TempData in m_DataList) {
				List.Add ((T)TempData.Value);
			}

			return List;
		}

	}
}
