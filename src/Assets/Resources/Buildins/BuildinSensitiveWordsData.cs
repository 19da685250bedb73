/*
 * Holds a single column; its one row lists the words, joined by '|'.
 */
namespace Garvibex{

public class BuildinSensitiveWordsData
{
	public string SensitiveWordsData = "SensitiveWords^admin|gm|shit";
}
}
