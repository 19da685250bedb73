namespace cn.sharesdk.unity3d {
	public enum ResponseState
	{
		Begin, Success, Fail, Cancel
	}
}
