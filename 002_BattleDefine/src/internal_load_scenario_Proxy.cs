/*
 * Holds the load scenario master loaded from Resources and returns every row sharing an id as a
 * new list ordered by no, with null-safe count and existence checks.
 */
using System.Collections.Generic;
using UnityEngine;

public class internal_load_scenario_Proxy
{
    static load_scenario_mast_VOs m_load_scenario_mast_VOs = null;
    static bool m_tIsLoadFinish;

    public static void mfLoadAsync()
    {
        m_load_scenario_mast_VOs = Resources.Load<load_scenario_mast_VOs>("InternalExcelMaster/load_scenario_mast_VOs");

        m_tIsLoadFinish = true;
    }

    public static bool mfIsLoadFinish()
    {
        return m_tIsLoadFinish;
    }

    public static void Make()
    {

    }

    public static load_scenario_mast_VOs Get_load_scenario_mast_VOs()
    {
        Make();
        return m_load_scenario_mast_VOs;
    }

    public static int GetCount()
    {
        if (m_load_scenario_mast_VOs == null)
        {
            return 0;
        }
        return m_load_scenario_mast_VOs.elements.Count;
    }

    public static bool IsExist()
    {
        return GetCount() > 0;
    }

    public static List<load_scenario_mast_VO> GetById(string id)
    {
        Make();
        // A fresh list on each call, so callers may change it; an unknown id gives an empty list,
        // not null.
        List<load_scenario_mast_VO> tRet = new List<load_scenario_mast_VO>();

        for (int i = 0; i < m_load_scenario_mast_VOs.elements.Count; i++)
        {
            if (m_load_scenario_mast_VOs.elements[i].id == id)
            {
                tRet.Add(m_load_scenario_mast_VOs.elements[i]);
            }
        }

        // Ascending by no: rows numbered 3, 1, 2 come back as 1, 2, 3; List.Sort is not stable, so
        // rows with equal no may come back in any order.
        tRet.Sort((a,b)=>{
            return a.no - b.no;
        });
        
        return tRet;
    }
}
