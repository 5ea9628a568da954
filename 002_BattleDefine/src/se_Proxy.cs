/// <summary>
/// SEテーブル(se)の保持クラス
/// </summary>
public class se_Proxy
{
	static bool	m_tIsLoadFinish;

	static se_VOs	m_se_VOs = null;

	/// <summary>
	/// The callback stores m_se_VOs before setting the flag, so Get_se_VOs is loaded once
	/// mfIsLoadFinish is true.
	/// </summary>
	public static void mfLoadAsync()
	{
		m_tIsLoadFinish	= false;
		ResourceUtil.LoadExcelMasterAny<se_VOs>("se_VOs", (se_VOs aValue) =>
		{
			m_se_VOs = aValue;
			m_tIsLoadFinish = true;
		});
	}

	public static bool	mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}

	public static se_VOs	Get_se_VOs()
	{
		return m_se_VOs;
	}
}
