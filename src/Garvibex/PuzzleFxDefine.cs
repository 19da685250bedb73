/*
 * Holds shared timing values and numeric effect ids for puzzle effects.
 */
using UnityEngine;

//表现的id,保证唯一,可以作为key
namespace Garvibex
{
    public class PuzzleFxDefine
    {
        public static float SQUARETIME = 0.05f;
        public static float LINETIME = 0.02f;
        public static float FIVETIME = 1.2f;
        public static float FIVEFLYTIME = 0.6f;

        public enum PuzzleFxId
        {
            //交换
            SwitchFail = 75,
            /// <summary>
            /// Values are assigned explicitly, so each id stays fixed even if members are
            /// reordered.
            /// </summary>
            CrystalSwitch = 76,
            ForceSwitch = 79,
        }
    }
}
