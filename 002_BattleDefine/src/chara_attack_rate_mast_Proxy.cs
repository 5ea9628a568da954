/*
 * Loads per-character attack rate rows into a singleton and returns a character's row or a shared
 * default. The load callback creates the instance, stores the table, and calls the private Make to
 * build the default. Once mfIsLoadFinish is true, both the table and the default are available.
 */
using UnityEngine;

public class chara_attack_rate_mast_Proxy
{
	private static chara_attack_rate_mast_Proxy singletonInstance;

	public chara_attack_rate_mast_VOs m_chara_attack_rate_mast_VOs_local;

	public chara_attack_rate_mast_VO m_Default;

	public static chara_attack_rate_mast_VOs m_chara_attack_rate_mast_VOs
	{
		get
		{
			return chara_attack_rate_mast_Proxy.singletonInstance.m_chara_attack_rate_mast_VOs_local;
		}
	}

	public static void mfLoadAsync()
	{
		chara_attack_rate_mast_Proxy.singletonInstance = null;
		ResourceUtil.LoadExcelMasterAny<chara_attack_rate_mast_VOs>("chara_attack_rate_mast_VOs", delegate(chara_attack_rate_mast_VOs aValue)
		{
			chara_attack_rate_mast_Proxy.singletonInstance = new chara_attack_rate_mast_Proxy();
			chara_attack_rate_mast_Proxy.singletonInstance.m_chara_attack_rate_mast_VOs_local = aValue;
			chara_attack_rate_mast_Proxy.singletonInstance.Make();
		});
	}

	public static bool mfIsLoadFinish()
	{
		return !(chara_attack_rate_mast_Proxy.singletonInstance == null);
	}

	/// <summary>
	/// The default sets the common, skill and special-skill attack rates to 100 each.
	/// </summary>
	private void Make()
	{
		this.m_Default = new chara_attack_rate_mast_VO();
		this.m_Default.common_attack_rate = 100;
		this.m_Default.skill_attack_rate = 100;
		this.m_Default.spe_skill_attack_rate = 100;
	}

	/// <summary>
	/// Returns the first row with the chara_id, else m_Default. The default is one shared object,
	/// so a caller that changes its fields changes them for every later miss. Called before
	/// loading, this throws on the null singleton.
	/// </summary>
	public static chara_attack_rate_mast_VO GetOrDefault(string a_chara_id)
	{
		for (int i = 0; i < chara_attack_rate_mast_Proxy.m_chara_attack_rate_mast_VOs.elements.Count; i++)
		{
			if (chara_attack_rate_mast_Proxy.m_chara_attack_rate_mast_VOs.elements[i].chara_id == a_chara_id)
			{
				return chara_attack_rate_mast_Proxy.m_chara_attack_rate_mast_VOs.elements[i];
			}
		}
		return chara_attack_rate_mast_Proxy.singletonInstance.m_Default;
	}
}
