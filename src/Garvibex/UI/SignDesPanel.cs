/*
 * Sign-in description panel that adds nothing to UIPanelBase.
 */
using UnityEngine;

namespace Garvibex.UI
{
    public class SignDesPanel : UIPanelBase
    {
    }
}
