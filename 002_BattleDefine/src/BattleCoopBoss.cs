/*
 * Keeps a boss enemy in step across Photon clients. On the owning client, a handler on the boss's
 * motion-changed event maps each new mode to a trigger type and sends a matching RPC to the other
 * clients. The RPC carries the mode, position and facing, plus extras such as a shuffled random
 * table, territory id, target id, stick input or formation data. Every receiving RPC ends in
 * UpdateMotion. Between triggers, OnPhotonSerializeView streams mode, position and facing, and
 * Update on non-owners eases the boss toward those stored values each frame. Init must run first;
 * until it links a boss, the stream, receiving RPCs and Update leave the boss alone.
 */
using UnityEngine;

/// <summary>
/// ボスの同期用処理
/// </summary>
public class BattleCoopBoss : Photon.MonoBehaviour
{
    /// <summary>
    /// 本体.
    /// </summary>
    BattleEnemy m_Boss;

    /// <summary>
    /// マスタークライアントでモードを補正
    /// </summary>
    BattleDefine.CHARA_MODE m_CorrectMode;

    /// <summary>
    /// トリガー情報.
    /// </summary>
    EnemyCoopTriggerMotionVo.TriggerType m_TriggerType;

    /// <summary>
    /// ボスの位置
    /// </summary>
    Vector3 m_CorrectBossPos = Vector3.zero;

    /// <summary>
    /// マスタークライアントでボスの向きを補正.
    /// </summary>
    bool m_CorrectBossLeft;

    /// <summary>
    /// 汎用デバッグ.
    /// </summary>
    BaseDebug m_BaseDebug = new BaseDebug(false);

    /// <summary>
    /// トリガー情報.
    /// </summary>
    EnemyCoopTriggerMotionVo m_TriggerVo;

    /// <summary>
    /// 初期化済みフラグ
    /// </summary>
    public bool IsInit { get; private set; }

    /// <summary>
    /// True only when the current trigger is not a start trigger, a battle controller exists and no
    /// event is running. It gates both directions of the stream and the forced correction in
    /// Update, so data from a start RPC is not overwritten by streamed values until a non-start
    /// trigger arrives.
    /// </summary>
    bool IsAutoUpdateEnable
    {
        get
        {
            // 開始系のアクションは、クライアント側の判定を優先する.
            return !m_TriggerType.IsStartTrigger()
                && SQ_BattleCtrl.Instance != null && !SQ_BattleCtrl.Instance.IsEvent;
        }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="boss">本体.</param> 
    public void Init(BattleEnemy boss)
    {
        // The object is deactivated in OnPhotonInstantiate, so Update does not run until this call
        // turns it back on.
        this.gameObject.SetActive(true);
        m_Boss = boss;
        boss.CoopBossCore = this;
        // OnDetach and OnDestroy remove this handler again.
        m_Boss.OnMotionChanged += CheckMotionUpdateMode;
        m_Boss.CharacterType = BattleCharacterBase.CHARACTER_TYPE.PHOTON_ENEMY;
        this.gameObject.name += this.photonView.viewID;
        // CheckMotionUpdateMode uses this table, built from the boss's master data, to turn each
        // mode into a trigger type.
        m_TriggerVo = new EnemyCoopTriggerMotionVo(m_Boss.EnemyMastVo);
        IsInit = true;
    }

    /// <summary>
    /// クリーンアップ.
    /// </summary>
    public void OnDetach()
    {
        if (m_Boss != null)
        {
            m_Boss.OnMotionChanged -= CheckMotionUpdateMode;
        }
    }

    /// <summary>
    /// 削除されたとき.
    /// </summary>
    void OnDestroy()
    {
        if (m_Boss != null)
        {
            m_Boss.OnMotionChanged -= CheckMotionUpdateMode;
        }
    }
    
    /// <summary>
    /// プレイヤーの情報をシリアライズする
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="info"></param>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Skips in both directions while IsAutoUpdateEnable is false, which leaves the last RPC
        // values in place on receivers.
        if (m_Boss == null || !IsAutoUpdateEnable)
        {
            return;
        }
        // 移動モードと移動先座標を送る
        if (stream.isWriting)
        {
            // The write order is mode as int, position, facing; the reading branch must take the
            // same count, order and types.
            stream.SendNext((int)m_Boss.Mode);
            stream.SendNext(m_Boss.gameObject.transform.position);
            stream.SendNext(m_Boss.IsLeft);
        }
        // モードをシンクロさせる
        else
        {
            // These are only stored here; Update applies them on later frames.
            this.m_CorrectMode = (BattleDefine.CHARA_MODE)stream.ReceiveNext();
            this.m_CorrectBossPos = (Vector3)stream.ReceiveNext();
            this.m_CorrectBossLeft = (bool)stream.ReceiveNext();
        }

    }

