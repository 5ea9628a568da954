/*
 * Start package record calls, each running on one static BaseProxy reused by every call. Success
 * and failure both set that proxy's m_callback_task_finish. Select_Call also maps the outcome to
 * optional callbacks.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// スタートパッケージ(一度だけ買える商品)の購入記録を残し、引くAPI。
/// 記録があれば成功、無ければ失敗として返り、答えの中身は読まない(OnceGoldLimitProxyと同じ形)。
/// </summary>
public class StartPackageProxy
{
	public static BaseProxy m_Insert = new BaseProxy();
	public static BaseProxy m_Select = new BaseProxy();

	/// <summary>
	/// 購入記録を残す(答えの中身は読まない)
	/// </summary>
	static public void Insert_Call(int memid)
	{
		var request = new Dictionary<string, object>();
		request.Add("memid", memid);

		m_Insert.Call("StartPackageInsert"
		, request
		, (response) =>
		{
			m_Insert.m_callback_task_finish = true;
		}
		, (response) =>
		{
			m_Insert.m_callback_task_finish = true;
		}
	);
	}

	static public void Select_Call(int memid, Action callbackSuccess = null, Action callbackFailed = null)
	{
		var request = new Dictionary<string, object>();
		request.Add("memid", memid);

		m_Select.Call("StartPackageSelect"
		, request
		, (response) =>
		{
			if (callbackSuccess != null)
			{
				// The user callback runs before the finish flag is set, so anything waiting on the
				// flag sees the callback's effects.
				callbackSuccess();
			}
			m_Select.m_callback_task_finish = true;
		}
		, (response) =>
		{
			if (callbackFailed != null)
			{
				callbackFailed();
			}
			m_Select.m_callback_task_finish = true;
		}
	);
	}
}
