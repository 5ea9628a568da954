/*
 * Holds the accessory master table in one static instance, filled by the callback that mfLoadAsync
 * hands to ResourceUtil.LoadExcelMasterAny under the key "accessory_mast_VOs". Init stores the
 * table and runs its Init before mfIsLoadFinish can report true. Lookups read the table through
 * the static m_accessory_mast_VOs property.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using GuardProperty;

public class accessory_mast_Proxy {
	static accessory_mast_Proxy singletonInstance = null;
	public static accessory_mast_VOs m_accessory_mast_VOs
    {
        // Throws NullReferenceException while singletonInstance is null, so callers must wait
        // until mfIsLoadFinish returns true.
        get { return singletonInstance.m_accessory_mast_VOs_local; }
    }

    // クラス初期化処理
    private void Init( accessory_mast_VOs vos )
    {
        // マスターの初期化
        m_accessory_mast_VOs_local = vos;
        m_accessory_mast_VOs_local.Init();
    }

    public accessory_mast_VOs m_accessory_mast_VOs_local;

    // 非同期ロード.
    public static void mfLoadAsync() {
        // Clearing first makes mfIsLoadFinish report false until the new table arrives.
        singletonInstance = null;

		// ファイル番号分ロードする
		ResourceUtil.LoadExcelMasterAny<accessory_mast_VOs>( "accessory_mast_VOs",
		                         (aValue) => {
			singletonInstance = new accessory_mast_Proxy();
			singletonInstance.Init(aValue);
		});
	}
    // ロードが終了しているか問い合わせる
    public static bool mfIsLoadFinish()
    {
        if( singletonInstance == null ) return false;
		return singletonInstance.m_accessory_mast_VOs_local != null;
    }

	//! 実態がなければ作る
	public static void Make()
	{
		if( m_accessory_mast_VOs == null && Application.isPlaying == false )
		{
			// テスト環境で実データが無い可能性あり
		}
	}

	public static void CheckAlteration ( ref CheatLogString cheatLog )
	{
		m_accessory_mast_VOs.CheckAlteration ( ref cheatLog );
	}

	#region クライアント用アクセサ関数
	
	public static accessory_mast_VO Get_accessory_mast_VO_From_accessory_id ( string a_accessory_id )
	{
		Make();

		accessory_mast_VOs all_accessory = m_accessory_mast_VOs;

		// Linear scan that returns the first row whose accessory_id equals the argument by string
		// value, or null when nothing matches.
		for ( int i = 0; i < all_accessory.elements.Count; i++ )
		{
			if ( all_accessory.elements [ i ].accessory_id == a_accessory_id )
			{
				return all_accessory.elements [ i ];
			}
		}

		return null;
	}
	#endregion
}
