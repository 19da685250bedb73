/*
 * Singleton table of energy level rows, with lookup by product.
 */
using PelviRio;

namespace Garvibex
{
	public class EnergyLvDataManager : GameDataBase < EnergyLvData >
	{
		private EnergyLvDataManager ()
		{
		}
		
		private static EnergyLvDataManager m_Instance = new EnergyLvDataManager ();

		/// <summary>
		/// Returns the first row in enumeration order whose unlock type is RMB and whose product id
		/// exactly equals ProductName, or null if no row matches.
		/// </summary>
		public EnergyLvData GetLvDataByProductName (string ProductName)
		{
			EnergyLvData value = null;

			foreach (var Temp in m_DataList) {
				EnergyLvData Data = (EnergyLvData)Temp.Value;

                if (Data.UnLockType == UnLockEnergyLvType.RMB && Data.RMBProductId == ProductName) {
					value = Data;
					break;
				}
			}

			return value;
		}

		public static EnergyLvDataManager Instance {
			get {
				return m_Instance;
			}
		}

	}
}
