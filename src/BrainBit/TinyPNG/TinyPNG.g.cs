using UnityEngine;

namespace BrainBit.TinyPNG {
    public delegate void TinyPNGCallback();
    public delegate void TinyPNGThreadCallback(TinyPngThread thread);
	
}

namespace CielaSpike
{
    public enum TaskState
    {
        Init,
        Running,
        Done,
        Cancelled,
        Error
    }
}
