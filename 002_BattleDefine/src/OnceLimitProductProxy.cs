/*
 * Issues the "OnceLimitProductInsert" and "OnceLimitProductSelect" API calls, each keyed only by
 * "memid" and each run on its own static BaseProxy. When the server answers, the optional callback
 * for that outcome runs, and then the proxy's m_callback_task_finish flag is set, whether the call
 * succeeded or failed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OnceLimitProductProxy
{
	public static BaseProxy m_Insert = new BaseProxy();
	public static BaseProxy m_Select = new BaseProxy();

    public OnceLimitProductProxy()
	{
		// 何もしない
	}

    static public void Insert_Call(int memid, Action callbackSuccess = null, Action callbackFailed = null)
	{
		var request = new Dictionary<string, object>();
		request.Add("memid", memid);

		m_Insert.Call("OnceLimitProductInsert"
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

    static public void Select_Call(int memid, Action callbackSuccess = null, Action callbackFailed = null)
	{
		var request = new Dictionary<string, object>();
		request.Add("memid", memid);

		// The response is ignored; success is reported only by invoking callbackSuccess with no
		// data.
		m_Select.Call("OnceLimitProductSelect"
		, request
		, (response) =>
		{
			if (callbackSuccess != null)
			{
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
