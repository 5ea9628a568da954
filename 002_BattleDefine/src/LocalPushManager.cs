using System.Collections.Generic;

/// <summary>
/// 端末のローカル通知 (行動力の回復・依頼の完了など) の予約を管理する.
/// 同じIDで予約し直すと前の予約は置き換わり、Removeで取り消す. 通知を出す端末の仕組みが無い環境では予約を持つだけで何も出さない.
/// </summary>
public static class LocalPushManager
{
	/// <summary>
	/// 予約1件
	/// </summary>
	private class LocalPushData
	{
		public string message;
		public long time;	// 通知する時刻 (UNIX時間 ミリ秒)
	}

	/// <summary>
	/// ID ごとの予約
	/// </summary>
	private static Dictionary<string, LocalPushData> m_PushList = new Dictionary<string, LocalPushData>();

	private static BaseDebug m_BaseDebug = new BaseDebug();

	/// <summary>
	/// 通知を予約する (同じIDの予約は置き換える)
	/// </summary>
	/// <param name="a_Id">予約ID</param>
	/// <param name="a_Message">通知の文</param>
	/// <param name="a_Time">通知する時刻 (UNIX時間 ミリ秒)</param>
	public static void Add(string a_Id, string a_Message, long a_Time)
	{
		m_PushList[a_Id] = new LocalPushData { message = a_Message, time = a_Time };
		m_BaseDebug.LogFormat("LocalPush Add id:{0} time:{1}", a_Id, a_Time);
	}

	/// <summary>
	/// 予約を取り消す (無いIDなら何もしない)
	/// </summary>
	/// <param name="a_Id">予約ID</param>
	public static void Remove(string a_Id)
	{
		if (m_PushList.Remove(a_Id))
		{
			m_BaseDebug.LogFormat("LocalPush Remove id:{0}", a_Id);
		}
	}
}
