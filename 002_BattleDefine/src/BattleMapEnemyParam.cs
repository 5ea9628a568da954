/*
 * Holds the placement data for one enemy or gimmick on a battle map: its id, level, buffs,
 * appearance motion, AI overrides and drop list. Init scales the authored levels by the quest's
 * map level multiplier and additive level. Battle code can then read the combined Buff and the
 * derived flags IsEnemy, IsGimmick and IsLeft. The runtime properties (m_AppearedFlg, UnitId,
 * ResultDropRarity, RandomEnable) have no backing data here and are filled in by callers.
 * OnDestroy releases the drop result list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleMapEnemyParam : MonoBehaviour
{
	public enum APPEAR_MOTION
	{
		STAND = 100,
		APPEAR_RUN = 8000,
		APPEAR_RUN_2_1 = 8010,
		APPEAR_RUN_3_1 = 8020,
		APPEAR_RUN_3_2 = 8021,
		APPEAR_RUN_4 = 8030,
		APPEAR_RUN_5_1 = 8040,
		APPEAR_RUN_6_1 = 8050,
		APPEAR_AIR = 8100,
		APPEAR_SUMMON = 8110,
		APPEAR_GEL = 8120,
		APPEAR_JUMP = 8130,
		APPEAR_UNIQUE = 8140,
		APPEAR_BOSS = 8200,
		APPEAR_BOSS_2 = 8300
	}

	[Serializable]
	public class DropItem
	{
		[SerializeField]
		public string m_EnemyId;

		[SerializeField]
		public int m_Lv;
	}

	[SerializeField]
	public string m_EnemyId;

	[SerializeField]
	public int m_Lv;

	[SerializeField]
	public bool m_BossFlag;

	[SerializeField]
	public bool m_RaidFlag;

	/// <summary>
	/// Paired by index with m_BuffParams: entry i of that array is the value for the buff at index
	/// i here.
	/// </summary>
	[SerializeField]
	public BattleDefine.BUFF_ID[] m_BuffFlags;

	[SerializeField]
	public float[] m_BuffParams;

	[SerializeField]
	public float m_Time;

	[SerializeField]
	public BattleDefine.REGION m_Region = BattleDefine.REGION.ENEMY;

	[SerializeField]
	public APPEAR_MOTION m_MotionId = APPEAR_MOTION.STAND;

	[SerializeField]
	public int m_AiType;

	[SerializeField]
	public string m_OverWriteAiId;

	[SerializeField]
	public string m_GimmickParam;

	[SerializeField]
	public int m_AttackLinkId;

	[SerializeField]
	public BoxRarity m_DropRarity = BoxRarity.NORMAL;

	[SerializeField]
	public string m_TerritorySuffix;

	[SerializeField]
	private BattleMapEnemyParam m_WallChain;

	[SerializeField]
	private List<DropItem> m_DropItemList;

	public BattleMapEnemyParam WallChain
	{
		get
		{
			return m_WallChain;
		}
	}

	public bool m_AppearedFlg { get; set; }

	public ushort UnitId { get; set; }

	public List<DropVO> ResultDropRarity { get; set; }

	public List<DropItem> DropItemList
	{
		get
		{
			return m_DropItemList;
		}
	}

	public bool RandomEnable { get; set; }

	/// <summary>
	/// Builds a new BattleBuff on every read, so changes made to a returned instance are not kept.
	/// Boss and raid flags add fixed buffs with value 1 and duration -1, and the authored buffs
	/// follow in array order.
	/// </summary>
	public BattleBuff Buff
	{
		get
		{
			BattleBuff battleBuff = new BattleBuff(null, null, null);
			if (m_BossFlag)
			{
				battleBuff.AttachBuffFromID(BattleDefine.BUFF_ID.BOSS, 1f, -1f);
				battleBuff.AttachBuffFromID(BattleDefine.BUFF_ID.HEAVY_COLLISION, 1f, -1f);
			}
			if (m_RaidFlag)
			{
				battleBuff.AttachBuffFromID(BattleDefine.BUFF_ID.RAID_SA, 1f, -1f);
				battleBuff.AttachBuffFromID(BattleDefine.BUFF_ID.THROUGH, 1f, -1f);
			}
			// m_BuffParams must be at least as long as m_BuffFlags, or this indexing throws.
			for (int i = 0; i < m_BuffFlags.Length; i++)
			{
				battleBuff.AttachBuffFromID(m_BuffFlags[i], m_BuffParams[i], -1f);
			}
			return battleBuff;
		}
	}

	public bool IsEnemy
	{
		get
		{
			return !IsGimmick;
		}
	}

	public bool IsGimmick
	{
		get
		{
			return enemy_mast_Proxy.IsGimmickId(m_EnemyId);
		}
	}

	public bool IsLeft
	{
		get
		{
			// Any Y rotation that is not approximately 0 counts as facing left, so 180 and 90 both
			// return true.
			return !Mathf.Approximately(base.transform.localEulerAngles.y, 0f);
		}
	}

	public BattleDefine.REGION Region
	{
		get
		{
			return m_Region;
		}
	}

	public void Init(QuestVO vo)
	{
		if (vo == null)
		{
			return;
		}
		// Integer math truncates: with m_Lv 7, map_mul_lv 50 and MapAddLv 2, this is 7*150/100 =
		// 10, plus 2, giving 12. Each call scales the current value again.
		m_Lv = m_Lv * (100 + vo.m_battle_quest_rarity_VO.map_mul_lv) / 100 + vo.MapAddLv;
		// Only drop entries whose id is a gimmick id get their level scaled; other drop entries
		// keep the authored level.
		for (int i = 0; i < m_DropItemList.Count; i++)
		{
			if (enemy_mast_Proxy.IsGimmickId(m_DropItemList[i].m_EnemyId))
			{
				m_DropItemList[i].m_Lv = m_DropItemList[i].m_Lv * (100 + vo.m_battle_quest_rarity_VO.map_mul_lv) / 100 + vo.MapAddLv;
			}
		}
	}

	public void Clear()
	{
	}

	private void OnDestroy()
	{
		m_BuffParams = null;
		if (ResultDropRarity != null)
		{
			ResultDropRarity.Clear();
		}
		ResultDropRarity = null;
	}
}
