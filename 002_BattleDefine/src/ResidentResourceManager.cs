/*
 * Keeps prefabs that battle and adventure screens always need in memory. LoadAll reads the
 * resident resource master, filters entries by level, starts one load per entry according to its
 * type, and stores each loaded prefab in the dictionary for that type. It counts requests against
 * completed callbacks and yields each frame until the two match. After that the Find methods look
 * prefabs up by key and return null for unknown keys.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 常駐ファイル（バトルで必ず使用するファイル）を管理
/// </summary>
public class ResidentResourceManager : MonoBehaviour
{
	private enum Type
	{
		Invalid = 0,
		BattleEffect = 1,
		BattleUI = 2,
		AdventureUI = 3,
	}

	[SerializeField]
	private List<string> m_DebugResidentInfo = new List<string>();		// インスペクターに現在常駐している情報を表示する
	[SerializeField]
	private int m_CurrentResidentLevel = -1;		// インスペクターに現在常駐しているレベルを表示する

	private int m_RequestCount;
	private int m_LoadedCount;
	private Dictionary<string, GameObject> m_BattleEffectsByKey = new Dictionary<string, GameObject>();
	private Dictionary<string, GameObject> m_BattleUIsByKey = new Dictionary<string, GameObject>();
	private Dictionary<string, GameObject> m_AdventureUIsByKey = new Dictionary<string, GameObject>();

	private BaseDebug m_BaseDebug = new BaseDebug();

	void Awake()
	{
		// Registers this instance in SA so that other code can reach it.
		SA.m_ResidentResourceManager = this;

		// インスペクターデバック用の項目(ゲーム中に開始したとき用)
		if (m_BaseDebug == null)
		{
			if (m_CurrentResidentLevel != -1)
			{
			}
		}
	}

	/// <summary>
	/// 常駐ファイル（レベル未満のファイルも含む）を一括ロード
	/// </summary>
	/// <param name="residentLevel"> 指定したレベル以上</param>
	/// <returns></returns>
	public System.Collections.IEnumerator LoadAll(int residentLevel = 0 )
	{
		Clear();	// 常駐しているファイルをクリア

		resident_resource_mast_VOs residentResourceVOs = resident_resource_mast_Proxy.Get_resident_resource_VOs();
		int size = residentResourceVOs.elements.Count;

		bool isInResidentLevel = true;	//レベル未満のファイルも含む（Level と PvPレベルの条件を満たしている）
		for (int i = 0; i < size; i++)
		{
			resident_resource_mast_VO residentResourceVO = residentResourceVOs.elements[i];

			//レベル未満のファイルも含む（Level と PvPレベルの条件を満たしている）
			isInResidentLevel = true;
			// A level of 0 or less loads every entry. For residentLevel 2, entries of level 1 and
			// 2 load and level 3 is skipped.
			if (residentLevel >= 1)
			{
				if (residentLevel < residentResourceVO.level )
				{
					isInResidentLevel = false;
				}
			}

			if (isInResidentLevel == false)
			{
				continue;
			}

			// Invalid and any value outside the enum fall to default and are neither loaded nor
			// counted.
			Type residentType = (Type)residentResourceVO.type;

			switch (residentType)
			{
				case Type.BattleEffect:
					{
						// The request is counted before the load starts, so a callback that fires
						// at once cannot push the loaded count past the request count.
						m_RequestCount++;
						ResourceUtil.LoadBattleEffectPrefab(residentResourceVO.key, (effectId, prefab) =>
						{
							// The key comes from the callback, and a repeated key overwrites the
							// earlier prefab.
							m_BattleEffectsByKey[effectId] = prefab;
							m_LoadedCount++;
						}, true);
						break;
					}
				case Type.BattleUI:
					{
						m_RequestCount++;
						ResourceUtil.LoadBattlePrefab(residentResourceVO.key, (name, prefab) =>
						{
							m_BattleUIsByKey[name] = prefab;
							m_LoadedCount++;
						}, true);
						break;
					}
				case Type.AdventureUI:
					{
						m_RequestCount++;
						ResourceUtil.LoadAdventurePrefab(residentResourceVO.key, (name, prefab) =>
						{
							m_AdventureUIsByKey[name] = prefab;
							m_LoadedCount++;
						}, true);
						break;
					}
				default:
					{
						break;
					}
			}
		}

		// 最後の１個の読み込み完了
		while (m_LoadedCount < m_RequestCount)
		{
			yield return null;
		}

		yield break;
	}

	// 常駐しているファイルをクリア
	private void Clear()
	{
		// Counters and dictionaries are reset together, so a new LoadAll starts from zero.
		m_RequestCount = 0;
		m_LoadedCount = 0;
		m_BattleEffectsByKey.Clear();
		m_BattleUIsByKey.Clear();
		m_AdventureUIsByKey.Clear();
	}

	public int GetLoadedCount()
	{
		return m_LoadedCount;
	}

	public int GetRequestCount()
	{
		return m_RequestCount;
	}

	public GameObject FindBattleEffect(string effectId)
	{
		GameObject foundPrefab;
		if (m_BattleEffectsByKey.TryGetValue(effectId, out foundPrefab))
		{
			return foundPrefab;
		}

		return null;
	}

	public GameObject FindBattleUI(string name)
	{
		GameObject foundPrefab;
		if (m_BattleUIsByKey.TryGetValue(name, out foundPrefab))
		{
			return foundPrefab;
		}

		return null;
	}

	public GameObject FindAdventureUI(string name)
	{
		GameObject foundPrefab;
		if (m_AdventureUIsByKey.TryGetValue(name, out foundPrefab))
		{
			return foundPrefab;
		}

		return null;
	}
}
