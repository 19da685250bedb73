/*
 * Singleton string table that returns the text for an id in the active language.
 */
using System;
using UnityEngine;

namespace Garvibex
{
    public class StringDataManager : GameDataBase<StringData>
    {
        private StringDataManager() { }
        private static StringDataManager m_instance = new StringDataManager();

        public string GetString(int id)
        {
            string back_string = string.Empty;
            StringData data = GetData(id);
            if (data != null)
            {
                // The device language is the fallback. Once the user data has loaded, the player's
                // chosen language replaces it.
                LanguageType languageType = GameUtility.GetSystemLanguage();
                if (UserDataManager.Instance.InitOk)
                {
                    languageType = UserDataManager.Instance.UserInfoData.Language;
                }
                switch (languageType)
                {
                    case LanguageType.SC:
                        back_string = data.SCStr;
                        break;
                    case LanguageType.EN:
                        back_string = data.ENStr;
                        break;
                    case LanguageType.TC:
                        back_string = data.TCStr;
                        break;
                    // A language other than SC, EN or TC yields an empty string, just as a missing
                    // id does.
                    default:
                        break;
                }
            }
            // Turns each two-character sequence of a backslash followed by n into a real line
            // break, so one table cell can hold several lines.
            back_string = back_string.Replace("\\n", "\n");
            return back_string;
        }

        public static StringDataManager Instance
        {
            get
            {
                return m_instance;
            }
        }
    }
}
