using UnityEngine;

namespace Garvibex.UI
{
	/// <summary>
	/// UI系统的管理者的一些通用接口
	/// </summary>
	public interface IUISystemManager
	{
	    void OnDrag(Vector2 delta);
	    void OnChildClick(int Index);
	    void OnDragEnd(Vector2 delta);
	}
}
