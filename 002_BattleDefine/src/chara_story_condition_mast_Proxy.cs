/*
 * Stores the story condition master in a static field and finds the row for a scenario id. The
 * callback stores the table before it sets the finished flag, and no Init is run on the table.
 */
using UnityEngine;

public class chara_story_condition_mast_Proxy
{
	public static chara_story_condition_mast_VOs m_chara_story_condition_mast_VOs = null;

	private static bool m_tIsLoadFinish = false;
	
	public static void mfLoadAsync()
	{
		m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<chara_story_condition_mast_VOs>(
			"chara_story_condition_mast_VOs",
			delegate(chara_story_condition_mast_VOs aValue){
				m_chara_story_condition_mast_VOs = aValue;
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
		if( m_chara_story_condition_mast_VOs == null )
		{
		}
	}
	
	//~~~~~~~~~~~~~~~~~~~~~~~~~~
	public static chara_story_condition_mast_VO Get_chara_story_condition_mast_VOs_From_scenario_id ( string a_scenario_id )
	{
		Make();
		
		// Returns the first row whose scenario_id equals the argument, or null. Reading elements
		// before loading throws because the field is still null.
		for( int index = 0; index < m_chara_story_condition_mast_VOs.elements.Count; ++index )
		{
			if( m_chara_story_condition_mast_VOs.elements[index].scenario_id == a_scenario_id )
			{
				return m_chara_story_condition_mast_VOs.elements[index];
			}
		}
		
		return null;
	}
	
//===========================================================================	
}
