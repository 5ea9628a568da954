/*
 * Stores the character touch rectangle master in a static field and returns one character's rows
 * ordered by area_no. The load callback sets the table first and then the finished flag, and the
 * lookup reads the table directly.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class chara_touch_rect_mast_Proxy
{
	public static chara_touch_rect_mast_VOs m_chara_touch_rect_mast_VOs = null;

	private static bool m_tIsLoadFinish = false;
	
	public static void mfLoadAsync()
	{
		m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<chara_touch_rect_mast_VOs>(
			"chara_touch_rect_mast_VOs",
			delegate(chara_touch_rect_mast_VOs aValue){
				m_chara_touch_rect_mast_VOs = aValue;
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
		if( m_chara_touch_rect_mast_VOs == null )
		{
		}
	}
	
	//~~~~~~~~~~~~~~~~~~~~~~~~~~
	public static List<chara_touch_rect_mast_VO> Get_chara_touch_rect_mast_VOs_From_chara_id ( string a_chara_id )
	{
		Make();
		
		int index;
		List<chara_touch_rect_mast_VO> vos = new List<chara_touch_rect_mast_VO>();
		for( index = 0; index < m_chara_touch_rect_mast_VOs.elements.Count; ++index )
		{
			if( m_chara_touch_rect_mast_VOs.elements[index].chara_id == a_chara_id )
			{
				vos.Add( m_chara_touch_rect_mast_VOs.elements[index] );
			}
		}
		// Sorting after filtering makes the result run from the lowest area_no up, so areas stored
		// as 3, 1, 2 come back as 1, 2, 3. List.Sort is not stable, so rows sharing an area_no may
		// come back in any order.
		vos.Sort( AscendingSortByAreaNo );
		
		return vos;
	}
	
	private static int AscendingSortByAreaNo( chara_touch_rect_mast_VO a, chara_touch_rect_mast_VO b )
	{
		if( a.area_no > b.area_no )
		{
			return 1;
		}
		else if( a.area_no < b.area_no )
		{
			return -1;
		}
		
		return 0;
	}
	
//===========================================================================	
}
