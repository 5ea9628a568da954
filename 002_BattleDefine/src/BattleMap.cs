/*
 * Loads a quest's stage prefabs and battle field, spreads the server's drop list across map
 * enemies by rarity, preloads every enemy and gimmick asset, and then runs the active stage one
 * map at a time. LoadStage must finish before LoadEnemy, which builds the fixed enemy pool and the
 * group AIs and starts the first map. After that, ClearMap moves the current map into
 * m_NextMapParam, CheckNextMap reports when a player has walked far enough, and StartMap makes a
 * given map current. The current map, its timer and the scroll limit m_GoSignXLimit are shared by
 * the clear and lose queries, Update and MoveArea. Enemies are reused from the pool, while
 * gimmicks and their walls are created per spawn and destroyed when their death finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// As a MonoBehaviour it gets Update and OnDestroy from Unity, and many of its checks reach the
/// battle through SQ_BattleCtrl.Instance rather than through m_BattleCtrl.
/// </summary>
public class BattleMap : MonoBehaviour {
    [SerializeField]
    public SQ_BattleCtrl m_BattleCtrl;
    [SerializeField]
    public BattleEnemy m_BattleEnemyPrefab;

    /// <summary>
    /// Boss HP saved by boss Id. BackupBossHp only writes a key that is absent. LoadEnemy restores
    /// each matching boss and removes its entry, and ClearBossHpAndMapBackUp empties the whole
    /// table.
    /// </summary>
    private Dictionary<string, GuardProperty.GuardFloat> m_BackupBossHp = new Dictionary<string, GuardProperty.GuardFloat>();
    
    private BattleFieldParam m_FieldParam;
    /// <summary>
    /// Scroll limit. StartMap and ClearMap set it to the map's MoveArea xMin, or xMax when
    /// scrolling is reversed. Update then only moves it forward with the camera, and MoveArea uses
    /// it to clip the field area while no map is current.
    /// </summary>
    private float m_GoSignXLimit;

    private BaseDebug m_BaseDebug = new BaseDebug();

    private BattleStageParam m_BattleStageParam;
    /// <summary>
    /// One entry per map_num of the quest, loaded once by the first LoadStage and kept for later
    /// calls. The stageNo argument picks the active entry, counting from 1.
    /// </summary>
    private List<BattleStageParam> m_BattleStageParams;

    public BattleBossDamageLog BossDamageLog { get { return m_BossDamageLog; } }
    public BattleEventObjectStackColorCtrl DefaultColorStack { get { return m_DefaultColorStack; } }
    public BattleEventObjectWorldEffectCtrl WorldEffectCtrl { get { return m_WorldEffectCtrl; } }
    public BattleFieldParam FieldParam { get { return m_FieldParam; } }
    /// <summary>
    /// Reads false and ignores writes while no field is loaded.
    /// </summary>
    public bool FieldDisp { get { if(FieldParam == null) { return false; } return FieldParam.gameObject.activeSelf; } set { if(FieldParam != null) { FieldParam.gameObject.SetActive(value); } } }
    public BattleStageParam BattleStageParam { get { return m_BattleStageParam; } }
    public BattleMapParam CurrentMapParam { get { return m_BattleMapParam; } }

    /// <summary>
    /// 今何番目のマップか、0を含めて算出する
    /// </summary>
    public int CurrentMapIndex {
        // Flattened index across all stages. For example, with stages of 3 and 2 maps and the
        // second map of stage 2 current, the result is 3 + 1 = 4. When no entry matches, the loops
        // run out and the total count comes back, so IsLastMap (index + 1 >= AllMapNum) reads
        // true.
        get {
            int nowIndex = 0;                       // 現在位置取得用
            for (int j = 0; j < m_BattleStageParams.Count; ++j)
            {
                var stage = m_BattleStageParams[j];
                int nowIndex2 = 0;                  // ステージ毎にリセット
                for (int i = 0; i < stage.MapParams.Length; i++)
                {
                    var map = stage.MapParams[i];
                    if (map == CurrentMapParam)
                    {
                        return (nowIndex + nowIndex2);
                    }
                    nowIndex2++;
                }
                nowIndex += stage.MapParams.Length;
            }
            return nowIndex;
        }
    }

    /// <summary>
    /// 全部のマップの数
    /// </summary>
    public int AllMapNum {
        // Counts maps in every loaded stage, not only the active one.
        get {
            int nowIndex = 0;                       // 現在位置取得用
            for (int j = 0; j < m_BattleStageParams.Count; ++j)
            {
                var stage = m_BattleStageParams[j];
                nowIndex += stage.MapParams.Length;
            }
            return nowIndex;
        }
    }

    /// <summary>
    /// 最後のマップか
    /// </summary>
    public bool IsLastMap { get { return CurrentMapIndex + 1 >= AllMapNum; } }

    /// <summary>
    /// Counts enemies still to appear in the current map's non-event waves. Each wave adds EnemyNum
    /// minus AddedEnemyNum, clamped at zero; a wave with 5 enemies and 7 already added contributes
    /// 0, not -2.
    /// </summary>
    public int MapEnemyReadyNum {
        get {
            int num = 0;
            for( int i=0; i<m_BattleMapParam.WaveParams.Length; i++ ) {
                var wave = m_BattleMapParam.WaveParams[i];
                if( !wave.IsEvent ) {
                    num += Mathf.Max(wave.EnemyNum - wave.AddedEnemyNum, 0);
                }
            }
            return num;
        }
    }

    /// <summary>
    /// イベントウェーブで生存しているエネミー数
    /// </summary>
    public int EventEnemyNum {
        // Only event waves count, and alive enemies are counted rather than enemies still to
        // spawn.
        get {
            int num = 0;
            for( int i=0; i<m_BattleMapParam.WaveParams.Length; i++ ) {
                var wave = m_BattleMapParam.WaveParams[i];
                if( wave.IsEvent ) {
                    num += wave.AliveEnemyNum;
                }
            }
            return num;
        }
    }

    /// <summary>
    /// 全マップのボスパラメータを取得
    /// </summary>
    /// <returns></returns>
    public List<BattleMapEnemyParam> GetMapBossEnemyParams() {
        // Collects boss parameters from every wave of every map in the active stage only.
        List<BattleMapEnemyParam> paramList = new List<BattleMapEnemyParam>();
        for ( int i = 0; i < m_BattleStageParam.MapParams.Length; ++i )
        {
            BattleMapParam param = m_BattleStageParam.MapParams[i];
            for( int j = 0; j < param.WaveParams.Length; j++ ){
                BattleWave wave = param.WaveParams[j];
                paramList.AddRange(wave.GetMapBossEnemyParams());
            }
        }
        return paramList;
    }

    public BattleMapParam NextMapParam { get { return m_NextMapParam; } }

    private BattleMapParam m_BattleMapParam;
    private BattleMapParam m_NextMapParam;
    private List<BattleEnemy> m_BattleEnemies;
    public List<BattleEnemy> Enemies { get { return m_BattleEnemies; } }
    public List<BattleEnemy> BossEnemies { get; private set; }
    public List<BattleGimmick> Gimmicks { get; set; }
    public List<BattleGimmick> PlayerGimmicks { get; set; }
    public List<BattleGimmick> NpcGimmicks { get; set; }
    public List<BattleGimmick> EnemyGimmicks { get; set; }
    public List<BattleWallCollision> Walls { get; set; }
    private List<BattleEnemy> m_BattleEnemyPool;
    public List<BattleEnemy> EnemyPool { get { return m_BattleEnemyPool; } }
    private Dictionary<int, BattleEnemyGroupAi> m_GroupAi = null;
    private Dictionary<string, int> m_EnemyIndex;
    private float m_Time;
    private BattleBossDamageLog m_BossDamageLog;

    /// <summary>
    /// BossEnemies is created in LoadEnemy, so this property is read only after that.
    /// </summary>
    public bool IsBoss { get { return BossEnemies.Count > 0; } }
    /// <summary>
    /// Needs a current map; between ClearMap and the next StartMap, CurrentMapParam is null.
    /// </summary>
    public bool IsGimmickWave { get { return (CurrentMapParam.m_ClearCondition == BattleDefine.CLEAR_CONDITION.GIMMICK_ALIVE) || (CurrentMapParam.m_ClearCondition == BattleDefine.CLEAR_CONDITION.GIMMICK_KILL); } }

    /// <summary>
    /// True if any map of any stage runs on a timer: either it must keep a gimmick alive until time
    /// runs out, or it fails at a time limit. Null stages and maps are skipped.
    /// </summary>
    public bool IsTimeUpConditionAnyMap {
        get
        {
            if (m_BattleStageParams == null)
            {
                return false;
            }
            for (int i1 = 0; i1 < m_BattleStageParams.Count; i1++)
            {
                var stage = m_BattleStageParams[i1];
                if (stage == null)
                {
                    continue;
                }
                for (int i2 = 0; i2 < stage.MapParams.Length; i2++)
                {
                    var map = stage.MapParams[i2];
                    if (map == null)
                    {
                        continue;
                    }
                    if (
                        ((map.m_ClearCondition == BattleDefine.CLEAR_CONDITION.GIMMICK_ALIVE)
                        || (map.m_FailedCondition == BattleDefine.FAILED_CONDITION.TIME_LIMIT)
                        )
                        )
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Same test as IsTimeUpConditionAnyMap, for the current map only; with no current map it is
    /// false.
    /// </summary>
    public bool IsTimeUpConditionCurrentMap{ get
        {
            if (CurrentMapParam == null)
            {
                return false;
            }
            if (
                ( CurrentMapParam.m_ClearCondition == BattleDefine.CLEAR_CONDITION.GIMMICK_ALIVE )
                || ( CurrentMapParam.m_FailedCondition == BattleDefine.FAILED_CONDITION.TIME_LIMIT )
                )
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Decides whether the current map's clear condition is met. Conditions not listed in the
    /// switch fall through to true.
    /// </summary>
    public bool IsAllWaveEnd {
        get {
            // No current map (between maps, or after the last one) counts as cleared.
            if(m_BattleMapParam == null) {
                return true;
            }
            switch( m_BattleMapParam.m_ClearCondition ) {
            // 全滅
            case BattleDefine.CLEAR_CONDITION.ALL_KILL:
                // Waves that hold only gimmicks do not block an all-kill clear.
                for(int i=0; i<m_BattleMapParam.WaveParams.Length; i++) {
                    BattleWave wave = m_BattleMapParam.WaveParams[i];
                    if(!wave.IsEnd && !wave.IsGimmickOnly ) {
                        return false;
                    }
                }
                break;
            // 指定ボス全滅
            case BattleDefine.CLEAR_CONDITION.BOSS_KILL:
                // Reads the bosses through the controller's map. A null list means LoadEnemy has
                // not run yet, and this counts as cleared.
                if(SQ_BattleCtrl.Instance.Map.BossEnemies == null ) {
                    return true;
                }
                for(int i=0; i<SQ_BattleCtrl.Instance.Map.BossEnemies.Count; i++) {
                    BattleEnemy enemy = SQ_BattleCtrl.Instance.Map.BossEnemies[i];
                    if( !enemy.IsDead ) {
                        return false;
                    }
                }
                break;
            // 指定ギミック全滅
            case BattleDefine.CLEAR_CONDITION.GIMMICK_KILL:
                // With no gimmick list in the clear-condition wave there is nothing to destroy, so
                // the map is treated as cleared.
                if(m_BattleMapParam.m_ClearConditionWaveParam.Gimmicks == null) {
                    return true;
                }
                for(int i=0; i<m_BattleMapParam.m_ClearConditionWaveParam.Gimmicks.Count; i++) {
                    BattleGimmick gimmick = m_BattleMapParam.m_ClearConditionWaveParam.Gimmicks[i];
                    if( !gimmick.IsDead ) {
                        return false;
                    }
                }
                break;
            // 指定ギミック生存時間
            case BattleDefine.CLEAR_CONDITION.GIMMICK_ALIVE:
                // Survival clear: with LimitTime 60 and GameTime 45 the rest is 15 and the map is
                // not cleared; at 60 or later it is cleared.
                float restLimitTime = SQ_BattleCtrl.Instance.Map.CurrentMapParam.LimitTime - SQ_BattleCtrl.Instance.Map.GameTime;
                if(restLimitTime > 0) {
                    return false;
                }
                break;
            // Any wave flagged as boss that has not ended blocks the clear; see IsAllBossEnd.
            case BattleDefine.CLEAR_CONDITION.ALL_BOSS_KILL:
                return IsAllBossEnd;
            }
            return true;
        }
    }

    public bool IsAllMapEnd {
        get {
            // Both map slots are empty after ClearMap on the last map, because m_NextMapParam is
            // then null. They are also empty before the first StartMap.
            return m_NextMapParam == null && m_BattleMapParam == null;
        }
    }

    public bool IsAllBossEnd {
        get {
            // Reads the current map's waves, so a current map is required.
            for(int i=0; i<m_BattleMapParam.WaveParams.Length; i++) {
                BattleWave wave = m_BattleMapParam.WaveParams[i];
                if( !wave.IsEnd && wave.IsBoss ) {
                    return false;	// 1つでも残っていたらfalseを返す.
                }
            }
            return true;
        }
    }

    /// <summary>
    /// The branches exclude each other and are tried in order, so a survival map never reaches the
    /// time-limit or forced-lose checks.
    /// </summary>
    public bool IsLose {
        get {
            // 指定ギミック全滅
            if(CurrentMapParam != null &&  CurrentMapParam.m_ClearCondition == BattleDefine.CLEAR_CONDITION.GIMMICK_ALIVE ) {
                // On a survival map the battle is lost only when every gimmick in the
                // clear-condition wave is dead; an empty list skips the loop and counts as lost.
                for(int i=0; i<CurrentMapParam.m_ClearConditionWaveParam.Gimmicks.Count; i++) {
                    BattleGimmick gimmick = CurrentMapParam.m_ClearConditionWaveParam.Gimmicks[i];
                    if( !gimmick.IsDead ) {
                        return false;
                    }
                }
                return true;
            }
            // 時間切れ
            else if(CurrentMapParam != null &&  CurrentMapParam.m_FailedCondition == BattleDefine.FAILED_CONDITION.TIME_LIMIT) {
                // With LimitTime 90, the battle is lost once GameTime reaches 90.
                float restLimitTime = CurrentMapParam.LimitTime - GameTime;
                if(restLimitTime <= 0) {
                    return true;
                }
            }
            else if( CurrentMapParam != null && CurrentMapParam.m_ForceLoseBattle && SQ_BattleCtrl.Instance.Player.IsDead ) {
                // Maps flagged m_ForceLoseBattle end in defeat as soon as the local player dies.
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Both counters are reset in LoadEnemy: enemies start at 100 and gimmicks at 2000.
    /// </summary>
    public ushort EnemyUnitId { get; set; }
    public ushort GimmickUnitId { get; private set; }
    /// <summary>
    /// Hands out the current gimmick id and then advances it, so successive calls after LoadEnemy
    /// return 2000, 2001 and so on.
    /// </summary>
    public ushort IssueGimmickUnitId() {
        ushort result = GimmickUnitId;
        GimmickUnitId++;
        return result;
    }

    public float GameTime { get { return m_Time; } }
    /// <summary>
    /// Writes the map timer directly, which moves every time-limit and survival check with it.
    /// </summary>
    public float DebugGameTime { set { m_Time = value; } }
    public int Level { get { return m_Level; } }

    private int m_MapIndex;

    /// <summary>
    /// Falls back in order: the current map's area; after all maps, the last map of the active
    /// stage; then the field area with one x edge clipped to the scroll limit; and finally a fixed
    /// wide rectangle.
    /// </summary>
    public Rect MoveArea {
        get {
            if(m_BattleMapParam != null) {
                return m_BattleMapParam.MoveArea;
            }
            else if( IsAllMapEnd && m_BattleStageParam != null ) {
                return m_BattleStageParam.MapParams[m_BattleStageParam.MapParams.Length - 1].MoveArea;
            }
            else if( m_FieldParam != null ) {
                Rect rect = m_FieldParam.MoveArea;
				// For example, with a field xMin of -10, xMax of 100 and a limit of 25, normal
				// scrolling yields 25..100, so players cannot walk back past the limit.
				if (!this.BattleStageParam.m_ReverseScroll)
				{
					rect.xMin = m_GoSignXLimit;
				}
				else {
					rect.xMax = m_GoSignXLimit;
				}
                return rect;
            }
            // Used only when neither a map nor a field is available.
            return new Rect(0, 0, 999, 999);
        }
    }
    public bool IsWaitWaveSetActiveFromCoop { get; set; }

    private int m_Level;
    /// <summary>
    /// One flag per map effect area. It is recreated in every LoadStage, so all flags start false.
    /// </summary>
    private bool[] m_AreaUsedFlags;
    private BattleEventObjectStackColorCtrl m_DefaultColorStack;
    private BattleEventObjectWorldEffectCtrl m_WorldEffectCtrl;

    /// <summary>
    /// Drops the references to the stage objects and the enemy prefab.
    /// </summary>
    protected virtual void OnDestroy() {
        if(m_BattleStageParams != null ) {
            for(int i=0; i<m_BattleStageParams.Count; i++ ) {
                m_BattleStageParams[i] = null;
            }
        }
        m_BattleStageParams = null;
        m_BattleStageParam = null;
        m_BattleEnemyPrefab = null;
    }

    /// <summary>
    /// Coroutine. On its first call it loads one stage prefab per quest map and assigns the
    /// server's drops to enemy parameters. On every call it activates the stage numbered stageNo
    /// and loads that stage's field prefab, waiting a frame at a time for each load callback.
    /// </summary>
    public IEnumerator LoadStage(MonoBehaviour coroutineRoot, QuestVO questVo, int stageNo) {
    	bool isEnd = false;

        // Created once and kept across stage loads.
        if(m_DefaultColorStack == null) {
            m_DefaultColorStack = new BattleEventObjectStackColorCtrl();
            m_DefaultColorStack.Init();
        }
        if(m_WorldEffectCtrl == null) {
            m_WorldEffectCtrl = new BattleEventObjectWorldEffectCtrl();
        }

		if( m_BattleStageParams == null) {
			// 初回のみ配置用スクリプトの読み込み呼び出し
			m_BattleStageParams = new List<BattleStageParam>();
            // The map number passed to the loader runs from 1 to map_num inclusive, so the list
            // order matches the 1-based stageNo used below.
            for(int i = 1; i <= questVo.m_battle_quest_rarity_VO.map_num; ++i)
            {
				isEnd = false;
                string chapterQuestId = questVo.GetBattleMapEnemyName();
				// The callback sets isEnd. The while loop below yields a frame until it does, so
				// the stages are added strictly in map-number order.
				ResourceUtil.LoadBattleMapEnemyPrefab (chapterQuestId, i, delegate(GameObject prefab_) {
					var stageParam = GameObject.Instantiate(prefab_).GetComponent<BattleStageParam>();
					stageParam.Init(questVo);
					stageParam.transform.SetParent(this.transform, false);
					m_BattleStageParams.Add(stageParam);
					isEnd = true;
				});
				while( !isEnd ) {
					yield return null;
				}
			}

            // エネミーリストを取得
            Dictionary<BoxRarity, List<BattleMapEnemyParam>> enemyList = new Dictionary<BoxRarity, List<BattleMapEnemyParam>>();
            // Both dictionaries start with the same enemies per drop rarity. enemyList keeps every
            // candidate, while noDropEnemyList loses an enemy once it is given a drop, so drops go
            // to enemies without one first.
            Dictionary<BoxRarity, List<BattleMapEnemyParam>> noDropEnemyList = new Dictionary<BoxRarity, List<BattleMapEnemyParam>>();
            for (int j = 0; j < m_BattleStageParams.Count; ++j )
            {
                var stageParam = m_BattleStageParams[j];
                if (stageParam == null)
                {
                    continue;
                }
                for ( int i = 0; i < stageParam.MapParams.Length; ++i )
                {
                    var param = stageParam.MapParams[i];
                    for( int j2 = 0; j2 < param.WaveParams.Length; ++j2 )
                    {
                        var wave = param.WaveParams[j2];

                        // オートモーションボスウェーブは通常のドロップキャラから除外する
                        if( wave.m_ActiveType == BattleWave.ACTIVE_TYPE.BOSS_EVENT_ALIVE_ENEMY_NUM )
                        {
                            // Waves that are activated by the boss event are left out of drop
                            // assignment.
                            continue; 
                        }
                        for( int j3 = 0; j3 < wave.EnemyParams.Length; ++j3 )
                        {
                            var enemyParam = wave.EnemyParams[j3];
                            var key = enemyParam.m_DropRarity;
                            // リストに登録されていない場合は追加する
                            if (!enemyList.ContainsKey(enemyParam.m_DropRarity))
                            {
                                // Separate list instances go into the two dictionaries, so
                                // removing an enemy from noDropEnemyList leaves enemyList intact.
                                List<BattleMapEnemyParam> addList = new List<BattleMapEnemyParam>();
                                enemyList.Add(key, addList);
                                addList = new List<BattleMapEnemyParam>();
                                noDropEnemyList.Add(key, addList);
                            }
                            enemyList[key].Add(enemyParam);
                            noDropEnemyList[key].Add(enemyParam);
                        }
                    }
                }
            }
            
            // ドロップアイテムを宝箱数分確保しているエネミーリストに設定していく
            List<DropVO> dropList = SVO.m_QuestStartResponseVO.GetDropListInBattle();
            for (int i1 = 0; i1 < dropList.Count; ++i1)
            {
                var dropVo = dropList[i1];
                // 必要な情報を取得
                BattleMapEnemyParam param = null;

                // ドロップするはずのレアリティと同一のレアリティ要素が存在しているかどうか
                // 既にすでにドロップアイテムを持っている宝箱のエネミーが既にある場合も同様に候補として扱えられるように。
                if (enemyList.ContainsKey(dropVo.rarity))
                {
                    // Random.Range with int arguments excludes the maximum, so with 3 candidates
                    // the key is 0, 1 or 2.
                    if (noDropEnemyList[dropVo.rarity].Count > 0)
                    {
                        // ドロップアイテムを持っていないエネミーリストから取得を行う
                        int key = UnityEngine.Random.Range(0, noDropEnemyList[dropVo.rarity].Count);
                        // Removing the chosen enemy keeps the next drop of this rarity off it
                        // while enemies without a drop remain.
                        param = noDropEnemyList[dropVo.rarity][key];
                        // リストから削除しておく
                        noDropEnemyList[dropVo.rarity].Remove(param);
                    }
                    else
                    {
                        // ドロップアイテムを持っているエネミーリストから取得を行う
                        int key = UnityEngine.Random.Range(0, enemyList[dropVo.rarity].Count);
                        // Every enemy of this rarity already has a drop, so a random one receives
                        // another; ResultDropRarity can hold several drops.
                        param = enemyList[dropVo.rarity][key];
                    }
                }

                // ここまでの処理で宝箱を持たせるエネミーが決まっていない場合
                if (param == null)
                {
                    // 他のレアリティでドロップアイテムを持たされるエネミーを探して取得
                    foreach (BoxRarity rarity in System.Enum.GetValues(typeof(BoxRarity)))
                    {
                        // The enum scan skips value 0 and the drop's own rarity. The first
                        // declared rarity present in enemyList supplies a random enemy from its
                        // full list, and that enemy is not removed from noDropEnemyList.
                        if (rarity == 0)
                        {
                            continue;
                        }
                        if (dropVo.rarity == rarity) {
                            // すでに除外済なので除外
                            continue;
                        }
                        
                        // 存在するかどうか
                        if (enemyList.ContainsKey(rarity))
                        {
                            // ドロップアイテムを持たせる
                            int key = UnityEngine.Random.Range(0, enemyList[rarity].Count);
                            // The drop then goes to an enemy of a different rarity, and a log line
                            // names both rarities.
                            param = enemyList[rarity][key];

                            m_BaseDebug.LogFormat("レアリティ{0}に対応するエネミーが不在のため、{1}の宝箱持ちに持たせます", dropVo.rarity, rarity);
                            break;
                        }
                    }
                    
                    // まだエネミーが決まっていない場合
                    if (param == null)
                    {
                        // 存在するレアリティの中でランダムに選出する
                        // この処理に来た時点で、該当レアリティによるレアリティ持ちのエネミーを一匹も出さない状態がほぼ確定してしまう。
                        // 後、アイテムの取得忘れといった問題が発生する可能性があるため、ワーニングを出して問題があることを通知。
                        // 後：該当レアリティエネミーは0存在するケースも配置制作者の匙加減では存在するのでビルドログと仕様を見て判断する。

                        m_BaseDebug.LogWarning("指定レアリティに対応するエネミーが居ない：" + dropVo.rarity);
                        // Reached only when the enum scan found no usable key. The first entry the
                        // dictionary enumerates gives a random enemy, which is removed from its
                        // no-drop list. With an empty dictionary the body never runs and param
                        // stays null.
                        foreach (var kvp in enemyList)
                        {
                            int key = UnityEngine.Random.Range(0, enemyList[kvp.Key].Count);
                            param = enemyList[kvp.Key][key];
                            noDropEnemyList[kvp.Key].Remove(param);
                            break;                                  // ループを抜ける
                        }
                    }
                }

                // これでもエネミーが決まっていない場合
                if (param == null)
                {
                    // With no candidate at all, the drop is logged as an error and assigned to
                    // nobody.
                    m_BaseDebug.LogError("ドロップ可能なエネミーが居ない:" + dropVo.rarity);
                }
                else
                {
                    // ドロップリストに追加する
                    if (param.ResultDropRarity == null)
                    {
                        // The list is created on the first drop an enemy receives.
                        param.ResultDropRarity = new List<DropVO>();
                    }
                    param.ResultDropRarity.Add(dropVo);
                }
            }
		}

        // stageNo counts from 1; a value of 0 or above the stage count makes the List indexer
        // throw.
        m_BattleStageParam = m_BattleStageParams[stageNo - 1];

        for (int i = 0; i < m_BattleStageParams.Count; ++i)
        {
            BattleStageParam stageParam = m_BattleStageParams[i];
            if (stageParam == null)
            {
                continue;
            }
            // Only the selected stage stays active; null entries are skipped.
            stageParam.gameObject.SetActive(stageParam == m_BattleStageParam);
        }

        // Sized from the controller's constant, which sets the valid range for SetAreaUsedFlag and
        // GetAreaUsedFlag.
        m_AreaUsedFlags = new bool[SQ_BattleCtrl.Instance.GameConstMapEffectAreaMaxNum];

        int mapId = m_BattleStageParam.m_FieldId;
        // "D5" pads the field id to five digits, so id 12 gives "Battle/Field/Field00012".
        string path = "Battle/Field/Field" + mapId.ToString ("D5");

		isEnd = false;
		ResourceUtil.LoadBattleFieldPrefab( path, delegate(GameObject prefab_) {
			m_FieldParam = GameObject.Instantiate(prefab_).GetComponent<BattleFieldParam>();
			m_FieldParam.transform.SetParent(this.transform, false);
			isEnd = true;
			m_FieldParam.Init();
		} );
		// Same frame-by-frame wait as the stage loads; the coroutine ends only after the field
		// exists.
		while( !isEnd ) {
			yield return null;
		}
    }
	/// <summary>
	/// Coroutine that must follow LoadStage. It registers and preloads every enemy, gimmick and
	/// drop-item asset of the active stage, builds the pool and group AIs, resets the per-battle
	/// lists, starts the first map and collects walls. It also restores backed-up boss HP and tells
	/// territories and enemies that the map started.
	/// </summary>
	public IEnumerator LoadEnemy(MonoBehaviour coroutineRoot) {
        // 読み込みフェーズ開始
        SQ_BattleCtrl.Instance.EnemyManager.StartPreLoad();
        // エフェクトマネージャーも読み込みフェーズは開始しておく
        SQ_BattleCtrl.Instance.EffectManager.StartPreLoad();

        // Ids are reassigned on every call, so map enemies get 100, 101 and so on, and gimmicks
        // get 2000, 2001 and so on, in stage, map, wave and enemy order.
        EnemyUnitId = 100;
        GimmickUnitId = 2000;

        // Walks every map of the active stage, not only the first, so later maps need no loading
        // mid-battle.
        for (int mapIdx = 0; mapIdx < m_BattleStageParam.MapParams.Length; ++mapIdx)
        {
            BattleMapParam map = m_BattleStageParam.MapParams[mapIdx];
            for (int waveIdx = 0; waveIdx < map.WaveParams.Length; waveIdx++)
            {
                BattleWave wave = map.WaveParams[waveIdx];
                for (int enemyIdx = 0; enemyIdx < wave.EnemyParams.Length; ++enemyIdx)
                {
                    BattleMapEnemyParam enemy = wave.EnemyParams[enemyIdx];

                    // 未読み込みならロードも行う
                    if (enemy.IsEnemy)
                    {
                        // Enemies on forced-lose maps are left out of the quest's registered enemy
                        // list.
                        if(!map.m_ForceLoseBattle) {
							SVO.m_QuestRegisterBattleVO.AddEnemy(enemy.m_EnemyId);
                        }

                        // The id is stored on the map parameter; AddEnemy(BattleMapEnemyParam,
                        // ...) reads it back when the enemy spawns.
                        enemy.UnitId = EnemyUnitId;
                        EnemyUnitId++;

                        // A false return from PreLoad leads to a full LoadOne run.
                        if (!SQ_BattleCtrl.Instance.EnemyManager.PreLoad(enemy.m_EnemyId))
                        {
                            // Yielding the started coroutine suspends this one until that load
                            // completes, so assets load one at a time.
                            yield return coroutineRoot.StartCoroutine(
                                SQ_BattleCtrl.Instance.EnemyManager.LoadOne(
                                    coroutineRoot,
                                    enemy.m_EnemyId,
                                    enemy.Buff
                                ));
                        }
                    }
                    else if (enemy.IsGimmick)
                    {
                        // Gimmicks get the same registration and forced-lose exception as enemies,
                        // but take their ids from the gimmick counter.
                        if(!map.m_ForceLoseBattle) {
                            SVO.m_QuestRegisterBattleVO.AddEnemy(enemy.m_EnemyId);
                        }
                        
                        enemy.UnitId = IssueGimmickUnitId();

                        // Gimmick assets are requested with the STAGE cache flag.
                        if (!SQ_BattleCtrl.Instance.EnemyManager.PreLoadGimmick(enemy.m_EnemyId, BattleDefine.CACHE_FLAG.STAGE))
                        {
                            yield return coroutineRoot.StartCoroutine(
                                SQ_BattleCtrl.Instance.EnemyManager.LoadOneGimmick(
                                    coroutineRoot,
                                    enemy.m_EnemyId,
                                    BattleDefine.CACHE_FLAG.STAGE
                                    ));
                        }
                    }
                    // ドロップアイテムも確保しておく必要がある
                    if (enemy.DropItemList != null)
                    {
                        // Drop items are spawned later by DropItem without going through this
                        // loop, so their assets must be ready now; they receive no unit id here.
                        for (int i = 0; i < enemy.DropItemList.Count; ++i)
                        {
                            // エネミーかギミックか判別
                            bool isGimmick = enemy_mast_Proxy.IsGimmickId(enemy.DropItemList[i].m_EnemyId);

                            if (isGimmick)
                            {
                                if (!SQ_BattleCtrl.Instance.EnemyManager.PreLoadGimmick(enemy.DropItemList[i].m_EnemyId, BattleDefine.CACHE_FLAG.STAGE))
                                {
                                    yield return coroutineRoot.StartCoroutine(
                                        SQ_BattleCtrl.Instance.EnemyManager.LoadOneGimmick (
                                        coroutineRoot,
                                        enemy.DropItemList[i].m_EnemyId,
                                        BattleDefine.CACHE_FLAG.STAGE));
                                }
                            }
                            else
                            {
                                if (!SQ_BattleCtrl.Instance.EnemyManager.PreLoad(enemy.DropItemList[i].m_EnemyId))
                                {
                                    yield return coroutineRoot.StartCoroutine(
                                        SQ_BattleCtrl.Instance.EnemyManager.LoadOne(
                                        coroutineRoot,
                                        enemy.DropItemList[i].m_EnemyId,
                                        null
                                        ));
                                }
                            }
                        }
                    }

                }
            }
        }
        
        // 読み込みフェーズ修了
        SQ_BattleCtrl.Instance.EnemyManager.EndPreLoad();
        // Ends the preload phase that was opened at the start for both managers.
        SQ_BattleCtrl.Instance.EffectManager.EndPreLoad();

        // Per enemy-id counters start at zero; AddEnemy passes the count to Init and then
        // increments it.
        m_EnemyIndex = new Dictionary<string, int>();
		m_BattleEnemyPool = new List<BattleEnemy>();
        // The pool has a fixed size of GameConstEnemyMaxNum inactive instances. AddEnemy never
        // grows it, so this caps how many enemies can be on the field at once.
        for(int i=0; i<SQ_BattleCtrl.Instance.GameConstEnemyMaxNum; i++) {
            BattleEnemy inst = GameObject.Instantiate(m_BattleEnemyPrefab);
            inst.transform.SetParent(m_BattleCtrl.transform, false);
            inst.gameObject.SetActive(false);
            m_BattleEnemyPool.Add(inst);
        }
        // グループAI
        m_GroupAi = new Dictionary<int, BattleEnemyGroupAi>();
        // One group AI per id. A repeated id reuses the same instance and calls Init again with
        // the later record.
        for(int i=0; i<enemy_group_ai_Proxy.m_enemy_group_ai_VOs.elements.Count; i++) {
            enemy_group_ai_VO vo = enemy_group_ai_Proxy.m_enemy_group_ai_VOs.elements[i];
            if(!m_GroupAi.ContainsKey(vo.id)) {
                BattleEnemyGroupAi group = new BattleEnemyGroupAi();
                m_GroupAi.Add(vo.id, group);
            }
            m_GroupAi[vo.id].Init(vo);
        }

		// Timer, map position and all character and wall lists restart empty before the first map
		// begins.
		m_Time = 0;
		m_MapIndex = 0;
		m_BattleEnemies = new List<BattleEnemy>();
        BossEnemies = new List<BattleEnemy>();
        Gimmicks = new List<BattleGimmick>();
        PlayerGimmicks = new List<BattleGimmick>();
        EnemyGimmicks = new List<BattleGimmick>();
        NpcGimmicks = new List<BattleGimmick>();
        Walls = new List<BattleWallCollision>();
        
        // The first map of the stage becomes current.
        StartMap(m_BattleStageParam.MapParams[m_MapIndex]);

        // GetComponentsInChildren without includeInactive returns only active objects, so walls of
        // the deactivated stages are not collected.
        BattleWallCollision[] walls = gameObject.GetComponentsInChildren<BattleWallCollision>();
        for(int i=0; i<walls.Length; i++) {
            BattleWallCollision wall = walls[i];
            AddWall(wall);
        }
        // Runs after every wall has been added, so each InitMapWall sees the complete list.
        for(int i=0; i<walls.Length; i++) {
            BattleWallCollision wall = walls[i];
            wall.InitMapWall(Walls);
        }
        // Bosses whose Id has saved HP get it back. Only the first boss in the list is handed the
        // damage log, and each entry is used once.
        for(int i=0; i<BossEnemies.Count; i++) {
            BattleEnemy boss = BossEnemies[i];
            
            if(m_BackupBossHp.ContainsKey(boss.Id)) {
                boss.Hp = (float)m_BackupBossHp[boss.Id];
                if( i == 0 ) {
                    boss.BossDamageLog = m_BossDamageLog;
                }
                m_BackupBossHp.Remove(boss.Id);
            }
        }

        // Territories, then ordinary enemies, then bosses are told the map started. Bosses are
        // also in m_BattleEnemies, because AddEnemy adds them to both lists.
        foreach(KeyValuePair<int, BattleEnemyGroupAi> kvp in m_GroupAi) {
            kvp.Value.TerritoryCtrl.OnStartMap();
        }
        for(int i=0; i<m_BattleEnemies.Count; i++) {
            m_BattleEnemies[i].OnStartMap();
        }
        for(int i=0; i<BossEnemies.Count; i++) {
            BossEnemies[i].OnStartMap();
        }
    }

    /// <summary>
    /// マップをスタートさせる
    /// </summary>
    /// <param name="map"></param>
    public void StartMap(BattleMapParam map) {
        // Makes map the current one. It clears the pending next map, resets the timer, links the
        // waves and sets the scroll limit to the map's starting edge.
        m_BaseDebug.Log(string.Format("StartMap({0})", map));
        m_NextMapParam = null;
        m_BattleMapParam = map;

        m_Time = 0;

        // Each wave is enabled with the previous wave and its own position (0, 1, 2 ...); the
        // first wave gets null.
        BattleWave beforeWave = null;
        short index = 0;
        for( int i=0; i<map.WaveParams.Length; i++ ) {
            BattleWave wave = map.WaveParams[i];
            wave.SetEnableWave(beforeWave,index);
            beforeWave = wave;
            index++;
        }

		// Normal scrolling starts the limit at the area's left edge, reversed scrolling at its
		// right edge.
		if( !BattleStageParam.m_ReverseScroll )
		{
			m_GoSignXLimit = m_BattleMapParam.MoveArea.xMin;
		}
		else{
			m_GoSignXLimit = m_BattleMapParam.MoveArea.xMax;
		}
        // The UI is notified after the map state is fully set.
        BattleUI.Instance.OnMapStart(m_BattleMapParam);
    }

    /// <summary>
    /// Ends every wave of the current map, clears it and queues the next map of the stage, or none
    /// after the last. Every enemy still listed is killed.
    /// </summary>
    public void ClearMap() {
        m_BaseDebug.Log("ClearMap()");
        if(CurrentMapParam != null) {
            for(int i=0; i<CurrentMapParam.WaveParams.Length; i++) {
                BattleWave wave = CurrentMapParam.WaveParams[i];
                wave.End();
            }
        }
		
		// The scroll limit and the UI call both read CurrentMapParam, so they must run before it
		// is set to null below.
		if( !BattleStageParam.m_ReverseScroll )
		{
			m_GoSignXLimit = CurrentMapParam.MoveArea.xMin;
		}
		else{
			m_GoSignXLimit = CurrentMapParam.MoveArea.xMax;
		}
        BattleUI.Instance.OnMapClear(CurrentMapParam);

        m_BattleMapParam = null;

        m_MapIndex++;
        // With 3 maps, clearing map index 2 moves m_MapIndex to 3, which is not below 3, so no
        // next map is queued and IsAllMapEnd becomes true.
        if(m_MapIndex < m_BattleStageParam.MapParams.Length) {
            m_NextMapParam = m_BattleStageParam.MapParams[m_MapIndex];
        }
        else {
            m_NextMapParam = null;
        }
        // Enemies stay in their pool; Suicide sends them through their normal death path.
        for(int i=0; i<Enemies.Count; i++) {
            BattleEnemy enemy = Enemies[i];
            enemy.Suicide();
        }
    }

    public BattleEnemy AddEnemy(BattleMapEnemyParam enemy, Vector3? pos) {
        // The parameter's world position is converted into the battle controller's local space. An
        // explicit pos replaces it unchanged.
        Vector3 position = m_BattleCtrl.transform.worldToLocalMatrix.MultiplyPoint(enemy.transform.position);
        if(pos != null ) {
            position = (Vector3)pos;
        }

        // Any y rotation other than exactly 0 makes the enemy face left; 180 gives true and 0
        // gives false.
        bool isLeft = !enemy.transform.localEulerAngles.y.Equals(0);
        // An empty or null override makes the enemy use its own id as its AI id.
        string overWriteAiId = string.IsNullOrEmpty(enemy.m_OverWriteAiId) ? enemy.m_EnemyId : enemy.m_OverWriteAiId;
        return AddEnemy(enemy, enemy.UnitId, enemy.m_EnemyId, enemy.m_Lv, enemy.Buff, position, isLeft, enemy.m_AiType, overWriteAiId, (BattleDefine.CHARA_MODE)enemy.m_MotionId);
    }

    public BattleEnemy AddExEnemy( string enemyId, int lv, Vector3 pos, bool isLeft, int aiType, BattleDefine.CHARA_MODE motionId) {
        // Takes the next enemy unit id and then advances the counter. The enemy has no map
        // parameter, a fresh buff and its own id as AI id.
        ushort unitID = EnemyUnitId++;
        return AddEnemy(null, unitID , enemyId, lv, new BattleBuff(), pos, isLeft, aiType, enemyId, motionId);
    }

    /// <summary>
    /// Takes a pooled instance, initialises it and registers it as an enemy and, if it carries the
    /// BOSS buff, as a boss. It returns null when no instance is free.
    /// </summary>
    private BattleEnemy AddEnemy(BattleMapEnemyParam enemyParam, ushort unitId, string enemyId, int lv, BattleBuff buff, Vector3 pos, bool isLeft, int aiType, string overWriteAiId, BattleDefine.CHARA_MODE motionId) {
        // The first enemy of a given id gets index 0; each later one of the same id gets the next
        // number.
        if(!m_EnemyIndex.ContainsKey(enemyId)) {
            m_EnemyIndex.Add(enemyId, 0);
        }
        BattleEnemy enemy = null;
        // 死んでいない未使用のエネミーを取得
        for(int i=0; i<m_BattleEnemyPool.Count; i++) {
            // First choice is any pooled instance that is inactive.
            if(m_BattleEnemyPool[i] == null) { continue; }
            BattleEnemy inst = m_BattleEnemyPool[i];
            if(inst.gameObject.activeSelf) { continue; }
            enemy = inst;
            break;
        }
        // 死んで削除されたエネミーを取得
        if(enemy == null ) {
            // Otherwise the first dead instance is reused after its death is finished with
            // OnDeadEnd.
            for(int i=0; i<m_BattleEnemyPool.Count; i++) {
                if(m_BattleEnemyPool[i] == null) { continue; }
                BattleEnemy inst = m_BattleEnemyPool[i];
                if(!inst.IsDead) { continue; }
                enemy = inst;
                break;
            }
            if( enemy != null ) {
                enemy.OnDeadEnd();
            }
            else {
                // Every pooled instance is alive and in use, so nothing is spawned.
                return null;
            }
        }
        enemy.gameObject.SetActive(true);

        BattleEnemyGroupAi ai = null;
        if(m_GroupAi.ContainsKey(aiType)) {
            ai = m_GroupAi[aiType];
        }

        // Only the BOSS buff marks a boss; nothing else in the parameter is consulted.
        bool isBoss = buff.IsBuff(BattleDefine.BUFF_ID.BOSS);
        BattleBossDamageLog log = null;
        // The damage log is created once per battle, for the first boss spawned on the last map. A
        // second boss there sees the existing log and gets null.
        if( isBoss && m_BossDamageLog == null && IsLastMap ) {
            m_BossDamageLog = new BattleBossDamageLog();
            log = m_BossDamageLog;
        }

        // OnDeadEndEnemy goes to Init, while OnDeadEnemy is added to OnDeadEvent; both handlers
        // unsubscribe themselves.
        enemy.Init(enemyParam, unitId, isLeft, pos, enemyId, lv, buff, m_EnemyIndex[enemyId], ai, overWriteAiId, motionId, OnDeadEndEnemy, log);
        enemy.OnDeadEvent += OnDeadEnemy;
        m_BattleEnemies.Add(enemy);

        if (isBoss)
        {
            BossEnemies.Add (enemy);

            // In a coop party the boss is also linked to its network core through the map
            // parameter.
            if (SVO.battle_coop_party != null) {
                SA.m_PhotonNetworkCtrl.AttachBossCoreToEnemy (enemyParam, enemy);
            }
        }
        // Advanced after Init, so the instance just spawned used the old value.
        m_EnemyIndex[enemyId]++;
        
        // UI連動
        BattleUI.Instance.OnChangeEnemyNum();
        
        return enemy;
    }

	/// <summary>
	/// Saves each current boss's HP unless an entry for that Id already exists, so repeated calls
	/// keep the first saved value until LoadEnemy uses it.
	/// </summary>
	public void BackupBossHp()
	{
		for(int i=0; i<BossEnemies.Count; i++) {
			BattleEnemy boss = BossEnemies [i];

			if(!m_BackupBossHp.ContainsKey(boss.Id))
			{
				m_BackupBossHp[boss.Id] = new GuardProperty.GuardFloat(boss.Hp);
			}
		}

	}

    public BattleGimmick AddGimmick(BattleMapEnemyParam enemy) {
        // The position is in the controller's local space, as in AddEnemy. The facing here comes
        // from the world rotation rather than the local one.
        Vector3 position = m_BattleCtrl.transform.worldToLocalMatrix.MultiplyPoint(enemy.transform.position);
        BattleDefine.REGION region = enemy.Region;
        BattleGimmick inst = AddGimmick(enemy.DropItemList, enemy.UnitId, null,enemy.m_EnemyId, enemy.m_Lv, enemy.Buff, region, position, !enemy.transform.eulerAngles.y.Equals(0), enemy.transform.eulerAngles, enemy.m_GimmickParam, enemy.m_AttackLinkId, enemy.m_TerritorySuffix, enemy.WallChain, (BattleDefine.CHARA_MODE)enemy.m_MotionId );
        return inst;
    }
    /// <summary>
    /// Used for spawns that have no map parameter. There is no attack link, no territory suffix and
    /// no chain wall, and a fresh buff is used. mode defaults to 100 and unitId to 9999.
    /// </summary>
    public BattleGimmick AddGimmick(
        List<BattleMapEnemyParam.DropItem> dropItemList, BattleCharacterBase rootParent,
        string enemyId, int lv, BattleDefine.REGION region, Vector3 pos,
        bool isLeft,
        Vector3 angle,
        string gimmickParam,
        int mode = 100,
        ushort unitId = 9999
        ) {
        return AddGimmick(dropItemList, unitId, rootParent, enemyId, lv, new BattleBuff(), region, pos, isLeft, angle, gimmickParam, 0, string.Empty, null, (BattleDefine.CHARA_MODE)mode);
    }
    private BattleGimmick AddGimmick(List<BattleMapEnemyParam.DropItem> dropItemList, ushort unitId, BattleCharacterBase rootParent, string enemyId, int lv, BattleBuff buff, BattleDefine.REGION region, Vector3 pos, bool isLeft, Vector3 angle, string gimmickParam, int attackLinkId, string territorySuffix, BattleMapEnemyParam wallChain, BattleDefine.CHARA_MODE motionId) {
		// Gimmicks are instantiated per spawn instead of being pooled, and are parented under the
		// controller.
		BattleGimmick gimmicInst = GameObject.Instantiate(SQ_BattleCtrl.Instance.EnemyManager.GetGimmickPrefab(enemyId));
        gimmicInst.transform.SetParent(SQ_BattleCtrl.Instance.transform, false);
        gimmicInst.transform.position = pos;

        // The buff is bound to the new instance before the gimmick's own Init.
        buff.Init(gimmicInst);
        // Unity's object-to-bool conversion makes this true only for a live BattleGimmickBlock,
        // the one kind that receives the drop list.
        if( gimmicInst as BattleGimmickBlock ) {
            (gimmicInst as BattleGimmickBlock).Init(dropItemList, unitId, rootParent, enemyId, lv, buff, region, isLeft, angle, gimmickParam, attackLinkId, territorySuffix, motionId, OnDeadEndGimmick);
        } else {
            gimmicInst.Init(unitId, rootParent, enemyId, lv,buff, region, isLeft, angle, gimmickParam, attackLinkId, territorySuffix, motionId, OnDeadEndGimmick);
        }
        AddGimmick(gimmicInst, wallChain);
        return gimmicInst;
    }
    /// <summary>
    /// Gimmicks joins every gimmick. Only gimmicks with a positive damage body also go into the
    /// side lists, chosen by region bits, so one gimmick can sit in both the player and enemy
    /// lists, and region 0 means the NPC list.
    /// </summary>
    private void AddGimmick(BattleGimmick gimmick, BattleMapEnemyParam wallChainTarget) {
        gimmick.OnDeadEvent += OnDeadGimmick;
        gimmick.OnDeadEndEvent += OnDeadEndGimmick;
        Gimmicks.Add(gimmick);
        if( gimmick.DamageBodySize > 0 ) {
            if((gimmick.Region & BattleDefine.REGION.PLAYER_GIMMICK) == BattleDefine.REGION.PLAYER_GIMMICK){
                PlayerGimmicks.Add(gimmick);
            }
            if((gimmick.Region & BattleDefine.REGION.ENEMY_GIMMICK) == BattleDefine.REGION.ENEMY_GIMMICK) {
                EnemyGimmicks.Add(gimmick);
            }
            if( gimmick.Region == 0 ) {
                NpcGimmicks.Add(gimmick);
            }
        }
        // A gimmick with its own wall component adds that wall. When a chain target is given, a
        // second wall fills the gap between the two.
        BattleWallCollision chainWall = gimmick.GetComponent<BattleWallCollision>();
        if(chainWall != null) {
            chainWall.InitGimmick(gimmick);
            AddWall(chainWall);

            if(wallChainTarget != null) {
                GameObject obj = new GameObject("Wall");
                // The midpoint is assigned while the new object has no parent. SetParent(...,
                // false) then keeps that value as its local position under the gimmick's parent.
                obj.transform.position = (wallChainTarget.transform.position + chainWall.transform.position) / 2.0f;
                obj.transform.SetParent(gimmick.transform.parent, false);
                BattleWallCollision wall = obj.AddComponent<BattleWallCollision>();

                // WallSize is read next, so the chain wall is initialised first if needed.
                if(!chainWall.IsInit){
                    chainWall.Init();
                }
                Vector3 size = chainWall.WallSize;
                Vector3 target = wallChainTarget.transform.position - chainWall.transform.position;
                target.x = Mathf.Abs(target.x);
                target.z = Mathf.Abs(target.z);

                // The gap is halved along its larger axis. For an offset of (6, 0, 2), size.x
                // becomes 3; ties go to x.
                if(target.x < target.z ) {
                    size.z = target.z / 2.0f;
                }
                else {
                    size.x = target.x / 2.0f;
                }
                wall.CreateChainWall(BattleWallCollision.BODY_SHAPE.RECT, size);
                AddWall(wall);
            }
        }
    }
    public void ReliveGimmick(BattleGimmick gimmick) {
        // OnDeadGimmick unsubscribes itself at each death, so a revived gimmick must subscribe
        // again.
        gimmick.OnDeadEvent += OnDeadGimmick;
    }

    public void AddWall(BattleWallCollision wall) {
        Walls.Add(wall);
    }
    /// <summary>
    /// Removes the first matching entry; a wall that is not listed is ignored.
    /// </summary>
    public void RemoveWall(BattleWallCollision wall) {
        if(Walls.Exists(x => x == wall)) {
            Walls.Remove(wall);
        }
    }

    /// <summary>
    /// Destroys pooled enemies, gimmicks, gimmick-owned walls and the field. The active stage
    /// object is destroyed, or with isReset only cleared, so it can be used again.
    /// </summary>
    public void Delete(bool isReset = false) {
        if(m_BattleEnemyPool != null ) {
            for(int i=0; i<m_BattleEnemyPool.Count; i++) {
                BattleEnemy enemy = m_BattleEnemyPool[i];
                if( enemy != null ) {
                    GameObject.Destroy(enemy.gameObject);
                }
            }
            m_BattleEnemyPool.Clear();
            m_BattleEnemies.Clear();
        }
        if(Gimmicks != null ) {
            for(int i=0; i<Gimmicks.Count; i++) {
                BattleGimmick gimmick = Gimmicks[i];
                if( gimmick != null ) {
                    // A boss HP display showing a gimmick is closed before that gimmick is
                    // destroyed.
                    if(BattleUI.Instance != null && BattleUI.Instance.ShowDataEnemy == gimmick ) {
                        BattleUI.Instance.CloseDeadEndBossHp();
                    }
                    GameObject.Destroy(gimmick.gameObject);
                }
            }
            for(int i=0; i<Walls.Count; i++) {
                BattleWallCollision wall = Walls[i];
                // Only gimmick walls are destroyed; the rest belong to the stage or field and only
                // leave the list.
                if(wall != null && wall.IsGimmickWall) {
                    GameObject.Destroy(wall.gameObject);
                }
            }

            Gimmicks.Clear();
            PlayerGimmicks.Clear();
            EnemyGimmicks.Clear();
            NpcGimmicks.Clear();
            Walls.Clear();
        }
        if(m_FieldParam != null) {
            GameObject.Destroy(m_FieldParam.gameObject);
        }
        if(m_BattleStageParam != null) {
            if( !isReset ) {
                GameObject.Destroy(m_BattleStageParam.gameObject);
            }
			else{
				m_BattleStageParam.Clear();
			}
        }

        // Enemies and gimmicks lists become null, so LoadEnemy must run again before any spawn.
        m_BattleEnemies = null;
        Gimmicks = null;
        m_FieldParam = null;
        m_BattleStageParam = null;

    }

    public bool CheckNextMap() {
        // In coop only the master client decides the map switch.
        if(SVO.battle_coop_party != null && !SVO.battle_coop_party.IsMasterClient){
            return false;
        }

        if(m_NextMapParam != null && !m_BattleCtrl.IsSwitching ) {
            for(int i=0; i<SQ_BattleCtrl.Instance.FieldPlayers.Count; i++) {
                BattlePlayer player = SQ_BattleCtrl.Instance.FieldPlayers[i];
                if(player.IsNpc) {
                    continue;
                }
                // The camera test does not depend on the loop player, so while the camera follows
                // anyone but the local player no player can trigger the switch.
                if (SQ_BattleCtrl.Instance.BattleCamera.LookTarget != SQ_BattleCtrl.Instance.Player) {
                    continue;
                }
				if(!BattleStageParam.m_ReverseScroll)
				{
					// A player has to reach the next map's starting edge. With a next xMin of 50,
					// a player at x 52 triggers the switch and one at 48 does not.
					if (!(m_NextMapParam.MoveArea.xMin <= player.transform.position.x)) {
						continue;
					}
				}
				else{
					if (!(m_NextMapParam.MoveArea.xMax >= player.transform.position.x)) {
						continue;
					}
	            }
                return true;
            }
        }
        // Also reached when no next map is queued or a switch is already running.
        return false;
    }

    /// <summary>
    /// Advances the map timer, applies timed clear and lose outcomes, drives group AI and the
    /// field, and pushes the scroll limit along with the camera.
    /// </summary>
    public void Update() {
        if(SQ_BattleCtrl.Instance == null) {
            return;
        }
        if(!SQ_BattleCtrl.Instance.IsEvent){
            // During events the timer stops, so survival and time-limit maps do not run down.
            m_Time += SQ_BattleCtrl.Instance.GameDeltTime;
            if(m_BattleMapParam != null) {
                // Survival maps are cleared from here once their time has passed; other clear
                // conditions are not checked here.
                if(m_BattleMapParam.m_ClearCondition == BattleDefine.CLEAR_CONDITION.GIMMICK_ALIVE && IsAllWaveEnd ) {
                    SQ_BattleCtrl.Instance.ClearMap(null);
                }
                else if(m_BattleMapParam.m_FailedCondition == BattleDefine.FAILED_CONDITION.TIME_LIMIT && IsLose) {
                    SQ_BattleCtrl.Instance.LoseMap();
                }
            }
        }

        if(m_GroupAi != null ) {
            foreach(KeyValuePair<int, BattleEnemyGroupAi> kvp in m_GroupAi) {
                kvp.Value.Update();
            }
        }
        if(FieldParam != null) {
            FieldParam.UpdateManual();
        }

        // The scroll limit follows the camera only while the field is shown, time runs and the
        // camera follows the player. During a skill it also waits until the camera offset is back
        // at its default.
        if(this.BattleStageParam != null && FieldDisp && SQ_BattleCtrl.Instance.GameTimeScale > 0.0f && SQ_BattleCtrl.Instance.BattleCamera.LookTarget == SQ_BattleCtrl.Instance.Player ) {
            if(!SQ_BattleCtrl.Instance.Player.IsSkill || SQ_BattleCtrl.Instance.BattleCamera.DefaultLookOffset == SQ_BattleCtrl.Instance.BattleCamera.LookOffset ) {
			if(!BattleStageParam.m_ReverseScroll)
			{
	                // Max only lets the limit move forward. With a limit of 20 and a camera edge
	                // of 18 it stays 20, and at 23 it becomes 23.
	                m_GoSignXLimit = Mathf.Max(m_GoSignXLimit, SQ_BattleCtrl.Instance.BattleCamera.ScreenRectMoveEnd.xMin);
	            }
				else{
	                m_GoSignXLimit = Mathf.Min(m_GoSignXLimit, SQ_BattleCtrl.Instance.BattleCamera.ScreenRectMoveEnd.xMax);
				}
            }
        }
    }

    public bool IsInMoveArea(Vector3 pos) {
        // The rectangle's y range is compared with world z, and all edges are inclusive: with x
        // from 0 to 10, x = 10 is inside.
        Rect rect = MoveArea;
        return rect.xMin <= pos.x && pos.x <= rect.xMax &&
               rect.yMin <= pos.z && pos.z <= rect.yMax;
    }

    public bool IsInMoveAreaAndOutWall(Vector3 pos, float size = 0.0f) {
        // A point passes only inside the move area and clear of every wall at the given size.
        if(!IsInMoveArea(pos)) {
            return false;
        }
        if(SearchWall(pos, size) != null) {
            return false;
        }
        return true;
    }

    public BattleWallCollision SearchWall(Vector3 pos, float size) {
        // Returns the first wall in list order that the point hits.
        for(int i=0; i<Walls.Count; i++) {
            if(Walls[i].IsHit(pos, size)) {
                return Walls[i];
            }
        }
        return null;
    }
    public BattleWallCollision SearchUnbreakableWall(Vector3 pos, float size) {
        for(int i=0; i<Walls.Count; i++) {
            // A hit wall counts only if it has no parent, or if its parent's Invalid is not NON.
            if(Walls[i].IsHit(pos, size)) {
                if(Walls[i].Parent == null || Walls[i].Parent.Invalid != BattleDefine.INVALID_TYPE.NON)
                    return Walls[i];
            }
        }
        return null;
    }

    public void ResetContinue() {
        // Only time-limit maps restart their timer; a survival map keeps its elapsed time.
        if(CurrentMapParam != null && CurrentMapParam.m_FailedCondition == BattleDefine.FAILED_CONDITION.TIME_LIMIT) {
            m_Time = 0;
        }
    }

    public void ActivateAllEventWave() {
        for( int i=0; i<CurrentMapParam.WaveParams.Length; i++ ) {
            BattleWave wave = CurrentMapParam.WaveParams[i];
            // Activates every ready, inactive event wave that has no element.
            if( wave.IsEvent && !wave.IsActive && wave.IsReady && wave.GetElement == 0 ) {
                wave.SetActive();
            }
        }
    }

    public void ActivateEventWave( string waveName ) {
        bool stop = false;
        // Activates at most one wave: the first in array order whose name matches and that passes
        // the same checks as ActivateAllEventWave.
        for( int i=0; i<CurrentMapParam.WaveParams.Length; i++ ) {
            BattleWave wave = CurrentMapParam.WaveParams[i];
            if( wave.IsEvent && !wave.IsActive && wave.IsReady && wave.GetElement == 0 && wave.name == waveName ) {
                wave.SetActive();
                stop = true;
                break;
            }
        }
    }

    /// <summary>
    /// 全ての属性決戦をサーバーの命令なしに非表示にする
    /// </summary>
    public void DestroyOldElementPillar() {
        // Every wave with an element has all its gimmicks killed, whether or not it is active.
        for (int i = 0; i < CurrentMapParam.WaveParams.Length; i++) {
            BattleWave wave = CurrentMapParam.WaveParams[i];
            if (wave.GetElement != Element.NON) {
                wave.AllGimmickSuicide();
            }
        }
    }

    public void ActivateElementPillar(Vector3 a_RootPos, Vector3 a_PosOffset, Vector3 a_scale) {
        // Only ready, inactive event waves whose element matches the local player's character are
        // activated.
        Element elem = SQ_BattleCtrl.Instance.Player.CharacterVo.element;
        for (int i = 0; i < CurrentMapParam.WaveParams.Length; i++) {
            BattleWave wave = CurrentMapParam.WaveParams[i];
            if (wave.IsEvent && !wave.IsActive && wave.IsReady && wave.GetElement == elem) {
                // The pillar is given a random position from the root, offset and scale before the
                // wave starts.
                wave.SetElementPillarRamdomPostion(a_RootPos, a_PosOffset, a_scale);
                wave.SetActive();
            }
        }
    }

    public void ActivateAllManualWave() {
        for( int i=0; i<CurrentMapParam.WaveParams.Length; i++ ) {
            BattleWave wave = CurrentMapParam.WaveParams[i];
            // Activates all ready, inactive manual waves, whatever their m_ActiveParam.
            if( wave.IsManual && !wave.IsActive && wave.IsReady ) {
                wave.SetActive();
            }
        }
    }

    public void ChangeLevel(int level) {
        // The level picks one field part to show and opens manual waves up to that level.
        m_Level = level;
        var parts = FieldParam.ChangeParts;
        if( parts != null && parts.Length > 0 ) {
            for(int i=0; i<parts.Length; i++ ) {
                // Only the part at the level's index stays active; a level past the end hides all
                // of them.
                parts[i].SetActive(i == level);
            }
        }
        for( int i=0; i<CurrentMapParam.WaveParams.Length; i++ ) {
            BattleWave wave = CurrentMapParam.WaveParams[i];
            // With level 2, ready manual waves whose m_ActiveParam is 0, 1 or 2 activate.
            if( wave.IsManual && !wave.IsActive && wave.IsReady && wave.m_ActiveParam <= level ) {
                wave.SetActive();
            }
        }
    }

    public void PlayEffect(BattleEffectData data) {
        // In coop the master only sends the event and other clients do nothing here. Outside coop
        // the field runs it directly.
        if( SVO.battle_coop_party != null ) {
            if( SVO.battle_coop_party.IsMasterClient ) {
                SA.m_PhotonNetworkCtrl.SendMapEvent (data);
            }
        }
        else {
            FieldParam.RunEvent(data);
        }
    }

    public void SetAreaUsedFlag (int no, bool isUsed) {
        // no must be below GameConstMapEffectAreaMaxNum, the array size set in LoadStage.
        m_AreaUsedFlags [no] = isUsed;
    }

    public bool GetAreaUsedFlag (int no) {
        return m_AreaUsedFlags [no];
    }

    // アイテムドロップ
    private void DropItem(List<BattleMapEnemyParam.DropItem> DropItemList, Vector3 pos)
    {
        // Spawns each drop item at the dead character's position with its height set to 0, either
        // as an enemy gimmick or as a pooled enemy.
        if( DropItemList == null ) {
            return;
        }
        for(int i=0; i<DropItemList.Count; i++) {
            BattleMapEnemyParam.DropItem item = DropItemList[i];
            // 高さを0にして登場させる
            pos.y = 0;
            bool isGimmick = enemy_mast_Proxy.IsGimmickId(item.m_EnemyId);
            if(isGimmick)
            {
                // Gimmick drops use the short AddGimmick overload with mode 100, no root parent
                // and unit id 9999.
                AddGimmick( null, null,
                    item.m_EnemyId, item.m_Lv, BattleDefine.REGION.ENEMY_GIMMICK, pos, false, Vector3.zero, null, 100 );
            }
            else
            {
                // Enemy drops have no map parameter, unit id 9999, AI type 0 and WAIT mode. They
                // get null from AddEnemy when the pool is full.
                AddEnemy((BattleMapEnemyParam)null, 9999, item.m_EnemyId, item.m_Lv, new BattleBuff(), pos, false, 0, null, BattleDefine.CHARA_MODE.WAIT );
            }
        }
    }
    private void OnDeadEnemy(BattleCharacterBase enemy) {
        // One-shot handler; AddEnemy subscribes it again each time a pooled instance is reused.
        enemy.OnDeadEvent -= OnDeadEnemy;
        BattleUI.Instance.OnChangeEnemyNum();

        // Only enemies placed from a map parameter drop items. Enemies from AddExEnemy or from
        // drops have no parameter, so drops do not chain.
        if((enemy as BattleEnemy).EnemyParam != null) {
            DropItem((enemy as BattleEnemy).EnemyParam.DropItemList, enemy.transform.position);
        }
    }
    private void OnDeadEndEnemy(BattleCharacterBase enemy) {
        // Drops the enemy from the active and boss lists; the instance itself stays in the pool
        // for AddEnemy.
        enemy.OnDeadEndEvent -= OnDeadEndEnemy;

        m_BattleEnemies.Remove(enemy as BattleEnemy);
        if(BossEnemies.Find(x => x == enemy) != null ) {
            BossEnemies.Remove(enemy as BattleEnemy);
        }
        // A boss HP display showing this enemy is closed.
        if(BattleUI.Instance.ShowDataEnemy == enemy ) {
            BattleUI.Instance.CloseDeadEndBossHp();
        }
    }

    private void OnDeadGimmick(BattleCharacterBase chara) {
        // One-shot like OnDeadEnemy; ReliveGimmick subscribes it again.
        chara.OnDeadEvent -= OnDeadGimmick;

        // 全てのギミックが死んだら自殺
        if(CurrentMapParam != null && CurrentMapParam.m_ClearCondition == BattleDefine.CLEAR_CONDITION.GIMMICK_ALIVE) {
            // live stays true only when no player-region gimmick in the clear-condition wave is
            // still alive. In that case the survival map is lost, with this gimmick passed as the
            // cause.
            bool live = true;
            for(int i=0; i<CurrentMapParam.m_ClearConditionWaveParam.Gimmicks.Count; i++) {
                BattleGimmick gimmick = CurrentMapParam.m_ClearConditionWaveParam.Gimmicks[i];
                if(!gimmick.IsDead && gimmick.Region == BattleDefine.REGION.PLAYER_GIMMICK ) {
                    live = false;
                }
            }
            if(live) {
                SQ_BattleCtrl.Instance.OnLosePlayer(chara);
            }
        }

        // Block gimmicks release their drop items at their position.
        if( chara as BattleGimmickBlock ) {
            DropItem( (chara as BattleGimmickBlock).DropItemList, chara.transform.position);
        }
    }

    private void OnDeadEndGimmick(BattleCharacterBase chara) {
        // Runs when a gimmick's death finishes. It takes the gimmick out of every list and its
        // walls out of Walls, and destroys its object, since gimmicks are not pooled.
        var gimmick = chara as BattleGimmick;
        Gimmicks.Remove(gimmick);
        // Removal uses the same bit flags as adding, so a gimmick carrying both flags leaves
        // both lists.
        if((gimmick.Region & BattleDefine.REGION.PLAYER_GIMMICK) == BattleDefine.REGION.PLAYER_GIMMICK) {
            PlayerGimmicks.Remove(gimmick);
        }
        if((gimmick.Region & BattleDefine.REGION.ENEMY_GIMMICK) == BattleDefine.REGION.ENEMY_GIMMICK) {
            EnemyGimmicks.Remove(gimmick);
        }
        if( gimmick.Region == 0 ) {
            NpcGimmicks.Remove(gimmick);
        }

        // Walls found on the gimmick's object and its children are removed. A chain wall from
        // AddGimmick sits under the gimmick's parent instead, so it is not among them.
        BattleWallCollision[] walls = gimmick.GetComponentsInChildren<BattleWallCollision>();
        for(int i=0; i<walls.Length; i++) {
            RemoveWall(walls[i]);
        }
        if(BattleUI.Instance.ShowDataEnemy == chara ) {
            BattleUI.Instance.CloseDeadEndBossHp();
        }
        // Unity destroys the object at the end of the frame, after the list removals above.
        GameObject.Destroy(chara.gameObject);
    }

    /// バックアップしたボスHPとレベルをクリアする
    public void ClearBossHpAndMapBackUp()
    {
        // Also resets the field level to 0, along with the saved boss HP.
        m_BackupBossHp.Clear();
		m_Level = 0;
    }
}
