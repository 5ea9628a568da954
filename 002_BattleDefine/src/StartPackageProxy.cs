using System;
using System.Collections.Generic;

/// <summary>
/// スタートパッケージ(一度だけ買える商品)の購入記録を引くAPI。
/// 記録があれば成功、無ければ失敗として返り、答えの中身は読まない(OnceGoldLimitProxyと同じ形)。
/// </summary>
public class StartPackageProxy
{
	public static BaseProxy m_Select = new BaseProxy();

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
