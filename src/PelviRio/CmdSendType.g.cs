namespace PelviRio
{
	public enum CmdSendType
	{
		Protobuf,
		Json
	}
}
