/*
 * Shows the battle lineup as a carousel of display items placed on an ellipse, with details of the
 * selected character underneath. InitPanel binds the lineup to the slots, picks the current index
 * and lays everything out. Dragging rotates the ring by an angle clamped to ±90, and OnDragEnd
 * starts a snap that Update animates. When the snap finishes, the current index moves to the next
 * or previous occupied slot, the details refresh, and the angle returns to zero. Position, scale,
 * tint and draw order all derive from m_DragXCount and m_CurrentIndex.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PelviRio;
using PelviRio.UI;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Pairs a carousel root, which is moved and scaled, with the display item inside it. It is
    /// serializable so the list can be filled in the inspector.
    /// </summary>
    [Serializable]
    public class MoveCharacter
    {
        public RectTransform m_ParentRoot;
        public CharSystemShowItem m_ShowItem;
    }

    public class CharacterSystemPanel : UIPanelBase, IUISystemManager
    {
        public GameObject m_LvUpButton;
        public RectTransform m_EquipButton;
        public RectTransform m_BattleButton;
        public Text m_CharName;
        public NormalAtkInfoPanel m_NormalAtkInfo;
        public SkillInfoPanel m_SkillAtkInfo;
        public EquipInfoPanel m_EquipmentInfo;

        [SerializeField]
        public List<MoveCharacter> m_CharObjectList = new List<MoveCharacter>();
        /// <summary>
        /// Index into m_CharObjectList of the front, selected character.
        /// </summary>
        int m_CurrentIndex = 0;

        /// <summary>
        /// Rotation in degrees applied to the current character, where 0 means at rest. Drags keep
        /// it within ±90, and a snap may carry it further.
        /// </summary>
        float m_DragXCount = 0;
        float m_DragCountStart = 0;
        float m_TargetDragXCount = 0;

        /// <summary>
        /// Seconds of snap per degree still to travel, capped by m_AutoMaxMoveTime.
        /// </summary>
        public float m_AutoMoveTimePrecent = 0.02f;
        public float m_AutoMaxMoveTime = 0.5f;
        float m_AutoMoveTime = 0.2f;

        bool m_StartAutoMove = false;
        float m_AutoMoveTimer = 0;

        /// <summary>
        /// Created on the first InitPanel and then reused.
        /// </summary>
        OvalUtility m_Utility;

        /// <summary>
        /// Interpolates linearly from the release angle to the target over m_AutoMoveTime. On the
        /// final frame it lands exactly on the target before AutoMoveEnd rebases.
        /// </summary>
        void Update()
        {
            if (m_StartAutoMove)
            {
                m_AutoMoveTimer += Time.deltaTime;
                if (m_AutoMoveTimer >= m_AutoMoveTime)
                {
                    m_DragXCount = m_TargetDragXCount;
                    RefreshAllCharPos();
                    AutoMoveEnd();
                }
                else
                {
                    float temp = m_AutoMoveTimer / m_AutoMoveTime;
                    float value = Mathf.Lerp(m_DragCountStart, m_TargetDragXCount, temp);
                    m_DragXCount = value;
                    RefreshAllCharPos();
                }
            }
        }

        #region Oval
        /// <summary>
        /// Derives the ellipse axes from the editor placement of the first two roots: a from their
        /// vertical gap and b from their horizontal gap. It needs at least two entries.
        /// </summary>
        void InitOval()
        {
            float a = Mathf.Abs(m_CharObjectList[0].m_ParentRoot.anchoredPosition.y - m_CharObjectList[1].m_ParentRoot.anchoredPosition.y);
            float b = Mathf.Abs(m_CharObjectList[0].m_ParentRoot.anchoredPosition.x - m_CharObjectList[1].m_ParentRoot.anchoredPosition.x);
            m_Utility = new OvalUtility(a, b, 0);
        }
        #endregion

        #region Init
        public void InitPanel(bool resetIndex, bool selectnewequip)
        {
            if (m_Utility == null)
            {
                InitOval();
            }
            InitCharacterModel();
            // Jumps to the first slot from 1 onward whose character has new equipment. If none
            // matches, the index is left as it was rather than reset.
            if (selectnewequip && Singleton<GameUIManager>.Instance.GetIsNewMask(NewMaskType.NewEquip)
                && !Singleton<GameUIManager>.Instance.InTutorial)
            {
                for (int i = 1; i < m_CharObjectList.Count; ++i)
                {
                    GameCharacterData data = m_CharObjectList[i].m_ShowItem.Data;
                    if (data != null && Singleton<GameUIManager>.Instance.IsCharHadNewEquip((int)data.DataId))
                    {
                        m_CurrentIndex = i;
                        break;
                    }
                }
            }
            else if (resetIndex)
            {
                m_CurrentIndex = 0;
            }
            RefreshCharInfo(false);
            RefreshAllCharPos();
        }

        public void ClearData()
        {
            for (int i = 0; i < m_CharObjectList.Count; ++i)
            {
                m_CharObjectList[i].m_ShowItem.ClearData();
            }
        }

        public void ClearCharEffect()
        {
            for (int i = 0; i < m_CharObjectList.Count; ++i)
            {
                m_CharObjectList[i].m_ShowItem.ClearEffect();
            }
        }

        /// <summary>
        /// Slot i shows the i-th lineup character, and slots beyond the lineup have their root
        /// hidden. Every slot is cleared first so stale data does not remain.
        /// </summary>
        void InitCharacterModel()
        {
            List<GameCharacterData> characterData = Singleton<UserDataManager>.Instance.UserCharacterData.GetAllOnBattleCharacter(true);
            for (int i = 0; i < m_CharObjectList.Count; ++i)
            {
                m_CharObjectList[i].m_ShowItem.ClearData();
                if (i >= characterData.Count)
                {
                    CloseCharRoot(i);
                }
                else
                {
                    m_CharObjectList[i].m_ParentRoot.gameObject.SetActive(true);
                    m_CharObjectList[i].m_ShowItem.Init(characterData[i], true, this, i);
                }
            }
        }

        /// <summary>
        /// If the current slot is empty, nothing below is updated and the previous details stay.
        /// The idle sound plays only when asked for; InitPanel passes false.
        /// </summary>
        void RefreshCharInfo(bool playsound)
        {
            RefreshSelect();
            GameCharacterData data = m_CharObjectList[m_CurrentIndex].m_ShowItem.Data;
            if (data != null)
            {
                if (playsound)
                {
                    Singleton<AudioManager>.Instance.PlayCharSound(data.Data.GetIdleSound());
                }
                CharacterData charData = data.Data;
                RefreshButton(charData.IsHero);
                m_CharName.text = charData.Name;

                m_NormalAtkInfo.Init(charData.NormalSkill, data);
                m_SkillAtkInfo.Init(data.GetWeaponSkillOrAtkSkillId(), data);
                ItemData equipData = data.GetEquipData();
                m_EquipmentInfo.Init(equipData);

                if (Singleton<GameUIManager>.Instance.GetIsNewMask(NewMaskType.NewEquip))
                {
                    m_EquipButton.gameObject.AddNewMask(Singleton<GameUIManager>.Instance.IsCharHadNewEquip((int)data.DataId));
                }
                else
                { 
                    m_EquipButton.gameObject.AddNewMask(false);
                }
            }
        }

        void RefreshSelect()
        {
            for (int i = 0; i < m_CharObjectList.Count; ++i)
            {
                if (m_CharObjectList[i].m_ParentRoot.gameObject.activeSelf)
                {
                    if (i == m_CurrentIndex)
                    {
                        m_CharObjectList[i].m_ShowItem.SelectChar(true);
                    }
                    else
                    {
                        m_CharObjectList[i].m_ShowItem.SelectChar(false);
                    }
                }
            }
        }

        /// <summary>
        /// Heroes get the level-up button between the other two, so those spread to ±195. Otherwise
        /// they close in to ±130.
        /// </summary>
        void RefreshButton(bool ishero)
        {
            if (ishero)
            {
                m_LvUpButton.SetActive(true);
                m_EquipButton.anchoredPosition = new Vector2(-195f, 0);
                m_BattleButton.anchoredPosition = new Vector2(195f, 0);
            }
            else
            {
                m_LvUpButton.SetActive(false);
                m_EquipButton.anchoredPosition = new Vector2(-130f, 0);
                m_BattleButton.anchoredPosition = new Vector2(130f, 0);
            }
        }

        void CloseCharRoot(int index)
        {
            m_CharObjectList[index].m_ParentRoot.gameObject.SetActive(false);
        }
        #endregion

        #region OvalCalculate
        /// <summary>
        /// Places the current character at m_DragXCount and each following slot a further
        /// 360*i/Count degrees round the ring, wrapping the index. The offset is integer
        /// arithmetic; with four entries it is 90, 180 and 270.
        /// </summary>
        void RefreshAllCharPos()
        {
            RefreshCharPos(m_DragXCount, m_CurrentIndex);

            for (int i = 1; i < m_CharObjectList.Count; ++i)
            {
                int index = m_CurrentIndex + i;
                if (index >= m_CharObjectList.Count)
                {
                    index -= m_CharObjectList.Count;
                }
                RefreshCharPos(m_DragXCount + 360 * i / m_CharObjectList.Count, index);
            }
            RefreshSubIndex();
        }

        /// <summary>
        /// Sets draw order with sibling indexes 1–4, and reaches three steps ahead, so it assumes
        /// four entries. Later siblings draw on top. At rest the current character is last and the
        /// opposite one first. During a drag, the character on the side being turned towards is
        /// drawn above the rest.
        /// </summary>
        void RefreshSubIndex()
        {
            if (m_DragXCount > 0)
            {
                m_CharObjectList[GetNextIndex(1)].m_ParentRoot.SetSiblingIndex(1);
                m_CharObjectList[GetNextIndex(2)].m_ParentRoot.SetSiblingIndex(2);
                m_CharObjectList[m_CurrentIndex].m_ParentRoot.SetSiblingIndex(3);
                m_CharObjectList[GetNextIndex(3)].m_ParentRoot.SetSiblingIndex(4);
            }
            else if (m_DragXCount < 0)
            {
                m_CharObjectList[GetNextIndex(3)].m_ParentRoot.SetSiblingIndex(1);
                m_CharObjectList[GetNextIndex(2)].m_ParentRoot.SetSiblingIndex(2);
                m_CharObjectList[m_CurrentIndex].m_ParentRoot.SetSiblingIndex(3);
                m_CharObjectList[GetNextIndex(1)].m_ParentRoot.SetSiblingIndex(4);
            }
            else
            {
                m_CharObjectList[GetNextIndex(2)].m_ParentRoot.SetSiblingIndex(1);
                m_CharObjectList[GetNextIndex(3)].m_ParentRoot.SetSiblingIndex(2);
                m_CharObjectList[GetNextIndex(1)].m_ParentRoot.SetSiblingIndex(3);
                m_CharObjectList[m_CurrentIndex].m_ParentRoot.SetSiblingIndex(4);
            }
        }

        /// <summary>
        /// Rebases the ring: the angle returns to 0, and the sign of the target chooses the new
        /// current slot, negative for next and positive for previous. A zero target keeps the index
        /// and plays no sound.
        /// </summary>
        void AutoMoveEnd()
        {
            m_StartAutoMove = false;
            m_DragXCount = 0;
            if (m_TargetDragXCount < 0)
            {
                m_CurrentIndex = GetNextIndex();
                RefreshCharInfo(true);
            }
            else if (m_TargetDragXCount > 0)
            {
                m_CurrentIndex = GetLastIndex();
                RefreshCharInfo(true);
            }
            RefreshSubIndex();
        }

        /// <summary>
        /// A release within 3 degrees snaps back to 0. Beyond that, the ring turns to the nearest
        /// occupied slot in the drag direction. Example with the default fields: released at -40
        /// with the next slot occupied, the target is -90 and the distance 50, giving 50*0.02 = 1.0
        /// s, capped to 0.5 s. Released at -80, the time is 0.2 s.
        /// </summary>
        void InitAutoMove()
        {
            if (m_DragXCount > 3)
            {
                m_TargetDragXCount = GetLastCharNeedRot();
            }
            else if (m_DragXCount < -3)
            {
                m_TargetDragXCount = GetNextCharNeedRot();
            }
            else
            {
                m_TargetDragXCount = 0;
            }
            m_DragCountStart = m_DragXCount;
            m_AutoMoveTime = Mathf.Abs(m_TargetDragXCount - m_DragCountStart) * m_AutoMoveTimePrecent;
            if (m_AutoMoveTime > m_AutoMaxMoveTime)
            {
                m_AutoMoveTime = m_AutoMaxMoveTime;
            }
            m_AutoMoveTimer = 0;
            m_StartAutoMove = true;
        }
        #endregion

        #region Drag Scrollview
        /// <summary>
        /// Any drag cancels a running snap. Moving the pointer right lowers the angle, and the ±90
        /// clamp limits a single drag to about one slot before release.
        /// </summary>
        public void OnDrag(Vector2 delta)
        {
            m_StartAutoMove = false;
            m_DragXCount += -delta.x;
            if (m_DragXCount < -90)
            {
                m_DragXCount = -90;
            }
            else if (m_DragXCount > 90)
            {
                m_DragXCount = 90;
            }
            RefreshAllCharPos();
        }
        #endregion

        #region NGUI C#
        public void OnChildClick(int Index)
        {
            if (Index < m_CharObjectList.Count)
            {
                m_CharObjectList[Index].m_ShowItem.TriggerAction(Garvibex.Battle.CharActionType.Attack);
            }
        }

        public void OnDragEnd(UnityEngine.Vector2 delta)
        {
            // The release delta is weighted 1.5 times before the same clamp, and then the snap
            // starts.
            m_DragXCount += -delta.x * 1.5f;
            if (m_DragXCount < -90)
            {
                m_DragXCount = -90;
            }
            else if (m_DragXCount > 90)
            {
                m_DragXCount = 90;
            }
            InitAutoMove();
        }
        #endregion

        #region Calculate
        /// <summary>
        /// Scale and tint fall linearly from 1 at the front to 0.5 at the back, by distance from 0
        /// degrees. Example: Angle 270 folds to 90, temp is 0.5, and the factor is 0.75. The
        /// ellipse point's axes are swapped and negated into the anchored position. Tint applies
        /// only to active roots.
        /// </summary>
        void RefreshCharPos(float Angle, int index)
        {
            float value = Mathf.Abs(Angle);
            if (value > 180)
            {
                value = 360 - value;
            }
            float temp = value / 180;
            float item_aphla = Mathf.Lerp(1f, 0.5f, temp);
            Vector3 pos = m_Utility.GetPosByAngle(Angle);
            m_CharObjectList[index].m_ParentRoot.anchoredPosition = new Vector2(-pos.y, -pos.x);
            m_CharObjectList[index].m_ParentRoot.localScale = new Vector3(item_aphla, item_aphla, item_aphla);
            if (m_CharObjectList[index].m_ParentRoot.gameObject.activeSelf)
            {
                m_CharObjectList[index].m_ShowItem.m_Render.Image.color = new Color(item_aphla, item_aphla, item_aphla);
            }
        }

        public GameCharacterData GetCurrentData()
        {
            return m_CharObjectList[m_CurrentIndex].m_ShowItem.Data;
        }

        /// <summary>
        /// Walks forward with wrap-around to the first slot holding data. The final step reaches
        /// the current slot itself, so the index stays when no other slot is occupied.
        /// </summary>
        int GetNextIndex()
        {
            int index = m_CurrentIndex;
            for (int i = m_CurrentIndex; i < m_CurrentIndex + m_CharObjectList.Count; ++i)
            { 
                int tempIndex = i + 1;
                if (tempIndex >= m_CharObjectList.Count)
                {
                    tempIndex -= m_CharObjectList.Count;
                }
                if (m_CharObjectList[tempIndex].m_ShowItem.Data != null)
                {
                    index = tempIndex;
                    break;
                }
            }
            return index;
        }

        int GetLastIndex()
        {
            int index = m_CurrentIndex;
            for (int i = m_CurrentIndex; i > m_CurrentIndex - m_CharObjectList.Count; --i)
            { 
                int tempIndex = i - 1;
                if (tempIndex < 0)
                {
                    tempIndex += m_CharObjectList.Count;
                }
                if (m_CharObjectList[tempIndex].m_ShowItem.Data != null)
                {
                    index = tempIndex;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Returns -90 per step to the next occupied slot. Example: current 0, slot 1 empty and
        /// slot 2 filled gives -180. With four entries and only the current slot occupied, the walk
        /// ends on it after four steps, giving -360. It returns 0 when no slot holds data.
        /// </summary>
        float GetNextCharNeedRot()
        {
            float value = 0;
            int count = 0;
            for (int i = m_CurrentIndex; i < m_CurrentIndex + m_CharObjectList.Count; ++i)
            { 
                int index = i + 1;
                if (index >= m_CharObjectList.Count)
                {
                    index -= m_CharObjectList.Count;
                }
                count += 1;
                if (m_CharObjectList[index].m_ShowItem.Data != null)
                {
                    value = count * -90;
                    break;
                }
            }
            return value;
        }

        /// <summary>
        /// Backward counterpart of GetNextCharNeedRot, returning +90 per step to the previous
        /// occupied slot.
        /// </summary>
        float GetLastCharNeedRot()
        {
            float value = 0;
            int count = 0;
            for (int i = m_CurrentIndex; i > m_CurrentIndex - m_CharObjectList.Count; --i)
            {
                int index = i - 1;
                if (index < 0)
                {
                    index += m_CharObjectList.Count;
                }
                count += 1;
                if (m_CharObjectList[index].m_ShowItem.Data != null)
                {
                    value = count * 90;
                    break;
                }
            }
            return value;
        }

        /// <summary>
        /// Wraps only once, so i must be below the list count.
        /// </summary>
        int GetNextIndex(int i)
        {
            int index = m_CurrentIndex + i;
            index = index >= m_CharObjectList.Count ? index - m_CharObjectList.Count : index;
            return index;
        }
        #endregion
    }
}
