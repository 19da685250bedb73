/*
 * Compares UIPanelType values with == and hashes each as its integer value, so equal types give
 * equal hashes when the comparer is handed to a dictionary or set.
 */
using System.Collections.Generic;

namespace Garvibex.UI
{
    public class UIPanelTypeCompare : IEqualityComparer<UIPanelType>
    {
        public bool Equals(UIPanelType x, UIPanelType y)
        {
            return x == y;
        }

        public int GetHashCode(UIPanelType obj)
        {
            return (int)obj;
        }
    }
}
