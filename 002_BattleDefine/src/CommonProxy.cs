/*
 * Requests the shared static data through one static BaseProxy and stores the parsed result in
 * SVO.common_defines.
 */
using System.Collections.Generic;

/// <summary>
/// 共通の静的データ(ストアURL・審査中かなど)のAPI。
/// </summary>
public class CommonProxy
{
	public static BaseProxy m_GetStaticData = new BaseProxy();

	/// <summary>
	/// 静的データをSVO.common_definesに入れる
	/// </summary>
	public static void GetStaticData()
	{
		m_GetStaticData.Call("GetStaticData", new Dictionary<string, object>(),
			(Dictionary<string, object> response) =>
			{
				SVO.common_defines = new CommonVO(response);
				// The flag is set on success and failure alike, so it marks that the call ended,
				// not that it worked. On failure, common_defines keeps its old value.
				m_GetStaticData.m_callback_task_finish = true;
			},
			(Dictionary<string, object> response) =>
			{
				m_GetStaticData.m_callback_task_finish = true;
			});
	}
}
