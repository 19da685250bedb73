/*
 * Event arguments carrying a SkillData and an EnemyController in Atker.
 */
using System;
using Garvibex.Battle;

namespace Garvibex
{
    public class SkillReadyToPanArg : EventArgs
    {
        public SkillData skill;
        public EnemyController Atker;
    }
}
