namespace PelviRio
{
    public enum ServerType
	{
		Game,
    	Rank,
	    Pay,
        BI
    }
}
