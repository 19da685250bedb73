/*
 * Defines the message classes exchanged with the game server and the BI server, plus the data
 * records nested inside them. Each ProtocolMessage subclass names itself in its constructor and
 * has one Serialize method used in both directions: it calls base.Serialize first, then binds the
 * request fields when sending and any reply fields when receiving, each by JSON key through ref.
 * Nested records such as Attachment and FriendInfo implement ISerializable and bind the same keys
 * either way. FriendInfo and FetchFriendInfoCmd also clean up what they receive, turning
 * ActiveTime into a date and zeroing an out-of-range Progress.
 */
using System.Collections.Generic;
using PelviRio;
using System.Diagnostics;

namespace Garvibex
{
	//BI协议========================================
	//注册
	public class RegisterBICmd : ProtocolMessage
	{
		/// <summary>
		/// Preset so every BI message carries the project name without callers filling it in; it is
		/// sent, never read back.
		/// </summary>
		public string ProjectName = "Garvibex";
		public string UDID;
		public string CID;
		public string SCID;
		public string error;

		public RegisterBICmd()
		{
			// BI messages set SendType and Server rather than JSONKEY_REQUEST and JSONKEY_RESPOND,
			// which the game-server messages below set.
			Id = "welrozo_register";
			SendType = CmdSendType.Json;
			Server = ServerType.BI;
		}
		//注意:Follow_Serialization_Order
		public override void Serialize(IArchive ar)
		{
			base.Serialize(ar);
			if (ar.IsSending())
			{
				ar.DoSomething("ProjectName", ref ProjectName);
				ar.DoSomething("UDID", ref UDID);
				ar.DoSomething("CID", ref CID);
				ar.DoSomething("SCID", ref SCID);
			}
			else if (ar.IsReceiving())
			{
				// The only reply field; the request fields keep whatever the caller set.
				ar.DoSomething("error", ref error);
			}
		}
		
		//@MARK_FOR_XEDITOR_AUTO_GENERATE_SERIALIZE (Don't Delete This Line!!)
	}
	//登录
	public class LoginBICmd : ProtocolMessage
	{
		public string ProjectName = "Garvibex";
		public int Level;
		public string UDID;
		public string CID;
		public string SCID;
		public string error;
		
		public LoginBICmd()
		{
			Id = "welrozo_login";
			SendType = CmdSendType.Json;
			Server = ServerType.BI;
		}
		//注意:Follow_Serialization_Order
		public override void Serialize(IArchive ar)
		{
			base.Serialize(ar);
			if (ar.IsSending())
			{
				ar.DoSomething("ProjectName", ref ProjectName);
				// Level is the one field LoginBICmd adds to what RegisterBICmd sends.
				ar.DoSomething("Level", ref Level);
				ar.DoSomething("UDID", ref UDID);
				ar.DoSomething("CID", ref CID);
				ar.DoSomething("SCID", ref SCID);
			}
			else if (ar.IsReceiving())
			{
				ar.DoSomething("error", ref error);
			}
		}
		
		//@MARK_FOR_XEDITOR_AUTO_GENERATE_SERIALIZE (Don't Delete This Line!!)
	}
	//购买
	public class PurchaseBICmd : ProtocolMessage
	{
		public string ProjectName = "Garvibex";
		public string PurchaseType;
		public int PurchaseNum;
		public string OrderId;
		public string UDID;
		public string CID;
		public string SCID;
		public int Level;
		public string error;
		
		public PurchaseBICmd()
		{
			Id = "welrozo_purchase";
			SendType = CmdSendType.Json;
			Server = ServerType.BI;
		}
		//注意:Follow_Serialization_Order
		public override void Serialize(IArchive ar)
		{
			base.Serialize(ar);
			if (ar.IsSending())
			{
				// Same fields as the login message plus PurchaseType, PurchaseNum and OrderId,
				// with Level sent last.
				ar.DoSomething("ProjectName", ref ProjectName);
				ar.DoSomething("PurchaseType", ref PurchaseType);
				ar.DoSomething("PurchaseNum", ref PurchaseNum);
				ar.DoSomething("OrderId", ref OrderId);
				ar.DoSomething("UDID", ref UDID);
				ar.DoSomething("CID", ref CID);
				ar.DoSomething("SCID", ref SCID);
				ar.DoSomething("Level", ref Level);
			}
			else if (ar.IsReceiving())
			{
				ar.DoSomething("error", ref error);
			}
		}
		
