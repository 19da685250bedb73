/*
 * Fills one character slot of the battle QA panel with the profile sprite, the normal attack value
 * and block-type icons, up to the number of Image slots. Heroes use the hero attack value and all
 * their block types. Other characters use the character attack value and the single block type of
 * their weapon. The icons are sized by GetBlockTypeScale and laid out in a row.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Garvibex.Core;
using PelviRio;

namespace Garvibex.UI
{
/// <summary>
/// 演员说信息
/// </summary>
public class BattleQACharInfo : MonoBehaviour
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
        // A null character leaves the slot unchanged, including whether it is active.
        if (chardata != null)
        {
            m_CharHead.sprite = SpriteUtility.GetSprite(chardata.Data.ProfileName);

			List<BlockType> TypeType = new List<BlockType>();

			if(chardata.Data.IsHero)
            {
				HeroData hd =chardata as HeroData ;

				m_CharAtkValue.text = GameUtility.GetHeroNormalAtkValue(hd).ToString();
				
				TypeType =hd.AllBlockType;
			}
			else
			{
				m_CharAtkValue.text = GameUtility.GetCharacterNormalAtkValue(chardata).ToString();
				
				TypeType.Add(chardata.GetWeaponBlockType());
            }

            // The icon size depends on how many types there are. For example, 3 types give 35, 4
            // give 28, and 5 or more give 22.
            int scale = GetBlockTypeScale(TypeType .Count);
         
            for (int i = 0; i < TypeType.Count; i++)
            {
                if (i < m_BlockType.Count)
                {

                    if(TypeType [i]!=BlockType.None)
                    {
                        m_BlockType[i].enabled = true;
                        m_BlockType[i].sprite = GameUtility.GetBlockTypeSpriteName(TypeType[i]);
                        m_BlockType[i].rectTransform.sizeDelta = new Vector2(scale, scale);
                        // The sixth icon (index 5) sits one icon height below the row's origin.
                        // Other icons sit at x = scale * i; for example, index 2 with scale 22
                        // lands at x = 44.
                        if (i == 5)
                        {
                            m_BlockType[i].rectTransform.anchoredPosition = new Vector2(0, -scale);
                        }
                        else
                        {
                            m_BlockType[i].rectTransform.anchoredPosition = new Vector2((float)scale * i, 0);
                        }
                    }
                    else
                    {
                        // A None entry hides its slot but keeps its index, so the icons after it
                        // keep their positions.
                        m_BlockType[i].enabled = false;
                    }
                }
                else
                {
                    // Types beyond the available Image slots are dropped.
                    break;
                }
            }
            this.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 获取方块缩放倍率
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    private int GetBlockTypeScale(int count)
    {
        // Fewer icons get larger squares. Counts from 0 to 3 give 35, exactly 4 gives 28, and
        // anything higher gives 22.
        int scale = 22;
        if(count < 4)
        {
            scale = 35;
        }
        else if(count < 5)
        {
            scale = 28;
        }
        return scale;
    }
}
}
