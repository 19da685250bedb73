/*
 * Singleton table of code rewards, with lookup by code text.
 */
using PelviRio;
using System;

namespace Garvibex
{
    public class CodeRewardDataManager : GameDataBase<CodeRewardData>    {
		private CodeRewardDataManager () {		}

		private static CodeRewardDataManager m_Instance = new CodeRewardDataManager ();

        /// <summary>
        /// Scans the table linearly with case-sensitive ordinal string equality. It returns the
        /// first match in enumeration order, or null when no row has that code.
        /// </summary>
        public CodeRewardData GetRewardDataByCode(String code)
        {
            CodeRewardData Data = null;
			foreach (var Temp in m_DataList) {
				CodeRewardData TempData = (CodeRewardData)Temp.Value;

                if (TempData.Code == code)
                {
                    Data = TempData;
                    break;
                }
               
			}

            return Data;
        }
        		
		public static CodeRewardDataManager Instance {
			get {
				return m_Instance;
			}
		}


    }
}
