using System.Collections.Generic;

/// <summary>
/// 端末のローカル通知（行動力の回復、依頼の完了など）の予約
/// IDごとに1件で、同じIDで予約し直すと前の予約を置き換える
/// </summary>
public static class LocalPushManager
{
	/// <summary>
	/// 予約した通知
	/// </summary>
	private class Notification
	{
		public string	m_Message;
		public long		m_Time;		// 通知する日時（Unix時間、ミリ秒）
	}

	private static Dictionary<string, Notification> s_Notifications = new Dictionary<string, Notification>();

	/// <summary>
	/// 通知を予約（同じIDの予約は置き換える）
	/// </summary>
	public static void Add(string a_Id, string a_Message, long a_Time)
	{
		s_Notifications[a_Id] = new Notification { m_Message = a_Message, m_Time = a_Time };
	}

	/// <summary>
	/// 通知の予約を取り消す
	/// </summary>
	public static void Remove(string a_Id)
	{
		s_Notifications.Remove(a_Id);
	}
}
