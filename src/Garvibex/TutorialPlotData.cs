/*
 * One line of a tutorial plot: the plot index it belongs to, an image name, a face name, and
 * string-table ids for its name and its text.
 */
namespace Garvibex
{
    /// <summary>
    /// 表数据
    /// </summary>
    public class TutorialPlotData : CSVData
    {
        private string m_PlotIndex;
        private string m_PlotImage;
        private string m_PlotFace;
        /// <summary>
        /// This field holds a string-table id even though its property returns a string. PlotName
        /// and PlotString resolve their ids on each read, so they follow the current language.
        /// </summary>
        private int m_PlotName;
        private int m_PlotStringId;

        public TutorialPlotData() : base() { }

        public string PlotIndex
        {
            get
            {
                return m_PlotIndex;
            }
        }

        public string PlotImage
        {
            get
            {
                return m_PlotImage;
            }
        }

        public string PlotFace
        {
            get
            {
                return m_PlotFace;
            }
        }

        public string PlotName
        {
            get
            {
                return GameUtility.GetString(m_PlotName);
            }
        }

        public string PlotString
        {
            get
            {
                return GameUtility.GetString(m_PlotStringId);
            }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool isSuccess = true;
            CSVUtility csvutility = new CSVUtility(ItemData);
            this.m_Id = csvutility.GetInt;
            // PlotIndex is kept as text, and TutorialPlotDataManager compares it as text.
            this.m_PlotIndex = csvutility.GetString;
            this.m_PlotImage = csvutility.GetString;
            this.m_PlotFace = csvutility.GetString;
            this.m_PlotName = csvutility.GetInt;
            this.m_PlotStringId = csvutility.GetInt;
            return isSuccess;
        }
    }
}
