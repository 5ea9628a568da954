/*
 * Holds one request's server state and, after GetClientMaster runs, its master row, found by type
 * id and request id.
 */
using System.Collections.Generic;

/// <summary>
/// 依頼1件のサーバー状態と、そのマスター行。
/// </summary>
public class RequestQuestVO
{
	public string request_type_id;
	public string request_id;
	public string flag;
	public int clear_cnt;
	public int progress;
	public List<RewardBase> drop_reward = new List<RewardBase>();

	public request_mast_VO m_request_mast_VO;

	/// <summary>
	/// 種別IDと依頼IDからマスター行を引いて持つ
	/// </summary>
	public void GetClientMaster()
	{
		m_request_mast_VO = request_mast_Proxy.Get_request_mast_VO(request_type_id, request_id);
	}
}
