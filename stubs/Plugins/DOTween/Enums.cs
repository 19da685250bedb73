// Stand-in for DOTween: the enums and delegate types the game names.
namespace DG.Tweening
{
    /// <summary>
    /// Fewer values than DOTween's Ease, so the numbers differ.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutQuad,
        InCubic,
        OutCubic,
        InOutQuint,
        OutElastic,
        InOutElastic,
        InBack,
        OutBack,
    }

    public enum LoopType
    {
        // Each loop starts again from the start value.
        Restart,
        // Each loop plays the other way.
        Yoyo,
        // Each loop goes on from where the last one ended.
        Incremental,
    }

    public enum PathType
    {
        Linear,
        CatmullRom,
    }

    public enum PathMode
    {
        Ignore,
        Full3D,
        TopDown2D,
    }

    public enum RotateMode
    {
        // The shortest way to the end angles.
        Fast,
    }

    public delegate void TweenCallback();

    public delegate void TweenCallback<in T>(T value);

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T value);
}
