/*
 * Holds the CoreMoveData table behind one static instance; the private constructor allows no
 * other.
 */
namespace Garvibex
{
    public class MoveDataManager : GameDataBase<CoreMoveData>
    {
        private MoveDataManager() { }

        private static MoveDataManager m_Instance = new MoveDataManager();

        public static MoveDataManager Instance
        {
            get { return m_Instance; }
        }
    }
}
