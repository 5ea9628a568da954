/*
 * Stores the trust level master in a static field and finds the row for a trust level within a
 * table type. mfLoadAsync resets the finished flag, and the callback sets it again after storing
 * the table.
 */
using UnityEngine;

public class chara_trust_level_mast_Proxy
{
	public static chara_trust_level_mast_VOs m_chara_trust_level_mast_VOs = null;

	private static bool m_tIsLoadFinish = false;
	
	public static void mfLoadAsync()
	{
		m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<chara_trust_level_mast_VOs>(
			"chara_trust_level_mast_VOs",
			delegate(chara_trust_level_mast_VOs aValue){
				m_chara_trust_level_mast_VOs = aValue;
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
		if( m_chara_trust_level_mast_VOs == null )
		{
		}
	}
	
	//~~~~~~~~~~~~~~~~~~~~~~~~~~
	public static chara_trust_level_mast_VO Get_chara_trust_level_mast_VOs_From_TrustLevel( int level, string table_type)
	{
		Make();
		
		// A row must match both trust_level and table_type. The first such row in table order is
		// returned, and null when that table type has no row for the level.
		for( int index = 0; index < m_chara_trust_level_mast_VOs.elements.Count; ++index )
		{
			if( m_chara_trust_level_mast_VOs.elements[index].trust_level == level 
				&& m_chara_trust_level_mast_VOs.elements[index].table_type == table_type )
			{
				return m_chara_trust_level_mast_VOs.elements[index];
			}
		}
		
		return null;
	}
	
//===========================================================================	
}
