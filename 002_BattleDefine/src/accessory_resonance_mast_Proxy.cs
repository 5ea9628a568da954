/*
 * Keeps the accessory resonance table in a static instance loaded under FILE_NAME, and returns
 * every row for an accessory id. The load callback creates the instance and runs Init, which
 * stores the table and calls its Init. mfIsLoadFinish turns true once both the instance and its
 * table are set. The table property is private, so Get is the only read path.
 */
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using GuardProperty;

public class accessory_resonance_mast_Proxy {
	static accessory_resonance_mast_Proxy singletonInstance = null;
	private static accessory_resonance_mast_VOs m_accessory_resonance_mast_VOs
    {
        get { return singletonInstance.m_accessory_resonance_mast_VOs_local; }
    }

    // クラス初期化処理
    private void Init( accessory_resonance_mast_VOs vos )
    {
        // マスターの初期化
        m_accessory_resonance_mast_VOs_local = vos;
        m_accessory_resonance_mast_VOs_local.Init();
    }

    public accessory_resonance_mast_VOs m_accessory_resonance_mast_VOs_local;

    // 非同期ロード.
    public static void mfLoadAsync() {
        // Dropping the instance makes mfIsLoadFinish false and makes Get throw until the callback
        // replaces it.
        singletonInstance = null;

		// ファイル番号分ロードする
		ResourceUtil.LoadExcelMasterAny<accessory_resonance_mast_VOs>( FILE_NAME,
		                         (aValue) => {
			singletonInstance = new accessory_resonance_mast_Proxy();
			singletonInstance.Init(aValue);
		});
    }
    // ロードが終了しているか問い合わせる
    public static bool mfIsLoadFinish()
    {
        if( singletonInstance == null ) return false;
		return singletonInstance.m_accessory_resonance_mast_VOs_local != null;
    }

	//! 実態がなければ作る
	public static void Make()
	{
		if( m_accessory_resonance_mast_VOs == null && Application.isPlaying == false )
		{
			// テスト環境で実データが無い可能性あり
		}
	}

	public static void CheckAlteration ( ref CheatLogString cheatLog )
	{
		m_accessory_resonance_mast_VOs.CheckAlteration ( ref cheatLog );
	}

	#region クライアント用アクセサ関数
	
	public static List<accessory_resonance_mast_VO> Get( string a_accessory_id )
    {
        // A fresh list per call, so callers may modify it; an id with no rows yields an empty list
        // rather than null.
        List<accessory_resonance_mast_VO> _list = new List<accessory_resonance_mast_VO>();

        Make();

        accessory_resonance_mast_VOs all_pieces = m_accessory_resonance_mast_VOs;

        for( int i = 0; i < all_pieces.elements.Count; i++ )
        {
            if( all_pieces.elements[i].accessory_id == a_accessory_id )
            {
                _list.Add( all_pieces.elements[i] );
            }
        }

        return _list;
	}
    #endregion

    #region const
	private static readonly string FILE_NAME = "accessory_resonance_mast_VOs";
    #endregion
}
