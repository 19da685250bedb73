/*
 * Singleton table of daily task rows that has only the inherited loading and lookup methods.
 */
using PelviRio;

namespace Garvibex
{
	public class DailyTaskDataManager : GameDataBase < DailyTaskData >
	{
		private DailyTaskDataManager ()
		{
		}

		private static DailyTaskDataManager m_Instance = new DailyTaskDataManager ();

		public static DailyTaskDataManager Instance {
			get {
				return m_Instance;
			}
		}

	}
}
