/*
 * Holds the board's fixed constants and a set of stateless lookups over the BlockType, MatchType,
 * PanBlockType, TransporterType, SwitchType and FindBlockMethods enums. Most predicates cast an
 * int id straight to an enum and compare it with a listed set of members. A few read records from
 * the BlockInstanceDataManager, BlockTargetDataManager or BlockObstacleDataManager singletons, and
 * others classify an id by the leading digits of its decimal string. The converters map one of the
 * seven colour match types to the coloured variant of a block family (skill, shield, pill, bomb,
 * time, move, gift, crystal) and back, usually returning BlockType.None and logging when no
 * mapping exists. The only shared mutable state is the public SpecialBlockSizes dictionary and the
 * contents of the static arrays.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// A static class with no instance state. The const fields (SWITCHTIME, PANBUFFERHEIGHT, the
    /// screen sizes and the two names) are compiled into callers, while the static readonly fields
    /// are read at run time, so editing a const needs dependent code rebuilt. The id prefixes step
    /// by 6 from 140001 up to 140025. ORIGINPOINT's -319.5 equals -(9 × 71) / 2, that is PANWIDTH
    /// times BLOCKLENTH halved, but nothing computes it from them. SKILLTYPS holds 28 entries in
    /// four groups (T, L, V, H), each group listing the seven colours in the same order.
    /// </summary>
    public static class CoreDefine
    {
        #region 基础数值
        // 刷新时间
        public const float SWITCHTIME = .2f;

        public const int PANBUFFERHEIGHT = 1;

        // 颜色数量
        public static readonly int BLOCK_COLOR_COUNT = 6;
        // 普通格子的Id前缀
        public static readonly int NORMALBLOCKPREFIX = 140001;
        // 象征性目标的Id前缀
        public static readonly int TPREFIX = 140007;
        // 收集性目标的Id前缀
        public static readonly int LPREFIX = 140013;
        // 清除性目标的Id前缀
        public static readonly int VPREFIX = 140019;
        // 图鉴性目标的Id前缀
        public static readonly int HPREFIX = 140025;
        // 有几种MatchType
        public static readonly int MatchTypeCOUNT = 5;

        //场地高度
        public static readonly int PANHEIGHT = 9;
        //场地宽度
        public static readonly int PANWIDTH = 9;

        //游戏主场景中 结算模块的高度
        public static readonly int COMMANDBARHEIGHT = 7;

        /// <summary>
        /// 所有普通方块类型
        /// </summary>
        public static readonly BlockType[] NORMALTYPES = new BlockType[] {
			BlockType.Warrior,
			BlockType.Sniper,
			BlockType.Wizard,
			BlockType.Healer,
			BlockType.Supporter,
			BlockType.Assassin,
            BlockType.Black
        };

        /// <summary>
        /// 所有技能方块类型
        /// </summary>
        public static readonly BlockType[] SKILLTYPS = new BlockType[]{
            BlockType.Skill_Warrior_MatchT,
			BlockType.Skill_Sniper_MatchT,
			BlockType.Skill_Wizard_MatchT,
			BlockType.Skill_Healer_MatchT,
			BlockType.Skill_Supporter_MatchT,
			BlockType.Skill_Assassin_MatchT,
            BlockType.Skill_Black_MatchT,
                
			BlockType.Skill_Warrior_MatchL,
			BlockType.Skill_Sniper_MatchL,
			BlockType.Skill_Wizard_MatchL,
			BlockType.Skill_Healer_MatchL,
			BlockType.Skill_Supporter_MatchL,
			BlockType.Skill_Assassin_MatchL,
            BlockType.Skill_Black_MatchL,

            BlockType.Skill_Warrior_MatchV,
			BlockType.Skill_Sniper_MatchV,
			BlockType.Skill_Wizard_MatchV,
			BlockType.Skill_Healer_MatchV,
			BlockType.Skill_Supporter_MatchV,
			BlockType.Skill_Assassin_MatchV,
            BlockType.Skill_Black_MatchV,

            BlockType.Skill_Warrior_MatchH,
			BlockType.Skill_Sniper_MatchH,
			BlockType.Skill_Wizard_MatchH,
			BlockType.Skill_Healer_MatchH,
			BlockType.Skill_Supporter_MatchH,
			BlockType.Skill_Assassin_MatchH,
            BlockType.Skill_Black_MatchH,
		};

        /// <summary>
        /// 面板左下角点  设计稿原点
        /// </summary>
        public readonly static Vector3 ORIGINPOINT = new Vector3(-319.5f,-319.5f);

        /// <summary>
        /// 格子边长  设计稿
        /// </summary>
        public static readonly int BLOCKLENTH = 71;

        /// <summary>
        /// Declared as float, so arithmetic with them stays in float without casts. Like every
        /// const here, their values are baked into callers at build time.
        /// </summary>
        public const float SCREENWIDTH = 640f;
        public const float SCREENHEIGHT = 1136f;
        public const string MovePanName = "Pre_PanBlock_Move";
        public const string MovePan_EditorName = "Editor_PanBlock_Move";

        /// <summary>
        /// A static readonly Vector3 struct, so a read hands the caller a copy, and its components
        /// cannot be assigned through the field. The shared value therefore stays 10000 on every
        /// axis.
        /// </summary>
        public static readonly Vector3 MAXVECTOR3 = new Vector3(10000, 10000, 10000);

        #endregion

        #region 获取转变
        /// <summary>
        /// Maps a MatchType whose integer value lies in 1..6 onto consecutive normal-block ids
        /// starting at NORMALBLOCKPREFIX. Value 1 gives 140001, and value 3 gives 3 + 140001 - 1 =
        /// 140003. Any other value logs an error through PelviRio.GameDebug and falls back to
        /// 140001 instead of throwing.
        /// </summary>
        public static int GetIdFromType(MatchType type)
        {
            int RetId = 0;
            // The range is tested on the enum's underlying int, not on named members, so the
            // result depends on how MatchType is numbered.
            if ((int)type > 0 && (int)type <= 6)
            {
                RetId = (int)(type) + CoreDefine.NORMALBLOCKPREFIX - 1;
            }
            else
            {
                RetId = CoreDefine.NORMALBLOCKPREFIX;
                PelviRio.GameDebug.LogError("Error to get ID from type");
            }
            return RetId;
        }
        #endregion

        #region 特殊方块类型
        /// <summary>
        /// 是否是可消除的方块
        /// </summary>
        public static bool IsMatchable(int id)
        {
            // Resolves the id to its instance-data record and classifies it by the stored
            // MatchType, so the answer comes from the data tables rather than from the id's enum
            // value.
            BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(id);
            // A null record or one whose Id is 0 counts as not matchable, so an unknown id returns
            // false rather than throwing.
            if (data != null && data.Id != 0)
            {
                MatchType type = data.MatchData.MatchType;
                return IsMatchable(type);
            }
            return false;
        }

        /// <summary>
        /// Only the seven colour match types count; None and every other member return false.
        /// IsMatchable(int) funnels into this overload after its lookup.
        /// </summary>
        public static bool IsMatchable(MatchType type)
        {
            if (type == MatchType.Assassin ||
                type == MatchType.Healer ||
                type == MatchType.Sniper ||
                type == MatchType.Supporter ||
                type == MatchType.Warrior ||
                type == MatchType.Wizard ||
                type == MatchType.Black
               )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Looks up blockid's instance data and compares its MatchType with type. An unknown id or
        /// a record with Id 0 yields false, as in IsMatchable(int). Type itself is not checked for
        /// being a colour, so a non-colour MatchType still returns true when the record carries
        /// that same type.
        /// </summary>
        public static bool IsSameColor(MatchType type, int blockid)
        {
            bool retValue = false;
            BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(blockid);
            if (data != null && data.Id != 0 && data.MatchData.MatchType == type)
            {
                retValue = true;
            }
            return retValue;
        }

        /// <summary>
        /// Casts the id to PanBlockType and checks for Roll only, so the id must be that enum's
        /// numeric value.
        /// </summary>
        public static bool IsPanRoll(int id)
        {
            PanBlockType type = (PanBlockType)id;
            if (type == PanBlockType.Roll)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否是target匹配块
        /// </summary>
        public static bool IsTargetMatch(int id, int target)
        {
            // The target record lists which block ids count toward it. An unknown target gives a
            // null record, and the answer is then false.
            CoreBlockTargetData targetData = BlockTargetDataManager.Instance.GetData(target);
            if (targetData != null && targetData.MatchIDs.Contains(id))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否是场景方块
        /// </summary>
        public static bool IsObstacle(int id)
        {
            // Decided only by membership in the obstacle table, with no enum cast.
            return BlockObstacleDataManager.Instance.Contains(id);
        }

        /// <summary>
        /// 是否是技能
        /// </summary>
        public static bool IsSkill(int id)
        {
            // Reinterprets the id as a BlockType value and defers to the enum overload.
            BlockType idType = (BlockType)id;
            return IsSkill(idType);
        }

        public static bool IsSkill(BlockType type)
        {
            // Skill blocks are the T, L and four-in-a-row (H or V) families in all seven colours,
            // plus the single MatchFive type. For example, Skill_Black_MatchV passes through
            // IsFour.
            if (IsL(type) || IsFour(type) || IsT(type) || type == BlockType.MatchFive)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Covers the same families as IsSkill but leaves out MatchFive, so MatchFive returns true
        /// from IsSkill and false here.
        /// </summary>
        public static bool IsSkillAndNotFive(BlockType type)
        {
            if (IsL(type) || IsFour(type) || IsT(type))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The int form casts the id to BlockType and delegates, like IsSkill(int).
        /// </summary>
        public static bool IsSkillAndNotFive(int id)
        {
            BlockType idType = (BlockType)id;
            return IsSkillAndNotFive(idType);
        }

        /// <summary>
        /// 是否是礼物
        /// </summary>
        public static bool IsGift(int id)
        {
            // Eight gift types count: one per colour plus the extra Gift_SniperLuckStar. These are
            // the ids MatchTypeToGift hands out, with Sniper yielding two of them.
            BlockType idType = (BlockType)id;
            if (idType == BlockType.Gift_Assassion
                || idType == BlockType.Gift_Healer
                || idType == BlockType.Gift_Sniper
                || idType == BlockType.Gift_Support
                || idType == BlockType.Gift_Warrior
                || idType == BlockType.Gift_Wizard
                || idType == BlockType.Gift_SniperLuckStar
                || idType == BlockType.Gift_Black
                )
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 是否是能量块
        /// </summary>
        public static bool IsEnergy(int id)
        {
            // Only the single Energy type matches; it has no colour variants.
            BlockType idType = (BlockType)id;
            if (idType == BlockType.Energy)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否是装甲块
        /// </summary>
        public static bool IsShield(int id)
        {
            // The seven shield colours checked here are exactly the outputs of MatchTypeToShield
            // and the inputs that ShieldTypeToMatchType maps back.
            BlockType idType = (BlockType)id;
            if (idType == BlockType.Shield_Purple
                || idType == BlockType.Shield_Blue
                || idType == BlockType.Shield_Green
                || idType == BlockType.Shield_Red
                || idType == BlockType.Shield_White
                || idType == BlockType.Shield_Yellow
                || idType == BlockType.Shield_Black
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否是骨头方块
        /// </summary>
        public static bool IsBone(int id)
        {
            // True only for BlockType.Bone; no other member is compared.
            BlockType idType = (BlockType)id;
            bool IsTimeBlock = idType == BlockType.Bone;
            return IsTimeBlock;
        }

        /// <summary>
        /// 是否是特殊功能方块（目前只包括 时间增幅 + 行走步数增幅）
        /// </summary>
        public static bool IsAdd(int id)
        {
            // Unlike the enum-based IsAddTime and IsAddMove, this reads AddType from the block's
            // instance data, so any block configured with a non-None AddType counts. The lookup
            // result is dereferenced directly, so the id must have instance data.
            BlockInstanceData data = BlockInstanceDataManager.Instance.GetData(id);
            return data.AddType != AddType.None;
        }

        /// <summary>
        /// 是否是增时方块
        /// </summary>
        public static bool IsAddTime(int id)
        {
            // Matches the seven Time_ variants, the same set MatchTypeToAddTime produces.
            BlockType idType = (BlockType)id;
            if (idType == BlockType.Time_Healer
                || idType == BlockType.Time_Assassin
                || idType == BlockType.Time_Sniper
                || idType == BlockType.Time_Support
                || idType == BlockType.Time_Warrior
                || idType == BlockType.Time_Wizard
                || idType == BlockType.Time_Black
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否是增步方块
        /// </summary>
        public static bool IsAddMove(int id)
        {
            // Matches the seven Move_ variants, the same set MatchTypeToAddMove produces.
            BlockType idType = (BlockType)id;
            if (idType == BlockType.Move_Assassin
                || idType == BlockType.Move_Healer
                || idType == BlockType.Move_Sniper
                || idType == BlockType.Move_Support
                || idType == BlockType.Move_Warrior
                || idType == BlockType.Move_Wizard
                || idType == BlockType.Move_Black
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否是锁链块方块
        /// </summary>
        public static bool IsJam(int id)
        {
            // Treats the three Jam levels and the two Space levels of PanBlockType as one family.
            // The id is cast to PanBlockType, not BlockType.
            PanBlockType idType = (PanBlockType)id;
            if (idType == PanBlockType.Jamx1
                || idType == PanBlockType.Jamx2
                || idType == PanBlockType.Jamx3
                || idType == PanBlockType.Spacex1
                || idType == PanBlockType.Spacex2
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否是汁（橡树）
        /// </summary>
        public static bool IsJuice(int id)
        {
            // A single PanBlockType comparison against Juice.
            PanBlockType idType = (PanBlockType)id;
            return idType == PanBlockType.Juice;
        }


        /// <summary>
        /// Only six bomb colours are listed, with no Black entry. This matches MatchTypeToBomb,
        /// which logs and returns None for Black.
        /// </summary>
        public static bool IsBomb(int id)
        {
            BlockType idType = (BlockType)id;
            if (idType == BlockType.Bomb_Assassin
                || idType == BlockType.Bomb_Healer
                || idType == BlockType.Bomb_Sniper
                || idType == BlockType.Bomb_Support
                || idType == BlockType.Bomb_Warrior
                || idType == BlockType.Bomb_Wizard
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Cookie_1 to Cookie_5 all count. GetNextIdAfterEliminate steps each level above 1 down by
        /// one per elimination.
        /// </summary>
        public static bool IsCookie(int id)
        {
            BlockType idType = (BlockType)id;
            if (idType == BlockType.Cookie_1 ||
            idType == BlockType.Cookie_2 ||
            idType == BlockType.Cookie_3 ||
            idType == BlockType.Cookie_4 ||
            idType == BlockType.Cookie_5
            )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The four Frisbee levels count as collectible. None of them has a case in
        /// GetNextIdAfterEliminate.
        /// </summary>
        public static bool IsCollectBlock(int id)
        {
            BlockType idType = (BlockType)id;
            if (idType == BlockType.Frisbee1 ||
            idType == BlockType.Frisbee2 ||
            idType == BlockType.Frisbee3 ||
            idType == BlockType.Frisbee4
            )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Covers both members of the Infect pair and both members of the Inject...Two pair. Only
        /// Block_Infect_Source has a next stage in GetNextIdAfterEliminate.
        /// </summary>
        public static bool IsInjection(int id)
        {
            BlockType idType = (BlockType)id;
            if (idType == BlockType.Block_Infect_Source
                || idType == BlockType.Block_Infect_Target
                || idType == BlockType.Block_Inject_SourceTwo
                || idType == BlockType.Block_Inject_TargetTwo
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Includes the seven coloured crystals that NormalToCrystal produces, plus the colourless
        /// Crystal that IsCrystalRandom singles out.
        /// </summary>
        public static bool IsCrystal(int id)
        {
            BlockType idType = (BlockType)id;
            if (idType == BlockType.Crystal_Warrior
                || idType == BlockType.Crystal_Assassin
                || idType == BlockType.Crystal_Black
                || idType == BlockType.Crystal_Healer
                || idType == BlockType.Crystal_Sniper
                || idType == BlockType.Crystal_Support
                || idType == BlockType.Crystal_Wizard
                || idType == BlockType.Crystal
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches only the colourless Crystal, a subset of IsCrystal.
        /// </summary>
        public static bool IsCrystalRandom(int id)
        {
            BlockType idType = (BlockType)id;
            if (idType == BlockType.Crystal)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The two mole kinds, MoleNinja and MoleNormal, count.
        /// </summary>
        public static bool IsMole(int id)
        {
            BlockType idType = (BlockType)id;
            if (idType == BlockType.MoleNinja || idType == BlockType.MoleNormal)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The three cloud levels count. Cloud_2 and Cloud_3 also appear in IsMutilLifeBlock and
        /// step down in GetNextIdAfterEliminate.
        /// </summary>
        public static bool IsCloud(int id)
        {
            BlockType idType = (BlockType)id;
            if (idType == BlockType.Cloud_1
                || idType == BlockType.Cloud_2
                || idType == BlockType.Cloud_3
                )
            {
                return true;
            }
            return false;
        }

        public static bool IsBat(int id)
        {
            BlockType idType = (BlockType)id;

            return idType == BlockType.Bat;
        }

        public static bool IsBlankBlock(int id)
        {
            BlockType idType = (BlockType)id;
            return idType == BlockType.BlankBlock;
        }

        /// <summary>
        /// Only Lantern and Block_Owl count. The bear shapes sized in SpecialBlockSizes are keyed
        /// by BlockSpecialType and are not tested here.
        /// </summary>
        public static bool IsBigBlock(int id)
        {
            BlockType idType = (BlockType)id;
            if (idType == BlockType.Lantern ||
                idType == BlockType.Block_Owl)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The seven pill colours checked here are the outputs of MatchTypeToPill.
        /// </summary>
        public static bool IsPillBlock(int id)
        {
            BlockType idType = (BlockType)id;
            if (idType == BlockType.Pilll_Green
                || idType == BlockType.Pill_Purple
                || idType == BlockType.Pill_Black
                || idType == BlockType.Pill_Blue
                || idType == BlockType.Pill_Red
                || idType == BlockType.Pill_White
                || idType == BlockType.Pill_Yellow
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Also consulted by IsHadIdleAnim.
        /// </summary>
        public static bool IsRageBlock(int id)
        {
            BlockType idType = (BlockType)id;

            return idType == BlockType.Block_Rage;
        }

        /// <summary>
        /// A transporter endpoint of either direction counts.
        /// </summary>
        public static bool IsTransporter(TransporterType type)
        {
            return IsTransporterIn(type) || IsTransporterOut(type);
        }

        /// <summary>
        /// Checks the nine entrance members, In_0 to In_8.
        /// </summary>
        public static bool IsTransporterIn(TransporterType type)
        {
            if (type == TransporterType.In_0 ||
                type == TransporterType.In_1 ||
                type == TransporterType.In_2 ||
                type == TransporterType.In_3 ||
                type == TransporterType.In_4 ||
                type == TransporterType.In_5 ||
                type == TransporterType.In_6 ||
                type == TransporterType.In_7 ||
                type == TransporterType.In_8
                )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirrors IsTransporterIn for the exits, Out_0 to Out_8.
        /// </summary>
        public static bool IsTransporterOut(TransporterType type)
        {
            if (type == TransporterType.Out_0 ||
                type == TransporterType.Out_1 ||
                type == TransporterType.Out_2 ||
                type == TransporterType.Out_3 ||
                type == TransporterType.Out_4 ||
                type == TransporterType.Out_5 ||
                type == TransporterType.Out_6 ||
                type == TransporterType.Out_7 ||
                type == TransporterType.Out_8
                )
            {
                return true;

            }
            return false;
        }

        /// <summary>
        /// Pairs an entrance with an exit by the shared suffix of their enum names, compared from
        /// the first underscore on. In_3 gives "_3" and Out_3 gives "_3", a match, while In_3 with
        /// Out_4 compares "_3" to "_4" and fails. Swapped arguments fail the direction checks and
        /// return false.
        /// </summary>
        public static bool IsTransporterMatch(TransporterType inType, TransporterType outType)
        {
            if (IsTransporterIn(inType) && IsTransporterOut(outType))
            {
                string inString = inType.ToString();
                string outString = outType.ToString();
                if (!string.IsNullOrEmpty(inString) && !string.IsNullOrEmpty(outString))
                {
                    // Substring keeps the underscore, so the comparison is on "_N". The listed In_
                    // and Out_ names each contain one underscore.
                    return inString.Substring(inString.IndexOf('_')) == outString.Substring(outString.IndexOf("_"));
                }
            }
            return false;
        }

        /// <summary>
        /// Lists the multi-hit levels: clouds above level 1, cookies above level 1, and
        /// Block_Inject_SourceTwo. Cloud_2, Cloud_3 and Cookie_2..5 are the types
        /// GetNextIdAfterEliminate steps down. Block_Inject_SourceTwo has no case there and maps to
        /// None.
        /// </summary>
        public static bool IsMutilLifeBlock(int id)
        {
            BlockType idType = (BlockType)id;
            if (idType == BlockType.Cloud_2 ||
            idType == BlockType.Cloud_3 ||
            idType == BlockType.Cookie_2 ||
            idType == BlockType.Cookie_3 ||
            idType == BlockType.Cookie_4 ||
            idType == BlockType.Cookie_5 ||
            idType == BlockType.Block_Inject_SourceTwo
            )
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 消除后的下一个
        /// </summary>
        public static int GetNextIdAfterEliminate(int id)
        {
            // Each elimination lowers a cloud or cookie by one level (Cloud_3 to Cloud_2, Cookie_5
            // to Cookie_4) and turns Block_Infect_Source into Block_Infect_Target. Level-1 types
            // and every other id fall through with nextType still None, which marks the end of the
            // chain.
            BlockType type = (BlockType)id;
            BlockType nextType = BlockType.None;
            switch (type)
            {
                case BlockType.Cloud_2:
                    nextType = BlockType.Cloud_1;
                    break;
                case BlockType.Cloud_3:
                    nextType = BlockType.Cloud_2;
                    break;
                case BlockType.Cookie_2:
                    nextType = BlockType.Cookie_1;
                    break;
                case BlockType.Cookie_3:
                    nextType = BlockType.Cookie_2;
                    break;
                case BlockType.Cookie_4:
                    nextType = BlockType.Cookie_3;
                    break;
                case BlockType.Cookie_5:
                    nextType = BlockType.Cookie_4;
                    break;
                case BlockType.Block_Infect_Source:
                    nextType = BlockType.Block_Infect_Target;
                    break;

            }
            // Returns an int id so the result can be fed straight back into this method, as
            // GetLastIdAfterEliminate does.
            return (int)nextType;
        }

        /// <summary>
        /// Follows the stage chain and returns the last id before it ends. For example, Cookie_4 →
        /// Cookie_3 → Cookie_2 → Cookie_1 → end, so Cookie_1's id is returned. A type with no next
        /// stage returns the input id unchanged. The loop stops only on 0, so it relies on
        /// (int)BlockType.None being 0.
        /// </summary>
        public static int GetLastIdAfterEliminate(int id)
        {
            int lastId = 0;
            int nextId = id;
            // A do-while runs the body at least once, so lastId holds the input before the first
            // lookup.
            do
            {
                lastId = nextId;
                nextId = GetNextIdAfterEliminate(lastId);
            } while (nextId != 0);
            return lastId;
        }

        /// <summary>
        /// 是否是普通方块
        /// </summary>
        public static bool IsNormal(int id)
        {
            // Casts the id to BlockType and delegates to the enum overload.
            BlockType type = (BlockType)id;
            return IsNormal(type);
        }

        public static bool IsNormal(BlockType type)
        {
            // Only the seven plain colour block types count; skill, shield and other coloured
            // variants are not normal.
            if (type == BlockType.Warrior ||
                type == BlockType.Sniper ||
                type == BlockType.Healer ||
                type == BlockType.Supporter ||
                type == BlockType.Wizard ||
                type == BlockType.Assassin ||
                type == BlockType.Black)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Builds a new list on each call, so callers may modify it freely. Its order (Warrior,
        /// Sniper, Healer, Supporter, Wizard, Assassin, Black) matches GetAllMatchTypes index for
        /// index. It differs from NORMALTYPES, which puts Wizard third.
        /// </summary>
        public static List<BlockType> GetNormalBlock()
        {
            return new List<BlockType>(){BlockType.Warrior ,
                                            BlockType.Sniper ,
                                            BlockType.Healer ,
                                            BlockType.Supporter ,
                                            BlockType.Wizard ,
                                            BlockType.Assassin ,
                                            BlockType.Black};
        }

        /// <summary>
        /// 是否是板子方块
        /// </summary>
        public static bool IsPanBlock(int id)
        {
            // Classifies by the first two characters of the decimal id: 160001 becomes "160001",
            // which starts with "16". Any length counts, so 16 or 1600 also pass. Negative ids
            // start with "-" and never pass.
            string idString = id.ToString();
            return idString.StartsWith("16");
        }

        /// <summary>
        /// Only id 0 counts as random.
        /// </summary>
        public static bool IsRandomBlock(int id)
        {
            return id == 0;
        }

        /// <summary>
        /// 是否是普通格子
        /// </summary>
        public static bool IsBlock(int id)
        {
            // Applies the same prefix rule with "14". NORMALBLOCKPREFIX and the target prefixes
            // (140001 to 140025) all pass.
            string idString = id.ToString();
            return idString.StartsWith("14");
        }

        public static bool IsSpecial(int id)
        {
            // Uses the prefix "20". Ids from 200000 to 209999 also satisfy IsWeekBattle, so both
            // can be true for one id.
            string idString = id.ToString();
            return idString.StartsWith("20");
        }

        public static bool IsBuff(int id)
        {
            // Uses the same string-prefix rule with "70".
            string idString = id.ToString();
            return idString.StartsWith("70");
        }

        public static bool IsPropers(int id)
        {
            // Uses the same string-prefix rule with "90".
            string idString = id.ToString();
            return idString.StartsWith("90");
        }

        public static bool IsBelt(int id)
        {
            // Uses the same string-prefix rule with "23".
            string idString = id.ToString();
            return idString.StartsWith("23");
        }

        public static bool IsWeekBattle(int id)
        {
            // Uses a numeric threshold, not a prefix. Any id of 200000 or more passes, so 230000
            // or 700000 pass here as well as in IsBelt or IsBuff.
            return id >= 200000;
        }

        /// <summary>
        /// 找到特定类型的特殊块ID
        /// </summary>
        /// <param name="matchType">需要技能块的颜色</param>
        /// <param name="explodeType">查找的方式，也是说模拟触发的方式</param>
        public static BlockType NormalToSkill(MatchType matchType, FindBlockMethods explodeType)
        {
            // Chooses the skill family from the search shape: Column gives the V skill, Row the H
            // skill, X the T skill, and either square shape the L skill, all in matchType's
            // colour. For example, Healer with SquareSmall returns Skill_Healer_MatchL. Other
            // shapes, including Cross and the lean methods that IsLineMethod accepts, log an error
            // and return BlockType.None.
            BlockType retT = BlockType.None;
            switch (matchType)
            {
                case MatchType.Assassin:
                    if (explodeType == FindBlockMethods.Column)
                    {
                        retT = BlockType.Skill_Assassin_MatchV;
                    }
                    else if (explodeType == FindBlockMethods.Row)
                    {
                        retT = BlockType.Skill_Assassin_MatchH;
                    }
                    else if (explodeType == FindBlockMethods.X)
                    {
                        retT = BlockType.Skill_Assassin_MatchT;
                    }
                    else if (IsSquareMethod(explodeType))
                    {
                        retT = BlockType.Skill_Assassin_MatchL;
                    }
                    else
                    {
                        Debug.LogError("Error to Find Skill");
                    }
                    break;
                case MatchType.Healer:
                    if (explodeType == FindBlockMethods.Column)
                    {
                        retT = BlockType.Skill_Healer_MatchV;
                    }
                    else if (explodeType == FindBlockMethods.Row)
                    {
                        retT = BlockType.Skill_Healer_MatchH;
                    }
                    else if (explodeType == FindBlockMethods.X)
                    {
                        retT = BlockType.Skill_Healer_MatchT;
                    }
                    else if (IsSquareMethod(explodeType))
                    {
                        retT = BlockType.Skill_Healer_MatchL;
                    }
                    else
                    {
                        Debug.LogError("Error to Find Skill");
                    }
                    break;
                case MatchType.Sniper:
                    if (explodeType == FindBlockMethods.Column)
                    {
                        retT = BlockType.Skill_Sniper_MatchV;
                    }
                    else if (explodeType == FindBlockMethods.Row)
                    {
                        retT = BlockType.Skill_Sniper_MatchH;
                    }
                    else if (explodeType == FindBlockMethods.X)
                    {
                        retT = BlockType.Skill_Sniper_MatchT;
                    }
                    else if (IsSquareMethod(explodeType))
                    {
                        retT = BlockType.Skill_Sniper_MatchL;
                    }
                    else
                    {
                        Debug.LogError("Error to Find Skill");
                    }
                    break;
                case MatchType.Supporter:
                    if (explodeType == FindBlockMethods.Column)
                    {
                        retT = BlockType.Skill_Supporter_MatchV;
                    }
                    else if (explodeType == FindBlockMethods.Row)
                    {
                        retT = BlockType.Skill_Supporter_MatchH;
                    }
                    else if (explodeType == FindBlockMethods.X)
                    {
                        retT = BlockType.Skill_Supporter_MatchT;
                    }
                    else if (IsSquareMethod(explodeType))
                    {
                        retT = BlockType.Skill_Supporter_MatchL;
                    }
                    else
                    {
                        Debug.LogError("Error to Find Skill");
                    }
                    break;
                case MatchType.Warrior:
                    if (explodeType == FindBlockMethods.Column)
                    {
                        retT = BlockType.Skill_Warrior_MatchV;
                    }
                    else if (explodeType == FindBlockMethods.Row)
                    {
                        retT = BlockType.Skill_Warrior_MatchH;
                    }
                    else if (explodeType == FindBlockMethods.X)
                    {
                        retT = BlockType.Skill_Warrior_MatchT;
                    }
                    else if (IsSquareMethod(explodeType))
                    {
                        retT = BlockType.Skill_Warrior_MatchL;
                    }
                    else
                    {
                        Debug.LogError("Error to Find Skill");
                    }
                    break;
                case MatchType.Wizard:
                    if (explodeType == FindBlockMethods.Column)
                    {
                        retT = BlockType.Skill_Wizard_MatchV;
                    }
                    else if (explodeType == FindBlockMethods.Row)
                    {
                        retT = BlockType.Skill_Wizard_MatchH;
                    }
                    else if (explodeType == FindBlockMethods.X)
                    {
                        retT = BlockType.Skill_Wizard_MatchT;
                    }
                    else if (IsSquareMethod(explodeType))
                    {
                        retT = BlockType.Skill_Wizard_MatchL;
                    }
                    else
                    {
                        Debug.LogError("Error to Find Skill");
                    }
                    break;
                case MatchType.Black:
                    if (explodeType == FindBlockMethods.Column)
                    {
                        retT = BlockType.Skill_Black_MatchV;
                    }
                    else if (explodeType == FindBlockMethods.Row)
                    {
                        retT = BlockType.Skill_Black_MatchH;
                    }
                    else if (explodeType == FindBlockMethods.X)
                    {
                        retT = BlockType.Skill_Black_MatchT;
                    }
                    else if (IsSquareMethod(explodeType))
                    {
                        retT = BlockType.Skill_Black_MatchL;
                    }
                    else
                    {
                        Debug.LogError("Error to Find Skill");
                    }
                    break;
                // Reached by MatchType.None and any non-colour member; the result stays
                // BlockType.None.
                default:
                    Debug.LogError("Error to Find Skill");
                    break;
            }
            return retT;
        }

        /// <summary>
        /// Maps each colour to a shield: Assassin purple, Healer blue, Sniper yellow, Supporter
        /// red, Warrior green, Wizard white, Black black. Unmapped types log through Debug.Log, not
        /// LogError, and return None.
        /// </summary>
        public static BlockType MatchTypeToShield(MatchType type)
        {
            BlockType retT = BlockType.None;
            switch (type)
            {
                case MatchType.Assassin:
                    retT = BlockType.Shield_Purple;
                    break;
                case MatchType.Healer:
                    retT = BlockType.Shield_Blue;
                    break;
                case MatchType.Sniper:
                    retT = BlockType.Shield_Yellow;
                    break;
                case MatchType.Supporter:
                    retT = BlockType.Shield_Red;
                    break;
                case MatchType.Warrior:
                    retT = BlockType.Shield_Green;
                    break;
                case MatchType.Wizard:
                    retT = BlockType.Shield_White;
                    break;
                case MatchType.Black:
                    retT = BlockType.Shield_Black;
                    break;
                default:
                    Debug.Log("Match To Shield Error !");
                    break;
            }
            return retT;
        }

        /// <summary>
        /// The exact inverse of MatchTypeToShield. A non-shield input returns MatchType.None
        /// silently, without logging.
        /// </summary>
        public static MatchType ShieldTypeToMatchType(BlockType type)
        {
            MatchType retT = MatchType.None;
            switch (type)
            {
                case BlockType.Shield_Purple:
                    retT = MatchType.Assassin;
                    break;
                case BlockType.Shield_Blue:
                    retT = MatchType.Healer;
                    break;
                case BlockType.Shield_Yellow:
                    retT = MatchType.Sniper;
                    break;
                case BlockType.Shield_Red:
                    retT = MatchType.Supporter;
                    break;
                case BlockType.Shield_Green:
                    retT = MatchType.Warrior;
                    break;
                case BlockType.Shield_White:
                    retT = MatchType.Wizard;
                    break;
                case BlockType.Shield_Black:
                    retT = MatchType.Black;
                    break;
                default:
                    break;
            }
            return retT;
        }

        /// <summary>
        /// Returns a fresh list because one colour can have several gift types: Sniper yields
        /// Gift_Sniper and Gift_SniperLuckStar, and every other colour yields one. An unmapped type
        /// gives an empty list after a Debug.Log, so callers must handle a Count of 0.
        /// </summary>
        public static List<int> MatchTypeToGift(MatchType type)
        {
            List<int> retList = new List<int>();
            switch (type)
            {
                case MatchType.Assassin:
                    retList.Add((int)BlockType.Gift_Assassion);
                    break;
                case MatchType.Healer:
                    retList.Add((int)BlockType.Gift_Healer);
                    break;
                case MatchType.Sniper:
                    retList.Add((int)BlockType.Gift_Sniper);
                    retList.Add((int)BlockType.Gift_SniperLuckStar);
                    break;
                case MatchType.Supporter:
                    retList.Add((int)BlockType.Gift_Support);
                    break;
                case MatchType.Warrior:
                    retList.Add((int)BlockType.Gift_Warrior);
                    break;
                case MatchType.Wizard:
                    retList.Add((int)BlockType.Gift_Wizard);
                    break;
                case MatchType.Black:
                    retList.Add((int)BlockType.Gift_Black);
                    break;
                default:
                    Debug.Log("Match To Gift Error !");
                    break;
            }
            return retList;
        }

        /// <summary>
        /// Has no Black case, so Black and any other unmapped value log through Debug.Log and
        /// return None.
        /// </summary>
        public static BlockType MatchTypeToBomb(MatchType type)
        {
            BlockType retT = BlockType.None;
            switch (type)
            {
                case MatchType.Assassin:
                    retT = BlockType.Bomb_Assassin;
                    break;
                case MatchType.Healer:
                    retT = BlockType.Bomb_Healer;
                    break;
                case MatchType.Sniper:
                    retT = BlockType.Bomb_Sniper;
                    break;
                case MatchType.Supporter:
                    retT = BlockType.Bomb_Support;
                    break;
                case MatchType.Warrior:
                    retT = BlockType.Bomb_Warrior;
                    break;
                case MatchType.Wizard:
                    retT = BlockType.Bomb_Wizard;
                    break;
                default:
                    Debug.Log("Match To Bomb Error !");
                    break;
            }
            return retT;
        }

        /// <summary>
        /// Uses the same colour scheme as the shields: Assassin purple, Healer blue, Warrior green,
        /// and so on.
        /// </summary>
        public static BlockType MatchTypeToPill(MatchType type)
        {
            BlockType retT = BlockType.None;
            switch (type)
            {
                case MatchType.Assassin:
                    retT = BlockType.Pill_Purple;
                    break;
                case MatchType.Healer:
                    retT = BlockType.Pill_Blue;
                    break;
                case MatchType.Sniper:
                    retT = BlockType.Pill_Yellow;
                    break;
                case MatchType.Supporter:
                    retT = BlockType.Pill_Red;
                    break;
                case MatchType.Warrior:
                    retT = BlockType.Pilll_Green;
                    break;
                case MatchType.Wizard:
                    retT = BlockType.Pill_White;
                    break;
                case MatchType.Black:
                    retT = BlockType.Pill_Black;
                    break;
                default:
                    Debug.Log("Match To Pill Error !");
                    break;
            }
            return retT;
        }

        /// <summary>
        /// Unlike the shield, gift, bomb and pill converters, a miss here logs through LogError.
        /// </summary>
        public static BlockType MatchTypeToAddTime(MatchType type)
        {
            BlockType retT = BlockType.None;
            switch (type)
            {
                case MatchType.Assassin:
                    retT = BlockType.Time_Assassin;
                    break;
                case MatchType.Healer:
                    retT = BlockType.Time_Healer;
                    break;
                case MatchType.Sniper:
                    retT = BlockType.Time_Sniper;
                    break;
                case MatchType.Supporter:
                    retT = BlockType.Time_Support;
                    break;
                case MatchType.Warrior:
                    retT = BlockType.Time_Warrior;
                    break;
                case MatchType.Wizard:
                    retT = BlockType.Time_Wizard;
                    break;
                case MatchType.Black:
                    retT = BlockType.Time_Black;
                    break;
                default:
                    Debug.LogError("Match Type to Add Time Error");
                    break;
            }
            return retT;
        }

        /// <summary>
        /// Maps each colour to its Move_ variant, and a miss logs through LogError as in
        /// MatchTypeToAddTime.
        /// </summary>
        public static BlockType MatchTypeToAddMove(MatchType type)
        {
            BlockType retT = BlockType.None;
            switch (type)
            {
                case MatchType.Assassin:
                    retT = BlockType.Move_Assassin;
                    break;
                case MatchType.Healer:
                    retT = BlockType.Move_Healer;
                    break;
                case MatchType.Sniper:
                    retT = BlockType.Move_Sniper;
                    break;
                case MatchType.Supporter:
                    retT = BlockType.Move_Support;
                    break;
                case MatchType.Warrior:
                    retT = BlockType.Move_Warrior;
                    break;
                case MatchType.Wizard:
                    retT = BlockType.Move_Wizard;
                    break;
                case MatchType.Black:
                    retT = BlockType.Move_Black;
                    break;
                default:
                    Debug.LogError("Match Type to Add Move Error");
                    break;
            }
            return retT;
        }

        /// <summary>
        /// Returns the colour's T skill as an int. An unknown type logs its name and returns
        /// (int)BlockType.None. GetBlockSkillID reaches the same T types through NormalToSkill with
        /// FindBlockMethods.X.
        /// </summary>
        public static int MatchTypeToTType(MatchType type)
        {
            BlockType retT;
            switch (type)
            {
                case MatchType.Warrior:
                    retT = BlockType.Skill_Warrior_MatchT;
                    break;
                case MatchType.Sniper:
                    retT = BlockType.Skill_Sniper_MatchT;
                    break;
                case MatchType.Wizard:
                    retT = BlockType.Skill_Wizard_MatchT;
                    break;
                case MatchType.Healer:
                    retT = BlockType.Skill_Healer_MatchT;
                    break;
                case MatchType.Supporter:
                    retT = BlockType.Skill_Supporter_MatchT;
                    break;
                case MatchType.Assassin:
                    retT = BlockType.Skill_Assassin_MatchT;
                    break;
                case MatchType.Black:
                    retT = BlockType.Skill_Black_MatchT;
                    break;
                default:
                    Debug.LogError("Wrong match type: " + type.ToString());
                    retT = BlockType.None;
                    break;
            }
            return (int)retT;
        }

        /// <summary>
        /// Returns the colour's normal block as an int. GetAllMatchTypes entry i maps to
        /// GetNormalBlock entry i, so Healer, third in one list, gives Healer, third in the other.
        /// </summary>
        public static int MatchTypeToBlockType(MatchType type)
        {
            BlockType retT;
            switch (type)
            {
                case MatchType.Warrior:
                    retT = BlockType.Warrior;
                    break;
                case MatchType.Sniper:
                    retT = BlockType.Sniper;
                    break;
                case MatchType.Wizard:
                    retT = BlockType.Wizard;
                    break;
                case MatchType.Healer:
                    retT = BlockType.Healer;
                    break;
                case MatchType.Supporter:
                    retT = BlockType.Supporter;
                    break;
                case MatchType.Assassin:
                    retT = BlockType.Assassin;
                    break;
                case MatchType.Black:
                    retT = BlockType.Black;
                    break;
                default:
                    Debug.LogError("Wrong type to get skill : " + type.ToString());
                    retT = BlockType.None;
                    break;
            }
            return (int)retT;
        }

        /// <summary>
        /// Picks the skill a match shape creates: MatchT uses the X shape (T skill), MatchL uses
        /// SquareBig (L skill), MatchFourV uses Column (V skill), and MatchFourH uses Row (H
        /// skill). For example, Wizard with MatchFourH gives Skill_Wizard_MatchH. MatchFive ignores
        /// type. Any other method logs and returns (int)None.
        /// </summary>
        public static int GetBlockSkillID(MatchType type, Garvibex.Core.MatchMethod method)
        {
            BlockType retT = BlockType.None;
            switch (method)
            {
                case Garvibex.Core.MatchMethod.MatchT:
                    retT = NormalToSkill(type, FindBlockMethods.X);
                    break;
                case Garvibex.Core.MatchMethod.MatchL:
                    // SquareBig only serves as a key for NormalToSkill; SquareSmall would select
                    // the same L skill, since IsSquareMethod accepts both.
                    retT = NormalToSkill(type, FindBlockMethods.SquareBig);
                    break;
                case Garvibex.Core.MatchMethod.MatchFourV:
                    retT = NormalToSkill(type, FindBlockMethods.Column);
                    break;
                case Garvibex.Core.MatchMethod.MatchFourH:
                    retT = NormalToSkill(type, FindBlockMethods.Row);
                    break;
                case Garvibex.Core.MatchMethod.MatchFive:
                    retT = BlockType.MatchFive;
                    break;
                default:
                    Debug.LogError("Please check the method ");
                    break;
            }
            return (int)retT;
        }


        /// <summary>
        /// 所有普通方块类型
        /// </summary>
        public static List<MatchType> GetAllMatchTypes()
        {
            // Returns a fresh list of the seven colour types on each call, in the same order as
            // GetNormalBlock.
            return new List<MatchType>(){MatchType.Warrior ,
			                            MatchType.Sniper ,
			                            MatchType.Healer ,
			                            MatchType.Supporter,
			                            MatchType.Wizard ,
			                            MatchType.Assassin,
                                        MatchType.Black};
        }


        #endregion

        #region 方块类型转换

        /// <summary>
        /// Takes a normal BlockType, not a MatchType, and returns its coloured crystal; Supporter
        /// maps to Crystal_Support. Any other input, including skill types, logs an error and
        /// returns None rather than the colourless Crystal.
        /// </summary>
        public static BlockType NormalToCrystal(BlockType type)
        {
            BlockType retT = BlockType.None;
            switch (type)
            {
                case BlockType.Warrior:
                    retT = BlockType.Crystal_Warrior;
                    break;
                case BlockType.Sniper:
                    retT = BlockType.Crystal_Sniper;
                    break;
                case BlockType.Wizard:
                    retT = BlockType.Crystal_Wizard;
                    break;
                case BlockType.Healer:
                    retT = BlockType.Crystal_Healer;
                    break;
                case BlockType.Supporter:
                    retT = BlockType.Crystal_Support;
                    break;
                case BlockType.Assassin:
                    retT = BlockType.Crystal_Assassin;
                    break;
                case BlockType.Black:
                    retT = BlockType.Crystal_Black;
                    break;
                default:
                    Debug.LogError("Wrong type to Crystal : " + type.ToString());
                    retT = BlockType.None;
                    break;
            }
            return retT;
        }
        /// <summary>
        /// Casts the id to BlockType and delegates to the enum overload.
        /// </summary>
        public static bool IsT(int id)
        {
            return IsT((BlockType)id);
        }

        public static bool IsT(BlockType type)
        {
            // Checks the seven T skills, one per colour. They are also the first seven entries of
            // SKILLTYPS.
            if (type == BlockType.Skill_Warrior_MatchT ||
                type == BlockType.Skill_Sniper_MatchT ||
                type == BlockType.Skill_Wizard_MatchT ||
                type == BlockType.Skill_Healer_MatchT ||
                type == BlockType.Skill_Supporter_MatchT ||
                type == BlockType.Skill_Assassin_MatchT ||
                type == BlockType.Skill_Black_MatchT
               )
            {
                return true;
            }
            return false;
        }
        public static bool IsFour(int id)
        {
            return IsFour((BlockType)id);
        }

        /// <summary>
        /// Both the H and V variants count as four-match skills, fourteen types in all.
        /// </summary>
        public static bool IsFour(BlockType type)
        {
            if (type == BlockType.Skill_Warrior_MatchH ||
                type == BlockType.Skill_Warrior_MatchV ||

                type == BlockType.Skill_Sniper_MatchH ||
                type == BlockType.Skill_Sniper_MatchV ||

                type == BlockType.Skill_Wizard_MatchH ||
                type == BlockType.Skill_Wizard_MatchV ||

                type == BlockType.Skill_Healer_MatchH ||
                type == BlockType.Skill_Healer_MatchV ||

                type == BlockType.Skill_Supporter_MatchH ||
                type == BlockType.Skill_Supporter_MatchV ||

                type == BlockType.Skill_Assassin_MatchH ||
                type == BlockType.Skill_Assassin_MatchV ||

                type == BlockType.Skill_Black_MatchH ||
                type == BlockType.Skill_Black_MatchV
               )
            {
                return true;
            }
            return false;
        }

        public static bool IsL(int id)
        {
            return IsL((BlockType)id);
        }
        /// <summary>
        /// Checks the seven L skills, one per colour.
        /// </summary>
        public static bool IsL(BlockType type)
        {
            if (type == BlockType.Skill_Wizard_MatchL ||
                type == BlockType.Skill_Sniper_MatchL ||
                type == BlockType.Skill_Warrior_MatchL ||
                type == BlockType.Skill_Healer_MatchL ||
                type == BlockType.Skill_Supporter_MatchL ||
                type == BlockType.Skill_Assassin_MatchL ||
                type == BlockType.Skill_Black_MatchL)
            {
                return true;
            }
            return false;
        }
        public static bool IsFive(int id)
        {
            BlockType type = (BlockType)id;
            return IsFive(type);
        }

        /// <summary>
        /// Only BlockType.MatchFive counts; it has no colour.
        /// </summary>
        public static bool IsFive(BlockType type)
        {
            if (type == BlockType.MatchFive)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True for MatchFive and for the rage block. It casts once for IsFive but passes the raw
        /// int to IsRageBlock, which casts again, so both see the same value.
        /// </summary>
        public static bool IsHadIdleAnim(int id)
        {
            BlockType type = (BlockType)id;
            return IsFive(type) || IsRageBlock(id);
        }

        /// <summary>
        /// Lists the two four-match skills of a normal block's colour, H first and then V. A
        /// non-normal id returns an empty list without logging, unlike NormalToSkill(int).
        /// </summary>
        public static List<BlockType> NormalToFour(int id)
        {
            List<BlockType> retList = new List<BlockType>();
            BlockType type = (BlockType)id;
            switch (type)
            {
                case BlockType.Assassin:
                    retList.Add(BlockType.Skill_Assassin_MatchH);
                    retList.Add(BlockType.Skill_Assassin_MatchV);
                    break;
                case BlockType.Healer:
                    retList.Add(BlockType.Skill_Healer_MatchH);
                    retList.Add(BlockType.Skill_Healer_MatchV);
                    break;
                case BlockType.Sniper:
                    retList.Add(BlockType.Skill_Sniper_MatchH);
                    retList.Add(BlockType.Skill_Sniper_MatchV);
                    break;
                case BlockType.Supporter:
                    retList.Add(BlockType.Skill_Supporter_MatchH);
                    retList.Add(BlockType.Skill_Supporter_MatchV);
                    break;
                case BlockType.Warrior:
                    retList.Add(BlockType.Skill_Warrior_MatchH);
                    retList.Add(BlockType.Skill_Warrior_MatchV);
                    break;
                case BlockType.Wizard:
                    retList.Add(BlockType.Skill_Wizard_MatchH);
                    retList.Add(BlockType.Skill_Wizard_MatchV);
                    break;
                case BlockType.Black:
                    retList.Add(BlockType.Skill_Black_MatchH);
                    retList.Add(BlockType.Skill_Black_MatchV);
                    break;
                default:
                    break;
            }
            return retList;
        }

        /// <summary>
        /// Returns all four skills of a normal block's colour in the order H, L, T, V. For example,
        /// Black gives Skill_Black_MatchH, _MatchL, _MatchT and _MatchV. An id that is not one of
        /// the seven normal types logs an error and gives an empty list.
        /// </summary>
        public static List<BlockType> NormalToSkill(int id)
        {
            List<BlockType> retList = new List<BlockType>();
            BlockType type = (BlockType)id;
            switch (type)
            {
                case BlockType.Assassin:
                    retList.Add(BlockType.Skill_Assassin_MatchH);
                    retList.Add(BlockType.Skill_Assassin_MatchL);
                    retList.Add(BlockType.Skill_Assassin_MatchT);
                    retList.Add(BlockType.Skill_Assassin_MatchV);
                    break;
                case BlockType.Healer:
                    retList.Add(BlockType.Skill_Healer_MatchH);
                    retList.Add(BlockType.Skill_Healer_MatchL);
                    retList.Add(BlockType.Skill_Healer_MatchT);
                    retList.Add(BlockType.Skill_Healer_MatchV);
                    break;
                case BlockType.Sniper:
                    retList.Add(BlockType.Skill_Sniper_MatchH);
                    retList.Add(BlockType.Skill_Sniper_MatchL);
                    retList.Add(BlockType.Skill_Sniper_MatchT);
                    retList.Add(BlockType.Skill_Sniper_MatchV);
                    break;
                case BlockType.Supporter:
                    retList.Add(BlockType.Skill_Supporter_MatchH);
                    retList.Add(BlockType.Skill_Supporter_MatchL);
                    retList.Add(BlockType.Skill_Supporter_MatchT);
                    retList.Add(BlockType.Skill_Supporter_MatchV);
                    break;
                case BlockType.Warrior:
                    retList.Add(BlockType.Skill_Warrior_MatchH);
                    retList.Add(BlockType.Skill_Warrior_MatchL);
                    retList.Add(BlockType.Skill_Warrior_MatchT);
                    retList.Add(BlockType.Skill_Warrior_MatchV);
                    break;
                case BlockType.Wizard:
                    retList.Add(BlockType.Skill_Wizard_MatchH);
                    retList.Add(BlockType.Skill_Wizard_MatchL);
                    retList.Add(BlockType.Skill_Wizard_MatchT);
                    retList.Add(BlockType.Skill_Wizard_MatchV);
                    break;
                case BlockType.Black:
                    retList.Add(BlockType.Skill_Black_MatchH);
                    retList.Add(BlockType.Skill_Black_MatchL);
                    retList.Add(BlockType.Skill_Black_MatchT);
                    retList.Add(BlockType.Skill_Black_MatchV);
                    break;
                default:
                    Debug.LogError("Normal to Skill Error" + type.ToString());
                    break;
            }
            return retList;
        }

        /// <summary>
        /// 技能块转换普通方块
        /// </summary>
        public static BlockType SkillToNormal(int id)
        {
            // Casts the id to BlockType and delegates to the enum overload.
            BlockType idType = (BlockType)id;
            return SkillToNormal(idType);
        }

        /// <summary>
        /// Drops the skill shape and keeps the colour: each of a colour's four skills yields that
        /// colour's normal type. Normal blocks, MatchFive and other types log an error and return
        /// None. Use GetSkillType when normal blocks should pass through unchanged.
        /// </summary>
        public static BlockType SkillToNormal(BlockType type)
        {
            BlockType retT = BlockType.None;
            switch (type)
            {
                case BlockType.Skill_Assassin_MatchT:
                case BlockType.Skill_Assassin_MatchL:
                case BlockType.Skill_Assassin_MatchV:
                case BlockType.Skill_Assassin_MatchH:
                    retT = BlockType.Assassin;
                    break;
                case BlockType.Skill_Healer_MatchT:
                case BlockType.Skill_Healer_MatchL:
                case BlockType.Skill_Healer_MatchV:
                case BlockType.Skill_Healer_MatchH:
                    retT = BlockType.Healer;
                    break;
                case BlockType.Skill_Sniper_MatchT:
                case BlockType.Skill_Sniper_MatchL:
                case BlockType.Skill_Sniper_MatchV:
                case BlockType.Skill_Sniper_MatchH:
                    retT = BlockType.Sniper;
                    break;
                case BlockType.Skill_Supporter_MatchT:
                case BlockType.Skill_Supporter_MatchL:
                case BlockType.Skill_Supporter_MatchV:
                case BlockType.Skill_Supporter_MatchH:
                    retT = BlockType.Supporter;
                    break;
                case BlockType.Skill_Warrior_MatchT:
                case BlockType.Skill_Warrior_MatchL:
                case BlockType.Skill_Warrior_MatchV:
                case BlockType.Skill_Warrior_MatchH:
                    retT = BlockType.Warrior;
                    break;
                case BlockType.Skill_Wizard_MatchT:
                case BlockType.Skill_Wizard_MatchL:
                case BlockType.Skill_Wizard_MatchV:
                case BlockType.Skill_Wizard_MatchH:
                    retT = BlockType.Wizard;
                    break;
                case BlockType.Skill_Black_MatchT:
                case BlockType.Skill_Black_MatchL:
                case BlockType.Skill_Black_MatchV:
                case BlockType.Skill_Black_MatchH:
                    retT = BlockType.Black;
                    break;
                default:
                    Debug.LogError("Please Check Input type");
                    break;
            }
            return retT;
        }

        /// <summary>
        /// Returns the colour base of a block. A normal type comes back as is, and a skill type
        /// maps to its normal type as in SkillToNormal. Anything else, including MatchFive, yields
        /// None silently, because the switch has no default case.
        /// </summary>
        public static BlockType GetSkillType(BlockType blockType)
        {
            BlockType retV = BlockType.None;
            if (blockType == BlockType.Warrior
                || blockType == BlockType.Sniper
                || blockType == BlockType.Wizard
                || blockType == BlockType.Healer
                || blockType == BlockType.Supporter
                || blockType == BlockType.Assassin
                || blockType == BlockType.Black
                )
            {
                // Normal types pass through unchanged; for example, Sniper returns Sniper.
                retV = blockType;
            }
            else
            {
                switch (blockType)
                {
                    case BlockType.Skill_Assassin_MatchT:
                    case BlockType.Skill_Assassin_MatchL:
                    case BlockType.Skill_Assassin_MatchV:
                    case BlockType.Skill_Assassin_MatchH:
                        retV = BlockType.Assassin;
                        break;
                    case BlockType.Skill_Healer_MatchT:
                    case BlockType.Skill_Healer_MatchL:
                    case BlockType.Skill_Healer_MatchV:
                    case BlockType.Skill_Healer_MatchH:
                        retV = BlockType.Healer;
                        break;
                    case BlockType.Skill_Sniper_MatchT:
                    case BlockType.Skill_Sniper_MatchL:
                    case BlockType.Skill_Sniper_MatchV:
                    case BlockType.Skill_Sniper_MatchH:
                        retV = BlockType.Sniper;
                        break;
                    case BlockType.Skill_Supporter_MatchT:
                    case BlockType.Skill_Supporter_MatchL:
                    case BlockType.Skill_Supporter_MatchV:
                    case BlockType.Skill_Supporter_MatchH:
                        retV = BlockType.Supporter;
                        break;
                    case BlockType.Skill_Warrior_MatchT:
                    case BlockType.Skill_Warrior_MatchL:
                    case BlockType.Skill_Warrior_MatchV:
                    case BlockType.Skill_Warrior_MatchH:
                        retV = BlockType.Warrior;
                        break;
                    case BlockType.Skill_Wizard_MatchT:
                    case BlockType.Skill_Wizard_MatchL:
                    case BlockType.Skill_Wizard_MatchV:
                    case BlockType.Skill_Wizard_MatchH:
                        retV = BlockType.Wizard;
                        break;
                    case BlockType.Skill_Black_MatchT:
                    case BlockType.Skill_Black_MatchL:
                    case BlockType.Skill_Black_MatchV:
                    case BlockType.Skill_Black_MatchH:
                        retV = BlockType.Black;
                        break;

                }
            }
            return retV;
        }
        #endregion

        #region 状态方法
        /// <summary>
        /// True for the ten SwitchType pairings of Five, Four, T and L, counting each kind paired
        /// with itself. Every other SwitchType returns false.
        /// </summary>
        public static bool ISGroupSwitch(Garvibex.Core.SwitchType type)
        {
            bool retV = false;
            switch (type)
            {
                case Garvibex.Core.SwitchType.FiveFive:
                case Garvibex.Core.SwitchType.FourFour:
                case Garvibex.Core.SwitchType.TT:
                case Garvibex.Core.SwitchType.LL:
                case Garvibex.Core.SwitchType.FiveFour:
                case Garvibex.Core.SwitchType.FiveT:
                case Garvibex.Core.SwitchType.FiveL:
                case Garvibex.Core.SwitchType.FourT:
                case Garvibex.Core.SwitchType.FourL:
                case Garvibex.Core.SwitchType.TL:
                    retV = true;
                    break;
            }
            return retV;
        }

        /// <summary>
        /// Covers the four pairings that contain Five: FiveFive, FiveFour, FiveT and FiveL.
        /// </summary>
        public static bool IsGroupFive(Garvibex.Core.SwitchType type)
        {
            bool retV = false;
            switch (type)
            {
                case Garvibex.Core.SwitchType.FiveFive:
                case Garvibex.Core.SwitchType.FiveFour:
                case Garvibex.Core.SwitchType.FiveT:
                case Garvibex.Core.SwitchType.FiveL:
                    retV = true;
                    break;
            }
            return retV;
        }
        /// <summary>
        /// Narrows IsGroupFive to FiveFour, FiveT and FiveL. Both conditions must hold, so their
        /// order does not change the result.
        /// </summary>
        public static bool IsGroupFiveAndNotFiveFive(Core.SwitchType type)
        {
            return type != Garvibex.Core.SwitchType.FiveFive && IsGroupFive(type);
        }
        /// <summary>
        /// 判定是不是直线类型
        /// </summary>
        public static bool IsLineMethod(FindBlockMethods method)
        {
            // Six methods count as line shapes: Column, Row, X, Cross and both leans. SquareSmall
            // and SquareBig belong to IsSquareMethod instead, so no method is in both sets.
            bool isLine = false;
            if (method == FindBlockMethods.Column
                || method == FindBlockMethods.Row
                || method == FindBlockMethods.X
                || method == FindBlockMethods.Cross
                || method == FindBlockMethods.LeftLean
                || method == FindBlockMethods.RightLean
                )
            {
                isLine = true;
            }
            return isLine;
        }
        /// <summary>
        /// NormalToSkill uses this to map either square shape to the L skill.
        /// </summary>
        public static bool IsSquareMethod(FindBlockMethods method)
        {
            bool isSquare = false;
            if (method == FindBlockMethods.SquareSmall
                || method == FindBlockMethods.SquareBig
                )
            {
                isSquare = true;
            }
            return isSquare;
        }
        #endregion

        /// <summary>
        /// Public, not readonly and mutable, so any code can replace the dictionary or add and
        /// change entries, and the change is seen everywhere. Keys are bear shapes; each BlockSize
        /// takes the two numbers in the order shown. Bear_TwoFour holds (2,4), and Bear_FourTwo
        /// holds the swapped (4,2).
        /// </summary>
        public static Dictionary<BlockSpecialType, BlockSize> SpecialBlockSizes = new Dictionary<BlockSpecialType, BlockSize>()
        {
            {BlockSpecialType.Bear_TwoFour, new BlockSize(2,4)},
            {BlockSpecialType.Bear_FourTwo, new BlockSize(4,2)},
            {BlockSpecialType.Bear_OneTwo, new BlockSize(1,2)},
            {BlockSpecialType.Bear_TweOne, new BlockSize(2,1)},
        };

        /// <summary>
        /// Lists the four orthogonal unit steps, the two along the first axis before the two along
        /// the second. The field is readonly but the array is not, so its elements can still be
        /// overwritten.
        /// </summary>
        public static readonly Coordinate[] DIRCOORDINATE = new Coordinate[]
        {
            new Coordinate(-1, 0),
            new Coordinate(1, 0),
            new Coordinate(0, 1),
            new Coordinate(0, -1),
        };
    }
}
