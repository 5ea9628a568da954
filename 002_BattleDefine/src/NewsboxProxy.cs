/*
 * Client for the notice box API: listing, detail, marking read and deleting, either by id or all
 * at once. Each operation has its own private static BaseProxy, exposed read-only through a
 * property. Each Call method builds a request dictionary and invokes the named server API; in both
 * the success and the failure lambda it sets that proxy's m_callback_task_finish flag before
 * running the caller's optional callback. Only the list and detail calls read the response: the
 * list replaces SVO.m_NewsVO with a newly deserialized NewsboxVO, and the detail call writes into
 * the NoticeVO passed to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/** @defgroup NewsboxProxy お知らせ系API

@{
*/
///
/// Proxy of API for news
///
public static class NewsboxProxy
{
	/// <summary>
	/// Each operation has its own proxy, so one call's finish flag is independent of the others.
	/// </summary>
	private static BaseProxy m_NoticeListProxy = new BaseProxy();
	private static BaseProxy m_NoticeDetailProxy = new BaseProxy();
	private static BaseProxy m_NoticeReadProxy = new BaseProxy();
	private static BaseProxy m_NoticeReadAllProxy = new BaseProxy();
	private static BaseProxy m_NoticeDeleteProxy = new BaseProxy();
	private static BaseProxy m_NoticeDeleteAllProxy = new BaseProxy();
	
	/// お知らせリスト用
	public static BaseProxy NoticeListProxy
	{
		get{return m_NoticeListProxy;}
	}
	
	/// <summary>
	/// お知らせリスト用
	/// </summary>
	/// <param name="_callback">API呼び出し成功コールバック</param>
	/// <param name="_error_callback">API呼び出し失敗コールバック</param>
	public static void NoticeListCall(Action _callback = null, Action _error_callback = null)
	{
		// GetNoticeList takes no parameters, so the request is sent empty.
		var request = new Dictionary<string, object>();
		
		m_NoticeListProxy.Call("GetNoticeList", request
			, 
			(response) =>
			{ 
				// The whole cached news list is replaced, not merged. This happens before the flag
				// is set and the callback runs, so the callback sees the new data.
				SVO.m_NewsVO = DeserializeNotice(response);					
				m_NoticeListProxy.m_callback_task_finish = true;
				if (_callback != null)
				{
					_callback();
				}
			},
			(response) =>
			{
				m_NoticeListProxy.m_callback_task_finish = true;
				if (_error_callback != null)
				{
					_error_callback();
				}
			}
		);
	}
	
	/// <summary>
	/// デシリ
	/// </summary>
	/// <param name="l_notice">The response</param>
	private static NewsboxVO DeserializeNotice(Dictionary<string, object> l_notice)
	{
		// Builds a NewsboxVO from the response: "total_count" is copied as read, and each entry of
		// "news" becomes one NoticeVO, appended in response order.
		NewsboxVO l_newNewsboxVO = new NewsboxVO();
		l_newNewsboxVO.total_count = DictionaryUtil.GetInt(l_notice, "total_count");
		List<Dictionary<string, object>> l_listNormalResponse = DictionaryUtil.GetListDictionary(l_notice, "news");
		for (int i = 0; i < l_listNormalResponse.Count; i++)
		{
			NoticeVO newNormalVO = new NoticeVO();
			// The server key "news_id" is stored in notice_id, the same field NoticeDetailCall
			// later sends back under "news_id".
			newNormalVO.notice_id = DictionaryUtil.GetLong(l_listNormalResponse[i], "news_id");
			newNormalVO.gacha_control_id = DictionaryUtil.GetString(l_listNormalResponse[i], "gacha_control_id");
			// "news_info" is stored split on ':', so a value such as "a:b:c" becomes the
			// three-element array {"a", "b", "c"}.
			newNormalVO.notice_info = DictionaryUtil.GetString(l_listNormalResponse[i], "news_info").Split(':');
			newNormalVO.receive_time = DictionaryUtil.GetLong(l_listNormalResponse[i], "receive_time");
			newNormalVO.read_time = DictionaryUtil.GetLong(l_listNormalResponse[i], "read_time");
			newNormalVO.expire_time = DictionaryUtil.GetLong(l_listNormalResponse[i], "expire_time");
			l_newNewsboxVO.notice_list.Add(newNormalVO);
		}
		return l_newNewsboxVO;
	}
	
	/// お知らせ詳細
	public static BaseProxy NoticeDetailProxy
	{
		get{return m_NoticeDetailProxy;}
	}
	
