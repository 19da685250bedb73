/*
 * Provides a draggable list entry that shows a character avatar with its normal attack value and a
 * background picked by block type, together with the data objects behind it. CharShowItemData
 * wraps a StoreCharacterData and forwards drag and click events to optional callbacks.
 * StoreCharacterData supplies the sort order for these characters. CharShowItem rebuilds its view
 * only when it receives a different data object.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using PelviRio;
using PelviRio.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class CharShowItem : DragItem, IUISystemManager
    {
        public AvatarRenderImage m_AvatarImage;
        public Image m_CharBg;
        public UICharController m_Controller;
        public Text m_AtkValue;

        private CharShowItemData m_Data;

        public override void ClearData()
        {
            m_Data = null;
            m_AvatarImage.HideRender(true);
        }
        void OnDestroy()
        {
            m_AvatarImage.HideRender(true);
        }

        /// <summary>
        /// Reads through m_Data, so it holds only after InitItem and before ClearData.
        /// </summary>
        public GameCharacterData Data
        {
            get { return m_Data.Data.m_Data; }
        }

        public override void InitItem(IDragItemData data)
        {
            CharShowItemData tmp = (CharShowItemData)data;
            // Reference comparison: passing the same CharShowItemData again skips Refresh.
            if (tmp != m_Data)
            {
                m_Data = tmp;
                Refresh();
            }
        }
        public override void Refresh()
        {
            if (m_Data != null)
            {
                m_Controller.enabled = true;
                m_Controller.Init(this, 0);
                // Avatar, attack value and background are filled only when the character is owned
                // or at least one piece is held; otherwise the controller is enabled but the rest
                // of the view is left as it was.
                if (m_Data.Data.m_HadCharacter || (!m_Data.Data.m_HadCharacter && m_Data.Data.m_PieceData.Count > 0))
                {
                    m_AvatarImage.Init(m_Data.Data.m_Data);
                    // Heroes always use the Sniper background; other characters use their weapon's
                    // block type.
                    if (m_Data.Data.m_Data.Data.IsHero)
                    {
                        HeroData heroData = m_Data.Data.m_Data as HeroData;
                        m_AtkValue.text = GameUtility.GetHeroNormalAtkValue(heroData).ToString();
                        m_CharBg.sprite = GetLevelCharBg(BlockType.Sniper);
                    }
                    else
                    {
                        m_AtkValue.text = GameUtility.GetCharacterNormalAtkValue(m_Data.Data.m_Data).ToString();
                        m_CharBg.sprite = GetLevelCharBg(m_Data.Data.m_Data.GetWeaponBlockType());
                    }
                }
            }
        }
        private Sprite GetLevelCharBg(BlockType type)
        {
            // Looks up a sprite named CharBg_ followed by the enum's integer value.
            return SpriteUtility.GetSprite(string.Format("CharBg_{0}", (int)type));
        }

        public void OnChildClick(int Index)
        {
            // Runs the data's click callback when there is one, and plays the avatar's attack
            // action on every click.
            if (m_Data != null)
            {
                m_Data.OnClick();
            }
            m_AvatarImage.TriggerAction(Battle.CharActionType.Attack);
        }

        public void OnDrag(Vector2 delta)
        {
        }
        public void OnDragEnd(Vector2 delta)
        {
        }
    }

    public class CharShowItemData : IDragItemData
    {
        private StoreCharacterData m_Data;
        private Callback<float> m_DragCallback;
        private Callback m_Clickcallback;
        public CharShowItemData(StoreCharacterData data, Callback<float> Dragcallback)
        {
            m_Data = data;
            m_DragCallback = Dragcallback;
            m_Clickcallback = null;
        }
        /// <summary>
        /// Builds an owned-character entry from an id with only a click callback; m_PieceData stays
        /// unset.
        /// </summary>
        public CharShowItemData(int charid, Callback Clickcallback)
        {
            GameCharacterData data = new GameCharacterData((ObscuredInt)charid);
            StoreCharacterData cdata = new StoreCharacterData();
            cdata.m_Data = data;
            cdata.m_HadCharacter = true;
            m_Data = cdata;
            m_Clickcallback = Clickcallback;
            m_DragCallback = null;
        }
        /// <summary>
        /// Owned-character entry with neither a drag nor a click callback.
        /// </summary>
        public CharShowItemData(GameCharacterData data)
        {
            StoreCharacterData cdata = new StoreCharacterData();
            cdata.m_Data = data;
            cdata.m_HadCharacter = true;
            m_Data = cdata;
            m_DragCallback = null;
            m_Clickcallback = null;
        }
        public StoreCharacterData Data
        {
            get { return m_Data; }
        }
        public void OnDrag(float deltaX)
        {
            if (m_DragCallback != null)
            {
                m_DragCallback(deltaX);
            }
        }
        public void OnClick()
        {
            if (m_Clickcallback != null)
            {
                m_Clickcallback();
            }
        }
    }

    public class StoreCharacterData : IComparable
    {
        public GameCharacterData m_Data;
        public bool m_HadCharacter;
        public UserItemData m_PieceData;

        public int GetCompareValue()
        {
            // The id is negated so lower ids score higher. Owned characters add 10000 and unowned
            // ones add their piece count, e.g. owned id 12 gives 9988 and unowned id 5 with 3
            // pieces gives -2.
            int value = 0;
            value = -(int)m_Data.DataId;
            if (m_HadCharacter)
            {
                value = value + 10000;
            }
            else
            {
                value = value + (int)m_PieceData.Count;
            }
            return value;
        }

        public int CompareTo(object obj)
        {
            int value = 0;
            StoreCharacterData tmp = obj as StoreCharacterData;
            // Returns the other value minus this one, so a sort puts higher scores first: owned
            // before unowned, then more pieces, then lower id.
            value = tmp.GetCompareValue() - GetCompareValue();
            return value;
        }
    }
}