    /// <summary>
    /// クライアントから呼ばれた.
    /// </summary>
    /// <param name="info"></param>
    public void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        m_BaseDebug.Log("New BossCore is Instantiated by  " + info.sender);
        // Only non-master clients register the core with the network controller; on every client
        // the object then stays inactive until Init.
        if (!PhotonNetwork.player.IsMasterClient)
        {
            // BossPlayerControllerから呼ばれているので、PhotonViewは登録済みになっているはず
            SA.m_PhotonNetworkCtrl.AddCoopBossCoreObject(this.gameObject);
        }
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 次のAIの実行開始時間を自分とマスタークライアント以外に通知.
    /// </summary>
    /// <param name="ai">AI種別.</param>
    /// <param name="coolTime">開始までの時間.</param>
    public void OnAiCoolTime(BattleDefine.ENEMY_AI ai, float coolTime)
    {
        // Only the owning client broadcasts cool times.
        if (!(photonView.isMine))
        {
            return;
        }

        m_BaseDebug.Log("OnAiCoolTime:" + ai);
        // 変動するので,初回だけ通知する.
        if (coolTime < 0)
        {
            // Only negative cool times are forwarded, and SetAiCoolTime applies them on the other
            // clients; zero or positive values stay local.
            photonView.RPC("SetAiCoolTime", PhotonTargets.Others, (int)ai, coolTime);
        }
    }

    /// <summary>
    /// RPC.
    /// </summary>
    /// <param name="ai">AI種別.</param>
    /// <param name="coolTime">開始までの時間.</param>
    [PunRPC]
    void SetAiCoolTime(int ai, float coolTime)
    {
        if (m_Boss == null)
        {
            return;
        }

        m_Boss.SetAiCoolTime((BattleDefine.ENEMY_AI)ai, coolTime);
    }

