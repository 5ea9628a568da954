/*
 * Stores the special skill level master in a static field and looks up a row by character id. The
 * load callback runs Init, which stores the table, calls the table's own Init and then sets the
 * finished flag. mfLoadAsync resets the flag first, so mfIsLoadFinish is false during any reload.
 * CheckAlteration and the lookup read the field directly and need the load to have finished.
 */
using UnityEngine;

public class chara_special_skill_level_mast_Proxy 
{
	public static chara_special_skill_level_mast_VOs m_chara_special_skill_level_mast_VOs = null;

	public chara_special_skill_level_mast_Proxy() : base() {}
	
	private static bool m_tIsLoadFinish = false;
	
	private static void Init( chara_special_skill_level_mast_VOs vos )
	{
		m_chara_special_skill_level_mast_VOs = vos;
		m_chara_special_skill_level_mast_VOs.Init();
		m_tIsLoadFinish = true;
	}
	public static void mfLoadAsync()
	{
		m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<chara_special_skill_level_mast_VOs>(
			"chara_special_skill_level_mast_VOs",
			delegate(chara_special_skill_level_mast_VOs aValue){
				Init( aValue );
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
		if( m_chara_special_skill_level_mast_VOs == null )
		{
		}
	}
	
	/// <summary> 不正チェック
	/// 
	/// </summary>
	public static void CheckAlteration( ref CheatLogString cheatLog )
	{
		m_chara_special_skill_level_mast_VOs.CheckAlteration( ref cheatLog );
	}
	
	//~~~~~~~~~~~~~~~~~~~~~~~~~~
	public static chara_special_skill_level_mast_VO Get_chara_special_skill_level_mast_VO_From_chara_id ( string a_chara_id )
	{
		Make();
		
		// Only the first row with a matching chara_id is returned, unlike the leader skill proxy,
		// which returns all of them. Null means there is no row for that id.
		for( int index = 0; index < m_chara_special_skill_level_mast_VOs.elements.Count; ++index )
		{
			if( m_chara_special_skill_level_mast_VOs.elements[index].chara_id == a_chara_id )
			{
				return m_chara_special_skill_level_mast_VOs.elements[index];
			}
		}
		
		return null;
	}
	
//===========================================================================	

} // EOF
