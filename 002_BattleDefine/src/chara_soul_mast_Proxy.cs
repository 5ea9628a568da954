/*
 * Resolves a character's souls through three master tables. The soul sheets list soul ids per
 * character, the release table maps each soul id to a soul_type, and this table gives the row for
 * each soul_type. Each static entry point forwards to the single loaded instance, so the soul,
 * release and sheet tables must all be loaded before any lookup. GetAllSoul walks the character's
 * sheets, splits each sheet's comma-separated soul_id and resolves every id to its type row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class chara_soul_mast_Proxy
{
	private static chara_soul_mast_Proxy singletonInstance;

	public chara_soul_mast_VOs m_chara_soul_mast_VOs_local;
	public static chara_soul_mast_VOs m_chara_soul_mast_VOs { get { return singletonInstance.m_chara_soul_mast_VOs_local; } }
	
	public static void mfLoadAsync()
	{
		singletonInstance = null;
		
		ResourceUtil.LoadExcelMasterAny<chara_soul_mast_VOs>(
			"chara_soul_mast_VOs",
			delegate(chara_soul_mast_VOs aValue){
				singletonInstance = new chara_soul_mast_Proxy();
				singletonInstance.m_chara_soul_mast_VOs_local = aValue;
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
		if( m_chara_soul_mast_VOs == null )
		{
		}
	}

	//-------------------------------------
	public static chara_soul_mast_VO Get_chara_soul_mast_VO_From_soul_type ( string a_soul_type )
	{
		Make();
		
		return singletonInstance.Get_chara_soul_mast_VO_From_soul_type_local( a_soul_type );
	}
	
	public chara_soul_mast_VO Get_chara_soul_mast_VO_From_soul_type_local ( string a_soul_type )
	{
		for( int index = 0; index < m_chara_soul_mast_VOs_local.elements.Count; ++index )
		{
			if( m_chara_soul_mast_VOs_local.elements[index].soul_type == a_soul_type )
			{
				// Rewrites the stored row's desc, turning each literal backslash-n pair into a
				// real newline. Later readers of elements therefore also see the converted text.
				m_chara_soul_mast_VOs_local.elements[index].desc = m_chara_soul_mast_VOs_local.elements[index].desc.Replace( "\\n",  "\n" );
				return m_chara_soul_mast_VOs_local.elements[index];
			}
		}
		
		return null;
	}
	
	public static List<chara_soul_mast_VO> Get_From_soul_ids ( List<string> soul_ids )
	{
		Make();
		
		return singletonInstance.Get_From_soul_ids_local( soul_ids );
	}
	
	/// <summary>
	/// Ids with no release row, or whose soul_type has no type row, are skipped, so the result can
	/// be shorter than soul_ids. Several ids of the same type add the same row more than once.
	/// </summary>
	public List<chara_soul_mast_VO> Get_From_soul_ids_local ( List<string> soul_ids )
	{
 		List<chara_soul_mast_VO> vos = new List<chara_soul_mast_VO>();
		for( int index = 0;  index < soul_ids.Count; ++index )
		{
			// 魂情報の取得
			chara_soul_release_mast_VO soulMastVO = chara_soul_release_mast_Proxy.Get_chara_soul_release_mast_VO_From_soul_id( soul_ids[index] );
			if( soulMastVO == null ) continue;
			
			// 魂タイプ情報の取得
			chara_soul_mast_VO type_vo = Get_chara_soul_mast_VO_From_soul_type_local( soulMastVO.soul_type );
			if( type_vo == null ) continue;
			
			// 取得
			vos.Add( type_vo );
		}
		
		return vos;
	}
    
    public static List<chara_soul_mast_VO> GetAllSoul(string charaId, int limitSheet = -1)
    {
		Make();
		
		return singletonInstance.GetAllSoulLocal( charaId, limitSheet );
    }
    
    // limitSheet...通常は全部返す、マップ探索時は未解放まで
    public List<chara_soul_mast_VO> GetAllSoulLocal(string charaId, int limitSheet = -1)
    {
        List<chara_soul_mast_VO> vos = new List<chara_soul_mast_VO>();
        List<chara_soul_sheet_mast_VO> sheet_vos = chara_soul_sheet_mast_Proxy.Get_chara_soul_sheet_mast_VOs(charaId);
        
        for (int i = 0; i < sheet_vos.Count; i++ )
        {
        	var vo = sheet_vos[i];
        	// With the default limitSheet of -1 every sheet counts. With 2, sheets whose sheet_id
        	// is 2 or less are read and sheet 3 and above are skipped.
        	if( limitSheet >= 0 && vo.sheet_id > limitSheet ) continue;
        	
            string[] soul_ids = vo.soul_id.Split(',');
            vos.AddRange(Get_From_soul_ids(new List<string>(soul_ids)));
        }
        
        return vos;
    }
	
	//-------------------------------------
//===========================================================================	
}