    /// <summary>
    /// モーション変更が発生し、
    /// </summary>
    /// <param name="mode">変更したモーション.</param> 
    void CheckMotionUpdateMode(BattleDefine.CHARA_MODE mode)
    {
        // 他人が動かしている場合は一部受け取る.
        if (!(photonView.isMine))
        {
            // 排他モーションの場合は値を保持.
            if (m_TriggerType == EnemyCoopTriggerMotionVo.TriggerType.START_EXCLUSIVE_MOTION)
            {
                // While a remote exclusive motion runs, the first local mode that maps to a
                // non-start trigger becomes the correct mode and ends the exclusive state, so
                // UpdateMotion accepts RPCs again.
                var trigger = m_TriggerVo.GetTriggerType(mode);
                if (!trigger.IsStartTrigger())
                {
                    m_CorrectMode = mode;
                    m_TriggerType = trigger;
                }
            }

            // Non-owners never send motion RPCs.
            return;
        }
        
        // Example: a mode mapped to START_MOTION sends ChangeMotion and is stored as the current
        // trigger, so a later END_MOTION passes the check below and is sent.
        EnemyCoopTriggerMotionVo.TriggerType newTrigger = m_TriggerVo.GetTriggerType(mode);

        //// 自分が動かす場合は送る.
        //// クライアントの引く情報の方が信頼度が高いので、AIが実行されてない or 開始トリガー以外は送らない.
        if (newTrigger == EnemyCoopTriggerMotionVo.TriggerType.END_MOTION && !m_TriggerType.IsStartTrigger())
        {
            // END_MOTION is sent only when it closes a start trigger; otherwise it returns with
            // m_TriggerType unchanged.
            return;
        }

        // トリガーなし.
        if (newTrigger == EnemyCoopTriggerMotionVo.TriggerType.NON)
        {
            // NON returns before the trigger is stored, so the previous trigger stays in force.
            return;
        }

        // Each case sends the mode, this object's position and the boss's facing first; the extra
        // arguments are handled by the receiver before it calls UpdateMotion.
        switch (newTrigger)
        {
            case EnemyCoopTriggerMotionVo.TriggerType.START_MOTION:
                photonView.RPC("ChangeMotion", PhotonTargets.Others, (int)mode, transform.position, m_Boss.IsLeft);
                break;
            case EnemyCoopTriggerMotionVo.TriggerType.START_EXCLUSIVE_MOTION:
                photonView.RPC("ExclusiveMotion", PhotonTargets.Others, (int)mode, transform.position, m_Boss.IsLeft);
                break;
            case EnemyCoopTriggerMotionVo.TriggerType.RAND_MOTION:
                // The table is shuffled before sending, so receivers can adopt the same order.
                m_Boss.RandomTable.Shuffle();
                photonView.RPC("RandomMotion", PhotonTargets.Others, (int)mode, transform.position, m_Boss.IsLeft,
                    m_Boss.RandomTable);
                break;
            case EnemyCoopTriggerMotionVo.TriggerType.TERRITORY:
                int nextTerritoryId;
                // 次の縄張りを決定.
                m_Boss.GroupAi.TerritoryCtrl.RequestNewTerritory(m_Boss.UnitId, m_Boss.CurrentTerritoryId, out nextTerritoryId);
                // The territory picked by RequestNewTerritory is sent so receivers register the
                // same move; -1 means the boss has no target.
                photonView.RPC("TerritoryMotion", PhotonTargets.Others, (int)mode, transform.position, m_Boss.IsLeft,
                    nextTerritoryId, m_Boss.TargetCharacter != null ? m_Boss.TargetCharacter.UnitId : -1);
                break;
            case EnemyCoopTriggerMotionVo.TriggerType.STICK_MOTION:
                photonView.RPC("StickMotion", PhotonTargets.Others,
                    (int)mode, transform.position, m_Boss.IsLeft,
                    m_Boss.Input.StickInput);
                break;
            case EnemyCoopTriggerMotionVo.TriggerType.AI_MOTION:
                photonView.RPC("AiMotion", PhotonTargets.Others, (int)mode, transform.position, m_Boss.IsLeft,
                    m_Boss.TargetCharacter != null ? m_Boss.TargetCharacter.UnitId : -1);
                break;
            case EnemyCoopTriggerMotionVo.TriggerType.COUNTER_DAMAGE:
                photonView.RPC("CounterMotion", PhotonTargets.Others, (int)mode, transform.position, m_Boss.IsLeft);
                break;
            // Target, formation rotation and current AI are sent so receivers can set up the same
            // formation.
            case EnemyCoopTriggerMotionVo.TriggerType.START_FORMATION:
                photonView.RPC("StartFormation", PhotonTargets.Others, 
                    (int)mode, 
                    transform.position, 
                    m_Boss.IsLeft, 
                    m_Boss.TargetCharacter != null ? m_Boss.TargetCharacter.UnitId : -1,
                    m_Boss.FormationCtrl.CircleRotRadian,
                    m_Boss.Ai);
                break;
            case EnemyCoopTriggerMotionVo.TriggerType.END_MOTION:
                photonView.RPC("EndMotion", PhotonTargets.Others, (int)mode, transform.position, m_Boss.IsLeft);
                break;
        }

        // The stored trigger drives the END_MOTION check above and IsAutoUpdateEnable.
        m_TriggerType = newTrigger;
    }

    /// <summary>
    /// モーションチェンジのRPCを受け取った.
    /// </summary>
    /// <param name="motionId">モーション ID.</param>
    /// <param name="pos">座標.</param>
    [PunRPC]
    void ChangeMotion(int motionId, Vector3 pos, bool isLeft)
    {
        UpdateMotion(EnemyCoopTriggerMotionVo.TriggerType.START_MOTION, motionId, pos, isLeft);
    }

