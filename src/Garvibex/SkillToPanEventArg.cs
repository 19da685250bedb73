/*
 * Event arguments carrying a PuzzleSkillInfo, its BattleCharController targets, and the flags
 * IsSkillBeSheilded and IsInExchangeSkillBuff.
 */
using System;
using System.Collections.Generic;
using Garvibex.Battle;
using Garvibex.Core;

namespace Garvibex
{
    public class SkillToPanEventArg : EventArgs
    {
        public PuzzleSkillInfo Info;
        public List<BattleCharController> Target;
        public bool IsSkillBeSheilded;
        public bool IsInExchangeSkillBuff;
    }
}
