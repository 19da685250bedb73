/*
 * Holds seven rows, each an id, a description and an ExplodeType number.
 */
namespace Garvibex{

public class BuildinExplodeData
{
	public string ExplodeData = "id,description,ExplodeType^120001,自身,0^120002,行,3^120003,列,2^120004,X,4^120005,5x5,19^120006,同色,6^120008,自身（收集）,0";
}
}
