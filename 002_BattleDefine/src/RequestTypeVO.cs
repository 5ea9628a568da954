/*
 * Groups one request type with its requests in server order. GetClientMaster loads the type's
 * master row, and GetRequestQuest finds a request by its id.
 */
using System.Collections.Generic;

/// <summary>
/// 依頼種別1つと、その種別の依頼一覧(サーバーの順)。
/// </summary>
public class RequestTypeVO
{
	public string request_type_id;
	public List<RequestQuestVO> requests = new List<RequestQuestVO>();

	public request_type_mast_VO m_request_type_mast_VO;

	/// <summary>
	/// 種別IDからマスター行を引いて持つ
	/// </summary>
	public void GetClientMaster()
	{
		m_request_type_mast_VO = request_type_mast_Proxy.Get_request_type_mast_VO(request_type_id);
	}

	/// <summary>
	/// 依頼IDの依頼を返す。無い時はnull。
	/// </summary>
	public RequestQuestVO GetRequestQuest(string a_request_id)
	{
		// Find returns the first match in list order, or null when none matches.
		return requests.Find(x => x.request_id == a_request_id);
	}
}
