/// <summary>
/// 依頼種別マスター(request_type_mast)の保持クラス
/// </summary>
public class request_type_mast_Proxy
{
	static bool	m_tIsLoadFinish;

	/// <summary>
	/// Public, so code outside this class can read the table directly; it is still null until the
	/// load callback assigns it.
	/// </summary>
	public static request_type_mast_VOs	m_request_type_mast_VOs = null;

	public static void mfLoadAsync()
	{
		m_tIsLoadFinish	= false;
		ResourceUtil.LoadExcelMasterAny<request_type_mast_VOs>("request_type_mast_VOs", (request_type_mast_VOs aValue) =>
		{
			m_request_type_mast_VOs = aValue;
			m_tIsLoadFinish = true;
		});
	}

	public static bool	mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}

	/// <summary>
	/// request_type_idの行を返す。無い時はnull。
	/// </summary>
	public static request_type_mast_VO Get_request_type_mast_VO(string a_request_type_id)
	{
		// Exact, case-sensitive match on request_type_id; if the id is duplicated, the first row
		// is returned.
		for (int i = 0; i < m_request_type_mast_VOs.elements.Count; i++)
		{
			if (m_request_type_mast_VOs.elements[i].request_type_id == a_request_type_id)
			{
				return m_request_type_mast_VOs.elements[i];
			}
		}
		return null;
	}
}
