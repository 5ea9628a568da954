/*
 * Holds the app error text master as a static asset loaded from Resources and looks rows up by id,
 * returning either the display text or the whole row; a missing id is logged and gives null.
 */
using UnityEngine;

public class internal_app_error_text_Proxy
{
    static app_error_text_mast_VOs m_app_error_text_mast_VOs = null;
    static bool m_tIsLoadFinish;

    /// <summary>
    /// Resources.Load returns only when loading is done, so the finish flag is set in the same
    /// call; it is set even when no asset was found, which IsExist reports.
    /// </summary>
    public static void mfLoadAsync()
    {
        m_app_error_text_mast_VOs = Resources.Load<app_error_text_mast_VOs>("InternalExcelMaster/app_error_text_mast_VOs");

        m_tIsLoadFinish = true;
    }

    public static bool mfIsLoadFinish()
    {
        return m_tIsLoadFinish;
    }

    public static void Make()
    {

    }

    public static app_error_text_mast_VOs Get_error_text_mast_VOs()
    {
        Make();
        return m_app_error_text_mast_VOs;
    }

    public static int GetCount()
    {
        // Reads the list without a null check, so it needs a loaded asset; IsExist tests for null
        // before calling it.
        return m_app_error_text_mast_VOs.elements.Count;
    }

    public static bool IsExist()
    {
        if (m_app_error_text_mast_VOs == null)
        {
            return false;
        }
        else if (GetCount() == 0)
        {
            return false;
        }

        return true;
    }

    public static string Get_string(string a_id)
    {
        Make();
        for (int i=0; i<m_app_error_text_mast_VOs.elements.Count; i++)
        {
            if (m_app_error_text_mast_VOs.elements[i].id == a_id)
            {
                // Turns each literal backslash-n in the stored text into a real line break.
                return m_app_error_text_mast_VOs.elements[i].text_ja.Replace("\\n", "\n");
            }
        }
        new BaseDebug().LogError("text not found:" + a_id);
        return null;
    }

    public static app_error_text_mast_VO GetById(string a_id)
    {
        Make();
        for (int i = 0; i < m_app_error_text_mast_VOs.elements.Count; i++)
        {
            if (m_app_error_text_mast_VOs.elements[i].id == a_id)
            {
                return m_app_error_text_mast_VOs.elements[i];
            }
        }
        new BaseDebug().LogError("text not found:" + a_id);
        return null;
    }

}
