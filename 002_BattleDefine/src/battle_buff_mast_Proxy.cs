/*
 * Loads the battle buff table into static fields and builds an index keyed by the hash of each
 * row's id. Lookups go either by id string, scanning the list, or by a precomputed hash through
 * the dictionary. The flag behind mfIsLoadFinish is set only after the index is rebuilt.
 */
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using GuardProperty;

public class battle_buff_mast_Proxy {

	public static battle_buff_mast_VOs m_battle_buff_mast_VOs = null;
	private static bool m_tIsLoadFinish = false;

    private static Dictionary<int, battle_buff_mast_VO> m_BattleBuffMastVoByHash = new Dictionary<int, battle_buff_mast_VO>();
	
    // 非同期ロード.
    public static void mfLoadAsync()
    {
        m_tIsLoadFinish = false;
	
	 	ResourceUtil.LoadExcelMasterAny<battle_buff_mast_VOs>( "battle_buff_mast_VOs",
	                         (aValue) => {
			m_battle_buff_mast_VOs = aValue;

            // Rebuilt from scratch on each load; because of indexer assignment, when two ids give
            // the same hash the later row replaces the earlier one.
            m_BattleBuffMastVoByHash.Clear();
            for ( int i = 0; i < m_battle_buff_mast_VOs.elements.Count; i++ )
            {
                int hash = m_battle_buff_mast_VOs.elements[ i ].id.GetHashCode();
                m_BattleBuffMastVoByHash[ hash ] = m_battle_buff_mast_VOs.elements[ i ];
            }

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
		if( m_battle_buff_mast_VOs == null )
		{
			// テスト環境で実データが無い可能性あり
		}
	}

	#region クライアント用アクセサ関数

	public static battle_buff_mast_VO Get_buff_mast_VO_From_id( string a_buff_id , bool assert = false )
    {
		Make ();

		for( int i = 0 ; i < m_battle_buff_mast_VOs.elements.Count ; i++ ) {
			if( m_battle_buff_mast_VOs.elements [ i ].id == a_buff_id  ) {
				return m_battle_buff_mast_VOs.elements [ i ];
			}
		}

		return null;
    }

    public static battle_buff_mast_VO Get_buff_mast_VO_From_hash(int hash, bool assert = false)
    {
        Make();

        battle_buff_mast_VO buffVo = null;
        // Returns null for an unknown hash, including before any load has filled the index.
        if (m_BattleBuffMastVoByHash.TryGetValue(hash, out buffVo))
        {
            return buffVo;
        }

        return null;
    }
    #endregion
}
