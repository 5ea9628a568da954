/*
 * Keeps the character master table inside a single private instance and offers static lookups by
 * character id, costume id and group id. mfLoadAsync drops the old instance and starts the load.
 * Its callback builds a fresh instance and then stores and initialises the table. Until then
 * mfIsLoadFinish is false, and the m_chara_mast_VOs property, which reads through the instance,
 * throws a NullReferenceException. Every lookup walks elements in table order: single-row lookups
 * return the first match or null, and list lookups return a new list that may be empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class chara_mast_Proxy 
{
	private const string VO_NAME = "chara_mast_VOs";
	
	private static chara_mast_Proxy singletonInstance;
	private chara_mast_VOs m_chara_mast_VOs_local;

	public static chara_mast_VOs m_chara_mast_VOs { get { return singletonInstance.m_chara_mast_VOs_local; } }
	
	public chara_mast_Proxy() : base() {}

	private void Init( chara_mast_VOs vos )
	{			
		// call from asset..
		m_chara_mast_VOs_local = vos;
		m_chara_mast_VOs_local.Init();
	}
	
	public static void mfLoadAsync()
	{
		// Clearing the instance first makes mfIsLoadFinish report false for the whole reload, even
		// when an earlier table was already loaded.
		singletonInstance = null;
		
		ResourceUtil.LoadExcelMasterAny<chara_mast_VOs>(
			VO_NAME,
			delegate(chara_mast_VOs aValue){
				singletonInstance = new chara_mast_Proxy();
				singletonInstance.Init( aValue );
			}
			);
	}
	
	public static bool mfIsLoadFinish()
	{	
	    return singletonInstance != null && singletonInstance.m_chara_mast_VOs_local != null;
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
		if( m_chara_mast_VOs == null )
		{
		}
	}
	
	/// <summary> 不正チェック
	/// 
	/// </summary>
	public static void CheckAlteration( ref CheatLogString cheatLog )
	{
		m_chara_mast_VOs.CheckAlteration( ref cheatLog );
	}
	//~~~~~~~~~~~~~~~~~~~~~~~~~~
	
	public static chara_mast_VO Get_chara_mast_VO_From_chara_id ( string a_chara_id )
	{
		Make();
		
		for( int index = 0; index < m_chara_mast_VOs.elements.Count; ++index )
		{
			if( m_chara_mast_VOs.elements[index].chara_id == a_chara_id )
			{
				return m_chara_mast_VOs.elements[index];
			}
		}
		
		return null;
	}
	
	public static chara_mast_VO Get_chara_mast_VOd_From_cos_id ( string a_costume_id )
	{
		Make();
		
		// Matches with costume_id.Contains rather than equality, so the first row whose costume_id
		// contains the given id wins. Get_chara_id_From_cos_id uses the same test and returns only
		// that row's chara_id.
		for( int index = 0; index < m_chara_mast_VOs.elements.Count; ++index )
		{
			if( m_chara_mast_VOs.elements[index].costume_id.Contains(a_costume_id) )
			{
				return m_chara_mast_VOs.elements[index];
			}
		}
		
		return null;
	}
	
	public static string Get_chara_id_From_cos_id ( string a_costume_id )
	{
		Make();
		
		for( int index = 0; index < m_chara_mast_VOs.elements.Count; ++index )
		{
			if( m_chara_mast_VOs.elements[index].costume_id.Contains(a_costume_id) )
			{
				return m_chara_mast_VOs.elements[index].chara_id;
			}
		}
		
		return null;
	}
	
	public static List<chara_mast_VO> Get_chara_mast_VOs_From_chara_group_id ( string a_chara_group_id )
	{
		List<chara_mast_VO> chara_vos = new List<chara_mast_VO>();
		Make();
		
		for( int index = 0; index < m_chara_mast_VOs.elements.Count; ++index )
		{
			// string.Equals on two strings compares ordinally and counts two nulls as equal, so a
			// null group id collects the rows whose chara_group_id is null.
			if( string.Equals( m_chara_mast_VOs.elements[index].chara_group_id , a_chara_group_id ) )
			{
				chara_vos.Add( m_chara_mast_VOs.elements[index] );
			}
		}
		
		return chara_vos;
	}
	
	public static List<string> Get_chara_ids_From_chara_group_id ( string a_chara_group_id )
	{
		List<string> chara_vos = new List<string>();
		Make();
		
		for( int index = 0; index < m_chara_mast_VOs.elements.Count; ++index )
		{
			if( string.Equals( m_chara_mast_VOs.elements[index].chara_group_id , a_chara_group_id ) )
			{
				chara_vos.Add( m_chara_mast_VOs.elements[index].chara_id );
			}
		}
		
		return chara_vos;
	}
    
    private static bool IsHasBuffType( string chara_id, string buffName ) 
    {
        chara_mast_VO chara = Get_chara_mast_VO_From_chara_id( chara_id );
        string[] buffs = chara.buff.Split(',');
        for( int mimi = 0; mimi < buffs.Length; mimi++ ) 
        {
            string[] buffNameAndNum = buffs[mimi].Split(':');
            if( buffNameAndNum[0] == buffName ) 
            {
                return true;
            }
        }
        
        return false;
    }    
//===========================================================================	

} // EOF