		//@MARK_FOR_XEDITOR_AUTO_GENERATE_SERIALIZE (Don't Delete This Line!!)
	}
	public class FetchCouponCodeCmd : ProtocolMessage
	{
		public string UDID;
		public string CouponId;
		public int ChannelId;

		/// <summary>
		/// Reply-only fields; Type and Name start as empty strings, not null, until a reply is
		/// read.
		/// </summary>
		public string Type = string.Empty;
		public int IsValid;
		public int GroupId;
		public string Name = string.Empty;
		/// <summary>
		/// Lists are handed to the archive without ref, so it can only work on this existing
		/// instance; the initializer is what gives it one to fill, as on every other list field
		/// here.
		/// </summary>
		public List<Attachment> Reward = new List<Attachment>();

		//初始化指定协议名字，及每个JSON KEY, id最好跟下面这些key完全匹配
		public FetchCouponCodeCmd()
		{
			Id = "fetchcouponcode";
			JSONKEY_REQUEST = "fetchcouponcode_request";
			JSONKEY_RESPOND = "fetchcouponcode_respond";
		}
		//注意:Follow_Serialization_Order
		public override void Serialize(IArchive ar)
		{
			//第1个参数是Json中的Key, 第2个参数是变量，serialize业务逻辑中的变量，注意需要加上ref
			base.Serialize(ar);
			if (ar.IsSending())
			{
				ar.DoSomething("UDID", ref UDID);
				ar.DoSomething("CouponId", ref CouponId);
				ar.DoSomething("ChannelId", ref ChannelId);
			}
			else if(ar.IsReceiving()){
				// CouponId is both sent and read back, so after a reply it holds the server's
				// value.
				ar.DoSomething("CouponId", ref CouponId);
				ar.DoSomething ("IsValid", ref IsValid);
				
				ar.DoSomething("Type", ref Type);
				ar.DoSomething ("GroupId", ref GroupId);
				ar.DoSomething("Name", ref Name);
				ar.DoSomething<Attachment>("Reward",Reward);
				
			}
		}//@MARK_FOR_XEDITOR_AUTO_GENERATE_SERIALIZE (Don't Delete This Line!!)
	}
	public class GetCouponCodeRewardCmd : ProtocolMessage
	{
		public string UDID;
		public string CouponId;
		//初始化指定协议名字，及每个JSON KEY, id最好跟下面这些key完全匹配
		public GetCouponCodeRewardCmd()
		{
			Id = "deletecouponcode";
			JSONKEY_REQUEST = "deletecouponcode_request";
			// The message goes out as deletecouponcode; its reply comes under the shared
			// normalcmd_respond key, also used by DelFriendsMessageCmd and SendFriendsMessageCmd,
			// and nothing beyond base.Serialize is read from it.
			JSONKEY_RESPOND = "normalcmd_respond";
		}
		//注意:Follow_Serialization_Order
		public override void Serialize(IArchive ar)
		{
			//第1个参数是Json中的Key, 第2个参数是变量，serialize业务逻辑中的变量，注意需要加上ref
			base.Serialize(ar);
			if (ar.IsSending())
			{
				ar.DoSomething("UDID", ref UDID);
				ar.DoSomething("CouponId", ref CouponId);
			}
		}//@MARK_FOR_XEDITOR_AUTO_GENERATE_SERIALIZE (Don't Delete This Line!!)
	}


