/*
 * Base for one parsed CSV row; subclasses override ParseCSV and set m_Id.
 */
namespace Garvibex
{
	public class CSVData
	{
		public CSVData ()
		{
			
		}

		protected int m_Id;

		public int Id {
			get {
				return m_Id;
			}
		}

		public virtual bool ParseCSV (string[] ItemData)
		{
			return false;
		}
	}
}
