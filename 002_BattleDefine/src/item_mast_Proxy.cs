/*
 * Holds the item master table and answers lookups by item id or by item type. mfLoadAsync clears
 * the finish flag, and the load callback stores the table and then sets the flag. Every query
 * scans the whole element list in order.
 */
using UnityEngine;

public class item_mast_Proxy
{
	static bool	m_tIsLoadFinish;


	static item_mast_VOs	m_item_mast_VOs = null;

	public static void mfLoadAsync()
	{
		m_tIsLoadFinish	= false;
        ResourceUtil.LoadExcelMasterAny<item_mast_VOs>("item_mast_VOs", (item_mast_VOs aValue) =>
        {
            m_item_mast_VOs = aValue;
            m_tIsLoadFinish = true;
        });
	}


	public static bool	mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}



	public static void	Make()
	{
		if(m_item_mast_VOs == null)
		{
        }
    }

	public static item_mast_VOs	Get_item_mast_VOs()
	{
		Make();
		return m_item_mast_VOs;
	}

	public static item_mast_VO GetItemMasterFromID(string a_ItemId)
	{
		Make();

		// The first row with a matching item_id is returned, or null if no row matches.
		for(int i=0;i<m_item_mast_VOs.elements.Count;i++)
		{
			//検索条件が一致？
			if(m_item_mast_VOs.elements[i].item_id == a_ItemId)
			{
				return m_item_mast_VOs.elements[i];
			}
		}

		return null;
	}

	public static string GetItemNameFromID(string a_ItemId)
	{
		Make();

		for(int i=0;i<m_item_mast_VOs.elements.Count;i++)
		{
			//検索条件が一致？
			if(m_item_mast_VOs.elements[i].item_id == a_ItemId)
			{
				// Returns null when no row matches, and also when the matching row's name is null.
				return (m_item_mast_VOs.elements[i]).name;
			}
		}

		return null;
	}


	public static System.Collections.Generic.List<item_mast_VO> GetItemsByItemType(string itemType)
	{
		Make();

		// A new list is built on each call, so callers may change it. A type with no matching rows
		// gives an empty list, not null.
		var retVOs = new System.Collections.Generic.List<item_mast_VO>();
		
		for(int i=0;i<m_item_mast_VOs.elements.Count;i++)
		{
			if(m_item_mast_VOs.elements[i].item_type == itemType)
			{
				retVOs.Add(m_item_mast_VOs.elements[i]);
			}
		}
		return retVOs;
	}


	/// <summary>
	/// スキル強化アイテムなら真を返す
	/// </summary>
	public static bool IsSkillExtensionItem(string itemId)
	{
		Make();

		for(int i=0;i<m_item_mast_VOs.elements.Count;i++)
		{
			//アイテムIDと、アイテムタイプチェック
			if(	m_item_mast_VOs.elements[i].item_id  == itemId &&
				(m_item_mast_VOs.elements[i].item_type == "spw"))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 装備強化アイテムなら真を返す
	/// </summary>
	public static bool IsEquipExtensionItem(string itemId)
	{
		Make();

		for(int i=0;i<m_item_mast_VOs.elements.Count;i++)
		{
			//アイテムIDと、アイテムタイプチェック
			if(	m_item_mast_VOs.elements[i].item_id  == itemId &&
				(m_item_mast_VOs.elements[i].item_type == "spe"))
			{
				return true;
			}
		}

		return false;
	}
}