	public class FetchNoticeCmd : ProtocolMessage
	{
		public string UDID;
		public string Version;
		public int progress;
		public string Debug;
		public string Lang;
		public string LastNoticeID;
		public int ChannelId;
		public List<NoticeData> Data = new List<NoticeData>();
		
		//初始化指定协议名字，及每个JSON KEY, id最好跟下面这些key完全匹配
		public FetchNoticeCmd()
		{
			Id = "fetchnotice";
			JSONKEY_REQUEST = "fetchnotice_request";
			JSONKEY_RESPOND = "fetchnotice_respond";
		}
		//注意:Follow_Serialization_Order
		public override void Serialize(IArchive ar)
		{
			//第1个参数是Json中的Key, 第2个参数是变量，serialize业务逻辑中的变量，注意需要加上ref
			base.Serialize(ar);
			if (ar.IsSending())
			{
				ar.DoSomething("UDID", ref UDID);
				ar.DoSomething("Version", ref Version);
				ar.DoSomething("progress", ref progress);
				ar.DoSomething("Debug", ref Debug);
				ar.DoSomething("Lang", ref Lang);
				// LastNoticeID and the other request fields are sent only; the reply fills just
				// Data.
				ar.DoSomething("LastNoticeID", ref LastNoticeID);
				ar.DoSomething("ChannelId", ref ChannelId);
			}
			else if(ar.IsReceiving()){
				ar.DoSomething<NoticeData>("Data", Data);
			}
		}//@MARK_FOR_XEDITOR_AUTO_GENERATE_SERIALIZE (Don't Delete This Line!!)
	}

	/// <summary>
	/// No direction check: the same keys are bound when sending and receiving, and Attachment is
	/// filled in place like the other list fields.
	/// </summary>
	public class NoticeData : ISerializable
	{
		public string NoticeId;
		
		public int Type;
		public string BeginTime;
		public string EndTime;
		public string Title;
		public string Content;
		public List<Attachment> Attachment = new List<Attachment>();
		public string PicData;
		
		//注意:Follow_Serialization_Order
		public void Serialize(IArchive ar)
		{
			ar.DoSomething("NoticeId", ref NoticeId);
			ar.DoSomething("Type", ref Type);
			ar.DoSomething("BeginTime", ref BeginTime);
			ar.DoSomething("EndTime", ref EndTime);
			ar.DoSomething("Title", ref Title);
			ar.DoSomething("Content", ref Content);
			ar.DoSomething<Garvibex.Attachment>("Attachment", Attachment);
			ar.DoSomething("PicData", ref PicData);
		}

		//@MARK_FOR_XEDITOR_AUTO_GENERATE_SERIALIZE (Don't Delete This Line!!)
	}
	/// <summary>
	/// An item id and count pair, reused as coupon reward, notice attachment and bonus attachment.
	/// </summary>
	public class Attachment : ISerializable
	{
		public int ItemId;
		public int Count;

		public void Serialize(IArchive ar)
		{
			ar.DoSomething("ItemId", ref ItemId);
			ar.DoSomething("Count", ref Count);
		}

		//@MARK_FOR_XEDITOR_AUTO_GENERATE_SERIALIZE (Don't Delete This Line!!)
	}
	
	/// <summary>
	/// Received only inside the Bonus list of FetchUserInfoCmd.
	/// </summary>
	public class BonusData : ISerializable
	{
		public string Title;
		public string Content;
		public List<Attachment> Attachment = new List<Attachment>();

		public void Serialize(IArchive ar)
		{
			ar.DoSomething("Title", ref Title);
			ar.DoSomething("Content", ref Content);
			ar.DoSomething<Garvibex.Attachment>("Attachment", Attachment);
		}

		//@MARK_FOR_XEDITOR_AUTO_GENERATE_SERIALIZE (Don't Delete This Line!!)
	}

	/// <summary>
	/// Sends the local profile and channel details and gets back only a UDID.
	/// </summary>
	public class FetchUDIDCmd : ProtocolMessage
	{
		public string Name;
		public int IconIndex;
		public int Progress;
		public int TotalStar;
		
