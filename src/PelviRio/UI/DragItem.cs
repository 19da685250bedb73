/*
 * Base component for the items that UGUI_Gird creates and places. The data hooks are empty virtual
 * methods for subclasses to fill, and the size getters read the RectTransform.
 */
using UnityEngine;

namespace PelviRio.UI
{
    public class DragItem : MonoBehaviour, IDragItem
    {
        public virtual void InitItem(IDragItemData data)
        {

        }
        public virtual void InitItem(IDragItemData data, string targetIconName)
        {

        }
        public virtual void SetShowCount(bool showCount = true)
        {

        }
        
        public virtual void ClearData()
        {

        }

        public virtual void Refresh()
        {

        }

        public virtual float GetItemLenght()
        {
            // Uses the RectTransform's rect height, or the local Y scale when there is no
            // RectTransform. GetItemWidth does the same with the width and the X scale.
            float height = 0;
            RectTransform rt = GetComponent<RectTransform>();
            if (rt != null)
            {
                height = rt.rect.height;
            }
            else
            {
                height = transform.localScale.y;
            }
            return height;
        }

        public virtual float GetItemWidth()
        {
            float width = 0;
            RectTransform rt = GetComponent<RectTransform>();
            if (rt != null)
            {
                width = rt.rect.width;
            }
            else
            {
                width = transform.localScale.x;
            }
            return width;
        }
    }
}
