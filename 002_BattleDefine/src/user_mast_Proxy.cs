/// <summary>
/// ユーザーランクマスター(member_rank_mast)の保持クラス
/// </summary>
public class user_mast_Proxy
{
	static bool	m_tIsLoadFinish;

	/// <summary>
	/// Filled by the load callback; this class exposes only the ready flag and gives no way to read
	/// the rows.
	/// </summary>
	static member_rank_mast_VOs	m_member_rank_mast_VOs = null;

	public static void mfLoadAsync()
	{
		m_tIsLoadFinish	= false;
		ResourceUtil.LoadExcelMasterAny<member_rank_mast_VOs>("member_rank_mast_VOs", (member_rank_mast_VOs aValue) =>
		{
			m_member_rank_mast_VOs = aValue;
			m_tIsLoadFinish = true;
		});
	}

	public static bool	mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}
}
