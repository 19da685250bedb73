namespace Garvibex.UI
{
	public enum NewMaskShowType
	{
	    NoMask,     //袁谈框
	    PointMask,  //受影响的面板添加new红点
	    FxMask      //受影响的面板添加new红光
	}
}
