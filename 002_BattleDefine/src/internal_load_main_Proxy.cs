/*
 * Holds the load main master loaded from Resources and returns a row by id or by position, with
 * count and existence checks that also work before loading.
 */
using UnityEngine;

public class internal_load_main_Proxy
{
    static load_main_mast_VOs m_load_main_mast_VOs = null;
    static bool m_tIsLoadFinish;

    public static void mfLoadAsync()
    {
        m_load_main_mast_VOs = Resources.Load<load_main_mast_VOs >("InternalExcelMaster/load_main_mast_VOs");

        m_tIsLoadFinish = true;
    }

    public static bool mfIsLoadFinish()
    {
        return m_tIsLoadFinish;
    }

    public static void Make()
    {
        
    }

    public static load_main_mast_VOs Get_load_main_mast_VOs()
    {
        Make();
        return m_load_main_mast_VOs;
    }

    public static int GetCount()
    {
        // The count is null-safe: before loading it is 0, so IsExist returns false instead of
        // throwing.
        if (m_load_main_mast_VOs == null)
        {
            return 0;
        }
        return m_load_main_mast_VOs.elements.Count;
    }

    public static bool IsExist()
    {
        if (GetCount() == 0)
        {
            return false;
        }

        return true;
    }

    public static load_main_mast_VO GetById(string id)
    {
        Make();
        // Reads the list directly, so the asset must be loaded; no match returns null without
        // logging.
        for (int i = 0; i < m_load_main_mast_VOs.elements.Count; i++)
        {
            if (m_load_main_mast_VOs.elements[i].id == id)
            {
                return m_load_main_mast_VOs.elements[i];
            }
        }
        return null;
    }
    public static load_main_mast_VO GetByIndex(int index)
    {
        Make();
        return m_load_main_mast_VOs.elements[index];      
    }
    

}
