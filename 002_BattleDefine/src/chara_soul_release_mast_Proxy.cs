/*
 * Loads the soul release master into a single instance and finds the row for a soul id.
 * mfLoadAsync clears the instance before loading, so mfIsLoadFinish stays false until the callback
 * stores the new table. The static property and the lookup both read through that instance and
 * throw before then. chara_soul_mast_Proxy uses this lookup to turn soul ids into soul types.
 */
using UnityEngine;

public class chara_soul_release_mast_Proxy
{
	private static chara_soul_release_mast_Proxy singletonInstance;

	public chara_soul_release_mast_VOs m_chara_soul_release_mast_VOs_local;
	public static chara_soul_release_mast_VOs m_chara_soul_release_mast_VOs { get { return singletonInstance.m_chara_soul_release_mast_VOs_local; } }
	
	public static void mfLoadAsync()
	{
		singletonInstance = null;
		
		ResourceUtil.LoadExcelMasterAny<chara_soul_release_mast_VOs>(
			"chara_soul_release_mast_VOs",
			delegate(chara_soul_release_mast_VOs aValue){
				singletonInstance = new chara_soul_release_mast_Proxy();
				singletonInstance.m_chara_soul_release_mast_VOs_local = aValue;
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
		if( m_chara_soul_release_mast_VOs == null )
		{
		}
	}

	public static chara_soul_release_mast_VO Get_chara_soul_release_mast_VO_From_soul_id ( string a_soul_id )
	{
		Make();
		
		return singletonInstance.Get_chara_soul_release_mast_VO_From_soul_id_local( a_soul_id );
	}
	
	/// <summary>
	/// Returns the first row in table order whose soul_id equals a_soul_id, or null when none does.
	/// Later rows with the same id are never reached.
	/// </summary>
	public chara_soul_release_mast_VO Get_chara_soul_release_mast_VO_From_soul_id_local ( string a_soul_id )
	{
		for( int index = 0; index < m_chara_soul_release_mast_VOs_local.elements.Count; ++index )
		{
			if( m_chara_soul_release_mast_VOs_local.elements[index].soul_id == a_soul_id )
			{
				return m_chara_soul_release_mast_VOs_local.elements[index];
			}
		}
		
		return null;
	}
//===========================================================================	
}
