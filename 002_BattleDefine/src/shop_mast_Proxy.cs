/// <summary>
/// ショップマスター(shop_mast)の保持クラス
/// </summary>
public class shop_mast_Proxy
{
	static bool	m_tIsLoadFinish;

	static shop_mast_VOs	m_shop_mast_VOs = null;

	public static void mfLoadAsync()
	{
		// GetItemMasterFromGoodsId scans the table set by this callback, so call it only after
		// mfIsLoadFinish reports true.
		m_tIsLoadFinish	= false;
		ResourceUtil.LoadExcelMasterAny<shop_mast_VOs>("shop_mast_VOs", (shop_mast_VOs aValue) =>
		{
			m_shop_mast_VOs = aValue;
			m_tIsLoadFinish = true;
		});
	}

	public static bool	mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}

	/// <summary>
	/// goods_idの商品行を返す。無い時はnull。
	/// </summary>
	public static shop_mast_VO GetItemMasterFromGoodsId(string a_goods_id)
	{
		// Linear scan with exact string comparison; the first row with a matching goods_id wins.
		for (int i = 0; i < m_shop_mast_VOs.elements.Count; i++)
		{
			if (m_shop_mast_VOs.elements[i].goods_id == a_goods_id)
			{
				return m_shop_mast_VOs.elements[i];
			}
		}
		return null;
	}
}
