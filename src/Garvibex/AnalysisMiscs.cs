/*
 * Data carriers for analytics events, each tagged with an AnalysisEventType and the SDKType used
 * to send it. BaseEvent sets the name and send type, then each subclass constructor overwrites
 * Type with its own kind, so Type ends up matching the most derived class.
 */
using System;
using System.Collections.Generic;

namespace Garvibex{
public class BaseEvent{
	public string EventName;
	public AnalysisEventType Type;
	public SDKType SendType;

	public BaseEvent(string eventname,SDKType type){
		this.EventName = eventname;
		this.Type = AnalysisEventType.Base;
		this.SendType = type;
	}
}

public class EventObject:BaseEvent{
	public Dictionary<string,object> Parm;

	public EventObject(string eventname, Dictionary<string,object> parm, SDKType type) : base(eventname,type){
		this.Parm = parm;
		// Replaces the Base value that the base constructor has just assigned.
		this.Type = AnalysisEventType.Normal;
	}
}

public class PurchaseObject:BaseEvent{
	public int Count;
	public double Price;

	public PurchaseObject(string eventname, int count, double price, SDKType type) : base(eventname,type){
		this.Count = count;
		this.Price = price;
		this.Type = AnalysisEventType.Purchase;
	}
}

public class RewardObject:BaseEvent{
	public int Count;
	public string Reason;

	/// <summary>
	/// Rewards carry no event name: the base always receives an empty string.
	/// </summary>
	public RewardObject(int count,string reason, SDKType type) : base(string.Empty,type){
		this.Count = count;
		this.Reason = reason;
		this.Type = AnalysisEventType.Reward;
		this.SendType = type;
	}
}
}
