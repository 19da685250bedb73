/*
 * Base class for subpanels that ActivePanel shows; InitPanel does nothing by default.
 */
using UnityEngine;

namespace Garvibex.UI
{
    public class BaseActiveUI : UIPanelBase
    {
        public virtual void InitPanel(ActivePanel manager,ActiveData activedata)
        {
 
        }
    }
}
