/// <summary>
/// 回転テーブル(rot)の保持クラス
/// </summary>
public class rot_Proxy
{
	static bool	m_tIsLoadFinish;

	static rot_VOs	m_rot_VOs = null;

	/// <summary>
	/// The flag is raised only after m_rot_VOs is stored, so wait for mfIsLoadFinish before reading
	/// Get_rot_VOs.
	/// </summary>
	public static void mfLoadAsync()
	{
		m_tIsLoadFinish	= false;
		ResourceUtil.LoadExcelMasterAny<rot_VOs>("rot_VOs", (rot_VOs aValue) =>
		{
			m_rot_VOs = aValue;
			m_tIsLoadFinish = true;
		});
	}

	public static bool	mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}

	public static rot_VOs	Get_rot_VOs()
	{
		return m_rot_VOs;
	}
}
