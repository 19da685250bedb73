/*
 * Event data carrying a damage amount and an effect id, both 0 by default.
 */
using System;

namespace Garvibex
{
    public class DamageToEnemyEventArg : EventArgs
    {
        public int Damage;
        public int EffectId;
    }
}
