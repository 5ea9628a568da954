/*
 * Loads the exchange ticket master asynchronously and finds rows by item_id. The class derives
 * from MonoBehaviour but keeps all its state and methods static, so no component instance is
 * needed to use it.
 */
using UnityEngine;

public class exchange_ticket_mast_Proxy : MonoBehaviour
{

	const string FILENAME = "exchange_ticket_mast_VOs";
    static exchange_ticket_mast_VOs m_exchange_ticket_mast_VOs = null;
    static bool m_isLoadFinish = false;

	public static bool mfIsLoadFinish()
	{
		return m_isLoadFinish;
	}
	public static void mfLoadAsync()
	{
		// Reset before the request so that the flag is false until the callback has stored the
		// rows.
		m_isLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<exchange_ticket_mast_VOs>(FILENAME , delegate(exchange_ticket_mast_VOs aValue)
		{
			m_exchange_ticket_mast_VOs = aValue;
			m_isLoadFinish = true;
		});
	}

    public static void Make()
    {
        // LoadAsyncが終了していなければnullが帰ってくる.
        if (null == m_exchange_ticket_mast_VOs)
        {
            return;
        }
    }

	/// <summary>
	/// ローカルVOの取得
	/// </summary>
	public static exchange_ticket_mast_VOs GetVOs()
	{
        Make();
        return m_exchange_ticket_mast_VOs;
	}

    public static exchange_ticket_mast_VO GetMasterFromID(string itemId)
    {
        Make();

        // Returns the first row with this item_id, or null if there is none.
        for (int i = 0; i < m_exchange_ticket_mast_VOs.elements.Count; i++)
        {
            if (m_exchange_ticket_mast_VOs.elements[i].item_id == itemId)
            {
                return m_exchange_ticket_mast_VOs.elements[i];
            }
        }

        return null;
    }
}
