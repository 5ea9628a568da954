/*
 * Holds the bonus master of attack element against race and indexes it two ways for battle checks.
 * When the load completes, Init stores the rows, lets the collection initialize itself and
 * rebuilds both tables before it raises the finished flag. GetRaceBonusList reads the
 * element-keyed table, and the weak-point checks read the race-keyed table.
 */
using UnityEngine;
using System.Collections.Generic;
using GuardProperty;

/// <summary>
/// 種族に対する耐性 / 弱点を管理
/// </summary>
public class compatibility_mast_Proxy
{
	private static compatibility_mast_VOs m_compatibility_mast_VOs = null;
	private static bool m_tIsLoadFinish = false;

	/// <summary>
	/// Outer key attack_element, inner key target_race, value the row's bonus.
	/// </summary>
	private static System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, GuardFloat>>	m_CompatibilityTable = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, GuardFloat>>();
	/// <summary>
	/// Same bonuses keyed the other way. For a row with element E, race R and bonus 1.5, both
	/// m_CompatibilityTable[E][R] and m_RaceCompatibilityTable[R][E] hold 1.5.
	/// </summary>
	private static System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, GuardFloat>>	m_RaceCompatibilityTable = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, GuardFloat>>();

	// マスタを非同期でロードする.
	// ロード完了時にInitの中でCreateCompatibilityTable()が呼ばれ,
	// その後mfIsLoadFinish()がtrueとなる.
	public static void mfLoadAsync()
	{
		m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<compatibility_mast_VOs>("compatibility_mast_VOs", delegate(compatibility_mast_VOs aValue)
		{
			Init(aValue);
		});
	}

	/// <summary>
	/// 更新
	/// </summary>
	private static void Init(compatibility_mast_VOs vos)
	{
		m_compatibility_mast_VOs = vos;
		m_compatibility_mast_VOs.Init();

		CreateCompatibilityTable();

		// Set last so the flag never reads true while the tables are still being built.
		m_tIsLoadFinish = true;
	}

	private static void CreateCompatibilityTable()
	{
		// Both tables are cleared so that a reload drops rows no longer in the master.
		m_CompatibilityTable.Clear();
		m_RaceCompatibilityTable.Clear();

		for (int i = 0; i < m_compatibility_mast_VOs.elements.Count; ++i)
		{
			compatibility_mast_VO vo = m_compatibility_mast_VOs.elements[i];

			// 耐性（防御側で判定する時などに使用）.
			System.Collections.Generic.Dictionary<string, GuardFloat> list = null;
			if (m_CompatibilityTable.TryGetValue(vo.attack_element, out list) == false)
			{
				list = new System.Collections.Generic.Dictionary<string, GuardFloat>();
				m_CompatibilityTable[vo.attack_element] = list;
			}
			// Assigned by indexer, so a later row with the same element and race pair overwrites
			// the earlier bonus.
			list[vo.target_race] = new GuardFloat(vo.bonus);

			// 弱点（攻撃側で判定される時などに使用）.
			list = null;
			if (m_RaceCompatibilityTable.TryGetValue(vo.target_race, out list) == false)
			{
				list = new System.Collections.Generic.Dictionary<string, GuardFloat>();
				m_RaceCompatibilityTable[vo.target_race] = list;
			}
			list[vo.attack_element] = new GuardFloat(vo.bonus);
		}
	}

	/// <summary>
	/// ロードが完了したかどうかを取得する.
	/// </summary>
	public static bool mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}

	/// <summary>
	/// ローカルVOの取得.
	/// </summary>
	public static void Make()
	{
		if (null == m_compatibility_mast_VOs)
		{
			return;
		}
	}
	// ローカル変数か改竄チェック.
	public static void CheckAlteration(ref CheatLogString cheatLog)
	{
		m_compatibility_mast_VOs.CheckAlteration(ref cheatLog);
	}

	/// <summary>
	/// 攻撃属性の種族別ボーナスリストを取得する.
	/// ここから何属性が何に有利かを取得する.
	/// ex)	火属性の種族別ボーナスリストを取るならGetRaceBonusList("火");.
	/// </summary>
	public static Dictionary<string, GuardFloat> GetRaceBonusList(string attackElement)
	{
		Make();

		Dictionary<string, GuardFloat> list = null;
		// Returns the live inner dictionary rather than a copy, so changes made by the caller
		// alter the shared table; an element with no rows gives null.
		if (m_CompatibilityTable.TryGetValue(attackElement, out list) == true)
		{
			return list;
		}
		return null;
	}

	/// <summary>
	/// いずれかの属性に種族の弱点があればtrue.
	/// </summary>
	/// <param name="races">種族</param>
	public static bool HasAnyWeakPoint(string[] races)
	{
		// Only a bonus above zero counts as a weak point. An empty races array, or races missing
		// from the table, give false.
		for (int i = 0; i < races.Length; ++i)
		{
			Dictionary<string, GuardFloat> list = null;
			if (m_RaceCompatibilityTable.TryGetValue(races[i], out list) == false)
			{
				continue;
			}

			// 弱点をすべて列挙して。
			foreach (var weakPoint in list)
			{
				// 1つでもボーナスがあれば 弱点が存在する.
				if (weakPoint.Value > 0.0f)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 指定種族のに対して指定属性に弱点があるならtrue.
	/// </summary>
	/// <param name="races">種族</param>
	/// <param name="element">属性</param>
	public static bool HasWeakPoint(string[] races, string element)
	{
		Make();

		Dictionary<string, GuardFloat> list = null;
		for (int i = 0; i < races.Length; ++i)
		{
			if (m_RaceCompatibilityTable.TryGetValue(races[i], out list) == false)
			{
				continue;
			}

			GuardFloat weakPoint;
			if (list.TryGetValue(element, out weakPoint) == false)
			{
				continue;
			}

			// Stops at the first race whose bonus for this element is positive.
			if (weakPoint > 0.0f)
			{ // 弱点が存在する.
				return true;
			}
		}
		return false;
	}

}
