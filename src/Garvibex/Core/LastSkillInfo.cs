/*
 * Record of a block skill, the round it last ran, its type and affected block types.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Garvibex.Core
{
    public class LastSkillInfo
    {
        public BlockSkillData Skill;
        public int LastRound;
        public BSType Type;
        public List<BlockType> AffectTypes = new List<BlockType>();
    }
}
