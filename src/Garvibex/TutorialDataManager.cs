/*
 * Singleton tutorial table with two searches. Each finds the first tutorial, in m_DataList order,
 * that is not yet completed and matches a trigger, and each returns null when none matches.
 */
namespace Garvibex
{
    public class TutorialDataManager : GameDataBase<TutorialData>
    {
        private TutorialDataManager() { }
        private static TutorialDataManager m_Instance = new TutorialDataManager();

        public static TutorialDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }

        public TutorialData GetCanStartTutorialData(TutorialStartType type)
        {
            TutorialData canStartTutorialData = null;
            foreach (var pair in m_DataList)
            {
                TutorialData data = (TutorialData)pair.Value;
                // A row matches only when the player's current level index equals the row's level
                // index, the loaded level is Level.World and the start type agrees.
                if (!UserDataManager.Instance.UserInfoData.IsTutorialComplete(data.Id) && UserDataManager.Instance.UserLevelData.CurrentLevelIndex == data.LevelIndex && LevelManager.Instance.CurrentLevel == Level.World && data.StartType == type)
                {
                    canStartTutorialData = data;
                    break;
                }
            }
            return canStartTutorialData;
        }

        public TutorialData GetCanStartTutorialData(int levelid, TutorialStartType startType = TutorialStartType.StartBattle)
        {
            TutorialData canStartTutorialData = null;
            // This overload first converts the level id to a level index. It skips the
            // current-level and world checks, and its start type defaults to StartBattle.
            int levelindex = GameUtility.GetLevelByLevelId(levelid);
            foreach (var pair in m_DataList)
            {
                TutorialData data = (TutorialData)pair.Value;
                if (!UserDataManager.Instance.UserInfoData.IsTutorialComplete(data.Id) && levelindex == data.LevelIndex && data.StartType == startType)
                {
                    canStartTutorialData = data;
                    break;
                }
            }
            return canStartTutorialData;
        }
    }
}
