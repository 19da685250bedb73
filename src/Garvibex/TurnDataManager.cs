/*
 * Holds the game's CoreTurnData rows in one shared instance, created once and reached through
 * Instance.
 */
namespace Garvibex
{
    public class TurnDataManager : GameDataBase<CoreTurnData>
    {
        private TurnDataManager() { }

        private static TurnDataManager m_Instance = new TurnDataManager();

        public static TurnDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
