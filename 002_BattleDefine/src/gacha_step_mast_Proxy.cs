/*
 * Holds the gacha step master table loaded through ResourceUtil and finds one step row by control
 * id and step number. mfLoadAsync clears the finish flag, and the load callback stores the table
 * and then sets the flag, so callers should wait for mfIsLoadFinish before querying.
 */
using UnityEngine;

public class gacha_step_mast_Proxy
{

	static bool	m_tIsLoadFinish;


	static gacha_step_mast_VOs	m_gacha_step_mast_VOs = null;


	public static void mfLoadAsync()
	{
		m_tIsLoadFinish	= false;
        ResourceUtil.LoadExcelMasterAny<gacha_step_mast_VOs>("gacha_step_mast_VOs", (gacha_step_mast_VOs aValue) =>
        {
            m_gacha_step_mast_VOs = aValue;
            m_tIsLoadFinish = true;
        });
	}

	public static bool	mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}

	public static void	Make()
	{
		if(m_gacha_step_mast_VOs == null)
		{
        }
	}

    public static gacha_step_mast_VOs	Get_gacha_step_mast_VOs()
	{
		Make();
		return m_gacha_step_mast_VOs;
	}

	public static gacha_step_mast_VO GetGachaStepMasterFromID(string a_GachaGroupId, uint a_StepNo)
	{
		Make();

		// Scans the rows in order and returns the first one whose gacha_control_id and step_no
		// both match, or null if no row matches.
		for(int i=0;i<m_gacha_step_mast_VOs.elements.Count;i++)
		{
			//検索条件が一致？
			if(	m_gacha_step_mast_VOs.elements[i].gacha_control_id	== a_GachaGroupId &&
				m_gacha_step_mast_VOs.elements[i].step_no				== a_StepNo)
			{
				return m_gacha_step_mast_VOs.elements[i];
			}
		}

		return null;
	}

}
