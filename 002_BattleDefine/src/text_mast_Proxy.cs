/// <summary>
/// テキストマスター(text_mast)の保持クラス。キーから表示文字列を引く。
/// </summary>
public class text_mast_Proxy
{
	static text_mast_VOs	m_text_mast_VOs = null;
	static bool	m_tIsLoadFinish;

	public static void mfLoadAsync()
	{
		m_tIsLoadFinish	= false;
		ResourceUtil.LoadExcelMasterAny<text_mast_VOs>("text_mast_VOs", (text_mast_VOs aValue) =>
		{
			m_text_mast_VOs = aValue;
			m_tIsLoadFinish = true;
		});
	}

	public static bool	mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}

	/// <summary>
	/// 読み込み済みで1行以上あるか
	/// </summary>
	public static bool isExist()
	{
		// Safe to call before loading: it returns false while the table is null as well as when it
		// has no rows.
		return m_text_mast_VOs != null && m_text_mast_VOs.elements.Count > 0;
	}

	/// <summary>
	/// idの文字列を返す。表の"\n"は改行にする。見つからない時はidをそのまま返す。
	/// </summary>
	public static string Get_string(string a_id)
	{
		// Linear scan on exact id; the first matching row wins.
		for (int i = 0; i < m_text_mast_VOs.elements.Count; i++)
		{
			if (m_text_mast_VOs.elements[i].id == a_id)
			{
				// Turns the two characters backslash and n stored in text_ja into a real newline,
				// so "A\nB" in the table displays on two lines.
				return m_text_mast_VOs.elements[i].text_ja.Replace("\\n", "\n");
			}
		}
		// A missing id is logged and the id itself is returned, so the missing key appears on
		// screen instead of blank text.
		new BaseDebug().LogError("text not found:" + a_id);
		return a_id;
	}
}
