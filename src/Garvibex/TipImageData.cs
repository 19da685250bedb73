/*
 * Tip image table row: a record id, an image name, and a list of integer positions read from one
 * list column via GetIntList.
 */
using System.Collections.Generic;

namespace Garvibex
{
    public class TipImageData : CSVData
    {
        /// <summary>
        /// The name defaults to empty. m_ImagePos has no default and stays null until ParseCSV
        /// runs.
        /// </summary>
        private string m_ImageName = string.Empty;
        private List<int> m_ImagePos;

        public TipImageData() : base() { }

        public string ImageName
        {
            get
            {
                return m_ImageName;
            }
        }

        public List<int> ImagePos
        {
            get
            {
                return m_ImagePos;
            }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool isSuccess = true;
            CSVUtility csvutility = new CSVUtility(ItemData);
            this.m_Id = csvutility.GetInt;
            this.m_ImageName = csvutility.GetString;
            this.m_ImagePos = csvutility.GetIntList;
            return isSuccess;
        }
    }
}
