namespace PelviRio
{
	public interface IProtocolMessageBase {
	    string GetId();
	}
}
