using UnityEngine;

namespace Garvibex.UI
{
	public interface IToggleManager {
	    void ToggleClick(int index);
	}
}
