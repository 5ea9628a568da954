/*
 * Root settings for a battle stage: field id, BGM and its replay flag, scroll direction, next
 * stage number (-1 by default) and navigation mesh name. Init collects and initializes every
 * BattleMapParam child with the quest data. Clear depends on that, since MapParams is null until
 * Init runs.
 */
using UnityEngine;

public class BattleStageParam : MonoBehaviour
{
	[SerializeField]
	public int m_FieldId;

	[SerializeField]
	public bool m_ReplayBgm;

	[SerializeField]
	public bool m_ReverseScroll;

	[SerializeField]
	public bool m_BreakFieldBattle;

	[SerializeField]
	public string m_BgmId = "bgm004001";

	[SerializeField]
	public int m_NextStageNo = -1;

	[SerializeField]
	public string m_NavMeshName;

	public BattleMapParam[] MapParams { get; private set; }

	public void Init(QuestVO vo)
	{
		MapParams = GetComponentsInChildren<BattleMapParam>();
		for (int i = 0; i < MapParams.Length; i++)
		{
			BattleMapParam battleMapParam = MapParams[i];
			battleMapParam.Init(vo);
		}
	}

	public void Clear()
	{
		for (int i = 0; i < MapParams.Length; i++)
		{
			BattleMapParam battleMapParam = MapParams[i];
			battleMapParam.Clear();
		}
	}
}
