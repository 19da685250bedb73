/*
 * Holds the data for one attack on a set of targets, and fills a row of UI slots with block goals.
 * SendToPanArg carries the attacker, the list of targets, the skill data and a shield flag.
 * BattleBlockManager.RefreshTarget takes a list of BlockLimitData and pairs entry i with image
 * slot i and count text i, showing or clearing each slot.
 */
namespace Garvibex.Battle
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
    using UnityEngine.UI;

    public class SendToPanArg
    {
        public BattleMovePlayer                 Atker;
        public System.Collections.Generic.List<BattleMovePlayer>    TargetMap;
        public SkillData                        Skilldata;
        public bool                             IsSheilded;
    }



    public class BattleBlockManager : MonoBehaviour
    {
        public List<Image>  m_TargetSprite;
        public List<Text>   m_TargetCount;

        /// <summary>
        /// The loop runs over the image slots, so text slots beyond m_TargetSprite.Count are never
        /// touched. With 3 images and 2 entries, slots 0 and 1 are shown and the third image is
        /// hidden with its text cleared.
        /// </summary>
        public void RefreshTarget(List<BlockLimitData> data)
        {
            for(int i = 0; i < m_TargetSprite.Count; ++i)
            {
                if (i < data.Count)
                {
                    m_TargetSprite[i].gameObject.SetActive(true);

                    // The sprite is looked up by the Type as an int, first in the instance table
                    // and then in the buff table. If neither table has it, the slot stays active
                    // and keeps its previous sprite.
                    BlockInstanceData instance = BlockInstanceDataManager.Instance.GetData((int)data[i].Type);
                    if (instance != null)
                    {
                        m_TargetSprite[i].sprite = SpriteUtility.GetSprite(instance.Name);
                    }
                    else
                    {
                        BlockBuffData buff = BlockBuffDataManager.Instance.GetData((int)data[i].Type);
                        if (buff != null)
                        {
                            m_TargetSprite[i].sprite = SpriteUtility.GetSprite(buff.Name);
                        }
                    }
                }
                else
                {
                    m_TargetSprite[i].gameObject.SetActive(false);
                }

                // This is checked against m_TargetCount separately because the text list may be
                // shorter than the image list.
                if (i < data.Count && i < m_TargetCount.Count)
                {
                    m_TargetCount[i].text = data[i].Count.ToString();
                }
                else if (i < m_TargetCount.Count)
                {
                    m_TargetCount[i].text = string.Empty;
                }
            }
        }
    }
}
