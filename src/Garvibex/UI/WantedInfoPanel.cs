/*
 * A help panel that uses only UIPanelBase behaviour; WantedPanel opens it from its help button.
 */
using UnityEngine;

namespace Garvibex.UI
{
    public class WantedInfoPanel : UIPanelBase
    {
       

        
    }
}
