/*
 * Runs one enemy wave on a battle map. Init gathers the BattleMapEnemyParam spawn entries under
 * this object. SetEnableWave arms the wave and picks the earlier waves it waits on. Update then
 * counts game time until IsReady's trigger holds and calls SetActive. In co-op, only the master
 * client sends the wave start. While active, UpdateAddEnemy spawns each entry whose m_Time falls
 * in the time just passed and tracks the results through death events. Once every enabled entry
 * has appeared the mode becomes ACTIVE_END, which lets waiting waves proceed, and SetLoop can
 * re-arm a wave for more loops.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleWave : MonoBehaviour
{
	public Element GetElement{get{return m_ElementPillarType;}}

    #region
    #region
    /// <summary>
    /// SetEnableWave sets ENABLE, SetActiveFromCoop sets ACTIVE, UpdateAddEnemyAfter sets
    /// ACTIVE_END, SetLoop sets LOOP_ENABLE, and End or LoopCountAndEnemyReset return the wave to
    /// NON.
    /// </summary>
    public enum MODE
    {
        NON = 0,
        ENABLE,
        ACTIVE,
        ACTIVE_END,
        LOOP_ENABLE,
    }
    /// <summary>
    /// Values from 100 up mean the base condition at value minus 100, or the time having passed.
    /// For example, 103 is ALIVE_PREV_WAVE_ENEMY_NUM (3) or time. BOSS_EVENT_ALIVE_ENEMY_NUM (4)
    /// and MANUAL (8) have no OR-time value.
    /// </summary>
    public enum ACTIVE_TYPE
    {
        TIME = 0,
        ALL_KILL,
        ALIVE_ENEMY_NUM,
        ALIVE_PREV_WAVE_ENEMY_NUM,
        BOSS_EVENT_ALIVE_ENEMY_NUM,
        PREV_WAVE_ENEMY_HP_RATE,
        ALIVE_PREV_WAVE_ENEMY_AND_GIMMICK_NUM_OLD,
        PREV_WAVE_ENEMY_AND_GIMMICK_HP_RATE,
        MANUAL,
        ALIVE_PREV_WAVE_ENEMY_AND_GIMMICK_NUM,

        OR_TIME_OFFSET = 100,
        ALL_KILL_OR_TIME = 101,
        ALIVE_ENEMY_NUM_OR_TIME = 102,
        ALIVE_PREV_WAVE_ENEMY_NUM_OR_TIME = 103,
        PREV_WAVE_ENEMY_HP_RATE_OR_TIME = 105,
        ALIVE_PREV_WAVE_ENEMY_AND_GIMMICK_NUM_OR_TIME_OLD = 106,
        PREV_WAVE_ENEMY_AND_GIMMICK_HP_RATE_OR_TIME = 107,
        ALIVE_PREV_WAVE_ENEMY_AND_GIMMICK_NUM_OR_TIME = 109,
    }
    [SerializeField]	public MODE m_Mode;
    [SerializeField]	public ACTIVE_TYPE m_ActiveType;
    /// <summary>
    /// This is the threshold for the trigger. It is a count for the alive-number types and a
    /// percentage for the HP-rate types, which compare against m_ActiveParam / 100.
    /// </summary>
    [SerializeField]	public int m_ActiveParam;
    /// <summary>
    /// This is the wave time, built from GameDeltTime, that must pass before the trigger. For the
    /// OR types, reaching it alone is enough.
    /// </summary>
    [SerializeField]	public float m_ActiveTime;
    [SerializeField]	private BattleWave m_PrevWave;
    /// <summary>
    /// This list is used as the predecessors only when m_OldPrevWave is false and m_PrevWave is
    /// unset.
    /// </summary>
    [SerializeField]	private List<BattleWave> m_PrevWaves;
    /// <summary>
    /// When set and not empty, SetLoop makes this list the predecessors for the next loop.
    /// </summary>
    [SerializeField]	private List<BattleWave> m_LoopPrevWave;
    [SerializeField]	private BattleWave m_NextWave;
    /// <summary>
    /// This counts the loops left. SetLoop lowers it by one, and Init multiplies EnemyNum by it
    /// plus one.
    /// </summary>
    [SerializeField]	public int m_LoopCount;
    /// <summary>
    /// Init saves the loop count here so that LoopCountAndEnemyReset can restore it.
    /// </summary>
    private int m_DefaultLoopCount;
    /// <summary>
    /// When true, the predecessor is the wave passed to SetEnableWave rather than one set in the
    /// inspector.
    /// </summary>
    [SerializeField]	private bool m_OldPrevWave = true;

    //==========================================
	[SerializeField][Header("新しい五徳柱召喚時古いのを自爆させる")] private bool m_SuicideFlg;

	[SerializeField][Header("五徳柱の属性")]
	private Element m_ElementPillarType = Element.NON;

	[SerializeField][Header("五徳柱の座標ランダム設定フラグ")]
	private bool m_RandomPostionFlg = false;

    [SerializeField]
	private List<RandomAppearData> m_RandomAppearList;
	[System.Serializable]
	class RandomAppearData
	{
		[SerializeField]
		public List<BattleMapEnemyParam> m_Enemy;

		[SerializeField][Header("出現する確率0～100%")]
		public int m_Rate;
	}

    /// <summary>
    /// This is the wave time at the end of the last spawn pass, and it is the lower, excluded edge
    /// of the next spawn window.
    /// </summary>
    private float m_OldTimeCount;
    /// <summary>
    /// Entry m_Time values are measured from this moment.
    /// </summary>
    private float m_ActiveStartTime;
    private float m_TimeCount;
    /// <summary>
    /// This holds the live enemies this wave spawned; OnEnemyDead removes them. It is null until
    /// SetEnableWave runs.
    /// </summary>
    private List<BattleEnemy> m_Enemies;
    /// <summary>
    /// This holds the waves whose progress gates this one. Null entries are skipped or counted as
    /// done.
    /// </summary>
    private List<BattleWave> m_CurrentPrevWaves;
    [SerializeField] private bool m_IsTutorialTriggerWave;
    
    private BaseDebug m_BaseDebug = new BaseDebug();

    // ウェーブ番号ID
    public short WaveId
    {
        get;
        private set;
    }
    /// <summary>
    /// A wave that is already ACTIVE is ready. In co-op, a client that is not master is never
    /// ready, and the master is not ready while IsStartWaveRPCStack is set.
    /// </summary>
    public bool IsReady
    {
        get
        {
            if (m_Mode == MODE.ACTIVE)
                return true;
			if(SVO.battle_coop_party != null)
			{
				if (!SVO.battle_coop_party.IsMasterClient)
				{
					return false;
				}
				if (SA.m_PhotonNetworkCtrl.IsStartWaveRPCStack)
				{
					return false;
				}
			}

            // Example: type 102 with m_ActiveTime 30 returns true at 30 s whatever the enemy
            // count. Before that it falls through to the ALIVE_ENEMY_NUM check. Types without the
            // offset wait out the time first and then also need their condition.
            if ((int)m_ActiveType >= (int)ACTIVE_TYPE.OR_TIME_OFFSET)
            {
                // Timeも含めた条件になったTimeを見てなんかあったらＯＫをだす
                if (m_TimeCount >= m_ActiveTime)
                    return true;
            }
            else // OR条件ではない場合は時間が経過していないと出さない
            {
                if (m_TimeCount < m_ActiveTime)
                    return false;
            }

            // The modulo strips the OR offset, so 102 % 100 gives 2, which is ALIVE_ENEMY_NUM.
            // TIME (0) matches no case and so is ready once the time has passed.
            int tempCaseNum = (int)m_ActiveType % (int)ACTIVE_TYPE.OR_TIME_OFFSET;
            switch ((ACTIVE_TYPE)tempCaseNum)
            {
                case ACTIVE_TYPE.ALL_KILL:
                    if (SQ_BattleCtrl.Instance.EnemyNum > 0)
                        return false;
                    break;

                case ACTIVE_TYPE.ALIVE_ENEMY_NUM:
                case ACTIVE_TYPE.BOSS_EVENT_ALIVE_ENEMY_NUM:
                    if (SQ_BattleCtrl.Instance.EnemyNum > m_ActiveParam)
                        return false;
                    break;

                case ACTIVE_TYPE.ALIVE_PREV_WAVE_ENEMY_NUM:
                    {
                        int aliveEnemyNum = 0;
                        // Adds up the m_Enemies counts of the predecessor waves, skipping null
                        // ones.
                        for (int i = 0; i < m_CurrentPrevWaves.Count; i++)
                        {
                            BattleWave tempWave = m_CurrentPrevWaves[i];
                            if (tempWave == null)
                                continue;

                            aliveEnemyNum += tempWave.m_Enemies.Count;
                        }
                        if (aliveEnemyNum > m_ActiveParam)
                            return false;
                    }
                    break;

                case ACTIVE_TYPE.ALIVE_PREV_WAVE_ENEMY_AND_GIMMICK_NUM_OLD:
                    {
                        int aliveEnemyNum = 0;
                        for (int i = 0; i < m_CurrentPrevWaves.Count; i++)
                        {
                            BattleWave tempWave = m_CurrentPrevWaves[i];
                            if (tempWave == null)
                                continue;

                            aliveEnemyNum += tempWave.m_Enemies.Count;
                            //最終ウェーブのHPが一定値以下になってもループ継続させたい
                            //この判定ではギミックをキルするとウェーブ完了判定になってしまうので今後は使用しない
                            aliveEnemyNum += tempWave.Gimmicks.Count;
                        }
                        if (aliveEnemyNum > m_ActiveParam)
                            return false;
                    }
                    break;

                case ACTIVE_TYPE.PREV_WAVE_ENEMY_HP_RATE:
                    {
                        float hp = 0;
                        int enemyNum = 0;
                        for (int i = 0; i < m_CurrentPrevWaves.Count; i++)
                        {
                            BattleWave tempWave = m_CurrentPrevWaves[i];
                            if (tempWave == null)
                                continue;

                            for (int j = 0; j < tempWave.m_Enemies.Count; j++)
                            {
                                BattleEnemy enemy = tempWave.m_Enemies[j];
                                hp += enemy.HpRate;
                                ++enemyNum;

                            }
                        }
                        // This compares the average HP rate of the predecessors' enemies with the
                        // percentage. For example, rates of 0.6 and 0.2 average 0.4, and a
                        // threshold of 50 gives 0.5, so the wave is ready. With no enemies, 0/0 is
                        // NaN, the comparison is false, and the wave is ready.
                        if ((hp / enemyNum) > (m_ActiveParam / 100f))
                            return false;
                    }
                    break;

                case ACTIVE_TYPE.PREV_WAVE_ENEMY_AND_GIMMICK_HP_RATE:
                    {
                        float hp = 0;
                        int enemyNum = 0;
                        for (int i = 0; i < m_CurrentPrevWaves.Count; i++)
                        {
                            BattleWave tempWave = m_CurrentPrevWaves[i];
                            if (tempWave == null)
                                continue;

                            for (int j = 0; j < tempWave.m_Enemies.Count; j++)
                            {
                                BattleEnemy enemy = tempWave.m_Enemies[j];
                                hp += enemy.HpRate;
                                ++enemyNum;
                            }
                            for (int j = 0; j < tempWave.Gimmicks.Count; j++)
                            {
                                BattleGimmick gimmick = tempWave.Gimmicks[j];
                                hp += gimmick.HpRate;
                                ++enemyNum;
                            }
                        }
                        // Works like the enemy HP check, except each gimmick also adds its HpRate
                        // and counts as one entry in the average.
                        if ((hp / enemyNum) > (m_ActiveParam / 100f))
                            return false;
                    }
                    break;
                case ACTIVE_TYPE.MANUAL://スキルでのみ起動
                    {
                        return true;
                    }

                //最終ウェーブのHPが一定値以下になってもループ継続させたい
                case ACTIVE_TYPE.ALIVE_PREV_WAVE_ENEMY_AND_GIMMICK_NUM:
                    {
                        int aliveEnemyNum = 0;
                        for (int i = 0; i < m_CurrentPrevWaves.Count; i++)
                        {
                            BattleWave tempWave = m_CurrentPrevWaves[i];
                            if (tempWave == null)
                                continue;

                            // Uses AliveCount on both the enemy and gimmick lists, where the OLD
                            // variant uses the list Count.
                            aliveEnemyNum += tempWave.m_Enemies.AliveCount();
                            //ギミックをキルしても次のウェーブに行くように変更
                            aliveEnemyNum += tempWave.Gimmicks.AliveCount();
                        }
                        if (aliveEnemyNum > m_ActiveParam)
                            return false;
                    }
                    break;
            }
            return true;
        }//_getter
    }//property IsReady
    public bool IsActive
    {
        get { return m_Mode == MODE.ACTIVE || m_Mode == MODE.ACTIVE_END; }
    }
    public bool IsEnd
    {
        get
        {
            // An event wave ends as soon as it has no enemies left, even while still ACTIVE. Any
            // other wave also needs ACTIVE_END.
            return (IsEvent || m_Mode == MODE.ACTIVE_END) && m_Enemies.Count == 0;
        }
    }
    public bool IsEvent
    {
        get
        {
            return m_ActiveType == ACTIVE_TYPE.BOSS_EVENT_ALIVE_ENEMY_NUM;
        }
    }
    public bool IsManual
    {
        get
        {
            return m_ActiveType == ACTIVE_TYPE.MANUAL;
        }
    }

    public bool IsGimmickOnly
    {
        get
        {
            // EnemyNum counts only IsEnemy entries, so this is true for a wave made of gimmicks
            // alone.
            return EnemyNum <= 0;
        }
    }

    public bool IsBoss
    {
        get
        {
            // This reads EnemyParams, which Init fills.
            for (int i = 0; i < EnemyParams.Length; ++i)
            {
                if (EnemyParams[i].m_BossFlag) return true;
            }

            return false;
        }
    }

    // Gimmickオブジェクト
    public List<BattleGimmick> Gimmicks
    {
        get;
        private set;
    }


    //ウェーブ全体の敵数
    public int EnemyNum
    {
        get;
        private set;
    }
    //追加された敵数
    public int AddedEnemyNum
    {
        get;
        private set;
    }

    //出現済み敵数
    public int AliveEnemyNum
    {
        get
        {
            // This is the size of m_Enemies, which shrinks as enemies die.
            return m_Enemies.Count;
        }
    }
    #endregion

    #region
    /// <summary>
    /// Example: three enemy entries, one gimmick and m_LoopCount 2 give EnemyNum 3 × (2 + 1) = 9.
    /// The gimmick is not counted.
    /// </summary>
    public void Init(QuestVO vo, BattleMapParam parent)
    {
        List<BattleMapEnemyParam> enemies = new List<BattleMapEnemyParam>();

		Init_BattleMapEnemyParam(ref enemies, this.transform, vo);

		EnemyParams = enemies.ToArray();

		for (int i=0; i<EnemyParams.Length; i++)
        {
            if (EnemyParams[i].IsEnemy)
                ++EnemyNum;
        }

        if(m_LoopCount > 0)
        {
            EnemyNum *= m_LoopCount + 1;//ループ分のオブジェクトを生成してしまうので
        }
        m_DefaultLoopCount = m_LoopCount;
    }

	//BattleMapEnemyParamを集めてくる
	private void Init_BattleMapEnemyParam(ref List<BattleMapEnemyParam> enemies, Transform target, QuestVO vo)
	{
		// Walks the children depth-first and adds each BattleMapEnemyParam in hierarchy order. It
		// does not descend into a child that has its own BattleWave. The position in EnemyParams
		// is the enemyIndex sent in co-op, so the same index has to mean the same entry on every
		// client.
		int cnt = target.childCount;
		for( int i=0; i<cnt; i++)
		{
			Transform ret = target.GetChild(i);
			BattleMapEnemyParam enemy = ret.GetComponent<BattleMapEnemyParam>();
			if(enemy != null)
			{
				enemy.Init(vo);
				enemies.Add(enemy);
			}

			//ウェーブ分はもう入ってるのでここには含まれないことにします
			BattleWave wave = ret.GetComponent<BattleWave>();
			if(wave == null)
			{
				Init_BattleMapEnemyParam(ref enemies, ret, vo);
			}
		}
	}

    public void Clear()
    {
        // Both lists are null-checked because they are created only in SetEnableWave.
        if (m_Enemies != null)
        {
            m_Enemies.Clear();
        }
        if (Gimmicks != null)
        {
            Gimmicks.Clear();
        }
    }
    /// <summary>
    /// Resets the wave into ENABLE with fresh enemy and gimmick lists and a zeroed timer. When
    /// m_PrevWaves is used, the list itself is taken, not a copy.
    /// </summary>
    public void SetEnableWave(BattleWave prevWave, short id)
    {
        WaveId = id;
        m_Mode = MODE.ENABLE;
        m_Enemies = new List<BattleEnemy>();
        Gimmicks = new List<BattleGimmick>();

        if (m_OldPrevWave)
        {
            m_CurrentPrevWaves = new List<BattleWave>();
            m_CurrentPrevWaves.Add(prevWave);
        }
        else if(m_PrevWave)
        {
            m_CurrentPrevWaves = new List<BattleWave>();
            m_CurrentPrevWaves.Add(m_PrevWave);
        }
        else
        {
            m_CurrentPrevWaves = m_PrevWaves;
        }
        m_TimeCount = 0;

        // A TIME-type wave with no wait activates at once, as long as every predecessor is null or
        // active. An empty predecessor list passes TrueForAll.
        if(m_CurrentPrevWaves.TrueForAll(x=>x == null || x.IsActive) && m_ActiveType == 0 && m_ActiveTime <= 0)
        {
            SetActiveFromCoop(m_TimeCount);
        }
    }
    
    private void Update()
    {
        // Non-manual waves pause while a battle event runs or game time is stopped. Manual waves
        // keep ticking.
        if (m_Mode == MODE.NON || m_Mode == MODE.ACTIVE_END || ((!IsManual && SQ_BattleCtrl.Instance.IsEvent) || (!IsManual && SQ_BattleCtrl.Instance.GameDeltTime <= 0)))
            return;
        // Waits until every predecessor has finished spawning, that is, reached ACTIVE_END. The
        // wave itself is counted as done.
        if (!m_CurrentPrevWaves.TrueForAll(x => x == null || x == this || x.m_Mode == MODE.ACTIVE_END))
            return;


        m_TimeCount += SQ_BattleCtrl.Instance.GameDeltTime;
        if (m_Mode == MODE.ACTIVE)
        {
            // Passing the previous pass time makes the spawn window run from there to the new
            // m_TimeCount.
            UpdateAddEnemy(m_OldTimeCount);
        }
        else if (!IsManual && !IsEvent && IsReady)
        {
            SetActive();
        }
    }

	public void AllGimmickSuicide()	//!< 全ギミックを自殺させる
	{
		// Gimmicks are destroyed only when m_SuicideFlg is set, the object is active in the
		// hierarchy, and a pillar element is configured.
		if(!m_SuicideFlg)
			return;

		//五徳柱を倒すぜ！
		if(gameObject.activeInHierarchy)
        {
            if(GetElement != Element.NON)
			{
				int cnt = Gimmicks.Count;
				for( int i=0; i<cnt; i++)
					Gimmicks[i].Suicide();
			}
        }
	}

	//ランダム召喚
	public void SetElementPillarRamdomPostion(Vector3 a_rootPos, Vector3 a_posOffset,Vector3 a_scale)
	{
		// Moves every entry only when m_RandomPostionFlg is set. Half the scale's x is passed as
		// the clearance size for the area check.
		int cnt = EnemyParams.Length;
		for( int i=0; i<cnt; i++)
		{
			if(m_RandomPostionFlg)	//!< 柱のポジション設定フラグ
			{
				EnemyParams[i].transform.position = GetRandomPos(a_rootPos,a_posOffset,a_scale.x/2.0f);
			}
		}
	}

    private Vector3 GetRandomPos(Vector3 a_rootPos, Vector3 a_posOffset, float a_size = 0.0f)
    {
        // The first check uses this fixed start point. The loop replaces it with random points
        // until one passes IsInMoveAreaAndOutWall.
        Vector3 temp =  Vector3.left * 99;

        int count = 0;
        while (!SQ_BattleCtrl.Instance.Map.IsInMoveAreaAndOutWall(temp, a_size))
        {
            // After 31 random points fail, the root position is returned as it is.
            if (count > 30)
            {
                return a_rootPos;
            }
            count++;




            // Each axis offsets by 0 to posOffset, flipped toward the area centre when the root
            // lies past the midpoint, then clamped to MoveArea. For example, with area x 0–20,
            // root x 15 and offset 4, x lands between 11 and 15. y is always 0.
            float x = UnityEngine.Random.Range(0, a_posOffset.x);
            if (a_rootPos.x > SQ_BattleCtrl.Instance.Map.MoveArea.x + SQ_BattleCtrl.Instance.Map.MoveArea.width / 2)
            {
                x *= -1;
            }
            x = x + a_rootPos.x;
            x = Mathf.Clamp(x, SQ_BattleCtrl.Instance.Map.MoveArea.x, SQ_BattleCtrl.Instance.Map.MoveArea.x + SQ_BattleCtrl.Instance.Map.MoveArea.width);

            float z = UnityEngine.Random.Range(0, a_posOffset.z);
            if (a_rootPos.z > SQ_BattleCtrl.Instance.Map.MoveArea.y + SQ_BattleCtrl.Instance.Map.MoveArea.height / 2)
            {
                z *= -1;
            }
            z = z + a_rootPos.z;
            z = Mathf.Clamp(z, SQ_BattleCtrl.Instance.Map.MoveArea.y, SQ_BattleCtrl.Instance.Map.MoveArea.y + SQ_BattleCtrl.Instance.Map.MoveArea.height);

            temp = new Vector3(x, 0, z);
        }

        return temp;
    }


    /// <summary>
    /// In solo play this activates directly. In co-op, only the master sends SendStartWave with the
    /// id and current time; a client that is not master does nothing here.
    /// </summary>
    public void SetActive()
    {
		if(SVO.battle_coop_party != null)
		{
			if(SVO.battle_coop_party.IsMasterClient)
			{
				SA.m_PhotonNetworkCtrl.SendStartWave(WaveId, m_TimeCount);
			}
		}
		else
		{
			SetActiveFromCoop(m_TimeCount);
		}
    }

	public void SetActiveFromCoop(float currentTime)
	{
		// 敵生成のタイミングでユニットＩＤをセットするように変更
		if (m_Mode != MODE.ENABLE)
		{
			for (int i = 0; i < EnemyParams.Length; ++i)
			{
				BattleMapEnemyParam enemy_param = EnemyParams[i];
				if (enemy_param.IsEnemy)
				{
					enemy_param.UnitId = SQ_BattleCtrl.Instance.Map.EnemyUnitId;
					SQ_BattleCtrl.Instance.Map.EnemyUnitId++;
				}
				else
				{
					enemy_param.UnitId = SQ_BattleCtrl.Instance.Map.IssueGimmickUnitId();
				}
			}
		}

        // ランダム出現設定
        for (int i = 0; i < EnemyParams.Length; ++i)
        {
            BattleMapEnemyParam enemy_param = EnemyParams[i];
            // Every entry is enabled again before the random draw, so an earlier loop's draw does
            // not carry over.
            enemy_param.RandomEnable = true;
        }
        if (m_RandomAppearList != null && m_RandomAppearList.Count > 0 )
        {
            // The draw is a single value from 0 to 99. The first list entry whose m_Rate is above
            // it stays enabled, and all other listed entries are disabled. For example, rates [30,
            // 50] with a roll of 40 keep only the second. If no rate is above the roll, every
            // listed entry is disabled. Entries not in any list stay enabled.
            int temp = UnityEngine.Random.Range(0, 100);
            bool selected = false;
            for (int i = 0; i < m_RandomAppearList.Count; i++)
            {
                RandomAppearData data = m_RandomAppearList[i];

                if (!selected && temp < data.m_Rate)
                {
                    selected = true;
                    continue;
                }

                for (int j = 0; j < data.m_Enemy.Count; j++)
                {
                    data.m_Enemy[j].RandomEnable = false;
                }
            }
        }

        m_Mode = MODE.ACTIVE;
		m_TimeCount = currentTime;
		// The start time equals the current time, so relative wave time starts at 0.
		m_ActiveStartTime = currentTime;
		// Example: with start time 5, oldTime becomes −6 and now becomes 0, so entries at m_Time 0
		// fall inside the window.
		UpdateAddEnemy(-1);		// 0だとスタート時に発生するものも出せなくなるので一応例えば-1とかにしておいたほうがいい
	}

    public BattleMapEnemyParam[] EnemyParams
    {
        get;
        private set;
    }

    // 敵を出現
    private void UpdateAddEnemy(float oldTime)
    {
		// During loading or wave transitions, every client spawns locally and nothing is sent.
		// Otherwise a co-op client that is not master spawns only through UpdateAddEnemyForCoop.
		bool isWaveInOut = SQ_BattleCtrl.Instance.IsLoadingOrWaveInOut;

		if(!isWaveInOut)
		{
			if( SQ_BattleCtrl.Instance.IsCoop && !SVO.battle_coop_party.IsMasterClient)
			{
				// 通信対戦時は出現処理を行わない
				return;
			}
		}

        BattleMapEnemyParam[] enemys = EnemyParams;
        oldTime -= m_ActiveStartTime;
        float nowTime = m_TimeCount - m_ActiveStartTime;
        for (int i = 0; i < enemys.Length; i++)
        {
            BattleMapEnemyParam enemy = enemys[i];
            // The window is open at old and closed at now, relative to the start. For example,
            // with start 10, old 12 and now 12.5, an entry at 2.5 spawns, while one at 2.0 already
            // spawned in an earlier pass.
            if (enemy.RandomEnable && oldTime < enemy.m_Time && enemy.m_Time <= nowTime)
            {
                BattleCharacterBase add_obj = AddEnemy(enemy, (short)i, null, !isWaveInOut);
                if (add_obj == null)
                {
                    m_BaseDebug.LogWarningFormat("敵配置失敗: {0}",enemy.m_EnemyId);
                }
            }
        }

        m_OldTimeCount = m_TimeCount;

		UpdateAddEnemyAfter();
    }

	// 通信対戦時の追加
	public void UpdateAddEnemyForCoop(short enemyIndex, ushort unitID, bool isAppear, Vector3? pos = null)
	{
		// 通信対戦時はこの方法で敵を出現させる

		BattleMapEnemyParam[] enemys = EnemyParams;
		// enemyIndex indexes EnemyParams. When isAppear is false nothing spawns, but the clock
		// still moves past the entry.
		BattleMapEnemyParam enemy = enemys[(int)enemyIndex];

		if(isAppear)
		{
			BattleCharacterBase add_obj = AddEnemy(enemy, enemyIndex, pos, false);
		}

		float t = enemy.m_Time + m_ActiveStartTime + 0.001f;		// 時間が近いものがあったら同時に起きるので微妙に足して最低値よりは上にしておく

		// Time only moves forward. For example, m_Time 3 with start 10 gives t 13.001, so
		// UpdateAddEnemyAfter sees that entry as appeared.
		if(m_OldTimeCount < t)
		{
			m_OldTimeCount = t;
			m_TimeCount = t;
		}

		UpdateAddEnemyAfter();
	}


	// 全出現し終えてるかのチェック
	private void UpdateAddEnemyAfter()
	{
		//全部出現してるか
		bool isEnd = true;
		BattleMapEnemyParam[] enemys = EnemyParams;
		float nowTime = m_TimeCount - m_ActiveStartTime;
		for (int i = 0; i < enemys.Length; i++)
		{
			// まだ全部登場してない
			BattleMapEnemyParam enemy = enemys[i];
            // An enabled entry whose time is still ahead keeps the wave open. Entries disabled by
            // the random draw are ignored.
            if (nowTime < enemy.m_Time && enemy.RandomEnable)
				isEnd = false;
		}
		//全て出現してたら終了
		if (isEnd)
		{
			m_Mode = MODE.ACTIVE_END;

			// 同時並行対応。次のウェーブが有効なら初期化する。
			if(m_NextWave != null && m_NextWave.IsActive)
			{
				m_NextWave.SetLoop();
			}
		}
	}

	// ループウェーブ対応。有効にした後、初期化しとかないとWaveIDが足りなくなるので分けておく。
	public void SetLoop()
	{
		// Does nothing when m_LoopCount is 0. Otherwise it re-arms the wave with a zeroed timer,
		// and Update waits for the predecessors to reach ACTIVE_END again.
		if(m_LoopCount != 0)
		{
			m_Mode = MODE.LOOP_ENABLE;
			if(m_LoopPrevWave != null && m_LoopPrevWave.Count > 0)
			{
				m_CurrentPrevWaves = m_LoopPrevWave;
			}
			m_TimeCount = 0;
			m_LoopCount--;
		}
	}

    public void End()
    {
        m_Mode = MODE.NON;
    }

    /// <summary>
    /// Enemies add to AddedEnemyNum even when the map fails to spawn them. Spawned objects get
    /// death handlers so the tracking lists stay current.
    /// </summary>
    private BattleCharacterBase AddEnemy(BattleMapEnemyParam enemy, short enemyIndex, Vector3? pos, bool isSend)
    {
        BattleCharacterBase battle_obj = null;

        if (enemy.IsEnemy)
        {
            ++AddedEnemyNum;
            BattleEnemy enemy_obj = SQ_BattleCtrl.Instance.Map.AddEnemy(enemy, pos);
            if (enemy_obj != null)
            {
                enemy_obj.OnDeadEvent += OnEnemyDead;
                m_Enemies.Add(enemy_obj);
            }

            battle_obj = enemy_obj;
        }
        else if (enemy.IsGimmick)
        {
            BattleGimmick gimmick_obj = SQ_BattleCtrl.Instance.Map.AddGimmick(enemy);
            if (gimmick_obj != null)
            {
                gimmick_obj.OnDeadEndEvent += OnGimmickDeadEnd;
                Gimmicks.Add(gimmick_obj);
                BattleMapParam param = SQ_BattleCtrl.Instance.Map.CurrentMapParam;
                // A gimmick is flagged as a clear-condition gimmick only when this wave is the
                // map's clear-condition wave and the condition is GIMMICK_ALIVE or GIMMICK_KILL.
                if (param.m_ClearConditionWaveParam == this && (param.m_ClearCondition == BattleDefine.CLEAR_CONDITION.GIMMICK_ALIVE || param.m_ClearCondition == BattleDefine.CLEAR_CONDITION.GIMMICK_KILL))
                    gimmick_obj.IsBattleConditionGimmick = true;
                else
                    gimmick_obj.IsBattleConditionGimmick = false;
            }

            battle_obj = gimmick_obj;
        }

        if(SQ_BattleCtrl.Instance.IsCoop)
        {
            if(battle_obj != null)
            {
            	// 通信対戦はすぐ初期化が行われるように
				SA.m_PhotonNetworkCtrl.OnAddEnemy(battle_obj);
            }
        
			// Territory-enabled enemies send their spawn position. Everything else sends whether
			// the spawn succeeded, including failed spawns.
			if(isSend)
			{
            	// 敵出現をＲＰＣに送信
            	BattleEnemy enemy_obj = battle_obj as BattleEnemy;
            	if(enemy_obj != null && enemy_obj.IsTerritoryEnable)
            	{
					SA.m_PhotonNetworkCtrl.SendAddEnemyAndPos(WaveId, enemyIndex, (short)enemy.UnitId, enemy_obj.transform.position);
            	}
            	else
            	{
					SA.m_PhotonNetworkCtrl.SendAddEnemy(WaveId, enemyIndex, (short)enemy.UnitId, battle_obj != null);
            	}
			}
        }

        return battle_obj;
    }

    private void OnEnemyDead(BattleCharacterBase enemyObj)
    {
        // Unsubscribing first keeps a second death event from reaching this handler.
        enemyObj.OnDeadEvent -= OnEnemyDead;
        m_Enemies.Remove(enemyObj as BattleEnemy);

		if(SQ_BattleCtrl.Instance.Map.CurrentMapParam != null)
		{
			//リザルトへ行く場合
			if(SQ_BattleCtrl.Instance.Map.CurrentMapParam.m_ClearCondition == BattleDefine.CLEAR_CONDITION.ALL_KILL
				||	SQ_BattleCtrl.Instance.Map.CurrentMapParam.m_ClearCondition == BattleDefine.CLEAR_CONDITION.BOSS_KILL
				||	SQ_BattleCtrl.Instance.Map.CurrentMapParam.m_ClearCondition == BattleDefine.CLEAR_CONDITION.ALL_BOSS_KILL)
			{

				// Under the kill-type clear conditions, the map is cleared once all waves have
				// ended and the battle is in BATTLE_LOOP, with the enemy that died last.
				if (SQ_BattleCtrl.Instance.Map.IsAllWaveEnd &&
					SQ_BattleCtrl.Instance.m_Mode == SQ_BattleCtrl.MODE.BATTLE_LOOP)
				{
					SQ_BattleCtrl.Instance.ClearMap(enemyObj);
				}
			}
		}

        if(m_IsTutorialTriggerWave)
        {
			// When the tutorial trigger wave runs out of enemies, it looks up a tutorial by
			// chapter, quest and the map index plus one.
			if(m_Enemies != null && m_Enemies.Count <= 0)
			{
				// チュートリアル起動
				tutorial_battle_mast_VO vo
					= tutorial_battle_mast_Proxy.GetTutorialBattle(
					SVO.battle_quest.chapter_id,
					SVO.battle_quest.quest_id,
					SQ_BattleCtrl.Instance.Map.CurrentMapIndex + 1,
					3);
				if (vo != null)
				{
					SQ_BattleCtrl.Instance.StartTutorialFromExternal(vo);
				}
			}
        }

    }

    private void OnGimmickDeadEnd(BattleCharacterBase enemyObj)
    {
        // Gimmicks leave the list on OnDeadEndEvent, not on OnDeadEvent as enemies do.
        enemyObj.OnDeadEndEvent -= OnGimmickDeadEnd;
        Gimmicks.Remove(enemyObj as BattleGimmick);
    }

    public void LoopCountAndEnemyReset()
    {
        // Restores the loop count, the added-enemy count and the NON mode, and clears every
        // entry's m_AppearedFlg. EnemyNum is left unchanged.
        m_LoopCount = m_DefaultLoopCount;
        AddedEnemyNum = 0;
        m_Mode = MODE.NON;

        foreach (BattleMapEnemyParam enemy in EnemyParams)
        {
            enemy.m_AppearedFlg = false;
        }
    }

    public List<BattleMapEnemyParam> GetMapBossEnemyParams()
    {
        // Collects the boss-flagged entries of EnemyParams into a new list, which is empty when
        // there are none.
        List<BattleMapEnemyParam> ret = new List<BattleMapEnemyParam>();
        foreach(BattleMapEnemyParam e in EnemyParams)
        {
            if (e.m_BossFlag) ret.Add(e);
        }

        return ret;
    }
    #endregion
    #endregion
}
