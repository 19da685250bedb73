/*
 * Represents one mailbox notice, either a friend message (add friend, send or request energy,
 * request or answer an unlock) or a system mail, and stores it as a flat JSON object. Each
 * constructor fills the sender, title, body, expiry stamp and attachments for its kind. The four
 * notice constructors that take no id get a fresh one from the notice box in UserDataManager and
 * set expiry 30 days after TimeManager's current time. ReadFromFile clears and then reloads the
 * stored fields, and WriteToFile writes the same keys back. InvalidTime turns the stored expiry
 * stamp into a remaining time span on first use.
 */
using UnityEngine;
using System.Collections.Generic;
using PelviRio;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJson;
using System;

namespace Garvibex
{
	public class UserNoticeData : IUserData
	{
		public UserNoticeData()
		{

		}
		/// <summary>
		/// Builds a notice whose id and expiry stamp come from the caller. Only a SystemNotice gets
		/// the fixed system sender; other types leave the sender fields unassigned.
		/// </summary>
		public UserNoticeData(NoticeType type, string noticeId, string name, string info, string date, List<Attachment> attachment)
		{
			m_NoticeId = noticeId;
			m_NoticeType = (int)type;
			if (type == NoticeType.SystemNotice)
			{
				m_FromUDID = "system";
				m_FromName = "system";
				m_FromIconIndex = 1;
				m_FromProgress = 1;
				m_NoticeArg = 0;
			}
			m_NoticeName = name;
			m_NoticeInfo = info;
			m_NoticeInvalidTimeStamp = date;
			m_IsRead = false;
			// Caps attachments at four: with 6 inputs the loop bound is 4 and items 0 to 3 are
			// kept, with 2 inputs both are kept. Each one is wrapped in a new UserItemData.
			for (int i = 0; i < (attachment.Count > 4 ? 4 : attachment.Count); ++i)
			{
				m_AttachMent.Add(new UserItemData(attachment[i]));
			}
		}
		//添加好友
		public UserNoticeData(NoticeType type, string FromUDID, string FromName, int FromIconIndex, int FromProgress, int NoticeArg)
		{
			// The id is whatever GetFriendsMessageId returns, converted to text; the same source
			// numbers every notice built by the constructors below.
			m_NoticeId = Singleton<UserDataManager>.Instance.UserNoticeBoxData.GetFriendsMessageId().ToString();
			m_NoticeType = (int)type;
			m_FromUDID = FromUDID;
			m_FromName = FromName;
			m_FromIconIndex = FromIconIndex;
			m_FromProgress = FromProgress;
			m_NoticeArg = NoticeArg;
			m_IsRead = false;
			// The title is chosen by type from localized strings; any type not listed here,
			// including SystemNotice, leaves m_NoticeName unassigned.
			switch (type)
			{
				case NoticeType.AddFriendNotice:
				{
					m_NoticeName = GameUtility.GetString(StringType.Notice_AddFriendTitle);
					break;
				}
				case NoticeType.SendEnergyNotice:
				{
					m_NoticeName = GameUtility.GetString(StringType.Notice_SendEnergyTitle);
					break;
				}
				case NoticeType.RequestEnergyNotice:
				{
					m_NoticeName = GameUtility.GetString(StringType.Notice_RequestEnergyTitle);
					break;
				}
				case NoticeType.RequestUnLockNotice:
				{
					m_NoticeName = GameUtility.GetString(StringType.Notice_RequestUnLockTitle);
					break;
				}
				case NoticeType.RespondUnLockNotice:
				{
					m_NoticeName = GameUtility.GetString(StringType.Notice_RespondUnLockTitle);
					break;
				}
			}
			// Expiry is stored as a timestamp string for the current time plus 30 days, so a
			// notice made on day 1 expires on day 31. InvalidTime later converts this stamp back
			// into time left.
			DateTime timenow = Singleton<TimeManager>.Instance.GetTimeNow();
			timenow = timenow.AddDays(30.0);//内容过期时间：30天
			m_NoticeInvalidTimeStamp = Singleton<TimeManager>.Instance.GetTimeStamp(timenow, true);
			// The body is the system notice info template filled with the sender's name and UDID,
			// whatever the notice type.
			m_NoticeInfo = GameUtility.GetFormatString(StringType.Notice_SystemNoticeInfo, FromName, FromUDID);
		}
		//后台系统通告
		public UserNoticeData(string Title, string Content, List<Attachment> attachment)
		{
			// Backend system announcement: fixed system sender, the caller's title and body, a
			// 30-day expiry and at most four attachments, using the same cap as the first full
			// constructor.
			m_NoticeId = Singleton<UserDataManager>.Instance.UserNoticeBoxData.GetFriendsMessageId().ToString();
			m_NoticeType = (int)NoticeType.SystemNotice;
			m_FromUDID = "system";
			m_FromName = "system";
			m_FromIconIndex = 1;
			m_FromProgress = 1;
			m_NoticeArg = 0;
			m_NoticeName = Title;
			m_NoticeInfo = Content;
			DateTime timenow = Singleton<TimeManager>.Instance.GetTimeNow();
			timenow = timenow.AddDays(30.0);//内容过期时间：30天
			m_NoticeInvalidTimeStamp = Singleton<TimeManager>.Instance.GetTimeStamp(timenow, true);
			m_IsRead = false;
			for (int i = 0; i < (attachment.Count > 4 ? 4 : attachment.Count); ++i)
			{
				m_AttachMent.Add(new UserItemData(attachment[i]));
			}
		}
		//重置关卡系统公告
		public UserNoticeData(int resetLevel)
		{
			// Reset-level notice: the level number is kept in m_FromProgress and also formatted
			// into the body text. This notice carries no attachments.
			m_NoticeId = Singleton<UserDataManager>.Instance.UserNoticeBoxData.GetFriendsMessageId().ToString();
			m_NoticeType = (int)NoticeType.SystemResetLevelNotice;
			m_FromUDID = "system";
			m_FromName = "system";
			m_FromIconIndex = 1;
			m_FromProgress = resetLevel;
			m_NoticeArg = 0;
			m_NoticeName = GameUtility.GetString(StringType.SystemAdmin);
			m_NoticeInfo = string.Format(GameUtility.GetString(StringType.ResetLevelNoticeContent), resetLevel);
			DateTime timenow = Singleton<TimeManager>.Instance.GetTimeNow();
			timenow = timenow.AddDays(30.0);//内容过期时间：30天
			m_NoticeInvalidTimeStamp = Singleton<TimeManager>.Instance.GetTimeStamp(timenow, true);
			m_IsRead = false;
		}
		//充值后台邮件
		public UserNoticeData(int recharge, NoticeType type)
		{
			// Recharge mail: the type comes from the caller, and the title and body are fixed
			// localized strings. The recharge value goes into a single attachment built with a
			// fixed first argument.
			m_NoticeId = Singleton<UserDataManager>.Instance.UserNoticeBoxData.GetFriendsMessageId().ToString();
			m_NoticeType = (int)type;
			m_FromUDID = "system";
			m_FromName = "system";
			m_FromIconIndex = 1;
			m_FromProgress = 1;
			m_NoticeArg = 0;
			m_NoticeName = GameUtility.GetString(StringType.SystemAdmin);
			m_NoticeInfo = GameUtility.GetString(StringType.Active_ReChargeNoticeContent);
			DateTime timenow = Singleton<TimeManager>.Instance.GetTimeNow();
			timenow = timenow.AddDays(30.0);//内容过期时间：30天
			m_NoticeInvalidTimeStamp = Singleton<TimeManager>.Instance.GetTimeStamp(timenow, true);
			m_IsRead = false;
			m_AttachMent.Add(new UserItemData(90001, recharge));
		}

