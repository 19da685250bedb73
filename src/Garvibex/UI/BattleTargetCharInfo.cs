/*
 * Shows one character's profile sprite, normal attack value and block-type icons for the battle
 * target view. It uses the same hero and non-hero split as BattleQACharInfo, but leaves the size
 * and placement of the icons as they are.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Garvibex.Core;
using PelviRio;

namespace Garvibex.UI
{
/// <summary>
/// 角色目标信息
/// </summary>
public class BattleTargetCharInfo : MonoBehaviour
{
    /// <summary>
    /// 头像
    /// </summary>
    public Image m_CharHead;
    /// <summary>
    /// 技能值
    /// </summary>
    public Text m_CharAtkValue;
    /// <summary>
    /// 方块类型
    /// </summary>
    public List<Image> m_BlockType;

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="chardata"></param>
    public void Init(GameCharacterData chardata)
    {
        // For a null character nothing changes, including whether the object is active.
        if (chardata != null)
        {
            m_CharHead.sprite = SpriteUtility.GetSprite(chardata.Data.ProfileName);

            List<BlockType> TypeType = new List<BlockType>();

            if (chardata.Data.IsHero)
            {
                HeroData hd = chardata as HeroData;

                m_CharAtkValue.text = GameUtility.GetHeroNormalAtkValue(hd).ToString();

                // Heroes show all their block types, while other characters show only the block
                // type of their weapon.
                TypeType = hd.AllBlockType;
            }
            else
            {
                m_CharAtkValue.text = GameUtility.GetCharacterNormalAtkValue(chardata).ToString();
                TypeType.Add(chardata.GetWeaponBlockType());
            }

            for (int i = 0; i < TypeType.Count; i++)
            {
                if (i < m_BlockType.Count)
                {
                    if (TypeType[i] != BlockType.None)
                    {
                        m_BlockType[i].enabled = true;
                        m_BlockType[i].sprite = GameUtility.GetBlockTypeSpriteName(TypeType[i]);
                    }
                    else
                    {
                        // A None entry hides the icon at that index instead of moving the later
                        // icons forward.
                        m_BlockType[i].enabled = false;
                    }
                }
                else
                {
                    // Icons beyond the number of Image slots are not shown.
                    break;
                }
            }

            this.gameObject.SetActive(true);
        }
    }
}
}
