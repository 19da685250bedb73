namespace Garvibex
{
    /// <summary>
    /// A level scene (region of the world map). The id is the LevelScene value.
    /// Columns: id,SceneNameId,SceneLevel,StartLevel
    /// SceneNameId is a StringData id (the scene's name), SceneLevel the text shown under it, StartLevel the index of its first level.
    /// </summary>
    public class LevelSceneData : CSVData
    {
        private int m_SceneNameId;
        private string m_SceneLevel;
        private int m_StartLevel;

        public LevelSceneData()
        {
            m_SceneLevel = string.Empty;
        }

        public LevelScene Scene
        {
            // The id is cast straight to LevelScene, so a row's id must equal the enum value it
            // describes for GetSceneData to find it.
            get { return (LevelScene)m_Id; }
        }

        public int SceneNameId
        {
            get { return m_SceneNameId; }
        }

        public string SceneLevel
        {
            get { return m_SceneLevel; }
        }

        public int StartLevel
        {
            get { return m_StartLevel; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility CSV = new CSVUtility(ItemData);
            m_Id = CSV.GetInt;
            m_SceneNameId = CSV.GetInt;
            // SceneLevel is kept as text and is not parsed as a number.
            m_SceneLevel = CSV.GetString;
            m_StartLevel = CSV.GetInt;
            return true;
        }
    }
}
