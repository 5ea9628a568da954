/*
 * Holds the achievement master table in a static instance that the mfLoadAsync callback creates
 * and fills, and mfIsLoadFinish only checks that the instance exists. GetById scans the table
 * through the static property, which throws until the callback has run.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using GuardProperty;


public class achievement_mast_proxy {
	static achievement_mast_proxy _instance = null;
	public static achievement_mast_VOs achievement_mast_VOs  { get { return _instance.achievement_mast_VOs_local; } }

    private achievement_mast_VOs achievement_mast_VOs_local;

    // 非同期ロード.
    public static void mfLoadAsync () {
        _instance = null;

		ResourceUtil.LoadExcelMasterAny<achievement_mast_VOs>( "achievement_mast_VOs",
		                         (aValue) => {
			_instance = new achievement_mast_proxy();
			_instance.achievement_mast_VOs_local = aValue;
		});
    }

    // ロードが終了しているか問い合わせる
    public static bool mfIsLoadFinish ()
    {
		return _instance != null;
    }

	//! 実態がなければ作る
	public static void Make ()
	{
		if (_instance != null  &&  achievement_mast_VOs == null) {
			// テスト環境で実データが無い可能性あり
		}
	}

	#region クライアント用アクセサ関数

	public static achievement_mast_VO GetById( string achievement_id ) {
		Make ();
		
		// Returns the first row whose achievement_id equals the argument, or null when none does,
		// including for an empty table.
		for( int i = 0 ; i < achievement_mast_VOs.elements.Count ; i++ ) {
			if( achievement_mast_VOs.elements[ i ].achievement_id == achievement_id ) {
				return achievement_mast_VOs.elements[ i ];
			}
		}
		
		return null;
	}
	#endregion
}
