namespace Garvibex.UI
{
	public enum UIAnimationType
	{
	    None,
	    /// <summary>
	    /// 打开样式1
	    /// </summary>
	    Open,
	    /// <summary>
	    /// 关闭样式1
	    /// </summary>
	    Close,
	    /// <summary>
	    /// 打开样式2
	    /// </summary>
	    OpenNoAlpha,
	    /// <summary>
	    /// 关闭样式2
	    /// </summary>
	    CloseNoAlpha
	}
}
