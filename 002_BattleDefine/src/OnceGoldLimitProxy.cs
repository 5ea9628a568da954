/*
 * Sends the "OnceGoldLimitInsert" and "OnceGoldLimitSelect" server requests for a member id
 * through two static BaseProxy instances. Both methods send only "memid", call the optional
 * success or failure callback, and then set the proxy's m_callback_task_finish flag in either
 * case.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OnceGoldLimitProxy
{
	public static BaseProxy m_Insert = new BaseProxy();
	public static BaseProxy m_Select = new BaseProxy();

    public OnceGoldLimitProxy()
	{
		// 何もしない
	}

    static public void Insert_Call(int memid, Action callbackSuccess = null, Action callbackFailed = null)
	{
		var request = new Dictionary<string, object>();
		request.Add("memid", memid);

		m_Insert.Call("OnceGoldLimitInsert"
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

		// The response is discarded here, and the success callback takes no arguments.
		m_Select.Call("OnceGoldLimitSelect"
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
