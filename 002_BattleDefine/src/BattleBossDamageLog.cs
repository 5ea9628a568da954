/*
 * Records every hit dealt to one boss: a running count and total, the largest single hit, the
 * first twenty hits in a fixed array and the latest twenty in a ring buffer. SetEnemyData stores
 * the boss fields, and AddDamage updates all of this state for each hit. Serialize can be read at
 * any time and builds nested dictionaries and lists from whatever has been added so far.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// バトルでのダメージログクラス
/// </summary>
public class BattleBossDamageLog
{
	public struct DamageData
	{
		public long					user_id;					// ユーザーID
		public int					damage;						// 与えたダメージ
	}

	/// <summary>
	/// Capacity of both hit arrays. Hits beyond it still count toward DamageCount and TotalDamage.
	/// </summary>
	private const int MAX_NUM = 20;						// 記録上限数

	public int DamageCount { get; private set; }		// 与えたダメージ回数
	public int TotalDamage { get; private set; }		// 与えたダメージ

	private string m_EnemyId;							// 対象のボスモンスターID
	private int m_MaxHp;								// 対象のボスの最大HP
	/// <summary>
	/// Starts at damage 0 and is replaced only by a strictly larger hit. Ties therefore keep the
	/// earlier user, and hits of 0 or less never appear here.
	/// </summary>
	public DamageData m_MaxDamage;								// 与えたダメージ量の最大データ

	private DamageData[] FirstDamageList = new DamageData[MAX_NUM];	// 与えたダメージリスト（古い順）
	/// <summary>
	/// Ring buffer written at DamageCount % MAX_NUM. After 23 hits, slots 0 to 2 hold hits 21 to
	/// 23, and slots 3 to 19 hold hits 4 to 20.
	/// </summary>
	private DamageData[] LastDamageList = new DamageData[MAX_NUM];	// 与えたダメージリスト（新しい順）

	/// <summary>
	/// データセット
	/// </summary>
	public void SetEnemyData( string enemy_id, int maxHp )
	{
		m_EnemyId = enemy_id;
		m_MaxHp = maxHp;
	}

	/// <summary>
	/// データ追加
	/// </summary>
	public void AddDamage( long user_id, int damage )
	{
		if (DamageCount < FirstDamageList.Length)
		{
			// 枠に空きがあれば通常格納
			FirstDamageList[DamageCount].user_id = user_id;
			FirstDamageList[DamageCount].damage = damage;
		}

		// Written before DamageCount is incremented, because the slot is derived from the count;
		// after the increment it would point one slot ahead.
		LastDamageList[LastDamageListIndex].user_id = user_id;
		LastDamageList[LastDamageListIndex].damage = damage;

		DamageCount++;
		TotalDamage += damage;

		if (m_MaxDamage.damage < damage)
		{
			m_MaxDamage.user_id = user_id;
			m_MaxDamage.damage = damage;
		}
	}

	/// <summary>
	/// LastDamageListの追加インデックス
	/// </summary>
	private int LastDamageListIndex
	{
		get
		{
			// Slot the next hit goes to. Once the buffer has wrapped, this slot also holds the
			// oldest surviving hit.
			return DamageCount % MAX_NUM;
		}
	}

	/// <summary>
	/// ログをシリアライズしたオブジェクト
	/// </summary>
	public Dictionary<string, object> Serialize
	{
		get
		{
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("enemy_id", m_EnemyId);
            data.Add("boss_hp", m_MaxHp);
            data.Add("damage_count", DamageCount);
            data.Add("total_damage", TotalDamage);

            Dictionary<string, object> maxDamage = new Dictionary<string, object>();
            maxDamage.Add("user_id", m_MaxDamage.user_id);
            maxDamage.Add("damage", m_MaxDamage.damage);
            data.Add("max_damage", maxDamage);

            List<Dictionary<string, object>> firstDamageLogList = new List<Dictionary<string, object>>();
            for (int i = 0; i < FirstDamageList.Length && i < DamageCount; i++)
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("user_id", FirstDamageList[i].user_id);
                dic.Add("damage", FirstDamageList[i].damage);
                firstDamageLogList.Add(dic);
            }
            data.Add("first_damage_log", firstDamageLogList);

            List<Dictionary<string, object>> lastDamageLogList = new List<Dictionary<string, object>>();
            int maxIndex = Mathf.Min(LastDamageList.Length, DamageCount);
			for (int i = 0; i < maxIndex; i++)
			{
				// Starts at the oldest stored hit and wraps, so the list runs oldest to newest.
				// With 5 hits it reads slots 0 to 4; with 23 hits it reads slots 3 to 19, then 0
				// to 2.
				int index = (LastDamageListIndex + i) % maxIndex;
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("user_id", LastDamageList[index].user_id);
                dic.Add("damage", LastDamageList[index].damage);
                lastDamageLogList.Add(dic);
			}
            data.Add("last_damage_log", lastDamageLogList);

            return data;
		}
	}
}