		#region variable
		private ObscuredString m_NoticeId;
		private ObscuredString m_FromUDID;
		private ObscuredString m_FromName;
		private ObscuredInt m_FromIconIndex;
		private ObscuredInt m_FromProgress;
		private ObscuredInt m_NoticeArg;
		private ObscuredInt m_NoticeType;
		private ObscuredString m_NoticeName;
		private ObscuredString m_NoticeInfo;
		private ObscuredString m_NoticeInvalidTimeStamp;
		private ObscuredBool m_IsRead;
		private List<UserItemData> m_AttachMent = new List<UserItemData>();

		/// <summary>
		/// Cached time left until expiry. It is neither saved nor cleared, and is only filled by
		/// the InvalidTime getter or setter.
		/// </summary>
		private TimeSpan m_InvalidTime;
		/// <summary>
		/// Flag set through HadPic and persisted under the "pic" key.
		/// </summary>
		private ObscuredBool m_HadPic;
		#endregion
		/// <summary>
		/// Short JSON keys for the persisted fields. ReadFromFile and WriteToFile must use the same
		/// key for each field, and the expiry stamp is stored under "data".
		/// </summary>
		private static readonly ObscuredString NOTICEIDKEY = "id";
		private static readonly ObscuredString FROMUDIDKEY = "udid";
		private static readonly ObscuredString FROMNAMEKEY = "name";
		private static readonly ObscuredString FROMICONKEY = "icon";
		private static readonly ObscuredString FROMPROGRESSKEY = "pro";
		private static readonly ObscuredString ARGKEY = "arg";
		private static readonly ObscuredString TYPEKEY = "type";
		private static readonly ObscuredString NAMEKEY = "nname";
		private static readonly ObscuredString INFOKEY = "info";
		private static readonly ObscuredString INVALIDDATEKEY = "data";
		private static readonly ObscuredString ISREADKEY = "read";
		private static readonly ObscuredString ATTACHMENTKEY = "attach";
		private static readonly ObscuredString HADPICKEY = "pic";

