/*
 * Fills the QA panel with the characters currently in battle, one BattleQACharInfo per character
 * in list order, and drops any beyond the slot count. It then shows the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Garvibex.Core;
using PelviRio;

namespace Garvibex.UI
{
/// <summary>
/// 卧底扮演说书面板
/// </summary>
public class BattleQAPanel : UIPanelBase
{
    /// <summary>
    /// 公演员信息
    /// </summary>
    public List<BattleQACharInfo> m_CharInfo;
	
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        //初始化角色
        List<GameCharacterData> datalist = Singleton<UserDataManager>.Instance.UserCharacterData.GetAllOnBattleCharacter(true);
        // Slots past the character count are not touched and keep their previous contents.
        for (int i = 0; i < datalist.Count; i++)
        {
            if (i < m_CharInfo.Count)
            {
                m_CharInfo[i].Init(datalist[i]);
            }
            else
            {
                break;
            }
        }

        ShowPanel(UIPanelType.None, true, true);
    }
}
}
