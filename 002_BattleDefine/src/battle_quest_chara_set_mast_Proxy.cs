/*
 * Holds the quest character set table in a static instance created by the mfLoadAsync callback,
 * which stores the table and then calls the private Make. Get collects every row for a chapter and
 * quest pair, and GetChangeCharaId maps a base character to its replacement for that pair. Both
 * read the table through the static property, so they throw until mfIsLoadFinish returns true.
 */
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using GuardProperty;

public class battle_quest_chara_set_mast_Proxy {
	static battle_quest_chara_set_mast_Proxy singletonInstance = null;
	public static battle_quest_chara_set_mast_VOs m_battle_quest_chara_set_mast_VOs
    {
        get { return singletonInstance.m_battle_quest_chara_set_mast_VOs_local; }
    }
	public battle_quest_chara_set_mast_VOs m_battle_quest_chara_set_mast_VOs_local;

    // 非同期ロード.
    public static void mfLoadAsync() {
        singletonInstance = null;

		ResourceUtil.LoadExcelMasterAny<battle_quest_chara_set_mast_VOs>( "battle_quest_chara_set_mast_VOs",
		                         (aValue) => {
			singletonInstance = new battle_quest_chara_set_mast_Proxy();
			singletonInstance.m_battle_quest_chara_set_mast_VOs_local = aValue;
			singletonInstance.Make();
		});
    }

    // ロードが終了しているか問い合わせる
    public static bool mfIsLoadFinish()
    {
		return singletonInstance != null;
    }

	//! 実態がなければ作る
	private void Make()
	{
		if( m_battle_quest_chara_set_mast_VOs == null )
		{
			// テスト環境で実データが無い可能性あり
		}
	}

	#region クライアント用アクセサ関数

	public static List<battle_quest_chara_set_mast_VO> Get( string chapter_id , string quest_id )
    {
        // A new list per call; when no row matches both ids it comes back empty.
        List<battle_quest_chara_set_mast_VO> lcReturn = new List<battle_quest_chara_set_mast_VO>();

        for( int lcCnt = 0; lcCnt < m_battle_quest_chara_set_mast_VOs.elements.Count; lcCnt++ ) {
			if( m_battle_quest_chara_set_mast_VOs.elements[ lcCnt ].chapter_id == chapter_id &&
			    m_battle_quest_chara_set_mast_VOs.elements[ lcCnt ].quest_id == quest_id ) {
				lcReturn.Add( m_battle_quest_chara_set_mast_VOs.elements[ lcCnt ] );
			}
		}
        
        return lcReturn;
    }

	public static string GetChangeCharaId( string chapter_id , string quest_id , string chara_id )
	{
		// The first row matching chapter, quest and base character decides: chara_id "a" with a
		// row holding base_chara_id "a" and replace_chara_id "b" returns "b".
		for( int lcCnt = 0; lcCnt < m_battle_quest_chara_set_mast_VOs.elements.Count ; lcCnt++ ) {
			if( m_battle_quest_chara_set_mast_VOs.elements[ lcCnt ].chapter_id == chapter_id &&
			   m_battle_quest_chara_set_mast_VOs.elements[ lcCnt ].quest_id == quest_id &&
			   m_battle_quest_chara_set_mast_VOs.elements[ lcCnt ].base_chara_id == chara_id ) {
				return m_battle_quest_chara_set_mast_VOs.elements[ lcCnt ].replace_chara_id;
			}
		}
        
		// No match returns the input unchanged, so callers can always use the result as the
		// character id.
		return chara_id;
	}
#endregion
}