		/// <summary>
		/// Gets the notice identifier.
		/// </summary>
		/// <value>The notice identifier.</value>
		public string NoticeId
		{
			get
			{
				return m_NoticeId;
			}
		}
		/// <summary>
		/// Gets from UDI.
		/// </summary>
		/// <value>From UDI.</value>
		public string FromUDID
		{
			get
			{
				return m_FromUDID;
			}
		}
		/// <summary>
		/// Gets from nickname.
		/// </summary>
		/// <value>From nickname.</value>
		public string FromName
		{
			get
			{
				return m_FromName;
			}
		}
		/// <summary>
		/// Gets from icon index.
		/// </summary>
		/// <value>From icon index.</value>
		public int FromIconIndex
		{
			get
			{
				return m_FromIconIndex;
			}
		}
		/// <summary>
		/// Gets from progress.
		/// </summary>
		/// <value>From progress.</value>
		public int FromProgress
		{
			get
			{
				return m_FromProgress;
			}
		}
		/// <summary>
		/// Gets the notice arg.
		/// </summary>
		/// <value>The notice arg.</value>
		public int NoticeArg
		{
			get
			{
				return m_NoticeArg;
			}
		}
		/// <summary>
		/// Gets the type of the notice.
		/// </summary>
		/// <value>The type of the notice.</value>
		public NoticeType NoticeType
		{
			get
			{
				return (NoticeType)(int)m_NoticeType;
			}
		}
		/// <summary>
		/// Gets the name of the notice.
		/// </summary>
		/// <value>The name of the notice.</value>
		public string NoticeName
		{
			get
			{
				return m_NoticeName;
			}
		}
		/// <summary>
		/// Gets the notice info.
		/// </summary>
		/// <value>The notice info.</value>
		public string NoticeInfo
		{
			get
			{
				return m_NoticeInfo;
			}
		}
		/// <summary>
		/// Gets the notice invalid time stamp.
		/// </summary>
		/// <value>The notice invalid time stamp.</value>
		public string NoticeInvalidTimeStamp
		{
			get
			{
				return m_NoticeInvalidTimeStamp;
			}
		}
		/// <summary>
		/// Gets a value indicating whether this <see cref="UserNoticeData"/> is read.
		/// </summary>
		/// <value><c>true</c> if is read; otherwise, <c>false</c>.</value>
		public bool IsRead
		{
			get
			{
				return m_IsRead;
			}
			set
			{
				m_IsRead = true;
			}
		}
		public List<UserItemData> AttachMent
		{
			get
			{
				return m_AttachMent;
			}
		}

		public bool HadPic
		{
			get
			{
				return m_HadPic;
			}
			set
			{
				m_HadPic = value;
			}
		}

		/// <summary>
		/// Always 0 for notices; the sender's progress is exposed separately as FromProgress.
		/// </summary>
		public int Progress
		{
			get
			{
				return 0;
			}
		}

		public TimeSpan InvalidTime
		{
			get
			{
				// Computed lazily: while the cached span is zero, each get asks TimeManager for
				// the time left until the stored stamp. A span of exactly zero is therefore
				// recomputed on every read, while a nonzero span assigned by the setter is
				// returned unchanged.
				if (m_InvalidTime.TotalSeconds == 0)
				{
					m_InvalidTime = Singleton<TimeManager>.Instance.GetLeftTime(m_NoticeInvalidTimeStamp);
				}
				return m_InvalidTime;
			}
			set
			{
				m_InvalidTime = value;
			}
		}

