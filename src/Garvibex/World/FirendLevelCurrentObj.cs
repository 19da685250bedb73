/*
 * Pairs a FriendInfo with a FriendLevelCurrent; the constructor sets only Info, leaving
 * LevelCurrent at its default.
 */
using UnityEngine;

namespace Garvibex.World
{
    public class FirendLevelCurrentObj
    {
        public FriendInfo Info;
        public FriendLevelCurrent LevelCurrent;

        public FirendLevelCurrentObj(FriendInfo info)
        {
            Info = info;
        }
    } 
}
