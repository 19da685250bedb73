/*
 * Gives UserDataType equality through the == operator and hash codes through its int conversion,
 * for use by hashed collections.
 */
namespace Garvibex
{
    using System.Collections.Generic;

    public class UserDataTypeCompare : IEqualityComparer<UserDataType>
    {
        public bool Equals(UserDataType x, UserDataType y)
        {
            return x == y;
        }

        public int GetHashCode(UserDataType obj)
        {
            return (int)obj;
        }
    }
}
