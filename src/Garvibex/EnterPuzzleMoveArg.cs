/*
 * Event data with no fields of its own; only its type is passed.
 */
using System;

namespace Garvibex
{
    public class EnterPuzzleMoveArg : EventArgs
    {
    }
}
