/*
 * Loads the buff cap master and indexes its rows in a dictionary keyed by buff_type, so a lookup
 * is a hash lookup rather than a scan. The callback clears the index before rebuilding it, so a
 * reload keeps no keys from the old table. It sets the finished flag last.
 */
using System.Collections.Generic;
using UnityEngine;

public class buff_cap_mast_Proxy
{
	public static buff_cap_mast_VOs m_buff_cap_mast_VOs = null;

	private static bool m_tIsLoadFinish = false;

	private static Dictionary<int, buff_cap_mast_VO> m_BuffCapMastByBuffId = new Dictionary<int, buff_cap_mast_VO>();

	public static void mfLoadAsync()
	{
		buff_cap_mast_Proxy.m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<buff_cap_mast_VOs>("buff_cap_mast_VOs", delegate(buff_cap_mast_VOs aValue)
		{
			buff_cap_mast_Proxy.m_buff_cap_mast_VOs = aValue;
			buff_cap_mast_Proxy.m_BuffCapMastByBuffId.Clear();
			for (int i = 0; i < buff_cap_mast_Proxy.m_buff_cap_mast_VOs.elements.Count; i++)
			{
				buff_cap_mast_VO buff_cap_mast_VO = buff_cap_mast_Proxy.m_buff_cap_mast_VOs.elements[i];
				// Indexer assignment overwrites, so when two rows share a buff_type the later row
				// wins.
				buff_cap_mast_Proxy.m_BuffCapMastByBuffId[buff_cap_mast_VO.buff_type] = buff_cap_mast_VO;
			}
			buff_cap_mast_Proxy.m_tIsLoadFinish = true;
		});
	}

	public static bool mfIsLoadFinish()
	{
		return buff_cap_mast_Proxy.m_tIsLoadFinish;
	}

	/// <summary>
	/// The buffId argument is matched against buff_type keys. Returns null on a miss, including
	/// before any load, since the dictionary starts empty.
	/// </summary>
	public static buff_cap_mast_VO Get_buff_cap_mast_VO_From_Buff_id(int buffId)
	{
		buff_cap_mast_VO result;
		if (buff_cap_mast_Proxy.m_BuffCapMastByBuffId.TryGetValue(buffId, out result))
		{
			return result;
		}
		return null;
	}
}
