/*
 * Loads the soul sheet master into a single instance and lists sheet rows per character. The
 * single-row lookup matches both chara_id and sheet_id, while the list lookup keeps every row of
 * one character in table order. chara_soul_mast_Proxy.GetAllSoulLocal reads that list to collect
 * the character's soul ids. The static property reads through the instance, so calls made before
 * mfIsLoadFinish returns true throw.
 */
using UnityEngine;
using System.Collections.Generic;

public class chara_soul_sheet_mast_Proxy
{
	private static chara_soul_sheet_mast_Proxy singletonInstance;

	public chara_soul_sheet_mast_VOs m_chara_soul_sheet_mast_VOs_local;
	public static chara_soul_sheet_mast_VOs m_chara_soul_sheet_mast_VOs { get { return singletonInstance.m_chara_soul_sheet_mast_VOs_local; } }
	
	public static void mfLoadAsync()
	{
		singletonInstance = null;
		
		ResourceUtil.LoadExcelMasterAny<chara_soul_sheet_mast_VOs>(
			"chara_soul_sheet_mast_VOs",
			delegate(chara_soul_sheet_mast_VOs aValue){
				singletonInstance = new chara_soul_sheet_mast_Proxy();
				singletonInstance.m_chara_soul_sheet_mast_VOs_local = aValue;
			}
			);
	}
	
	public static bool mfIsLoadFinish()
	{	
	    return singletonInstance != null;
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
		if( m_chara_soul_sheet_mast_VOs == null )
		{
		}
	}

	/// <summary>
	/// Both keys must match. The first such row wins, and null means the character has no sheet
	/// with that id.
	/// </summary>
	public static chara_soul_sheet_mast_VO Get_chara_soul_sheet_mast_VO ( string a_chara_id , int a_sheet_id )
	{
		Make();
		
		for( int index = 0; index < m_chara_soul_sheet_mast_VOs.elements.Count; ++index )
		{
			if( m_chara_soul_sheet_mast_VOs.elements[index].chara_id == a_chara_id 
				&& m_chara_soul_sheet_mast_VOs.elements[index].sheet_id == a_sheet_id )
			{
				return m_chara_soul_sheet_mast_VOs.elements[index];
			}
		}
		
		return null;
	}

	public static List<chara_soul_sheet_mast_VO> Get_chara_soul_sheet_mast_VOs ( string a_chara_id )
	{
		Make();
		
		return singletonInstance.Get_chara_soul_sheet_mast_VOs_local( a_chara_id );
	}
	
	/// <summary>
	/// Always returns a new list, empty when the character has no rows, so callers can iterate it
	/// without a null check.
	/// </summary>
	public List<chara_soul_sheet_mast_VO> Get_chara_soul_sheet_mast_VOs_local ( string a_chara_id )
	{
		int index;
		List<chara_soul_sheet_mast_VO> vos = new List<chara_soul_sheet_mast_VO>();
		for( index = 0; index < m_chara_soul_sheet_mast_VOs_local.elements.Count; ++index )
		{
			if( m_chara_soul_sheet_mast_VOs_local.elements[index].chara_id == a_chara_id )
			{
				vos.Add( m_chara_soul_sheet_mast_VOs_local.elements[index] );
			}
		}
		
		return vos;
	}
//===========================================================================	
}
