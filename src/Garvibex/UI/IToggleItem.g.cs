using UnityEngine;

namespace Garvibex.UI
{
	public interface IToggleItem
	{
	    void IsOn(bool ison, bool force);
	}

}