    /// <summary>
    /// 排他モーションチェンジのRPCを受け取った.
    /// </summary>
    /// <param name="motionId">モーション ID.</param>
    /// <param name="pos">座標.</param>
    [PunRPC]
    void ExclusiveMotion(int motionId, Vector3 pos, bool isLeft)
    {
        UpdateMotion(EnemyCoopTriggerMotionVo.TriggerType.START_EXCLUSIVE_MOTION, motionId, pos, isLeft);
    }

    /// <summary>
    /// モーション種類ランダムのRPCを受け取った.
    /// </summary>
    /// <param name="mode">モード.</param>
    /// <param name="pos">座標.</param>
    /// <param name="isLeft">左向き制御を呼ぶかどうか.</param>
    /// <param name="randTable">乱数配列.</param>
    [PunRPC]
    void RandomMotion(int motionId, Vector3 pos, bool isLeft, int[] randTable)
    {
        // The received table replaces the local one only if the lengths match; on a mismatch, an
        // error is logged and the local table is kept. Either way the motion is applied as
        // START_MOTION.
        if (m_Boss != null && m_Boss.RandomTable.Length == randTable.Length)
        {
            m_Boss.RandomTable = randTable;
        }
        else if (m_Boss != null)
        {
            m_BaseDebug.LogError("RPCと乱数の配列数が違います:" + randTable.Length);
        }
        UpdateMotion(EnemyCoopTriggerMotionVo.TriggerType.START_MOTION, motionId, pos, isLeft);
    }

    /// <summary>
    /// 縄張り移動の情報を受け取った.
    /// </summary>
    /// <param name="motionId">モーション ID.</param>
    /// <param name="pos">座標.</param>
    /// <param name="isLeft">左向き制御を呼ぶかどうか.</param>
    /// <param name="territoryId">次の縄張りの値.</param>
    /// <param name="aiTargetUnitID">AIターゲット.</param>
    [PunRPC]
    void TerritoryMotion(int motionId, Vector3 pos, bool isLeft, int territoryId, int aiTargetUnitID)
    {
        // スタンプの時は、まだAIとターゲット情報などが同期できていないので、
        // ターゲット情報を手動で更新.
        // 本来、ボスがスタンプを押すタイミングは終了やTTL切れ以外は、
        // ターゲット情報は常に同期できている.
        if (m_Boss != null)
        {
            // Registers the same next territory the owner chose with RequestNewTerritory.
            m_Boss.GroupAi.TerritoryCtrl.SetNextTerritoryMove(m_Boss.UnitId, m_Boss.CurrentTerritoryId, territoryId);
            m_Boss.TargetCharacter = SQ_BattleCtrl.Instance.GetCharacterByUnitId((short)aiTargetUnitID);
        }
        UpdateMotion(EnemyCoopTriggerMotionVo.TriggerType.TERRITORY, motionId, pos, isLeft);
    }

    /// <summary>
    /// スティック移動のRPCを受け取った.
    /// </summary>
    /// <param name="motionId">モーション ID.</param>
    /// <param name="pos">座標.</param>
    /// <param name="isLeft">左向き制御を呼ぶかどうか.</param>
    /// <param name="stick">スティック入力.</param>
    [PunRPC]
    void StickMotion(int motionId, Vector3 pos, bool isLeft, Vector2 stick)
    {
        UpdateMotion(EnemyCoopTriggerMotionVo.TriggerType.STICK_MOTION, motionId, pos, isLeft, stick);
    }

    /// <summary>
    /// AI移動の情報を受け取った.
    /// </summary>
    /// <param name="motionId">モーション ID.</param>
    /// <param name="pos">座標.</param>
    /// <param name="isLeft">左向き制御を呼ぶかどうか.</param>
    /// <param name="aiTargetUnitID">AIターゲット.</param>
    [PunRPC]
    void AiMotion(int motionId, Vector3 pos, bool isLeft, int aiTargetUnitID)
    {
        if (m_Boss != null)
        {
            m_Boss.TargetCharacter = SQ_BattleCtrl.Instance.GetCharacterByUnitId((short)aiTargetUnitID);
        }

        UpdateMotion(EnemyCoopTriggerMotionVo.TriggerType.AI_MOTION, motionId, pos, isLeft);
    }