		public string ChannelId;    //channel id
		public string ExtraStr;
		public int ChannelInt;      //渠道对应的唯一整型
		
		public string  UDID;

		public FetchUDIDCmd()
		{
			Id = "fetchudid";
			JSONKEY_REQUEST = "fetchudid_request";
			JSONKEY_RESPOND = "fetchudid_respond";
		}
		//注意:Follow_Serialization_Order
		public override void Serialize(IArchive ar)
		{
			base.Serialize(ar);
			if (ar.IsSending())
			{
				ar.DoSomething("Name", ref Name);
				ar.DoSomething("IconIndex", ref IconIndex);
				ar.DoSomething("Progress", ref Progress);
				ar.DoSomething("TotalStar", ref TotalStar);
				ar.DoSomething("ChannelId", ref ChannelId);
				ar.DoSomething("ExtraStr", ref ExtraStr);
				// ChannelId goes as a string and ChannelInt as an integer; both are sent.
				ar.DoSomething("ChannelInt", ref ChannelInt);
			}
			else if (ar.IsReceiving())
			{
				ar.DoSomething("UDID", ref UDID);
			}
		}
	}
	
	public class FetchUserInfoCmd : ProtocolMessage
	{
		public string UDID;
		public string ChannelId;    //channel id
		public string ExtraStr;
		public int ChannelInt;      //渠道对应的唯一整型
		
		public string Name;
		public int IconIndex;
		public int ResetLevel;
		/// <summary>
		/// The three lists start empty and are filled in place from the reply.
		/// </summary>
		public List<FriendInfo> Friends = new List<FriendInfo>();
		public List<FriendsMessageData> FriendsMessage = new List<FriendsMessageData>();
		public List<BonusData> Bonus = new List<BonusData>();
		
		public FetchUserInfoCmd()
		{
			Id = "fetchuserinfo";
			JSONKEY_REQUEST = "fetchuserinfo_request";
			JSONKEY_RESPOND = "fetchuserinfo_respond";
		}
		//注意:Follow_Serialization_Order
		public override void Serialize(IArchive ar)
		{
			base.Serialize(ar);
			if (ar.IsSending())
			{
				ar.DoSomething("UDID", ref UDID);
				ar.DoSomething("ChannelId", ref ChannelId);
				ar.DoSomething("ExtraStr", ref ExtraStr);
				ar.DoSomething("ChannelInt", ref ChannelInt);
			}
			else if (ar.IsReceiving())
			{
				// UDID is sent and also read back, so the reply's value replaces the one sent.
				ar.DoSomething("UDID", ref UDID);
				ar.DoSomething("Name", ref Name);
				ar.DoSomething("IconIndex", ref IconIndex);
				ar.DoSomething<FriendInfo>("Friends", Friends);
				ar.DoSomething<FriendsMessageData>("FriendsMessage", FriendsMessage);
				ar.DoSomething<BonusData>("Bonus", Bonus);
				ar.DoSomething("ResetLevel", ref ResetLevel);
			}
		}
	}
	
	/// <summary>
	/// Besides the wire fields it keeps local state: ActiveDate comes from ActiveTime at the end of
	/// Serialize, and SocialPortrait is never bound to a key here.
	/// </summary>
	public class FriendInfo : ISerializable, System.IComparable
	{
		public string UDID;
		public string Name;
		
		public int IconIndex;
		public int Progress;
		public int TotalStar;
		public string ActiveTime;
		public int FriendAct;
		public int IsUseSocialHead;
		
		public System.DateTime ActiveDate;
		public UnityEngine.Sprite SocialPortrait;
		/// <summary>
		/// CurrentSocialID and SocialHeadUrl start empty rather than null and are both bound in
		/// Serialize.
		/// </summary>
		public string CurrentSocialID = string.Empty;

		public string SocialHeadUrl = string.Empty;
		
