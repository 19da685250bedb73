namespace Garvibex{

public class BuildinExplodeData
{
	public string ExplodeData = "id,description,ExplodeType^120001,自身,0^120008,自身（收集）,0";
}
}
