/*
 * Parses a row whose only content is a string list of blocked words. Unlike the other rows here,
 * no id column is read, so ParseCSV does not set m_Id.
 */
using PelviRio;
using System.Collections.Generic;
namespace Garvibex
{
    public class SensitiveWordsData : CSVData
    {
        public SensitiveWordsData() { }

        List<string> m_SensitiveWords = new List<string>();

        public List<string> SensitiveWords
        {
            get
            {
                return m_SensitiveWords;
            }
        }



        public override bool ParseCSV(string[] ItemData)
        {
            bool ret_val = true;
            CSVUtility csv_utility = new CSVUtility(ItemData);
            m_SensitiveWords = csv_utility.GetStringList;

            return ret_val;
        }
    }
}
