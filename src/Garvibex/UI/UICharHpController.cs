/*
 * Keeps a character's UI, its HP slider, skill icons and damage and elimination popups, lined up
 * with the character. It projects the target's world position to screen space through the battle
 * camera and back through the UI camera, in ResetUIPos and on every FixedUpdate. Init stores the
 * target and both cameras, and it must run with a non-null target before the popup methods, which
 * use them without checks. SetMateShow lays out up to six skill icons along a row. Elimination
 * counts are held per block type and shown one per call to ShowNextDelayEliminateCount.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Garvibex.Battle;

namespace Garvibex.UI
{
    public class UICharHpController : UnityEngine.MonoBehaviour
    {
        private Transform m_TargetObj;
        private UnityEngine.Camera m_BattleCamera;
        private UnityEngine.Camera m_UICamera;

        public GameObject m_EnemyShow;
        public Slider m_HpUI;
        public Image m_SkillImage;
        public Text m_SkillText;

        public GameObject m_MateShow;
        public List<Image> m_MateSkill = new List<Image>();

        /// <summary>
        /// Pending elimination count per block type; a later count for the same type replaces the
        /// earlier one rather than adding to it.
        /// </summary>
        Dictionary<BlockType, int> DelayEliminateCount = new Dictionary<BlockType, int>();

        // Use this for initialization
        public void Init(Transform targetobj, Camera battlecamera, Camera uicamera)
        {
            // A null target leaves the target and both cameras unchanged.
            if (targetobj != null)
            {
                m_TargetObj = targetobj;
                m_BattleCamera = battlecamera;
                m_UICamera = uicamera;
            }
        }

        /// <summary>
        /// Only the HP slider is shown or hidden; the enemy and mate groups keep their state.
        /// </summary>
        public void ShowUI(bool isshow)
        {
                if (m_HpUI != null)
                {
                    m_HpUI.gameObject.SetActive(isshow);
                }
        }

        public void SetBattleCamera(Camera battlecamera)
        {
            m_BattleCamera = battlecamera;
        }

        public void ResetUIPos()
        {
            FixPos();
        }

        /// <summary>
        /// Runs on the physics step, so the UI follows the target at that rate rather than every
        /// rendered frame.
        /// </summary>
        void FixedUpdate()
        {
            FixPos();
        }

        void FixPos()
        {
            // Does nothing until Init has set the target and both cameras.
            if (m_TargetObj != null && m_UICamera != null && m_BattleCamera != null)
            {
                Vector3 wordpos = m_TargetObj.position;
                Vector3 screenpos = m_BattleCamera.WorldToScreenPoint(wordpos);
                // The screen point keeps the battle camera's depth as its z, which the UI camera
                // treats as a distance, so z is flattened to 0 below.
                Vector3 guiPos = m_UICamera.ScreenToWorldPoint(screenpos);
                transform.position = new Vector3(guiPos.x, guiPos.y, 0);
            }
        }

        /// <summary>
        /// A non-leader shows at most one icon, its own block type, centred with reset scale; NONE
        /// hides every icon.
        /// </summary>
        public void SetMateShow(BlockType blocktype, List<BlockType> addedblock, bool isLeader)
        {
            if (isLeader == false)
            {
                if (blocktype != BlockType.NONE)
                {
                    m_MateSkill[0].enabled = true;
                    m_MateSkill[0].sprite = GameUtility.GetSkillShowSpriteName(blocktype);
                    m_MateSkill[0].rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
                    m_MateSkill[0].rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
                    m_MateSkill[0].rectTransform.localScale = Vector3.one;
                    m_MateSkill[0].rectTransform.anchoredPosition = Vector2.zero;
                    // The remaining slots are hidden so icons from an earlier leader layout do not
                    // linger.
                    for (int i = 1; i < m_MateSkill.Count; i++)
                    {
                        m_MateSkill[i].enabled = false;
                    }
                }
                else
                {
                    for (int i = 0; i < m_MateSkill.Count; i++)
                    {
                        m_MateSkill[i].enabled = false;
                    }
                }
                return;
            }
            // A leader shows its own type, when not NONE, plus every added block. For example, an
            // own type with two added blocks gives 3 icons at anchors 0.1, 0.5 and 0.9. A count
            // outside 1 to 6 leaves MaxCount at 0, which hides every icon. m_MateSkill must hold
            // at least as many images as the count.
            int MaxCount = 0;
            int SkillCount = addedblock.Count;
            if (blocktype != BlockType.NONE)
            {
                SkillCount++;
            }

            // Each case pins the icons' anchors at fixed fractions across the row with zero
            // offset; only positions change here, while sprites and visibility are set below.
            switch (SkillCount)
            {
                case 1:
                    MaxCount = 1;
                    m_MateSkill[0].rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
                    m_MateSkill[0].rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
                    m_MateSkill[0].rectTransform.anchoredPosition = Vector2.zero;
                    break;
                case 2:
                    MaxCount = 2;
                    m_MateSkill[0].rectTransform.anchorMin = new Vector2(0.25f, 0.5f);
                    m_MateSkill[0].rectTransform.anchorMax = new Vector2(0.25f, 0.5f);
                    m_MateSkill[0].rectTransform.anchoredPosition = Vector2.zero;

                    m_MateSkill[1].rectTransform.anchorMin = new Vector2(0.75f, 0.5f);
                    m_MateSkill[1].rectTransform.anchorMax = new Vector2(0.75f, 0.5f);
                    m_MateSkill[1].rectTransform.anchoredPosition = Vector2.zero;
                    break;
                case 3:
                    MaxCount = 3;
                    m_MateSkill[0].rectTransform.anchorMin = new Vector2(0.1f, 0.5f);
                    m_MateSkill[0].rectTransform.anchorMax = new Vector2(0.1f, 0.5f);
                    m_MateSkill[0].rectTransform.anchoredPosition = Vector2.zero;

                    m_MateSkill[1].rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
                    m_MateSkill[1].rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
                    m_MateSkill[1].rectTransform.anchoredPosition = Vector2.zero;

                    m_MateSkill[2].rectTransform.anchorMin = new Vector2(0.9f, 0.5f);
                    m_MateSkill[2].rectTransform.anchorMax = new Vector2(0.9f, 0.5f);
                    m_MateSkill[2].rectTransform.anchoredPosition = Vector2.zero;
                    break;
                case 4:
                    MaxCount = 4;
                    m_MateSkill[0].rectTransform.anchorMin = new Vector2(0f, 0.5f);
                    m_MateSkill[0].rectTransform.anchorMax = new Vector2(0f, 0.5f);
                    m_MateSkill[0].rectTransform.anchoredPosition = Vector2.zero;

                    m_MateSkill[1].rectTransform.anchorMin = new Vector2(0.3f, 0.5f);
                    m_MateSkill[1].rectTransform.anchorMax = new Vector2(0.3f, 0.5f);
                    m_MateSkill[1].rectTransform.anchoredPosition = Vector2.zero;

                    m_MateSkill[2].rectTransform.anchorMin = new Vector2(0.6f, 0.5f);
                    m_MateSkill[2].rectTransform.anchorMax = new Vector2(0.6f, 0.5f);
                    m_MateSkill[2].rectTransform.anchoredPosition = Vector2.zero;

                    m_MateSkill[3].rectTransform.anchorMin = new Vector2(0.9f, 0.5f);
                    m_MateSkill[3].rectTransform.anchorMax = new Vector2(0.9f, 0.5f);
                    m_MateSkill[3].rectTransform.anchoredPosition = Vector2.zero;
                    break;
                case 5:
                    MaxCount = 5;
                    m_MateSkill[0].rectTransform.anchorMin = new Vector2(0f, 0.5f);
                    m_MateSkill[0].rectTransform.anchorMax = new Vector2(0f, 0.5f);
                    m_MateSkill[0].rectTransform.anchoredPosition = Vector2.zero;

                    m_MateSkill[1].rectTransform.anchorMin = new Vector2(0.25f, 0.5f);
                    m_MateSkill[1].rectTransform.anchorMax = new Vector2(0.25f, 0.5f);
                    m_MateSkill[1].rectTransform.anchoredPosition = Vector2.zero;

                    m_MateSkill[2].rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
                    m_MateSkill[2].rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
                    m_MateSkill[2].rectTransform.anchoredPosition = Vector2.zero;

                    m_MateSkill[3].rectTransform.anchorMin = new Vector2(0.75f, 0.5f);
                    m_MateSkill[3].rectTransform.anchorMax = new Vector2(0.75f, 0.5f);
                    m_MateSkill[3].rectTransform.anchoredPosition = Vector2.zero;

                    m_MateSkill[4].rectTransform.anchorMin = new Vector2(1f, 0.5f);
                    m_MateSkill[4].rectTransform.anchorMax = new Vector2(1f, 0.5f);
                    m_MateSkill[4].rectTransform.anchoredPosition = Vector2.zero;
                    break;
                case 6:
                    MaxCount = 6;
                    m_MateSkill[0].rectTransform.anchorMin = new Vector2(0f, 0.5f);
                    m_MateSkill[0].rectTransform.anchorMax = new Vector2(0f, 0.5f);
                    m_MateSkill[0].rectTransform.anchoredPosition = Vector2.zero;

                    m_MateSkill[1].rectTransform.anchorMin = new Vector2(0.16f, 0.5f);
                    m_MateSkill[1].rectTransform.anchorMax = new Vector2(0.16f, 0.5f);
                    m_MateSkill[1].rectTransform.anchoredPosition = Vector2.zero;

                    m_MateSkill[2].rectTransform.anchorMin = new Vector2(0.32f, 0.5f);
                    m_MateSkill[2].rectTransform.anchorMax = new Vector2(0.32f, 0.5f);
                    m_MateSkill[2].rectTransform.anchoredPosition = Vector2.zero;

                    m_MateSkill[3].rectTransform.anchorMin = new Vector2(0.48f, 0.5f);
                    m_MateSkill[3].rectTransform.anchorMax = new Vector2(0.48f, 0.5f);
                    m_MateSkill[3].rectTransform.anchoredPosition = Vector2.zero;

                    m_MateSkill[4].rectTransform.anchorMin = new Vector2(0.64f, 0.5f);
                    m_MateSkill[4].rectTransform.anchorMax = new Vector2(0.64f, 0.5f);
                    m_MateSkill[4].rectTransform.anchoredPosition = Vector2.zero;

                    m_MateSkill[5].rectTransform.anchorMin = new Vector2(0.8f, 0.5f);
                    m_MateSkill[5].rectTransform.anchorMax = new Vector2(0.8f, 0.5f);
                    m_MateSkill[5].rectTransform.anchoredPosition = Vector2.zero;
                    break;
            }



            // startfi is the first slot for added blocks and count walks addedblock, so with the
            // own type in slot 0, slot i shows addedblock[i - 1].
            int startfi = 0;
            int count = 0;
            // The MaxCount check means an out-of-range count never enables slot 0.
            if (blocktype != BlockType.NONE && MaxCount > 0)
            {
                m_MateSkill[0].enabled = true;
                m_MateSkill[0].sprite = GameUtility.GetSkillShowSpriteName(blocktype);
                startfi = 1;
            }
            for (int i = startfi; i < m_MateSkill.Count; i++)
            {
                // Slots at or past MaxCount are hidden, which covers icons left over from a larger
                // earlier layout.
                if (i < MaxCount)
                {
                    m_MateSkill[i].enabled = true;
                    m_MateSkill[i].sprite = GameUtility.GetSkillShowSpriteName(addedblock[count]);
                    count++;
                }
                else
                {
                    m_MateSkill[i].enabled = false;
                }
            }
        }

        /// <summary>
        /// Uses the target and both cameras without checks, so Init must have set them. The popup
        /// becomes a sibling of this UI at half scale, so later FixPos moves do not carry it along.
        /// A red DamageShow colour picks the red font and any other colour picks the blue one,
        /// while the text colour itself stays white.
        /// </summary>
        public void ShowDamage(DamageShow show)
        {
            Vector3 wordpos = m_TargetObj.position;
            Vector3 screenpos = m_BattleCamera.WorldToScreenPoint(wordpos);
            Vector3 guiPos = m_UICamera.ScreenToWorldPoint(screenpos);
            GameObject damageshow = PelviRio.Singleton<AssetManager>.Instance.LoadInstance("Battle_DamageShow", this.transform.parent, Vector3.zero, Vector3.zero, Vector3.one * 0.5f);
            if (damageshow != null)
            {
                damageshow.transform.position = new Vector3(guiPos.x, guiPos.y, 0);
                CharacterDamageShow shower = damageshow.GetComponent<CharacterDamageShow>();
                shower.Init();
                Text showtext = damageshow.GetComponent<Text>();
                showtext.text = show.text;
                showtext.color = Color.white;
                if (show.color == Color.red)
                {
                    showtext.font = shower.RedFont;
                }
                else
                {
                    showtext.font = shower.BlueFont;
                }
            }
        }

        /// <summary>
        /// Records a count for later display instead of showing it now; a second call for the same
        /// type before it is shown overwrites the first.
        /// </summary>
        public void ShowEliminateCountDelay(int Count, BlockType type)
        {
            if (!DelayEliminateCount.ContainsKey(type))
            {
                DelayEliminateCount.Add(type, Count);
            }
            else
            {
                DelayEliminateCount[type] = Count;
            }
        }

        /// <summary>
        /// Shows and removes a single entry, whichever the dictionary enumerates first. The break
        /// is required because moving the enumerator on after Remove would throw, since the
        /// dictionary has changed.
        /// </summary>
        public void ShowNextDelayEliminateCount()
        {
            foreach (KeyValuePair<BlockType, int> pair in DelayEliminateCount)
            {
                ShowEliminateCount(pair.Value, pair.Key);
                DelayEliminateCount.Remove(pair.Key);
                break;
            }
        }

        /// <summary>
        /// Places the popup half a world unit below the target and picks the prefab by the block
        /// type's numeric value, so a value of 3 loads Battle_EliminateCount_3. The popup is
        /// labelled with a plus sign, so a count of 5 shows +5.
        /// </summary>
        void ShowEliminateCount(int Count, BlockType type)
        {
            Vector3 wordpos = m_TargetObj.position - new Vector3(0, 0.5f, 0);
            Vector3 screenpos = m_BattleCamera.WorldToScreenPoint(wordpos);
            Vector3 guiPos = m_UICamera.ScreenToWorldPoint(screenpos);
            string assetstr = string.Format("Battle_EliminateCount_{0}", (int)type);
            GameObject damageshow = PelviRio.Singleton<AssetManager>.Instance.LoadInstance(assetstr);
            if (damageshow != null)
            {
                // SetParent keeps the world transform by default, so the local scale is set back
                // to one before the popup is placed in world space.
                damageshow.transform.SetParent(this.transform.parent);
                damageshow.transform.localScale = Vector3.one;
                damageshow.transform.position = new Vector3(guiPos.x, guiPos.y, 0);
                string text = string.Format("+{0}", Count);
                damageshow.GetComponent<CharacterEliminateShow>().Init(text);
            }
        }
    }
}
