/// <summary>
/// 依頼マスター(request_mast)の保持クラス
/// </summary>
public class request_mast_Proxy
{
	static bool	m_tIsLoadFinish;

	static request_mast_VOs	m_request_mast_VOs = null;

	public static void mfLoadAsync()
	{
		// The flag goes false while loading and turns true only after the callback stores the
		// table, so wait for it before calling Get_request_mast_VO.
		m_tIsLoadFinish	= false;
		ResourceUtil.LoadExcelMasterAny<request_mast_VOs>("request_mast_VOs", (request_mast_VOs aValue) =>
		{
			m_request_mast_VOs = aValue;
			m_tIsLoadFinish = true;
		});
	}

	public static bool	mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}

	/// <summary>
	/// 依頼種別と依頼IDの両方が一致する行を返す。無い時はnull。
	/// </summary>
	public static request_mast_VO Get_request_mast_VO(string a_request_type_id, string a_request_id)
	{
		for (int i = 0; i < m_request_mast_VOs.elements.Count; i++)
		{
			request_mast_VO vo = m_request_mast_VOs.elements[i];
			// Both ids must match exactly with string ==; the same request_id under another type
			// does not match, and for duplicate pairs the first row wins.
			if (vo.request_type_id == a_request_type_id && vo.request_id == a_request_id)
			{
				return vo;
			}
		}
		return null;
	}
}
