using UnityEngine;

namespace Garvibex.UI
{
	public interface IDragPanel
	{
	    void OnDrag(Vector2 dragDelta);
	    void OnDragEnd(Vector2 dragEndDelta);
	    void OnClick();
	}

}
