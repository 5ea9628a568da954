/*
 * Loads the character sort master into a single instance and maps a chara_type to a CharacterType
 * or to its description text. Loading counts as finished once the callback has created the
 * instance. Before that, the m_chara_sort_mast_VOs property throws because it reads through a null
 * instance. Both lookups take the first row whose chara_type equals the argument; with no match
 * they give UNDEFINED or an empty string.
 */
using UnityEngine;
using System;

public class chara_sort_mast_Proxy
{
	private static chara_sort_mast_Proxy singletonInstance;

	public static chara_sort_mast_VOs m_chara_sort_mast_VOs { get { return singletonInstance.m_chara_sort_mast_VOs_local; } }
	
	public chara_sort_mast_VOs m_chara_sort_mast_VOs_local;

	public static void mfLoadAsync()
	{
		singletonInstance = null;
		
		ResourceUtil.LoadExcelMasterAny<chara_sort_mast_VOs>(
			"chara_sort_mast_VOs",
			delegate(chara_sort_mast_VOs aValue){
				singletonInstance = new chara_sort_mast_Proxy();
				singletonInstance.m_chara_sort_mast_VOs_local = aValue;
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
		if( m_chara_sort_mast_VOs == null )
		{
		}
	}
    
    /// <summary>
    /// Reads the two characters at positions 2 and 3, so "CH01" gives "01", which parses to 1 and
    /// is cast to CharacterType. A non-numeric pair gives UNDEFINED, and an id shorter than four
    /// characters throws ArgumentOutOfRangeException.
    /// </summary>
    private static CharacterType _parse_chara_sort_id(string _charaType)
    {
        // { "CH01", ...} なので、2番目から文字列に出来る
        string idStr = _charaType.Substring(2, 2);
        int type = 0;
        if (int.TryParse(idStr, out type))
        {
            return (CharacterType)type;
        }
        
        return CharacterType.UNDEFINED;
    }

    public static CharacterType GetMainTypeFromCharaType(string _charaType)
    {
        for (int i = 0; i < m_chara_sort_mast_VOs.elements.Count; i++)
        {
            if (m_chara_sort_mast_VOs.elements[i].chara_type.Equals(_charaType))
            {
                return _parse_chara_sort_id(m_chara_sort_mast_VOs.elements[i].chara_sort_id);
            }
        }
        
        return CharacterType.UNDEFINED;
    }

    public static string GetTypeNameByID(string _charaType)
    {
        for (int i = 0; i < m_chara_sort_mast_VOs.elements.Count; i++)
        {
            if (m_chara_sort_mast_VOs.elements[i].chara_type.Equals(_charaType))
            {
                return m_chara_sort_mast_VOs.elements[i].description;
            }
        }

        return string.Empty;
    }
}
