/// <summary>
/// 常駐リソースマスター(resident_resource_mast)の保持クラス
/// </summary>
public class resident_resource_mast_Proxy
{
	static bool	m_tIsLoadFinish;

	static resident_resource_mast_VOs	m_resident_resource_mast_VOs = null;

	/// <summary>
	/// Get_resident_resource_VOs returns the stored table, which is null until this load's callback
	/// has run; poll mfIsLoadFinish first.
	/// </summary>
	public static void mfLoadAsync()
	{
		m_tIsLoadFinish	= false;
		ResourceUtil.LoadExcelMasterAny<resident_resource_mast_VOs>("resident_resource_mast_VOs", (resident_resource_mast_VOs aValue) =>
		{
			m_resident_resource_mast_VOs = aValue;
			m_tIsLoadFinish = true;
		});
	}

	public static bool	mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}

	/// <summary>
	/// Returns the whole table object as stored, not a copy.
	/// </summary>
	public static resident_resource_mast_VOs	Get_resident_resource_VOs()
	{
		return m_resident_resource_mast_VOs;
	}
}
