namespace PelviRio
{
	public enum CmdCode
	{
		None,
		TimeOut,
		RequestError,
		RespondSuccess,
		RespondError
	}
}
