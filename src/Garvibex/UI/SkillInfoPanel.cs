/*
 * Fills a skill info box for a character's weapon skill, or for its attack skill: icon, name,
 * trigger text and description. Each UI field is null-checked, so the panel also works with only
 * some of them assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
namespace Garvibex.UI
{
    public class SkillInfoPanel : MonoBehaviour
    {
        public Image m_SkillIcon;
        public Text m_SkillName;
        public Text m_TriggerDes;
        public Text m_InfoDes;

        public void Init(GameCharacterData chardata)
        {
            // Without skill data the name shows the no-skill text and the icon shows the null
            // icon.
            SkillData data = SkillDataManager.Instance.GetData(chardata.GetWeaponSkillOrAtkSkillId());
            if (data == null)
            {
                if (m_SkillName != null)
                {
                    m_SkillName.text = GameUtility.GetString(StringType.CharInfo_NoSkill);
                }
                if (m_TriggerDes != null)
                {
                    m_TriggerDes.text = string.Empty;
                }
                if (m_InfoDes != null)
                {
                    m_InfoDes.text = string.Empty;
                }
                if (m_SkillIcon != null)
                {
                    m_SkillIcon.sprite = SpriteUtility.GetSprite(GameUtility.NullIconStr);
                }
                    
            }
            else
            {
                if (m_SkillIcon != null)
                {
                    m_SkillIcon.sprite = SpriteUtility.GetSprite(data.SkillIcon);
                }
                if (m_SkillName != null)
                {
                    // The name comes from the weapon item, not from the skill data.
                    m_SkillName.text = chardata.GetWeaponData().ItemName;
                }
                if (m_TriggerDes != null)
                {
                    m_TriggerDes.text = data.TriggerDes;
                }
                // The description is filled with an attack value; heroes use the hero skill
                // formula, other characters the character formula.
                if (chardata.Data.IsHero)
                {
                    var hero = chardata as HeroData;
                    if (m_InfoDes != null)
                    {
                        m_InfoDes.text = data.GetSkillDes(GameUtility.GetHeroSkillAtkValue(hero));
                    }
                }
                else
                {
                    if (m_InfoDes != null)
                    {
                        m_InfoDes.text = data.GetSkillDes(GameUtility.GetCharacterSkillAtkValue(chardata));
                    }
                }
            }
        }
    }
}
