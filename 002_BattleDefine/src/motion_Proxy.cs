/*
 * Holds the motion master table loaded through ResourceUtil, and mfIsLoadFinish turns true in the
 * load callback. The lookup returns the first row whose chara_id equals the given id, or null if
 * none matches.
 */
using UnityEngine;

public class motion_Proxy
{

	static bool	m_tIsLoadFinish;


	static motion_VOs	m_motion_VOs = null;


	public static void mfLoadAsync()
	{
		m_tIsLoadFinish	= false;
        ResourceUtil.LoadExcelMasterAny<motion_VOs>("motion_VOs", (motion_VOs aValue) =>
        {
            m_motion_VOs = aValue;
            m_tIsLoadFinish = true;
        });
	}

	public static bool	mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}

	public static void	Make()
	{
		if(m_motion_VOs == null)
		{
        }
	}

	public static motion_VOs	Get_motion_VOs()
	{
		Make();
		return m_motion_VOs;
	}

	public static motion_VO GetMotionMasterFromID(string a_chara_id)
	{
		Make();

		for(int i=0;i<m_motion_VOs.elements.Count;i++)
		{
			//検索条件が一致？
			if(m_motion_VOs.elements[i].chara_id == a_chara_id)
			{
				return m_motion_VOs.elements[i];
			}
		}

		return null;
	}

}
