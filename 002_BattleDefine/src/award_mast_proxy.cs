/*
 * Keeps the award master table in static fields that the mfLoadAsync callback sets together with
 * the load flag; no per-row Init runs here. Get_award_mast_VOs returns the whole table, and
 * Get_award_mast_VO_From_Id returns the first row with a matching award_id or null.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using GuardProperty;

public class award_mast_proxy : MonoBehaviour {
	private static award_mast_VOs m_award_mast_VOs = null;
	private static bool m_tIsLoadFinish = false;

    // 非同期ロード.
    public static void mfLoadAsync()
    {
        m_tIsLoadFinish = false;
	
       	ResourceUtil.LoadExcelMasterAny<award_mast_VOs>( "award_mast_VOs",
	                         (aValue) => {
			m_award_mast_VOs = aValue;
			m_tIsLoadFinish = true;
		});
    }

    // ロードが終了しているか問い合わせる
    public static bool mfIsLoadFinish()
    {
		return m_tIsLoadFinish;
    }

	//! 実態がなければ作る
	public static void Make()
	{
		if( m_award_mast_VOs == null )
		{
			// テスト環境で実データが無い可能性あり
		}
	}

	#region クライアント用アクセサ関数

	public static award_mast_VOs Get_award_mast_VOs ()
	{
		Make ();

		return m_award_mast_VOs;
	}

	public static award_mast_VO Get_award_mast_VO_From_Id( string award_id )
    {
		// Reads the table directly, so it throws if called while the table is still null.
		for (int i = 0; i < m_award_mast_VOs.elements.Count; i++) {
			if (m_award_mast_VOs.elements [i].award_id == award_id) {
				return m_award_mast_VOs.elements [i];
			}
		}

		return null;
    }

    #endregion
}
