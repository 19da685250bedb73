/*
 * Fills and shows the character info popup, either from a character data object or from an
 * equipment item. For an item, character data is built from the item's character id.
 */
namespace Garvibex.UI
{
    using PelviRio;
    using UnityEngine;
    using UnityEngine.UI;

    public class CharInfoPanel : UIPanelBase
    {
        public CharSystemShowItem m_Char;
        public Text m_CharName;
        public Text m_CharDes;
        public Text m_CharAtkDes;
        private GameCharacterData m_data;

        public void RefreshPanel(EquipItemData data)
        {
            // A new GameCharacterData is built on every call, so no earlier instance is reused.
            this.RefreshPanel(new GameCharacterData(data.ItemData.GetCharacterId()));
        }

        public void RefreshPanel(GameCharacterData data)
        {
            // A null argument leaves the panel unchanged and does not show it.
            if (data != null)
            {
                this.m_data = data;
                this.m_Char.Init(data, true, null, 0);
                this.m_CharName.text = data.Data.Name;
                this.m_CharDes.text = data.Data.CharDes;
                this.m_CharAtkDes.text = data.Data.CharAtkDes;
                base.ShowPanel(UIPanelType.CharInfoPanel, true, true);
            }
        }

        private void OnClick()
        {
        }

        public override void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            base.ClosePanel();
        }
    }
}
