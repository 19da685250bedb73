/*
 * Holds one friend's UDID and string Score, and sorts entries in descending score order.
 */
using System;
using PelviRio;

namespace Garvibex
{
    public class FriendScore : ISerializable, IComparable
    {
        public string UDID;
        public string Score;

        public FriendScore()
        {
        }

        public void Serialize(IArchive ar)
        {
            ar.DoSomething("UDID", ref UDID);
            ar.DoSomething("Score", ref Score);
        }

        /// <summary>
        /// Returns the other score minus this one after parsing both strings. For example, this 30
        /// and other 50 give 20, so higher scores sort first. A non-numeric Score throws.
        /// </summary>
        public int CompareTo(object obj)
        {
            int result = 0;
            FriendScore info = obj as FriendScore;
            result = int.Parse(info.Score) - int.Parse(Score);
            return result;
        }
    }
}
