/*
 * Collects one battle's record: mission results, defeated enemies with kill counts, party members
 * with special attack counts, per-character HP, use counts and forms, drops, scores and timing.
 * Enemies and party members are stored as string-keyed dictionaries, and AddEnemy and AddParty
 * merge repeated ids into one entry. RecordReset clears the per-attempt counters but keeps
 * enemies, party, drops and the HP maps, and takes the current auto mode from
 * SQ_BattleCtrl.Instance.
 */
using System.Collections.Generic;

public class QuestRegisterBattleVO
{
	public const string RESULT_CLEAR = "clear";

	public const string RESULT_FAILED = "failure";

	public const string RESULT_ABORT = "abort";

	public List<bool> m_MissionClear;

	public List<Dictionary<string, object>> m_Enemy;

	public string m_QuestResult;

	public int m_QuestContinue;

	public List<Dictionary<string, object>> m_Party;

	public string m_MvpCharaId;

	public float m_GaveDamage;

	public float m_ReceiveDamage;

	public long m_ClearTime;

	public int m_MaxCombo;

	public int m_TotalDamageCount;

	public int m_UseSwitchButtonCount;

	public int m_StageScore;

	public int m_Score;

	public int m_ReachWaveNum;

	public bool m_IsUseAutoMode;

	public int m_CurrentAutoMode;

	public int m_ClearRank;

	public Dictionary<string, int> m_PartyRestHP;

	public Dictionary<string, int> m_PartyMaxHP;

	public Dictionary<string, int> m_PartyUseCount;

	public Dictionary<string, int> m_PartyCharaForm;

	public List<DropVO> m_Drop;

	public Dictionary<long, int> m_PartyRecordCnt;

	public long m_MvpUserId;

	public BattleBossDamageLog m_BossDamageLog;

	/// <summary>
	/// A null list argument becomes an empty list, except the missions, which default to three
	/// false entries. The HP and use-count maps stay null unless passed. Fields with no parameter,
	/// such as m_StageScore, m_ClearRank, m_PartyCharaForm and the damage totals, keep their type
	/// defaults.
	/// </summary>
	public QuestRegisterBattleVO(List<bool> a_MissionClear = null, List<Dictionary<string, object>> a_Enemy = null, string a_QuestResult = "", int a_QuestContinue = 0, List<Dictionary<string, object>> a_Party = null, string a_MvpCharaId = "", long a_ClearTime = 0L, int a_MaxCombo = 0, int a_TotalDamageCount = 0, int a_UseSwitchButtonCount = 0, int a_Score = 0, int a_ReachWaveNum = 0, bool a_UseAutoMode = false, int a_CurrentAutoMode = 0, Dictionary<string, int> a_PartyRestHP = null, Dictionary<string, int> a_PartyMaxHP = null, Dictionary<string, int> a_PartyUseCount = null, List<DropVO> a_Drop = null)
	{
		this.m_MissionClear = ((a_MissionClear != null) ? a_MissionClear : new List<bool>
		{
			false,
			false,
			false
		});
		this.m_Enemy = ((a_Enemy != null) ? a_Enemy : new List<Dictionary<string, object>>());
		this.m_QuestResult = a_QuestResult;
		this.m_QuestContinue = a_QuestContinue;
		this.m_Party = ((a_Party != null) ? a_Party : new List<Dictionary<string, object>>());
		this.m_MvpCharaId = a_MvpCharaId;
		this.m_ClearTime = a_ClearTime;
		this.m_MaxCombo = a_MaxCombo;
		this.m_Score = a_Score;
		this.m_ReachWaveNum = a_ReachWaveNum;
		this.m_IsUseAutoMode = a_UseAutoMode;
		this.m_CurrentAutoMode = a_CurrentAutoMode;
		this.m_PartyRestHP = a_PartyRestHP;
		this.m_PartyMaxHP = a_PartyMaxHP;
		this.m_PartyUseCount = a_PartyUseCount;
		this.m_TotalDamageCount = a_TotalDamageCount;
		this.m_UseSwitchButtonCount = a_UseSwitchButtonCount;
		this.m_Drop = ((a_Drop != null) ? a_Drop : new List<DropVO>());
	}

