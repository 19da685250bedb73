/*
 * Shows one character's preview: the avatar render, optional block-type icons, and a background
 * and effect prefab chosen by the weapon's block type. Init replaces the previous background and
 * effect each time, despawning the old ones before loading new ones so they do not pile up.
 * ClearData hides the render and icons but leaves those two objects until the next Init or
 * ClearEffect. Rotation and reset calls go to the avatar instance and do nothing until it exists.
 */
using UnityEngine;
using System.Collections.Generic;

using PelviRio;
using UnityEngine.UI;
using Garvibex.Battle;

namespace Garvibex.UI
{
    public class CharSystemShowItem : MonoBehaviour
    {
        public AvatarRenderImage m_Render;
        public List<Image> m_SkillShow;
        private GameObject m_SelectBg;
        private GameObject m_SelectEffect;
        private GameCharacterData m_Data;

        public GameCharacterData Data { get { return m_Data; } }

        /// <summary>
        /// data must not be null, because data.Data is read. Heroes always use block type 0; other
        /// characters use their weapon effect's block type, or 0 with no weapon. Example: block
        /// type 3 loads "CharShow_3" and "CharShow_3_Effect". If a load returns null, that slot
        /// stays empty.
        /// </summary>
        public void Init(GameCharacterData data, bool ShowBlockType = true, IUISystemManager manager = null, int controllerIndex = 0)
        {
            m_Render.Init(data);

            m_Data = data;
            if (manager != null)
            {
                m_Render.m_UIController.Init(manager, controllerIndex);
            }
            if (ShowBlockType)
            {
                RefreshSkillShow();
            }
            else
            {
                HideSkillShow();
            }

            int blockType = 0;
            if (!data.Data.IsHero)
            {
                ItemData weapondata = data.GetWeaponData();
                if (weapondata != null)
                {
                    blockType = (int)weapondata.GetWeaponEffect().BlockType;
                }
            }
            if (m_SelectBg != null)
            {
                Singleton<AssetManager>.Instance.DeSpawn(m_SelectBg);
                m_SelectBg = null;
            }
            string bgname = string.Format("CharShow_{0}", blockType);
            m_SelectBg = Singleton<AssetManager>.Instance.LoadInstance(bgname);
            if (m_SelectBg != null)
            {
                m_SelectBg.transform.SetParent(transform);
                m_SelectBg.transform.localPosition = Vector3.zero;
                m_SelectBg.transform.localScale = Vector3.one;
                // Sibling indices 0 and 1 put the background and effect behind this item's other
                // children.
                m_SelectBg.transform.SetSiblingIndex(0);
            }
            if (m_SelectEffect != null)
            {
                Singleton<AssetManager>.Instance.DeSpawn(m_SelectEffect);
                m_SelectEffect = null;
            }
            string effectname = string.Format("CharShow_{0}_Effect", blockType);
            m_SelectEffect = Singleton<AssetManager>.Instance.LoadInstance(effectname);
            if (m_SelectEffect != null)
            {
                m_SelectEffect.transform.SetParent(transform);
                m_SelectEffect.transform.localPosition = Vector3.zero;
                m_SelectEffect.transform.localScale = Vector3.one;
                m_SelectEffect.transform.SetSiblingIndex(1);
            }
        }

        /// <summary>
        /// Data becomes null, but the background and effect stay in place.
        /// </summary>
        public void ClearData()
        {
            m_Data = null;
            m_Render.HideRender(true);
            HideSkillShow();
        }

        public void ClearEffect()
        {
            Singleton<AssetManager>.Instance.DeSpawn(m_SelectBg);
            Singleton<AssetManager>.Instance.DeSpawn(m_SelectEffect);
        }

        /// <summary>
        /// Toggles only the effect object; the background stays visible.
        /// </summary>
        public void SelectChar(bool select)
        {
            if (m_SelectEffect != null)
            {
                m_SelectEffect.SetActive(select);
            }
        }

        /// <summary>
        /// Uses the same centring as the panel with 24 units between icons. Example: 2 icons gives
        /// div = 1 and startpos = -24 + 12 = -12, so x = -12, 12. Hidden slots are still moved.
        /// </summary>
        private void RefreshSkillShow()
        {
            GameCharacterData charData = m_Data;
            List<BlockType> blocktypelist = new List<BlockType>();
            if (charData != null && charData.Data.IsHero)
            {
                HeroData herodata = charData as HeroData;
                if (herodata != null) blocktypelist = herodata.AllBlockType;
            }
            else if (charData != null)
            {
                BlockType blocktype = charData.GetWeaponBlockType();
                if (blocktype != BlockType.None) blocktypelist.Add(blocktype);
            }

            int dis = 24;
            int count = blocktypelist.Count;
            bool Isdouble = count % 2 == 0;
            int div = count / 2;
            int startpos = -(dis * div);
            if (Isdouble) startpos += (int)(dis * 0.5f);


            for (var i = 0; i < m_SkillShow.Count; i++)
            {
                bool isTrue = i < count;
                m_SkillShow[i].enabled = isTrue;
                m_SkillShow[i].rectTransform.anchoredPosition = new Vector2(startpos + (i * dis), 0);
                if (i < count)
                {
                    m_SkillShow[i].sprite = GameUtility.GetBlockTypeSpriteName(blocktypelist[i]);
                }
            }
        }

        private void HideSkillShow()
        {
            for (var i = 0; i < m_SkillShow.Count; i++)
            {
                m_SkillShow[i].enabled = false;
            }
        }

        /// <summary>
        /// True only when the render item and its spawned instance both exist.
        /// </summary>
        public bool IsAvatarInit()
        {
            bool ret = false;
            if (m_Render.RenderItem != null && m_Render.RenderItem.Instance != null)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Angle is in degrees about Y and adds to the current rotation.
        /// </summary>
        public void RotateChar(float Angle)
        {
            if (IsAvatarInit()) m_Render.RenderItem.Instance.transform.Rotate(new Vector3(0, Angle, 0));
        }

        public void ResetCharRot()
        {
            if (IsAvatarInit()) m_Render.RenderItem.ResetInstanceRot();
        }

        public void TriggerAction(CharActionType type = CharActionType.Attack)
        {
            if (m_Render != null)
            {
                m_Render.TriggerAction(type);
            }
        }

        /// <summary>
        /// Hides the render before deactivating this object; Show reverses both steps.
        /// </summary>
        public void Hide()
        {
            m_Render.HideRender(false);
            this.gameObject.SetActive(false);
        }

        public void Show()
        {
            m_Render.Show();
            this.gameObject.SetActive(true);
        }
    }
}