		public bool ReadFromFile(JsonObject data)
		{
			// Clears first so attachments from an earlier load are not kept alongside the new
			// ones. The method returns true whichever keys were found.
			ClearData();
			JsonUtility.TryGetString(data, NOTICEIDKEY, out m_NoticeId);
			JsonUtility.TryGetString(data, FROMUDIDKEY, out m_FromUDID);
			JsonUtility.TryGetString(data, FROMNAMEKEY, out m_FromName);
			JsonUtility.TryGetInt(data, FROMICONKEY, out m_FromIconIndex, 0);
			JsonUtility.TryGetInt(data, FROMPROGRESSKEY, out m_FromProgress, 0);
			JsonUtility.TryGetInt(data, ARGKEY, out m_NoticeArg, 0);
			JsonUtility.TryGetInt(data, TYPEKEY, out m_NoticeType, 0);
			JsonUtility.TryGetString(data, NAMEKEY, out m_NoticeName);
			JsonUtility.TryGetString(data, INFOKEY, out m_NoticeInfo);
			JsonUtility.TryGetBool(data, ISREADKEY, out m_IsRead);
			JsonUtility.TryGetString(data, INVALIDDATEKEY, out m_NoticeInvalidTimeStamp);
			JsonUtility.TryGetBool(data, HADPICKEY, out m_HadPic);
			object arrayobject = null;
			// Attachments are optional and the list stays empty without the key. Each element is
			// cast to a JSON object and read by UserItemData.ReadFromFile.
			data.TryGetValue(ATTACHMENTKEY, out arrayobject);
			if (arrayobject != null)
			{
				List<object> array = (List<object>)arrayobject;
				if(array!=null)
				{
					for (int i = 0; i < array.Count; i++)
					{
						JsonObject item = (JsonObject)array[i];
						UserItemData itemdata = new UserItemData();
						itemdata.ReadFromFile(item);
						m_AttachMent.Add(itemdata);
					}
				}
				
			}

			return true;
		}
		public void WriteToFile(JsonObject data)
		{
			// Writes each persisted field under the same key ReadFromFile reads, casting the
			// obscured values to plain types. The cached InvalidTime is not written.
			data.Add(NOTICEIDKEY.ToString(), (string)m_NoticeId);
			data.Add(FROMUDIDKEY.ToString(), (string)m_FromUDID);
			data.Add(FROMNAMEKEY.ToString(), (string)m_FromName);
			data.Add(FROMICONKEY.ToString(), (int)m_FromIconIndex);
			data.Add(FROMPROGRESSKEY.ToString(), (int)m_FromProgress);
			data.Add(ARGKEY.ToString(), (int)m_NoticeArg);
			data.Add(TYPEKEY.ToString(), (int)m_NoticeType);
			data.Add(NAMEKEY.ToString(), (string)m_NoticeName);
			data.Add(INFOKEY.ToString(), (string)m_NoticeInfo);
			data.Add(ISREADKEY.ToString(), (bool)m_IsRead);
			data.Add(INVALIDDATEKEY.ToString(), (string)m_NoticeInvalidTimeStamp);
			data.Add(HADPICKEY.ToString(), (bool)m_HadPic);
			// Each attachment becomes its own JSON object inside an array, matching the
			// per-element objects ReadFromFile expects.
			JsonArray array = new JsonArray();
			foreach (var item in m_AttachMent)
			{
				JsonObject iteminfo = new JsonObject();
				item.WriteToFile(iteminfo);
				array.Add(iteminfo);
			}
			data.Add((string)ATTACHMENTKEY, array);
		}

		/// <summary>
		/// Resets each persisted field to empty, zero or false and empties the attachment list.
		/// m_InvalidTime keeps its cached value.
		/// </summary>
		public void ClearData()
		{
			m_NoticeId = string.Empty;
			m_FromUDID = string.Empty;
			m_FromName = string.Empty;
			m_FromIconIndex = 0;
			m_FromProgress = 0;
			m_NoticeArg = 0;
			m_NoticeType = 0;
			m_NoticeName = string.Empty;
			m_NoticeInfo = string.Empty;
			m_NoticeInvalidTimeStamp = string.Empty;
			m_IsRead = false;
			m_AttachMent.Clear();
			m_HadPic = false;
		}
		public void SetDefaultValue()
		{
		}
	}
}
