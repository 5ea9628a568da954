/*
 * Sends three member-keyed server requests, "MitamaInsert", "MitamaSelect" and "MitamaDelete",
 * each through its own static BaseProxy. Every method builds a request holding only "memid" and
 * passes BaseProxy.Call a success lambda and a failure lambda. Both lambdas run the caller's
 * optional callback first and then set that proxy's m_callback_task_finish flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MitamaProxy
{
	/// <summary>
	/// These are static, so every caller of a given method shares one BaseProxy and its finish
	/// flag.
	/// </summary>
	public static BaseProxy m_Insert = new BaseProxy();
	public static BaseProxy m_Select = new BaseProxy();
	public static BaseProxy m_Delete = new BaseProxy();

    public MitamaProxy()
	{
		// 何もしない
	}

    static public void Insert_Call(int memid, Action callbackSuccess = null, Action callbackFailed = null)
	{
		var request = new Dictionary<string, object>();
		request.Add("memid", memid);

		m_Insert.Call("MitamaInsert"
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

		m_Select.Call("MitamaSelect"
		, request
		, (response) =>
		{
			if (callbackSuccess != null)
			{
				// Select is the only call that passes data back: the "buyday" string from the
				// response, which is read only when a success callback was supplied.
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

		m_Delete.Call("MitamaDelete"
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
