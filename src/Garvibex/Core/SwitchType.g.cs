namespace Garvibex.Core
{
	/// <summary>
	/// 根据类型判断可以做什么类型的交换
	/// </summary>
	public enum SwitchType
	{
	    None = 0,
	    Normal,
	    Five,
	    FiveFive,
	    FourFour,
	    TT,
	    LL,
	    FiveFour,
	    FiveT,
	    FiveL,
	    FourT,
	    FourL,
	    TL
	}
}
