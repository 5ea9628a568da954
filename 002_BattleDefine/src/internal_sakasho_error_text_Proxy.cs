/*
 * Holds the sakasho error text master loaded from Resources and looks rows up by error_code, as
 * display text or as the whole row. The lookups and GetCount read the list without a null check,
 * so mfLoadAsync has to run first; IsExist is the null-safe test.
 */
using UnityEngine;

public class internal_sakasho_error_text_Proxy
{
    static sakasho_error_text_mast_VOs m_sakasho_error_text_mast_VOs = null;
    static bool m_tIsLoadFinish;

    /// <summary>
    /// Resources.Load is synchronous, so the flag is set once the call returns, whether or not an
    /// asset was found.
    /// </summary>
    public static void mfLoadAsync()
    {
        m_sakasho_error_text_mast_VOs = Resources.Load<sakasho_error_text_mast_VOs>("InternalExcelMaster/sakasho_error_text_mast_VOs");

        m_tIsLoadFinish = true;
    }

    public static bool mfIsLoadFinish()
    {
        return m_tIsLoadFinish;
    }

    public static void Make()
    {

    }

    public static sakasho_error_text_mast_VOs Get_error_text_mast_VOs()
    {
        Make();
        return m_sakasho_error_text_mast_VOs;
    }

    public static int GetCount()
    {
        return m_sakasho_error_text_mast_VOs.elements.Count;
    }

    public static bool IsExist()
    {
        if (m_sakasho_error_text_mast_VOs == null)
        {
            return false;
        }
        else if (GetCount() == 0)
        {
            return false;
        }

        return true;
    }

    public static string GetStringByErrorCode(string errorCode)
    {
        Make();
        for (int i = 0; i < m_sakasho_error_text_mast_VOs.elements.Count; i++)
        {
            if (m_sakasho_error_text_mast_VOs.elements[i].error_code == errorCode)
            {
                // Only error_code is matched and the first matching row wins; literal backslash-n
                // sequences become line breaks.
                return m_sakasho_error_text_mast_VOs.elements[i].text_ja.Replace("\\n", "\n");
            }
        }
        new BaseDebug().LogError("text not found:" + errorCode);
        return null;
    }

    public static sakasho_error_text_mast_VO GetByErrorCode(string errorCode)
    {
        Make();
        for (int i = 0; i < m_sakasho_error_text_mast_VOs.elements.Count; i++)
        {
            if (m_sakasho_error_text_mast_VOs.elements[i].error_code == errorCode)
            {
                return m_sakasho_error_text_mast_VOs.elements[i];
            }
        }
        // A missing code is logged and gives null.
        new BaseDebug().LogError("text not found:" + errorCode);
        return null;
    }

}
