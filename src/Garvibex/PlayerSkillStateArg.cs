/*
 * Event arguments carrying one flag, IsEnd, about a player skill's state.
 */
using System;

namespace Garvibex
{
    public class PlayerSkillStateArg : EventArgs
    {
        public bool IsEnd;
    }
}