    /// <summary>
    /// カウンター受付のRPCを受け取った.
    /// </summary>
    /// <param name="motionId">モーション ID.</param>
    /// <param name="pos">座標.</param>
    /// <param name="isLeft">左向き制御を呼ぶかどうか.</param>
    [PunRPC]
    void CounterMotion(int motionId, Vector3 pos, bool isLeft)
    {
        UpdateMotion(EnemyCoopTriggerMotionVo.TriggerType.COUNTER_DAMAGE, motionId, pos, isLeft);
    }

    /// <summary>
    /// 陣形開始のRPCを受け取った.
    /// </summary>
    /// <param name="motionId">モーション ID.</param>
    /// <param name="pos">座標.</param>
    /// <param name="isLeft">左向き制御を呼ぶかどうか.</param>
    /// <param name="aiTargetUnitID">AIターゲット.</param>
    /// <param name="formationAngle">陣形の半径.</param>
    /// <param name="enemyAi">次の陣形AI.</param>
    [PunRPC]
    void StartFormation(
        int motionId, Vector3 pos, bool isLeft, int aiTargetUnitID, float formationAngle, int enemyAi)
    {
        // 陣形にターゲットと右回りの角度を設定.
        if (m_Boss != null)
        {
            m_Boss.TargetCharacter = SQ_BattleCtrl.Instance.GetCharacterByUnitId((short)aiTargetUnitID);
            m_Boss.FormationCtrl.SetFormationAngleForCoop(formationAngle);
            // Switches to the sender's AI after the target and angle are set.
            m_Boss.ChangeAI((BattleDefine.ENEMY_AI)enemyAi);
        }

        UpdateMotion(EnemyCoopTriggerMotionVo.TriggerType.START_FORMATION, motionId, pos, isLeft);
    }

    /// <summary>
    /// 何かの終了.
    /// </summary>
    /// <param name="motionId">モーション ID.</param>
    /// <param name="pos">座標.</param>
    /// <param name="isLeft">左向き制御を呼ぶかどうか.</param>
    [PunRPC]
    void EndMotion(int motionId, Vector3 pos, bool isLeft)
    {
        UpdateMotion(EnemyCoopTriggerMotionVo.TriggerType.END_MOTION, motionId, pos, isLeft);
    }

    /// <summary>
    /// モーション情報の受け取り受け取り開始.
    /// </summary>
    /// <param name="triggerType">トリガの種類.</param>
    /// <param name="motionId">モーション ID.</param>
    /// <param name="pos">座標.</param>
    /// <param name="isLeft">左向き制御を呼ぶかどうか.</param>
    /// <param name="stickInput">スティック入力.</param>
    void UpdateMotion(EnemyCoopTriggerMotionVo.TriggerType triggerType, int motionId, Vector3 pos, bool isLeft, Vector2 stickInput = new Vector2())
    {
        // The values are stored before any early return, so Update can still apply them when the
        // immediate change below is skipped.
        m_CorrectMode = (BattleDefine.CHARA_MODE)motionId;
        m_CorrectBossPos = pos;
        m_CorrectBossLeft = isLeft;

        // 排他モーションは次の動きをマスターから受信するまでは、なにも処理しない.
        if (m_TriggerType == EnemyCoopTriggerMotionVo.TriggerType.START_EXCLUSIVE_MOTION)
        {
            // During an exclusive motion, the trigger type is not replaced here; only the
            // non-owner branch of CheckMotionUpdateMode leaves that state.
            return;
        }

        // 保持しておく.
        var prev = m_TriggerType;
        m_TriggerType = triggerType;

        // Without a boss, only the stored values change. With one, the stick input below is
        // overwritten on every call, with a zero vector for each RPC except StickMotion.
        if (m_Boss == null)
        {
            return;
        }

        // スティック移動のスティック情報を設定.
        m_Boss.Input.StickInput = stickInput;

        // Leaving a formation stops its movement. For example, START_FORMATION followed by
        // AI_MOTION calls StopMove, but a repeated START_FORMATION does not.
        if (prev == EnemyCoopTriggerMotionVo.TriggerType.START_FORMATION
            && prev != triggerType)
        {
            if (m_Boss.FormationCtrl != null)
            {
                m_Boss.FormationCtrl.StopMove();
            }
            else
            {
                m_BaseDebug.LogErrorFormat("陣形未対応のキャラにTriggerMastにて陣形移動が指定されています。{0}", m_Boss.name);
            }
        }

        // Nothing is applied at once while the boss is thrown, or while its damage data has the
        // COOP_LOCK bit and the boss is still in that damage mode. The trigger and the stored
        // values are already updated.
        if (IsDesableUpdate())
        {
            return;
        }

        m_Boss.IsLeft = isLeft;
        m_Boss.SetPos(pos);
        m_Boss.ModeChange(m_CorrectMode);
    }

