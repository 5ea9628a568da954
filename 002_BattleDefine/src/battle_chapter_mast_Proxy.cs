/*
 * Holds the battle chapter table in a static instance created by the mfLoadAsync callback, which
 * stores the loaded table and then calls mfDebugParamSet. mfIsLoadFinish only checks that the
 * instance exists, and the static m_battle_chapter_mast_VOs property throws while it is null.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using GuardProperty;


public class battle_chapter_mast_Proxy {
	static battle_chapter_mast_Proxy singletonInstance = null;
	public static battle_chapter_mast_VOs m_battle_chapter_mast_VOs
    {
        get { return singletonInstance.m_battle_chapter_mast_VOs_local; }
    }

    public battle_chapter_mast_VOs m_battle_chapter_mast_VOs_local;

    // 非同期ロード.
    public static void mfLoadAsync() {
        // Cleared so a reload reports unfinished until its callback runs.
        singletonInstance = null;

		// ファイル番号分ロードする

		ResourceUtil.LoadExcelMasterAny<battle_chapter_mast_VOs>( "battle_chapter_mast_VOs",
		                         (aValue) => {
			singletonInstance = new battle_chapter_mast_Proxy();
            singletonInstance.m_battle_chapter_mast_VOs_local = aValue;
            singletonInstance.mfDebugParamSet();
		});
    }

    // ロードが終了しているか問い合わせる
    public static bool mfIsLoadFinish()
    {
		return singletonInstance != null;
    }


    private void mfDebugParamSet()
    {
    }

	//! 実態がなければ作る
	public static void Make()
	{
		if( m_battle_chapter_mast_VOs == null )
		{
			// テスト環境で実データが無い可能性あり
		}
	}

	#region クライアント用アクセサ関数
	
	public static battle_chapter_mast_VO Get_battle_chapter_VO_From_id( string a_chapter_id )
    {
		Make();

		// Linear scan by chapter_id: the first matching row is returned, and null means no row has
		// that id.
		for( int i = 0 ; i < m_battle_chapter_mast_VOs.elements.Count ; i++ ) {
			if( m_battle_chapter_mast_VOs.elements [ i ].chapter_id == a_chapter_id  ) {
				return m_battle_chapter_mast_VOs.elements [ i ];
			}
		}

		return null;
    }
    #endregion
}
