/*
 * Holds six rows; after the first, NeedCash rises by 50 and NeedLevel by 3 per row (0, 50, 100...
 * and 0, 3, 6...). NeedHour is the same ten values joined by '|' in every row.
 */
namespace Garvibex{

public class BuildinHeroLvUpData
{
	public string HeroLvUpData = "Id,LearnBlockType,NeedCash,NeedLevel,NeedHour^1,140006,0,0,0.1|1|1|2|2|3|3|4|4|5^2,140001,50,3,0.1|1|1|2|2|3|3|4|4|5^3,140003,100,6,0.1|1|1|2|2|3|3|4|4|5^4,140002,150,9,0.1|1|1|2|2|3|3|4|4|5^5,140004,200,12,0.1|1|1|2|2|3|3|4|4|5^6,140005,250,15,0.1|1|1|2|2|3|3|4|4|5";
}
}
