/// <summary>
/// ボイスグループテーブル(voice_group)の保持クラス
/// </summary>
public class voice_group_Proxy
{
	static bool	m_tIsLoadFinish;

	static voice_group_VOs	m_voice_group_VOs = null;

	public static void mfLoadAsync()
	{
		m_tIsLoadFinish	= false;
		// The callback stores m_voice_group_VOs before raising the flag, so a true mfIsLoadFinish
		// means Get_voice_group_VOs returns the loaded table.
		ResourceUtil.LoadExcelMasterAny<voice_group_VOs>("voice_group_VOs", (voice_group_VOs aValue) =>
		{
			m_voice_group_VOs = aValue;
			m_tIsLoadFinish = true;
		});
	}

	public static bool	mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}

	/// <summary>
	/// Returns the stored table itself, not a copy, and null before loading finishes.
	/// </summary>
	public static voice_group_VOs	Get_voice_group_VOs()
	{
		return m_voice_group_VOs;
	}
}