	/// <summary>
	/// お知らせ詳細
	/// </summary>
	/// <param name="_selectedNoticeVO">NoticeVO</param>
	/// <param name="_callback">API呼び出し成功コールバック</param>
	/// <param name="_error_callback">API呼び出し失敗コールバック</param>
	public static void NoticeDetailCall(NoticeVO _selectedNoticeVO, Action _callback = null, Action _error_callback = null)
	{
		var request = new Dictionary<string, object>();
		// _selectedNoticeVO must be non-null, because its notice_id is read right away to build
		// the request.
		request.Add("news_id",_selectedNoticeVO.notice_id);
		
		m_NoticeDetailProxy.Call("DetailNotice", request
			, 
			(response) =>
			{
				m_NoticeDetailProxy.m_callback_task_finish = true;
				// Fills message and read_time on _selectedNoticeVO from the response; no other
				// field of it is changed.
				_selectedNoticeVO.message = DictionaryUtil.GetString(response, "message");
				_selectedNoticeVO.read_time = DictionaryUtil.GetLong(response, "read_time");

				if (_callback != null)
				{
					_callback();
				}
			},
			(response) =>
			{
				m_NoticeDetailProxy.m_callback_task_finish = true;
				if (_error_callback != null)
				{
					_error_callback();
				}
			}
		);
	}
	
	/// お知らせ既読用
	public static BaseProxy NoticeReadProxy
	{
		get{return m_NoticeReadProxy;}
	}
	
	/// <summary>
	/// お知らせ既読用
	/// </summary>
	/// <param name="_newsID">NewsID</param>
	/// <param name="_callback">API呼び出し成功コールバック</param>
	/// <param name="_error_callback">API呼び出し失敗コールバック</param>
	public static void NoticeReadCall(long[] _newsID,	Action _callback = null, Action _error_callback = null)
	{
		var request = new Dictionary<string, object>();
		// The whole array of ids goes into one request, so several notices are marked read by a
		// single API call.
		request.Add("news_id", _newsID);
		
		m_NoticeReadProxy.Call("ReadNotice", request
			, 
			(response) =>
			{ 
				m_NoticeReadProxy.m_callback_task_finish = true;
				if (_callback != null)
				{
					_callback();
				}
			},
			(response) =>
			{
				m_NoticeReadProxy.m_callback_task_finish = true;
				if (_error_callback != null)
				{
					_error_callback();
				}
			}
		);
	}
	
	/// お知らせ全て既読用
	public static BaseProxy NoticeReadAllProxy
	{
		get{return m_NoticeReadAllProxy;}
	}
	
	/// <summary>
	/// お知らせ全部既読用
	/// </summary>
	/// <param name="_callback">API呼び出し成功コールバック</param>
	/// <param name="_error_callback">API呼び出し失敗コールバック</param>
	public static void NoticeReadAllCall(Action _callback = null, Action _error_callback = null)
	{
		var request = new Dictionary<string, object>();
		
		// ReadNoticeAll sends an empty request and, like the other write calls, ignores the
		// response body.
		m_NoticeReadAllProxy.Call("ReadNoticeAll", request
			, 
			(response) =>
			{ 
				m_NoticeReadAllProxy.m_callback_task_finish = true;
				if (_callback != null)
				{
					_callback();
				}
			},
			(response) =>
			{
				m_NoticeReadAllProxy.m_callback_task_finish = true;
				if (_error_callback != null)
				{
					_error_callback();
				}
			}
		);
	}
	
	/// お知らせ削除用
	public static BaseProxy NoticeDeleteProxy
	{
		get{return m_NoticeDeleteProxy;}
	}
	
	/// <summary>
	/// お知らせ削除用
	/// </summary>
	/// <param name="_newsID">NewsID</param>
	/// <param name="_callback">API呼び出し成功コールバック</param>
	/// <param name="_error_callback">API呼び出し失敗コールバック</param>
	public static void NoticeDeleteCall(long[] _newsID,	Action _callback = null, Action _error_callback = null)
	{
		var request = new Dictionary<string, object>();
		// Uses the same request shape as NoticeReadCall: an array of ids under "news_id".
		request.Add("news_id", _newsID);
		
		m_NoticeDeleteProxy.Call("DeleteNotice", request
			, 
			(response) =>
			{ 
				m_NoticeDeleteProxy.m_callback_task_finish = true;
				if (_callback != null)
				{
					_callback();
				}
			},
			(response) =>
			{
				m_NoticeDeleteProxy.m_callback_task_finish = true;
				if (_error_callback != null)
				{
					_error_callback();
				}
			}
		);
	}
	
	/// お知らせ全て削除用
	public static BaseProxy NoticeDeleteAllProxy
	{
		get{return m_NoticeDeleteAllProxy;}
	}
	
	/// <summary>
	/// お知らせ全部削除用
	/// </summary>
	/// <param name="_callback">API呼び出し成功コールバック</param>
	/// <param name="_error_callback">API呼び出し失敗コールバック</param>
	public static void NoticeDeleteAllCall(Action _callback = null, Action _error_callback = null)
	{
		var request = new Dictionary<string, object>();
		
		// No ids are sent. This method does not touch SVO.m_NewsVO; only NoticeListCall replaces
		// it.
		m_NoticeDeleteAllProxy.Call("DeleteNoticeAll", request
			, 
			(response) =>
			{ 
				m_NoticeDeleteAllProxy.m_callback_task_finish = true;
				if (_callback != null)
				{
					_callback();
				}
			},
			(response) =>
			{
				m_NoticeDeleteAllProxy.m_callback_task_finish = true;
				if (_error_callback != null)
				{
					_error_callback();
				}
			}
		);
	}
	
	/** @} */ // NewsboxProxy
}
