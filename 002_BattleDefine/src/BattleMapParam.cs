/*
 * Settings for one battle map: its clear and fail conditions, time limit, rare-enemy presentation
 * and the player's move area. Init finds all BattleWave children, initializes each with this map,
 * and records whether the map holds only gimmicks. WaveParams is null until Init runs, so Clear
 * depends on it. The rare-wave methods map the production status to an effect name and a sound
 * name.
 */
using UnityEngine;

public class BattleMapParam : MonoBehaviour
{
	public enum RareEnemyProductionStatus
	{
		POWERFUL_ENEMY = 2,
		CHANCE_ENEMY = 3
	}

	[SerializeField]
	public BattleDefine.CLEAR_CONDITION m_ClearCondition;

	[SerializeField]
	public BattleWave m_ClearConditionWaveParam;

	[SerializeField]
	public BattleDefine.FAILED_CONDITION m_FailedCondition;

	[SerializeField]
	private float m_LimmitTime;

	[SerializeField]
	public bool m_ForceLoseBattle;

	[SerializeField]
	private bool m_IsEnemyNumView;

	[SerializeField]
	private bool m_IsRareEnemyAppear;

	[SerializeField]
	private RareEnemyProductionStatus m_RareEnemyProductionStatus = RareEnemyProductionStatus.POWERFUL_ENEMY;

	/// <summary>
	/// Stays true until Init finds a wave holding a unit that is not a gimmick. A map with no waves
	/// stays true.
	/// </summary>
	private bool m_IsGimmickOnly = true;

	[SerializeField]
	private Rect m_MoveArea = new Rect(-4f, -4f, 8f, 8f);

	public bool IsEnemyNumView
	{
		get
		{
			return m_IsEnemyNumView;
		}
	}

	public bool IsRareEnemyAppear
	{
		get
		{
			return m_IsRareEnemyAppear;
		}
	}

	public bool IsGimmickOnly
	{
		get
		{
			return m_IsGimmickOnly;
		}
	}

	public BattleWave[] WaveParams { get; private set; }

	public float LimitTime
	{
		get
		{
			return m_LimmitTime;
		}
	}

	public Rect MoveArea
	{
		get
		{
			// The rect is authored relative to the map, and X/Y here map to world X/Z. Example:
			// map at (10, 0, 5) with the default rect gives x 6, y 1, size 8 by 8.
			Rect moveArea = m_MoveArea;
			moveArea.x += base.transform.position.x;
			moveArea.y += base.transform.position.z;
			return moveArea;
		}
	}

	public void Init(QuestVO vo)
	{
		m_IsGimmickOnly = true;
		WaveParams = GetComponentsInChildren<BattleWave>();
		for (int i = 0; i < WaveParams.Length; i++)
		{
			BattleWave battleWave = WaveParams[i];
			battleWave.Init(vo, this);
			// Once any enemy has been found, later waves are still initialized but their units are
			// no longer scanned.
			if (!m_IsGimmickOnly)
			{
				continue;
			}
			for (int j = 0; j < battleWave.EnemyParams.Length; j++)
			{
				if (battleWave.EnemyParams[j].IsEnemy)
				{
					m_IsGimmickOnly = false;
				}
			}
		}
	}

	public string GetRareWaveEffectName()
	{
		// Any status outside the two listed ones falls back to the POWERFUL_ENEMY effect;
		// GetRareWaveSEName below does the same for the sound.
		switch (m_RareEnemyProductionStatus)
		{
		case RareEnemyProductionStatus.POWERFUL_ENEMY:
			return "RareEnemyAppear";
		case RareEnemyProductionStatus.CHANCE_ENEMY:
			return "RareEnemyAppear02";
		default:
			return "RareEnemyAppear";
		}
	}

	public string GetRareWaveSEName()
	{
		switch (m_RareEnemyProductionStatus)
		{
		case RareEnemyProductionStatus.POWERFUL_ENEMY:
			return "jingle004016";
		case RareEnemyProductionStatus.CHANCE_ENEMY:
			return "jingle004017";
		default:
			return "jingle004016";
		}
	}

	public void Clear()
	{
		// Requires Init to have run, since WaveParams is only assigned there.
		for (int i = 0; i < WaveParams.Length; i++)
		{
			BattleWave battleWave = WaveParams[i];
			battleWave.Clear();
		}
	}
}
