/*
 * Singleton that checks text against a list of blocked substrings. The list is built on the first
 * IsWordsHadSensitiveWords call from the words in the row GetData(0) returns. Duplicates are
 * dropped, and an ASCII comma and a full-width comma are appended, so commas always count as
 * blocked.
 */
using PelviRio;
using System.Collections.Generic;
namespace Garvibex
{
    public class SensitiveWordsDataManager : GameDataBase<SensitiveWordsData>
    {
        private SensitiveWordsDataManager() { }
        private static SensitiveWordsDataManager m_instance = new SensitiveWordsDataManager();
        /// <summary>
        /// Set once InitWords has run; rows loaded after that first check are not picked up.
        /// </summary>
        bool m_Init;

        List<string> m_AllWordsHash = new List<string>();
        /// <summary>
        /// 输入的所有字符串都不应该有敏感字符
        /// </summary>
        /// <param name="words"></param>
        /// <returns></returns>
        public bool IsWordsHadSensitiveWords(string words)
        {
            bool IsHas = false;
            if (!m_Init)
            {
                InitWords();
            }

            // Plain substring search: any blocked entry found anywhere in words gives true.
            // Entries longer than words are skipped, since they cannot occur in it.
            for (int i = 0; i < m_AllWordsHash.Count; i++)
            {
                if (words.Length >= m_AllWordsHash[i].Length)
                {
                   int index = words.IndexOf(m_AllWordsHash[i]);
                   if (index != -1)
                   {
                       IsHas = true;
                   }
                }
            }



            return IsHas;
        }

        private void InitWords()
        {
            m_Init = true;

            if (m_DataList.Count > 0)
            {
                List < string> tmpData = GetData(0).SensitiveWords;

                for (int i = 0; i < tmpData.Count;i ++ )
                {
                    if (!m_AllWordsHash.Contains(tmpData[i]))
                    {
                        m_AllWordsHash.Add(tmpData[i]);
                    }
                }
            }

            //增加逗号
            m_AllWordsHash.Add(",");
            m_AllWordsHash.Add("，");
        }



        public static SensitiveWordsDataManager Instance
        {
            get
            {
                return m_instance;
            }
        }
    }
}
