/// <summary>
/// 移動テーブル(move)の保持クラス
/// </summary>
public class move_Proxy
{
	static bool	m_tIsLoadFinish;

	static move_VOs	m_move_VOs = null;

	/// <summary>
	/// The flag is cleared first and raised by the callback after m_move_VOs is stored, so
	/// Get_move_VOs is meaningful once mfIsLoadFinish is true.
	/// </summary>
	public static void mfLoadAsync()
	{
		m_tIsLoadFinish	= false;
		ResourceUtil.LoadExcelMasterAny<move_VOs>("move_VOs", (move_VOs aValue) =>
		{
			m_move_VOs = aValue;
			m_tIsLoadFinish = true;
		});
	}

	public static bool	mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}

	public static move_VOs	Get_move_VOs()
	{
		return m_move_VOs;
	}
}
