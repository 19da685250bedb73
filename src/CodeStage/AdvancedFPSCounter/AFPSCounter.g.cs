using UnityEngine;

namespace CodeStage.AdvancedFPSCounter {
    public enum AFPSCounterOperationMode : byte {
        Disabled,
        Background,
        Normal
    }
}
