/*
 * Holds the character info master loaded from Resources and returns rows by chara_id or by list
 * position; mfLoadAsync has to run first, since lookups read the static list without a null check.
 */
using UnityEngine;

public class internal_chara_info_load_Proxy
{
    static chara_info_load_mast_VOs m_chara_info_load_mast_VOs = null;
    static bool m_tIsLoadFinish;

    public static void mfLoadAsync()
    {
        m_chara_info_load_mast_VOs = Resources.Load<chara_info_load_mast_VOs>("InternalExcelMaster/chara_info_load_mast_VOs");

        m_tIsLoadFinish = true;
    }

    public static bool mfIsLoadFinish()
    {
        return m_tIsLoadFinish;
    }

    public static void Make()
    {

    }

    public static chara_info_load_mast_VOs Get_loading_tips_mast_VOs()
    {
        Make();
        return m_chara_info_load_mast_VOs;
    }

    public static int GetCount()
    {
        return m_chara_info_load_mast_VOs.elements.Count;
    }

    public static bool IsExist()
    {
        if (m_chara_info_load_mast_VOs == null)
        {
            return false;
        }
        else if (GetCount() == 0)
        {
            return false;
        }

        return true;
    }

    public static chara_info_load_mast_VO GetByCharaId(string charaId)
    {
        Make();
        for (int i = 0; i < m_chara_info_load_mast_VOs.elements.Count; i++)
        {
            if (m_chara_info_load_mast_VOs.elements[i].chara_id == charaId)
            {
                return m_chara_info_load_mast_VOs.elements[i];
            }
        }
        // No match gives null without logging, unlike the error text lookups.
        return null;
    }
    public static chara_info_load_mast_VO GetByIndex(int index)
    {
        Make();
        // The index is not range-checked here; one outside 0 to GetCount() - 1 makes the List
        // indexer throw.
        return m_chara_info_load_mast_VOs.elements[index];      
    }
}