		public void Serialize(IArchive ar)
		{
			ar.DoSomething("UDID", ref UDID);
			ar.DoSomething("Name", ref Name);
			ar.DoSomething("IconIndex", ref IconIndex);
			ar.DoSomething("Progress", ref Progress);
			ar.DoSomething("TotalStar", ref TotalStar);
			ar.DoSomething("ActiveTime", ref ActiveTime);
			ar.DoSomething("CurrentSocialID", ref CurrentSocialID);
			ar.DoSomething("FriendAct", ref FriendAct);
			ar.DoSomething("IsUseSocialHead", ref IsUseSocialHead);
			ar.DoSomething("SocialHeadUrl", ref SocialHeadUrl);
			
			// This block runs on every Serialize call, sending as well as receiving, since there
			// is no direction check.
			try
			{
				// Keeps only the first 10 characters, the length of a yyyy-MM-dd date, so a
				// 19-character timestamp with a time part is cut to its date; the field itself is
				// overwritten.
				if(ActiveTime.Length>10)
				{
					ActiveTime = ActiveTime.Substring(0, 10);
				}
				ActiveDate = System.DateTime.ParseExact(ActiveTime,"yyyy-MM-dd",System.Globalization.CultureInfo.InvariantCulture);
			}
			catch(System.Exception e)
			{
				// A null ActiveTime throws at .Length and lands here too, as does any text not in
				// yyyy-MM-dd form; ActiveDate then falls back to the current time.
				GameDebug.LogWarning("FriendActiveTime Error!:"+ActiveTime+e.ToString());
				ActiveDate = TimeManager.Instance.GetTimeNow();
			}
			
			//如果星数错误, 重置
			if(Progress < 0 || Progress > 65535)
			{
				// Values outside 0 to 65535 become 0: -1 and 70000 both reset, 65535 is kept.
				Progress = 0;
			}
		}
		
		/// <summary>
		/// Orders friends by TotalStar, highest first: with this at 10 and obj at 30 it returns 20,
		/// so this sorts after obj. obj must be a FriendInfo; anything else casts to null and
		/// f.TotalStar throws.
		/// </summary>
		public int CompareTo(object obj)
		{
			int ret = 0 ;
			FriendInfo f = (obj as FriendInfo);
			
			//按总通关星排序
			ret = f.TotalStar-TotalStar;
			
			return ret;
		}
	}
	
	/// <summary>
	/// Bound with the same keys in both directions; received as the FriendsMessage list of
	/// FetchUserInfoCmd.
	/// </summary>
	public class FriendsMessageData : ISerializable
	{
		public string FromUDID;
		public string FromName;
		public int FromIconIndex;
		public int FromProgress;
		public string NoticeType;
		public int NoticeArg;
		
		public void Serialize(IArchive ar)
		{
			ar.DoSomething("FromUDID", ref FromUDID);
			ar.DoSomething("FromName", ref FromName);
			ar.DoSomething("FromIconIndex", ref FromIconIndex);
			ar.DoSomething("FromProgress", ref FromProgress);
			ar.DoSomething("NoticeType", ref NoticeType);
			ar.DoSomething("NoticeArg", ref NoticeArg);
		}
	}
	
	public class DelFriendsMessageCmd : ProtocolMessage
	{
		public string UDID;

		public DelFriendsMessageCmd()
		{
			Id = "delfriendsmessage";
			JSONKEY_REQUEST = "delfriendsmessage_request";
			// Sends only UDID; the reply under normalcmd_respond carries nothing beyond what
			// base.Serialize reads.
			JSONKEY_RESPOND = "normalcmd_respond";
		}
		
		//注意:Follow_Serialization_Order
		public override void Serialize(IArchive ar)
		{
			base.Serialize(ar);
			if (ar.IsSending())
			{
				ar.DoSomething("UDID", ref UDID);
			}
		}
	}
	
	public class SendFriendsMessageCmd : ProtocolMessage
	{
		public string UDID;
		public string Name;
		public int IconIndex;
		public int Progress;
		