    /// <summary>
    /// クライアント側で、ダメージの処理が発生.
    /// </summary>
    /// <param name="mode">専用のモード.</param>
    public void GetDamage(BattleDefine.CHARA_MODE mode)
    {
        // Only the target mode changes; non-owner Update drives the boss to it, and the next
        // stream or RPC value replaces it.
        m_CorrectMode = mode;
    }

    // ボス側が一致させるチェック.

    /// <summary>
    /// クライアント側でのみ動く.
    /// </summary>
    /// <returns></returns>
    bool IsDesableUpdate()
    {
        // 吹っ飛び中、ロック指定されているアクション.
        return m_Boss.IsThrown ||// 吹っ飛び中は、移動不可.
        (m_Boss.DamageData != null &&
        (m_Boss.DamageData.Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.COOP_LOCK) == BattleDefine.ATTACK_CHARACTERISTIC.COOP_LOCK && m_Boss.Mode == m_Boss.DamageData.DamageMode);
    }

    /// <summary>
    /// Corrects non-owner bosses each frame once a boss is linked and the correct mode is not NONE.
    /// </summary>
    void Update()
    {
        if (m_Boss == null)
        {
            return;
        }

        if (m_CorrectMode == BattleDefine.CHARA_MODE.NONE)
        {
            return;
        }

        if (photonView.isMine)
        {
            return;
        }


        // 動きを強制シンクロさせる.
        if (IsAutoUpdateEnable && !IsDesableUpdate())
        {
            // モードをシンクロさせる
            if (m_Boss.Mode != m_CorrectMode)
            {
                // ModeChange is called only when the mode differs, not every frame.
                m_Boss.ModeChange(m_CorrectMode);
                m_BaseDebug.Log("BossMode( Auto Changed ) : " + m_CorrectMode.ToString());
            }

            // 向きをシンクロさせる.
            m_Boss.IsLeft = m_CorrectBossLeft;

            // ハードシンク
            var pos = Vector3.Lerp(m_Boss.gameObject.transform.position, m_CorrectBossPos, 5 * Time.deltaTime);
            // The lerp factor 5*deltaTime closes about 8% of the gap per frame at 60 fps
            // (0.0167*5≈0.083). Heights below 0.1 snap to 0.
            if (pos.y < 0.1f)
            {
                pos.y = 0;
            }
            m_Boss.gameObject.transform.position = pos;
        }

        // 陣形移動のみ、リアルタイムで追従してほしい場合は、陣形のコントロールを呼び出す.
        if (m_TriggerType == EnemyCoopTriggerMotionVo.TriggerType.START_FORMATION
            && m_Boss.TargetCharacter != null
            && m_Boss.FormationCtrl != null)
        {
            // This runs every frame on non-owners even while auto sync is paused, as long as the
            // formation trigger, a target and a formation controller exist.
            m_Boss.FormationCtrl.UpdateMove(m_Boss.GameDeltaTime, m_Boss.TargetCharacter);
        }
    }
}
