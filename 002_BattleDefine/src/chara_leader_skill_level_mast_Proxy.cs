/*
 * Holds the leader skill level master table in one static field and answers lookups by chara_id.
 * mfLoadAsync clears the finished flag and then starts the load through
 * ResourceUtil.LoadExcelMasterAny. The callback runs Init, which stores the table, calls the
 * table's own Init and only then sets the flag, so mfIsLoadFinish turns true only after that
 * setup. CheckAlteration and the getter read the field directly, so callers must wait for the load
 * to finish before using them.
 */
using UnityEngine;
using System.Collections.Generic;

public class chara_leader_skill_level_mast_Proxy 
{
	public static chara_leader_skill_level_mast_VOs m_chara_leader_skill_level_mast_VOs = null;

	public chara_leader_skill_level_mast_Proxy() : base() {}
	
	private static bool m_tIsLoadFinish = false;
	
	private static void Init( chara_leader_skill_level_mast_VOs vos )
	{
		m_chara_leader_skill_level_mast_VOs = vos;
		m_chara_leader_skill_level_mast_VOs.Init();
		m_tIsLoadFinish = true;
	}
	public static void mfLoadAsync()
	{
		m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<chara_leader_skill_level_mast_VOs>(
			"chara_leader_skill_level_mast_VOs",
			delegate(chara_leader_skill_level_mast_VOs aValue){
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
		if( m_chara_leader_skill_level_mast_VOs == null )
		{
		}
	}
	
	/// <summary> 不正チェック
	/// 
	/// </summary>
	public static void CheckAlteration( ref CheatLogString cheatLog )
	{
		m_chara_leader_skill_level_mast_VOs.CheckAlteration( ref cheatLog );
	}
	
	public static List<chara_leader_skill_level_mast_VO> Get_chara_leader_skill_level_mast_VOs_From_chara_id ( string a_chara_id )
	{
		Make();
		
		int index;
		List<chara_leader_skill_level_mast_VO> vos = new List<chara_leader_skill_level_mast_VO>();
		// Scans every row in table order and keeps all rows with an equal chara_id, so an unknown
		// id gives an empty list rather than null.
		for( index = 0; index < m_chara_leader_skill_level_mast_VOs.elements.Count; ++index )
		{
			if( m_chara_leader_skill_level_mast_VOs.elements[index].chara_id == a_chara_id )
			{
				vos.Add( m_chara_leader_skill_level_mast_VOs.elements[index] );
			}
		}
		
		return vos;
	}
	
//===========================================================================

} // EOF
