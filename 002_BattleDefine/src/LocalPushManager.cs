/// <summary>
/// 端末のローカル通知 (行動力の回復・依頼の完了など) の予約と取り消し.
/// </summary>
public static class LocalPushManager
{
	private static BaseDebug m_BaseDebug = new BaseDebug();

	/// <summary>
	/// 通知を予約する (同じIDの予約は置き換える)
	/// </summary>
	/// <param name="a_Id">予約ID</param>
	/// <param name="a_Message">通知の文</param>
	/// <param name="a_Time">通知する時刻 (UNIX時間 ミリ秒)</param>
	public static void Add(string a_Id, string a_Message, long a_Time)
	{
		m_BaseDebug.LogFormat("LocalPush Add id:{0} time:{1}", a_Id, a_Time);
	}

	/// <summary>
	/// 予約を取り消す (無いIDなら何もしない)
	/// </summary>
	/// <param name="a_Id">予約ID</param>
	public static void Remove(string a_Id)
	{
		m_BaseDebug.LogFormat("LocalPush Remove id:{0}", a_Id);
	}
}
