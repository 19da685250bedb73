using System;
using System.Collections.Generic;

namespace Garvibex
{
    /// <summary>
    /// Raised with the count of blocks removed per block type.
    /// </summary>
    public class EliminateArg : EventArgs
    {
        // Eliminated blocks: block type -> count.
        public Dictionary<int, int> Counter;
    }
}
