/*
 * Serializable icon slot for a battle goal. Init turns a BlockLimitData's type id into a sprite
 * name: it asks GameDataManager for the id's head category, then looks the id up in the matching
 * data table. When no name is found, the image is hidden. Reset restores full white color, unit
 * scale and zero anchored position.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Garvibex.Core;
using PelviRio;

namespace Garvibex.UI
{
/// <summary>
/// 战斗目标Icon
/// </summary>
[System.Serializable]
public class BattleTargetItem
{
    /// <summary>
    /// Icon
    /// </summary>
    public Image m_Image;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(BlockLimitData data)
    {
        string iconname = string.Empty;

        // The same id drives both the category lookup and the table lookup below.
        int id = (int)data.Type;
        int head = Singleton<GameDataManager>.Instance.GetHead(id);

        switch(head)
        {
            //方块
            case (int)BlockHeadType.Cube:
                {
                    BlockInstanceData bdata = BlockInstanceDataManager.Instance.GetData(id);
                    if (bdata != null)
                    {
                        // The no-face sprite is used only when the goal asks for it and the block
                        // has one; otherwise the regular name is used.
                        if (data.IsNoFace && bdata.IsHadNoFace)
                        {
                            iconname = bdata.NoFaceName;
                        }
                        else
                        {
                            iconname = bdata.Name;
                        }
                    }
                }
                break;
            //砖块
            case (int)BlockHeadType.PanBlock:
                {
                    PanBlockData pdata = PanBlockDataManager.Instance.GetData(id);
                    if(pdata != null)
                    {
                        iconname = pdata.Name;
                    }
                }
                break;
            //特殊方块
            case (int)BlockHeadType.SpecialBlock:
                {
                    CoreBlockSpecialData sdata = BlockSpecialDataManager.Instance.GetData(id);
                    if(sdata != null)
                    {
                        iconname = sdata.Name;
                    }
                }
                break;
            //效果
            case (int)BlockHeadType.BuffBlock:
                {
                    BlockBuffData bfdata = BlockBuffDataManager.Instance.GetData(id);
                    if(bfdata != null)
                    {
                        iconname = bfdata.Name;
                        // Only this buff id gets the _Normal suffix added to its sprite name.
                        if(id==700004)
                        {
                            iconname+="_Normal";
                        }
                    }
                }
                break;
        }

        // An unknown head category or a missing table entry leaves the name empty, which hides the
        // icon instead of loading a sprite.
        if (!string.IsNullOrEmpty(iconname))
        {
            m_Image.enabled = true;
            m_Image.sprite = SpriteUtility.GetSprite(iconname);
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void Hide()
    {
        m_Image.enabled = false;
    }

	/// <summary>
	/// 重置
	/// </summary>
	public void Reset()
	{

		// Reset does not re-enable the image, so a hidden icon stays hidden until Init finds a
		// name.
		m_Image.color = new Color (1f, 1f, 1f, 1f);
		m_Image.rectTransform.localScale = Vector3.one;
		m_Image.rectTransform.anchoredPosition = Vector2.zero;
	}
}
}
