namespace PelviRio
{
	public interface ISerializable
	{
	    void Serialize(IArchive ar);
	}
}
