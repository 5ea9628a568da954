/*
 * Holds the internal text master loaded from Resources and turns a text id into display text, with
 * literal backslash-n sequences turned into line breaks.
 */
using UnityEngine;

public class internal_text_mast_Proxy
{
    static internal_text_mast_VOs m_internal_text_mast_VOs = null;
    static bool m_tIsLoadFinish;

    public static void mfLoadAsync()
    {
        m_internal_text_mast_VOs = Resources.Load<internal_text_mast_VOs>("InternalExcelMaster/internal_text_mast_VOs");

        m_tIsLoadFinish = true;
    }

    public static bool mfIsLoadFinish()
    {
        return m_tIsLoadFinish;
    }

    public static void Make()
    {
        
    }

    public static internal_text_mast_VOs Get_loading_tips_mast_VOs()
    {
        Make();
        return m_internal_text_mast_VOs;
    }

    public static int GetCount()
    {
        // Needs a loaded asset; IsExist checks for null before calling this.
        return m_internal_text_mast_VOs.elements.Count;
    }

    public static bool IsExist()
    {
        if (m_internal_text_mast_VOs == null)
        {
            return false;
        }
        else if (GetCount() == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Does not call Make, and on a missing id it logs and returns the id itself rather than null,
    /// so the caller gets the id back as the text.
    /// </summary>
    public static string Get_string(string a_id)
    {
        for (int i = 0; i < m_internal_text_mast_VOs.elements.Count; i++)
        {
            if (m_internal_text_mast_VOs.elements[i].id == a_id)
            {
                return m_internal_text_mast_VOs.elements[i].text_ja.Replace("\\n", "\n");
            }
        }
        new BaseDebug().LogError("text not found:" + a_id);
        return a_id;
    }

    


}
