/*
 * Stores the attack master table in static fields with a separate load flag. The mfLoadAsync
 * callback passes the table to Init, which runs the table's Init and only then sets the flag, so
 * mfIsLoadFinish guards both lookups.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using GuardProperty;

public class attack_Proxy {
	private static attack_VOs m_attack_VOs = null;
	private static bool m_tIsLoadFinish = false;

    // クラス初期化処理
    private static void Init( attack_VOs vos )
    {
        // マスターの初期化
        m_attack_VOs = vos;
        m_attack_VOs.Init();

		m_tIsLoadFinish = true;
    }

    // 非同期ロード.
    public static void mfLoadAsync()
    {
		// Only the flag is reset; the previous table, if any, stays readable through the getters
		// until the callback replaces it.
		m_tIsLoadFinish = false;

		ResourceUtil.LoadExcelMasterAny<attack_VOs>( "attack_VOs",
	                         (aValue) => {
			Init(aValue);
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
		if( m_attack_VOs == null )
		{
			// テスト環境で実データが無い可能性あり
		}
	}

	public static void CheckAlteration ( ref CheatLogString cheatLog )
	{
		m_attack_VOs.CheckAlteration ( ref cheatLog );
	}

	#region クライアント用アクセサ関数

	public static attack_VOs Get_attack_VOs ()
	{
		Make ();

		return m_attack_VOs;
	}

    static public attack_VO GetAttackMasterFromID( string a_chara_id )
    {
		Make ();
		for ( int i = 0; i < m_attack_VOs.elements.Count; i++ ) {
			if ( m_attack_VOs.elements [ i ].chara_id == a_chara_id ) {
				return m_attack_VOs.elements [ i ];
			}
		}

		return null;
    }

    #endregion
}
