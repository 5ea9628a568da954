/*
 * Stores the character voice master in a static field and selects voice rows by character, voice
 * id and trust level. Both trust-level lookups keep one character's rows whose voice id is in the
 * given ids and drop rows that CheckAppleFlag rejects. When a trust state above 0 is given, they
 * first cap the level with SpecifiedTrustLvBasedOnNormalization. The single-row lookup takes the
 * highest-level row at or under the level, and the list lookup returns every row at one chosen
 * level. The string-array overloads copy the ids into a list and forward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
 
public class chara_voice_mast_Proxy
{
	/// <summary>
	/// Limits used for trust states: state 1 is capped by the LIKE level, state 2 by the LOVE
	/// level, and state 3 or any other state by ALL_UNLOCKED.
	/// </summary>
	public static readonly int TRUST_STATE_NORMAL_LEVEL	= 1;
	public static readonly int TRUST_STATE_LIKE_LEVEL	= 20;
	public static readonly int TRUST_STATE_LOVE_LEVEL	= 35;
	public static readonly int ALL_UNLOCKED_LEVEL		= 45;
	public static chara_voice_mast_VOs m_chara_voice_mast_VOs;

	private static bool m_tIsLoadFinish = false;

	public static void mfLoadAsync()
	{
		m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<chara_voice_mast_VOs>(
			"chara_voice_mast_VOs",
			delegate(chara_voice_mast_VOs aValue){
				m_chara_voice_mast_VOs = aValue;
				m_tIsLoadFinish = true;
			}
			);
	}
	
	public static bool mfIsLoadFinish()
	{
	    return m_tIsLoadFinish;
	}

	/// <summary> インスタンスの作成
	/// 
	/// getter内に、Attachが入っているため破棄されているゲームオブジェクトを参照すると、
	/// nullエラーとなってしまう。
	/// 
	/// このため、参照して良いか確認して良い場合は自分でインスタンスの存在確認を行ってもらう
	/// </summary>
	public static void Make()
	{
		if( m_chara_voice_mast_VOs == null )
		{
		}
	}

	//~~~~~~~~~~~~~~~~~~~~~~~~~~
	
	public static List<chara_voice_mast_VO> Get_chara_voice_mast_VOs_From_chara_id( string a_chara_id )
	{
		Make();

		int index;
		List<chara_voice_mast_VO> vos = new List<chara_voice_mast_VO>();
		for( index = 0; index < m_chara_voice_mast_VOs.elements.Count; ++index )
		{
			if( m_chara_voice_mast_VOs.elements[index].chara_id == a_chara_id )
			{
				vos.Add( m_chara_voice_mast_VOs.elements[index] );
			}
		}
		
		return vos;
	}
	
	
	
	public static chara_voice_mast_VO Get_chara_voice_mast_VO_From_TrustLevel ( string a_chara_id , int a_trust_lv , string[] a_voice_ids, int a_trust_state = 0 )
	{
		List<string> voiceIdsList = new List<string>();
		voiceIdsList.AddRange(a_voice_ids);
		return Get_chara_voice_mast_VO_From_TrustLevel( a_chara_id, a_trust_lv, voiceIdsList, a_trust_state );
	}
	
	/// <summary> trust_state指定時、trust_lvは45方式で記述
	/// 
	/// </summary>
	public static chara_voice_mast_VO Get_chara_voice_mast_VO_From_TrustLevel ( string a_chara_id , int a_trust_lv , List<string> a_voice_ids, int a_trust_state = 0 )
	{
		Make();

		List<chara_voice_mast_VO> sortList = new List<chara_voice_mast_VO>();
		if ( 0 < a_trust_state ) {
			a_trust_lv = SpecifiedTrustLvBasedOnNormalization( a_trust_state, a_trust_lv );
		}
		for( int index = 0; index < m_chara_voice_mast_VOs.elements.Count; ++index )
		{
			if( m_chara_voice_mast_VOs.elements[index].chara_id != a_chara_id )
			{
				continue;
			}
			if( a_voice_ids.Contains( m_chara_voice_mast_VOs.elements[index].voice_id ))
			{
				// ------------------------ APPLE 固有判定 ------------------------ 
				if( CheckAppleFlag( m_chara_voice_mast_VOs.elements[index] ) ) continue;
				
				sortList.Add( m_chara_voice_mast_VOs.elements[index] );
			}
		}
		// 信頼度順に並び替え
		sortList.Sort( DecendingSortByTrustLevel );
		
		// If no row is at or under the level, index 0, the highest row, is returned anyway; an
		// empty list returns null.
		int decideIndex = 0;
		// Walks from the highest level down and stops at the first row at or under a_trust_lv.
		// With rows at levels 35, 20 and 1 and a level of 25, the row at 20 is chosen.
		for( int i = 0; i < sortList.Count; ++i )
		{
			if( sortList[i].trust_level <= a_trust_lv ){
				decideIndex = i;
				break;
			}
		}
		
		return sortList.Count > 0 ? sortList[ decideIndex ] : null;
	}
	
	/// <summary> trust_state指定時、trust_lvは45方式で記述
	/// 
	/// </summary>
	public static List<chara_voice_mast_VO> Get_chara_voice_mast_VOs_From_TrustLevel ( string a_chara_id , int a_trust_lv , string[] a_voice_ids, int a_trust_state = 0 )
	{
		List<string> voiceIdsList = new List<string>();
		voiceIdsList.AddRange(a_voice_ids);
		return Get_chara_voice_mast_VOs_From_TrustLevel( a_chara_id, a_trust_lv, voiceIdsList, a_trust_state );
	}


	/// <summary> trust_state指定時、trust_lvは45方式で記述
	/// 
	/// </summary>
	public static List<chara_voice_mast_VO> Get_chara_voice_mast_VOs_From_TrustLevel ( string a_chara_id , int a_trust_lv , List<string> a_voice_ids, int a_trust_state = 0 )
	{
		Make();

		// trustLevelList records each distinct trust_level once, in the order rows appear in the
		// table. sortList keeps every matching row and is never sorted.
		List<uint> trustLevelList = new List<uint>();
		List<chara_voice_mast_VO> sortList = new List<chara_voice_mast_VO>();
		if ( 0 < a_trust_state ) {
			a_trust_lv = SpecifiedTrustLvBasedOnNormalization( a_trust_state, a_trust_lv );
		}
		for( int index = 0; index < m_chara_voice_mast_VOs.elements.Count; ++index )
		{
			if( m_chara_voice_mast_VOs.elements[index].chara_id != a_chara_id )
			{
				continue;
			}
			
			if( a_voice_ids.Contains( m_chara_voice_mast_VOs.elements[index].voice_id ))
			{
				// ------------------------ APPLE 固有判定 ------------------------ 
				if( CheckAppleFlag( m_chara_voice_mast_VOs.elements[index] ) ) continue;

				sortList.Add( m_chara_voice_mast_VOs.elements[index] );
				if( !trustLevelList.Contains( m_chara_voice_mast_VOs.elements[index].trust_level ) ){
					trustLevelList.Add ( m_chara_voice_mast_VOs.elements[index].trust_level );	
				}
			}
		}
		List<chara_voice_mast_VO> voList = new List<chara_voice_mast_VO>();
		
		// decideIndex ends as the last level in table order that is at or under a_trust_lv. For
		// levels met as 1, 20, 35 and a level of 25, it gives 20. When no level qualifies it stays
		// 0, so only rows with trust_level 0 are returned, or an empty list if there are none.
		int decideIndex = 0;
		for( int trustLevelCount = 0; trustLevelCount < trustLevelList.Count; ++trustLevelCount ) {
			if( (int)trustLevelList[trustLevelCount] <= a_trust_lv ){
				decideIndex = (int)trustLevelList[trustLevelCount];
			}
		}
		
		for ( int index = 0; index < sortList.Count; ++index ) {
			if( sortList[index].trust_level == decideIndex ){
				voList.Add( sortList[index] );
			}
		}
		
		return voList;
	}
	
	/// <summary> trust_state指定時、trust_lvを状態ごとの上限未満に丸める
	/// 
	/// </summary>
	public static int SpecifiedTrustLvBasedOnNormalization( int a_trust_state, int a_trust_lv )
	{
		// Caps the level at one below the state's limit. State 1 with level 30 gives 19, state 2
		// with level 40 gives 34, and state 3 or any other value caps at 44. A level already under
		// the cap, such as 10 for state 1, is returned unchanged.
		int specifiedTrustLv = a_trust_lv;

		int accordingToTrustLv = ALL_UNLOCKED_LEVEL;

		if( a_trust_state == 1 ){
			accordingToTrustLv = TRUST_STATE_LIKE_LEVEL;
		} else if( a_trust_state == 2 ){
			accordingToTrustLv = TRUST_STATE_LOVE_LEVEL;
		} else if( a_trust_state == 3 ){
			accordingToTrustLv = ALL_UNLOCKED_LEVEL;
		}
		
		if ( accordingToTrustLv -1 < a_trust_lv ) {
			specifiedTrustLv = accordingToTrustLv - 1;
		}
		
		return specifiedTrustLv;
	}
	 /* プライベート */ 
	
	private static int DecendingSortByTrustLevel( chara_voice_mast_VO a, chara_voice_mast_VO b )
	{
		// Orders rows from highest trust_level to lowest. List.Sort is not stable, so which of
		// several equal-level rows the single-row lookup returns is not fixed.
		if( a.trust_level < b.trust_level )
		{
			return 1;
		}
		else if( a.trust_level > b.trust_level )
		{
			return -1;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Check Apple_flag
	/// </summary>
	private static bool CheckAppleFlag( chara_voice_mast_VO a_mast )
	{
		// Apple固有処理はここ
		bool bApple = true;
		
		// A true result drops the row. That happens when its apple_flg is 0 and the shared
		// SVO.common_defines.apple_flag is set; with that setting off, no row is dropped.
		return a_mast.apple_flg == 0 && SVO.common_defines.apple_flag == bApple;
	}
	
//===========================================================================	
}