		public string NoticeType;
		public int NoticeArg;
		
		public List<string> SendFriends = new List<string>();
		
		public SendFriendsMessageCmd()
		{
			Id = "sendfriendsmessage";
			JSONKEY_REQUEST = "sendfriendsmessage_request";
			JSONKEY_RESPOND = "normalcmd_respond";
		}
		
		//注意:Follow_Serialization_Order
		public override void Serialize(IArchive ar)
		{
			base.Serialize(ar);
			if (ar.IsSending())
			{
				ar.DoSomething("UDID", ref UDID);
				ar.DoSomething("Name", ref Name);
				ar.DoSomething("IconIndex", ref IconIndex);
				ar.DoSomething("Progress", ref Progress);
				ar.DoSomething("NoticeType", ref NoticeType);
				ar.DoSomething("NoticeArg", ref NoticeArg);
				// Passed without a type argument or ref, so the archive works on this existing
				// list of strings, which only goes out, never in.
				ar.DoSomething("SendFriends", SendFriends);
			}
		}
	}
	
	public class FetchRecommendFriendCmd : ProtocolMessage
	{
		public string UDID;
		public List<FriendInfo> Friends = new List<FriendInfo>();
		
		public FetchRecommendFriendCmd()
		{
			Id = "fetchrecommendfriend";
			JSONKEY_REQUEST = "fetchrecommendfriend_request";
			JSONKEY_RESPOND = "fetchrecommendfriend_respond";
		}
		//注意:Follow_Serialization_Order
		public override void Serialize(IArchive ar)
		{
			base.Serialize(ar);
			if (ar.IsSending())
			{
				ar.DoSomething("UDID", ref UDID);
			}
			else if (ar.IsReceiving())
			{
				// Each element runs FriendInfo.Serialize, so recommended friends get the same date
				// parsing and Progress reset.
				ar.DoSomething<FriendInfo>("Friends", Friends);
			}
		}
	}
	
	
	/// <summary>
	/// Carries one friend's fields flat rather than as a FriendInfo, so it repeats FriendInfo's
	/// ActiveTime and Progress clean-up itself, but only on receive.
	/// </summary>
	public class FetchFriendInfoCmd : ProtocolMessage
	{
		public string UDID;
		
		public string Name;
		public int IconIndex;
		public int Progress;
		public int TotalStar;
		public string ActiveTime;
		public System.DateTime ActiveDate;
		
		public FetchFriendInfoCmd()
		{
			Id = "fetchfriendinfo";
			JSONKEY_REQUEST = "fetchfriendinfo_request";
			JSONKEY_RESPOND = "fetchfriendinfo_respond";
		}
		//注意:Follow_Serialization_Order
		public override void Serialize(IArchive ar)
		{
			base.Serialize(ar);
			if (ar.IsSending())
			{
				ar.DoSomething("UDID", ref UDID);
			}
			else if (ar.IsReceiving())
			{
				ar.DoSomething("UDID", ref UDID);
				ar.DoSomething("Name", ref Name);
				ar.DoSomething("IconIndex", ref IconIndex);
				ar.DoSomething("Progress", ref Progress);
				ar.DoSomething("TotalStar", ref TotalStar);
				ar.DoSomething("ActiveTime", ref ActiveTime);
				try
				{
					if(ActiveTime.Length>10)
					{
						ActiveTime = ActiveTime.Substring(0, 10);
					}
					ActiveDate = System.DateTime.ParseExact(ActiveTime,"yyyy-MM-dd",System.Globalization.CultureInfo.InvariantCulture);
				}
				catch(System.Exception e)
				{
					GameDebug.LogWarning("FriendActiveTime Error!:"+ActiveTime+e.ToString());
					ActiveDate = TimeManager.Instance.GetTimeNow();
				}
				//如果星数错误, 重置
				if(Progress < 0 || Progress > 65535)
				{
					Progress = 0;
				}
			}
		}
	}
}
