/*
 * Holds the loading tips master loaded from Resources and returns a tip by its numeric tips_id or
 * by list position; lookups and GetCount read the static list directly, so mfLoadAsync must run
 * first, while IsExist checks for null.
 */
using UnityEngine;

public class internal_loading_tips_Proxy
{
    static loading_tips_mast_VOs m_loading_tips_mast_VOs = null;
    static bool m_tIsLoadFinish;

    public static void mfLoadAsync()
    {
        m_loading_tips_mast_VOs = Resources.Load<loading_tips_mast_VOs>("InternalExcelMaster/loading_tips_mast_VOs");

        m_tIsLoadFinish = true;
    }

    public static bool mfIsLoadFinish()
    {
        return m_tIsLoadFinish;
    }

    public static void Make()
    {

    }

    public static loading_tips_mast_VOs Get_loading_tips_mast_VOs()
    {
        Make();
        return m_loading_tips_mast_VOs;
    }

    public static int GetCount()
    {
        return m_loading_tips_mast_VOs.elements.Count;
    }

    public static bool IsExist()
    {
        if (m_loading_tips_mast_VOs == null)
        {
            return false;
        }
        else if (GetCount() == 0)
        {
            return false;
        }

        return true;
    }

    public static loading_tips_mast_VO GetByTipsId(uint tips_id)
    {
        Make();
        for (int i = 0; i < m_loading_tips_mast_VOs.elements.Count; i++)
        {
            if (m_loading_tips_mast_VOs.elements[i].tips_id == tips_id)
            {
                return m_loading_tips_mast_VOs.elements[i];
            }
        }
        // No tip with that id gives null without logging.
        return null;
    }
    public static loading_tips_mast_VO GetByIndex(int index)
    {
        Make();
        // Throws for an index outside 0 to GetCount() - 1.
        return m_loading_tips_mast_VOs.elements[index];      
    }
}
