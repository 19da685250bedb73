/*
 * Writes a character's name, description and profile sprite into whichever of the three widgets
 * are assigned. Unassigned widgets are skipped, and null data leaves everything unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Garvibex.UI
{
    public class CharInfoPart : MonoBehaviour
    {
        public Image m_CharIcon;
        public Text m_CharName;
        public Text m_CharDes;
        public void Init(int charid)
        {
            // Builds a fresh GameCharacterData from the id and then delegates to the data
            // overload.
            Init(new GameCharacterData(charid));
        }
        public void Init(GameCharacterData data)
        {
            if (data != null)
            {
				if(m_CharName != null)
				{
					m_CharName.text = data.Data.Name;
				}
				if(m_CharDes != null)
				{
					m_CharDes.text = data.Data.CharDes;
				}
				if(m_CharIcon != null)
				{
	                m_CharIcon.sprite = SpriteUtility.GetSprite(data.Data.ProfileName);
				}
            }
        }
    }
}
