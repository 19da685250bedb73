/*
 * Holds one energy level row: a maximum energy, an unlock type with its value, and a product id
 * string.
 */
namespace Garvibex
{
	public class EnergyLvData : CSVData
	{

		public EnergyLvData ()
		{		
		}

		private int m_MaxEnergy;

        public int MaxEnergy {
			get {
				return m_MaxEnergy;
			}
		}

        private UnLockEnergyLvType m_UnLockType;

        public UnLockEnergyLvType UnLockType {
			get {
				return m_UnLockType;
			}
		}

		private int m_UnLockValue;

		public int UnLockValue {
			get {
				return m_UnLockValue;
			}
		}
		

		/// <summary>
		/// EnergyLvDataManager uses this to find the matching row when the unlock type is RMB.
		/// </summary>
		private string m_RMBProductId;

        public string RMBProductId {
			get {
				return m_RMBProductId;
			}
		}

		public override bool ParseCSV (string[] ItemData)
		{
			bool ret = true;
		
			CSVUtility csvUtil = new CSVUtility (ItemData);
			m_Id = csvUtil.GetInt;
			m_MaxEnergy = csvUtil.GetInt;
			m_UnLockType = (UnLockEnergyLvType)csvUtil.GetInt;
			m_UnLockValue = csvUtil.GetInt;
			m_RMBProductId = csvUtil.GetString;
			return ret;
		}
		
	}

}
