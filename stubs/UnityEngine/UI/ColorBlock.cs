// Stand-in for the Unity engine: UnityEngine.UI.ColorBlock, the tints of a Selectable in its states.
namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor;
        public Color disabledColor;

        // Unity's defaults: white when normal, light grey and half transparent when disabled.
        public static ColorBlock defaultColorBlock
        {
            get
            {
                ColorBlock block;
                block.normalColor = new Color(1f, 1f, 1f, 1f);
                block.disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f);
                return block;
            }
        }
    }
}
