/*
 * Fills a normal-attack info box from a skill and a character: skill icon, attack value,
 * descriptions, and a row of block-type icons. Heroes show their added block types and, while a
 * learn is in progress, the block being learned with its partial value. Other characters show only
 * their weapon's block type, if it has one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Garvibex.UI
{
    public class NormalAtkInfoPanel : MonoBehaviour
    {
        public Image m_SkillIcon;
        public Text m_AtkValue;
        public Text m_NoBlockSkillValue;
        public Text m_TriggerDes;
        public Text m_InfoDes;
        public List<Image> m_SkillShow;
        public GameObject m_HeroLearnObj;
        public Image m_HeroLearnBlock;
        public Text m_HeroLearnProgress;
        /// <summary>
        /// Looks the skill up by id; an unknown id leads to the empty state of the overload below.
        /// </summary>
        public void Init(int skillid, GameCharacterData chardata)
        {
            SkillData data = SkillDataManager.Instance.GetData(skillid);
            Init(data, chardata);
        }
        public void Init(SkillData data, GameCharacterData chardata)
        {
            // The empty state clears the texts, shows the null icon and hides every block icon and
            // the learn indicator.
            if (data == null)
            {
                m_AtkValue.text = string.Empty;
                m_TriggerDes.text = string.Empty;
                m_InfoDes.text = string.Empty;
                m_SkillIcon.sprite = SpriteUtility.GetSprite(GameUtility.NullIconStr);
                for (int i = 0; i < m_SkillShow.Count; ++i)
                {
                    m_SkillShow[i].enabled = false;
                }
                m_HeroLearnObj.SetActive(false);
            }
            else
            {
                m_SkillIcon.sprite = SpriteUtility.GetSprite(data.SkillIcon);

                RefreshSkillShow(chardata);
                // Hidden first, so it shows again only for a hero whose learn block is not Normal.
                m_HeroLearnObj.SetActive(false);
                if (chardata.Data.IsHero)
                {
                    HeroData hero = (HeroData)chardata;
                    if (hero.InProgressLearnBlock != BlockType.Normal)
                    {
                        m_HeroLearnObj.SetActive(true);
                        m_HeroLearnBlock.sprite = GameUtility.GetBlockTypeSpriteName(hero.InProgressLearnBlock);
                        // The partial value is the hero's normal attack times LearnProgress
                        // divided by 10; e.g. an attack of 50 with progress 4 shows "(20)".
                        m_HeroLearnProgress.text = string.Format("({0})", GameUtility.GetHeroNormalAtkValue(hero) * hero.LearnProgress / 10);
                    }
                }
                m_TriggerDes.text = data.TriggerDes;
                m_InfoDes.text = data.SkillDes;
            }
        }
        /// <summary>
        /// Builds the list of block types to show, sets the attack text, then lays out the icons.
        /// If no types are found, the attack text is hidden and the no-block text is shown instead.
        /// </summary>
        private void RefreshSkillShow(GameCharacterData data)
        {
            List<BlockType> typelist = new List<BlockType>();
            if (data != null && data.Data.IsHero)
            {
                HeroData hero = (HeroData)data;
                if (hero != null)
                {
                    typelist = hero.AddBlockType;
                }
                m_AtkValue.text = string.Format("({0})", GameUtility.GetHeroNormalAtkValue(hero));
            }
            else if (data != null)
            {
                // A Normal weapon block adds no icon.
                BlockType wienType = data.GetWeaponBlockType();
                if (wienType != BlockType.Normal)
                {
                    typelist.Add(wienType);
                }
                m_AtkValue.text = string.Format("({0})", GameUtility.GetCharacterNormalAtkValue(data));
            }
            int listcount = typelist.Count;
            int poscount = 0;

            bool enableValue = listcount > 0;
            if (enableValue)
            {
                // The attack text moves right as icons are added: 1 type puts it at x=40, 2 types
                // at x=50.
                poscount = 30 + listcount * 10;
                m_AtkValue.rectTransform.anchoredPosition = new Vector2(poscount, 20.5f);
            }
            m_AtkValue.enabled = enableValue;
            m_NoBlockSkillValue.enabled = !enableValue;
            // Icon slots past the number of types are hidden; types beyond the slot count are not
            // drawn.
            for (int i = 0; i < m_SkillShow.Count; ++i)
            {
                bool enable = i < listcount;
                m_SkillShow[i].enabled = enable;
                if (i < listcount)
                {
                    m_SkillShow[i].sprite = GameUtility.GetBlockTypeSpriteName(typelist[i]);
                }
            }
        }
    }
}
