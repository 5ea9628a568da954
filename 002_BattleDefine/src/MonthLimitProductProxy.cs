/*
 * Wraps the "MonthLimitProductInsert", "MonthLimitProductSelect" and "MonthLimitProductDelete"
 * server calls for one member id, each on its own static BaseProxy. Each method sends a one-entry
 * request with "memid". On success or failure it calls the matching optional callback and only
 * then sets the proxy's m_callback_task_finish flag, so the flag is set on both outcomes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonthLimitProductProxy
{
	/// <summary>
	/// There is one shared instance per API, so a second call to the same method reuses that
	/// instance and its flag.
	/// </summary>
	public static BaseProxy m_Insert = new BaseProxy();
	public static BaseProxy m_Select = new BaseProxy();
	public static BaseProxy m_Delete = new BaseProxy();

    public MonthLimitProductProxy()
	{
		// 何もしない
	}

    static public void Insert_Call(int memid, Action callbackSuccess = null, Action callbackFailed = null)
	{
		var request = new Dictionary<string, object>();
		request.Add("memid", memid);

		m_Insert.Call("MonthLimitProductInsert"
			, request
			, (response) =>
			{
				if (callbackSuccess != null)
				{
					callbackSuccess();
				}
				m_Insert.m_callback_task_finish = true;
			}
			, (response) =>
			{
				if (callbackFailed != null)
				{
					callbackFailed();
				}
				m_Insert.m_callback_task_finish = true;
			}
		);
	}

    static public void Select_Call(int memid, Action<string> callbackSuccess = null, Action callbackFailed = null)
	{
		var request = new Dictionary<string, object>();
		request.Add("memid", memid);

		m_Select.Call("MonthLimitProductSelect"
		, request
		, (response) =>
		{
			if (callbackSuccess != null)
			{
				// The success callback receives the response's "buyday" string; when no callback
				// is given, the field is never read.
				string buyday = DictionaryUtil.GetString(response, "buyday");
				callbackSuccess(buyday);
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

    static public void Delete_Call(int memid, Action callbackSuccess = null, Action callbackFailed = null)
	{
		var request = new Dictionary<string, object>();
		request.Add("memid", memid);

		m_Delete.Call("MonthLimitProductDelete"
		, request
		, (response) =>
		{
			if (callbackSuccess != null)
			{
				callbackSuccess();
			}
			m_Delete.m_callback_task_finish = true;
		}
		, (response) =>
		{
			if (callbackFailed != null)
			{
				callbackFailed();
			}
			m_Delete.m_callback_task_finish = true;
		}
	);
	}
}
