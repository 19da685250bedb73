/*
 * Stores a time string and an integer purchase id for one order, and moves both to and from a JSON
 * object under the keys held in TIMEKEY and IAPIDKEY.
 */
namespace Garvibex
{
	public class SMSPayOrder : IUserData
	{
		private static readonly CodeStage.AntiCheat.ObscuredTypes.ObscuredString TIMEKEY = "t";
		private static readonly CodeStage.AntiCheat.ObscuredTypes.ObscuredString IAPIDKEY = "i";
		
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredString Timespan = string.Empty;
		
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt IAPid = 0;

		/// <summary>
		/// Progress is fixed at 0 for this record.
		/// </summary>
		public int Progress{get{return 0;}}
		
		public SMSPayOrder()
		{
			
		}
		
		public bool ReadFromFile(SimpleJson.JsonObject data)
		{
			// Both fields are reset before the lookups run, and the method returns true whatever
			// the lookups find.
			ClearData();
			
			JsonUtility.TryGetString(data,TIMEKEY,out Timespan);

			JsonUtility.TryGetInt(data,IAPIDKEY,out IAPid,0);			
			
			return true;
		}
		
		public void WriteToFile(SimpleJson.JsonObject data)
		{
			data.Add(TIMEKEY,(string)Timespan);

			data.Add(IAPIDKEY,(int)IAPid);	
		}
		
		public void ClearData()
		{
			Timespan = string.Empty;
			
			IAPid = 0;
		}
		
		public void SetDefaultValue()
		{

		}
	}
}