	/// <summary>
	/// If an entry for char_id exists, its special_attack_cnt is overwritten, not added to.
	/// Otherwise a new entry is appended, so a chara_id added this way appears at most once.
	/// </summary>
	public void AddParty(string char_id, int super_skill_count = 0)
	{
		foreach (Dictionary<string, object> current in this.m_Party)
		{
			if ((string)current["chara_id"] == char_id)
			{
				current["special_attack_cnt"] = super_skill_count;
				return;
			}
		}
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("chara_id", char_id);
		dictionary.Add("special_attack_cnt", super_skill_count);
		this.m_Party.Add(dictionary);
	}

	/// <summary>
	/// The first call for an enemy_id adds an entry with kill_cnt 1, and each later call adds 1, so
	/// three calls for one id give 3. The stored kill_cnt must be a boxed int for the cast to work.
	/// </summary>
	public void AddEnemy(string enemy_id)
	{
		foreach (Dictionary<string, object> current in this.m_Enemy)
		{
			if ((string)current["enemy_id"] == enemy_id)
			{
				current["kill_cnt"] = (int)current["kill_cnt"] + 1;
				return;
			}
		}
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		dictionary.Add("enemy_id", enemy_id);
		dictionary.Add("kill_cnt", 1);
		this.m_Enemy.Add(dictionary);
	}

	/// <summary>
	/// Sums every value in m_PartyMaxHP. That map is null unless it was passed to the constructor
	/// or assigned later.
	/// </summary>
	public int GetTotalMaxHp()
	{
		int totalMaxHp = 0;
		foreach (string current in this.m_PartyMaxHP.Keys)
		{
			totalMaxHp += this.m_PartyMaxHP[current];
		}
		return totalMaxHp;
	}

	/// <summary>
	/// Reads special_attack_cnt from the entry at index 0, so m_Party must hold at least one entry.
	/// That entry is the first one supplied through a_Party or AddParty.
	/// </summary>
	public int GetSpecialAttackCountToMyChara()
	{
		return DictionaryUtil.GetInt((IDictionary<string, object>)this.m_Party[0], "special_attack_cnt");
	}

	/// <summary>
	/// Returns 0 when the form map is null or has no entry for charId.
	/// </summary>
	public int GetCharaForm(string charId)
	{
		if (this.m_PartyCharaForm != null && this.m_PartyCharaForm.ContainsKey(charId))
		{
			return this.m_PartyCharaForm[charId];
		}
		return 0;
	}

	public void RecordReset()
	{
		// Mission flags are cleared in place, so the list keeps its length.
		if (this.m_MissionClear != null)
		{
			for (int i = 0; i < this.m_MissionClear.Count; i++)
			{
				this.m_MissionClear[i] = false;
			}
		}
		this.m_QuestContinue = 0;
		this.m_ClearTime = 0L;
		this.m_MaxCombo = 0;
		this.m_Score = 0;
		this.m_ReachWaveNum = 0;
		this.m_IsUseAutoMode = false;
		// The auto mode is taken from the battle controller's current setting rather than reset to
		// zero.
		this.m_CurrentAutoMode = (int)SQ_BattleCtrl.Instance.AutoMode;
		this.m_TotalDamageCount = 0;
		this.m_UseSwitchButtonCount = 0;
		// The use counts start again from a fresh empty map rather than being zeroed entry by
		// entry.
		this.m_PartyUseCount = new Dictionary<string, int>();
		this.m_GaveDamage = 0f;
		this.m_ReceiveDamage = 0f;
	}

	/// <summary>
	/// Returns 0 when the map is null or has no entry for userId.
	/// </summary>
	public int GetRecordCnt(long userId)
	{
		if (this.m_PartyRecordCnt != null && this.m_PartyRecordCnt.ContainsKey(userId))
		{
			return this.m_PartyRecordCnt[userId];
		}
		return 0;
	}
}
