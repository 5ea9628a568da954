/*
 * Keeps the list of active buffs on one battle character, or on an out-of-battle character record.
 * It is where buffs are attached, detached, summed and displayed. Attaching checks the master
 * record's conditions, applies the character's per-buff time and strength resistances, clears
 * cancel groups, and merges stacking values before adding the entry, refreshing visible effects
 * and playing a start sound. Detaching reverses this and notifies the owner, possibly cascading
 * into further groups. Update advances every entry, removes finished ones and then applies slip
 * damage; value queries fold matching entries into sums or products, optionally capped by a master
 * table.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleBuff {

    /// <summary>
    /// Null for out-of-game instances; the sound and owner-notification steps in attach and detach
    /// test for null before using it.
    /// </summary>
    private BattleCharacterBase m_Parent;
    /// <summary>
    /// Character record used by element conditions when no battle character supplies one; set by
    /// InitForOutGame or the private Init.
    /// </summary>
    private CharaVO m_ParentCharaVO;

    /// <summary> バフのリスト </summary>
    private List<BattleBuffData> m_BuffList = new List<BattleBuffData>();

    /// <summary> かめわり解除バフリストのカウント </summary>
    private int m_KamewariDetachBuffCount = 0;

    /// <summary> 強制モーションかチェック. </summary>
    private bool m_IsForceMotionChange = false;

    /// <summary> バフのリスト </summary>
    public List<BattleBuffData> BuffList {
        // Returns the live list itself, so entries added to it directly bypass the attach checks,
        // sounds and effect refresh.
        get { return m_BuffList; }
    }

    /// <summary> かめわり解除バフリストのカウント </summary>
    public int KamewariDetachBuffCount {
        get { return m_KamewariDetachBuffCount; }
        set { m_KamewariDetachBuffCount = value; }
    }

    /// <summary> 強制モーションかチェック </summary>
    public bool IsForceMotionChange {
        get { return m_IsForceMotionChange; }
        set { m_IsForceMotionChange = value; }
    }

    // いじらない
    public struct BuffResist {

        /// <summary>
        /// Compared with a buff master's resist_id, not its id, when a buff is attached.
        /// </summary>
        public string BuffId;
        /// <summary>
        /// Multiplier on effect time; a percent of 50 in the time string becomes 0.5.
        /// </summary>
        public float TimeRate;
        public float ParamRate;

        /// <summary>
        /// Because BuffResist is a struct, this changes the copy it is called on and returns it;
        /// callers must store the result back into the list slot, as Init does.
        /// </summary>
        public BuffResist SetParameRate(float paramRate) {
            ParamRate = paramRate;
            return this;
        }
    }

    /// <summary>
    /// Init appends to this list and does not clear it first, so a second Init call adds further
    /// entries.
    /// </summary>
    private List<BuffResist> m_BuffResistList = new List<BuffResist>();
    public List<BuffResist> BuffResistList { get { return m_BuffResistList; } }
    /// <summary> バフによる見た目の色 </summary>
    /// <remarks> シェーダの関係で 1 より大きい値にしないこと </remarks>
    public Color BodyColor { get; private set; }


    /// <summary/>
    public BattleBuff(BattleCharacterBase parent = null, string timeRateForm = null, string paramRateForm = null) {
        // Every constructor call passes through Init, so BodyColor starts white and resistances
        // are parsed immediately.
        Init(parent, timeRateForm, paramRateForm);
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="parent"></param>
    public void Init(BattleCharacterBase parent, string timeRateForm = null, string paramRateForm = null) {
        // The CharaVO is taken from the parent stored before this call, not from the parent
        // argument; on a new instance m_Parent is null, so null is passed on.
        CharaVO charaVO = null;
        if (m_Parent != null) {
            if (m_Parent is BattlePlayer) {
                charaVO = ((BattlePlayer)m_Parent).CharacterVo;
            }
        }
        Init(parent, charaVO, timeRateForm, paramRateForm);
    }

    /// <summary>
    /// アウトゲーム用の初期化
    /// </summary>
    /// <param name="parentCharaVO"></param>
    public void InitForOutGame(CharaVO parentCharaVO) {
        // No battle character and no resistance strings: conditions that need a battle character
        // refuse the buff, while element conditions can still use the record.
        Init(null, parentCharaVO, null, null);
    }

    /// <summary>
    /// Sets colour, parent and record, then builds resistances: the time string makes one entry per
    /// item, and the parameter string either updates the entry with the same id or adds a new one
    /// whose time rate is 1.
    /// </summary>
    private void Init(BattleCharacterBase parent, CharaVO parentCharaVO, string timeRateForm, string paramRateForm) {
        this.BodyColor = Color.white;
        this.m_Parent = parent;
        this.m_ParentCharaVO = parentCharaVO;

        // Example: time string "aa1:50" adds {aa1, time 0.5, param 1}; a later param string
        // "aa1:80,aa2:120" sets aa1's param rate to 0.8 and adds {aa2, time 1, param 1.2}.
        if (!timeRateForm.IsNullOrNullStringOrEmpty()) {
            var splitList = timeRateForm.Split(',');
            for (int cnt = 0; cnt < splitList.Length; cnt++) {
                var args = splitList[cnt].Split(':');

                BuffResist buffResist = new BuffResist();
                buffResist.BuffId = args[0];
                float arensu = 100f;
                // Parsing uses the invariant culture, so a dot is the decimal separator whatever
                // the device locale; when parsing fails TryParse sets the value to 0, so the
                // stored rate is 0 after the error is logged.
                if (float.TryParse(args[1], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out arensu) == false) {
                    BaseDebug baseDebug = new BaseDebug();
                    baseDebug.LogError("バフ時間量耐性書式エラー:id=" + parent.Id + ":" + splitList[cnt]);
                }
                buffResist.TimeRate = arensu / 100.0f;
                buffResist.ParamRate = 1.0f;
                m_BuffResistList.Add(buffResist);
            }
        }

        if (!paramRateForm.IsNullOrNullStringOrEmpty()) {
            var splitList = paramRateForm.Split(',');
            for (int cnt = 0; cnt < splitList.Length; cnt++) {
                var buffAndParam = splitList[cnt].Split(':');
                float param = 100f;
                if (float.TryParse(buffAndParam[1], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out param) == false) {
                    BaseDebug baseDebug = new BaseDebug();
                    baseDebug.LogError("バフ効果量耐性書式エラー:id=" + parent.Id + ":" + splitList[cnt]);
                }
                // m_BuffResistListから buffAndParam[0]のIDが見つかったら
                if (m_BuffResistList.Exists(x => x.BuffId == buffAndParam[0])) {
                    int index = m_BuffResistList.FindIndex(x => x.BuffId == buffAndParam[0]);
                    // Written back through the index because reading a struct from a List yields a
                    // copy.
                    m_BuffResistList[index] = m_BuffResistList[index].SetParameRate(param / 100.0f);
                }
                else {
                    BuffResist buffResist = new BuffResist();
                    buffResist.BuffId = buffAndParam[0];
                    buffResist.TimeRate = 1.0f;
                    buffResist.ParamRate = param / 100.0f;
                    m_BuffResistList.Add(buffResist);
                }
            }
        }

    }

    /// <summary> クローン作る </summary>
    /// <summary> BattleBuffDataはクローンする </summary>
    public BattleBuff Clone(BattleCharacterBase parent) {
        // The parameterless constructor runs Init with nulls, giving an empty resistance list and
        // white colour, which the following lines overwrite.
        var newBuff = new BattleBuff();
        newBuff.BodyColor = BodyColor;
        newBuff.m_Parent = parent;
        newBuff.m_ParentCharaVO = m_ParentCharaVO;
        for (var i = 0; i < BuffList.Count; i++) {
            // Entries go into the clone's own list through CloneNoEffect, so removing from one
            // list does not touch the other; the resistance field ends up referring to the same
            // List object, so additions through either instance show in both, while the kamewari
            // counter, forced-motion flag and visibility flag are not carried over.
            newBuff.BuffList.Add(BuffList[i].CloneNoEffect);
            // 同じバフのリスト
            newBuff.m_BuffResistList = m_BuffResistList;
        }
        // 同じバフのリスト
        newBuff.m_BuffResistList = m_BuffResistList;
        return newBuff;
    }

    /// <returns> バフが正常に実行できない時はfalse </returns>
    public static bool CheckBuffAttachCondition(BattleCharacterBase parent, battle_buff_mast_VO buffVo) {
        // Passes the parent's own buff holder and no character record, so element checks fall back
        // to the parent's CharacterVo when it is a BattlePlayer; parent must be non-null here.
        return CheckBuffAttachCondition(parent, null, parent.Buff, buffVo);
    }
    /// <summary>
    /// The same-id limit is checked first, then condition codes by range, where the first matching
    /// range decides; a code in no range, including 0, passes.
    /// </summary>
    private static bool CheckBuffAttachCondition(BattleCharacterBase parent, CharaVO charVo, BattleBuff buff, battle_buff_mast_VO buffVo) {
        if (buffVo.limit_same_num > 0) {
            // このままだと、parentがパーティ全体の時が判定できない
            if (parent == null) return false;
            if (!parent.IsInit) return false;
            int sameNum = 0;
            for (int cnt = 0; cnt < parent.Buff.m_BuffList.Count; cnt++) {
                if (parent.Buff.m_BuffList[cnt].BuffVo != null && parent.Buff.m_BuffList[cnt].BuffVo.id == buffVo.id) {
                    sameNum++;
                }
            }
            // Example: limit_same_num 2 with two entries of this master id already on parent.Buff
            // gives sameNum 2 and the attach is refused; the buff argument is not consulted for
            // this count.
            if (sameNum >= buffVo.limit_same_num) return false;
        }

        // 属性によるバフ効果
        if (1 <= buffVo.condition_type && buffVo.condition_type < 10) {
            // Codes 1 to 9: the character's element must equal the code converted to Element, for
            // example code 3 requires (Element)3; with no record at all the buff is refused.
            if (charVo == null) {
                var player = parent as BattlePlayer;
                if (player != null) {
                    charVo = player.CharacterVo;
                }
            }
            if (charVo != null) {
                return charVo.element == ((Element)(buffVo.condition_type - 1 + 1));
            }
            return false;
        }

        // フリーズ放り投げ無効が効いていない
        if (buffVo.condition_type == 41) {
            // Codes 41, 43, 44 and 45 each require the matching immunity flag on the parent to be
            // off; 42 instead asks the buff holder whether FREEZE_INVALID is active, so it works
            // without a parent.
            if (parent != null) {
                return (parent.IsThrowInvalid == false);
            }
            return false;
        }

        // スロー(凍結)無効が効いていない
        if (buffVo.condition_type == 42) {
            return (buff.IsBuff(BattleDefine.BUFF_ID.FREEZE_INVALID) == false);
        }

        // スタン無効が効いていない
        if (buffVo.condition_type == 43) {
            if (parent != null) {
                return (parent.IsStunInvalid == false);
            }
            return false;
        }
        // 足止め無効が効いていない
        if (buffVo.condition_type == 44) {
            if (parent != null) {
                return (parent.IsFootPasteInvalid == false);
            }
            return false;
        }
        // 速度ダウン無効 か かめわり無効が効いていない
        if (buffVo.condition_type == 45) {
            if (parent != null) {
                return (parent.IsSlowInvalid == false);
            }
            return false;
        }


        // 闇属性以外のザコには効果なし (デバッグボス闇属性以外専用判定)
        if (60 <= buffVo.condition_type && buffVo.condition_type <= 66) {
            // Codes 60 to 66 map to (Element)(code - 60), so 60 is element 0; when no record was
            // passed in, a BattlePlayer that is not CHARACTER_TYPE.NORMAL or a parent that is not
            // a BattlePlayer is refused, while a passed-in record skips the type test.
            if (charVo == null) {
                var player = parent as BattlePlayer;
                if (player != null) {
                    if (player.CharacterType != BattleCharacterBase.CHARACTER_TYPE.NORMAL) {
                        return false;
                    }
                    charVo = player.CharacterVo;
                }
                else {
                    return false;
                }
            }
            if (charVo != null) {
                return charVo.element == ((Element)(buffVo.condition_type - 60));
            }
            return false;
        }

        // フライングが無い
        if (buffVo.condition_type == 70) {
            // 飛行状態じゃないと無効
            return (buff.IsBuff(BattleDefine.BUFF_ID.FLYING) == false);
        }

        // ボスキャラ用 HPパーセント効果条件 (特効用)
        if (100 <= buffVo.condition_type && buffVo.condition_type <= 110) {
            // Codes 100 to 110 give a threshold of (code - 100) / 10: code 105 passes when HpRate
            // is at least 0.5, and code 100 passes at any HP once the parent is initialised.
            if (parent == null) return false;
            // HPが0~100だけど、%で比べないといけない
            if (!parent.IsInit) {
                return true; // 戦闘前はHPが０なので、強制的に効果アリ判定が必要
            }
            return (parent.HpRate >= (float)(buffVo.condition_type - 100) / 10);
        }

        // レイド SAゲージ攻撃バフの重複無効
        if (buffVo.condition_type == 150) {
            return (buff.IsBuff(BattleDefine.BUFF_ID.RAID_SA) == false);
        }

        // 弱点属性に被りがある
        if (buffVo.condition_type == 170) {
            // Code 170 asks the compatibility master whether the parent's races have any weak
            // point at all.
            if (parent == null || parent.Races == null) {
                return false;
            }
            return compatibility_mast_Proxy.HasAnyWeakPoint(parent.Races);
        }

        // 弱点属性を持つ
        if (180 <= buffVo.condition_type && buffVo.condition_type < 200) {
            if (parent == null || parent.Races == null) {
                return false;
            }
            // Code 180 plus n asks about ATTACK_ELEMENT n, so code 182 checks (ATTACK_ELEMENT)2
            // through its string form.
            BattleDefine.ATTACK_ELEMENT attackElement = (BattleDefine.ATTACK_ELEMENT)(buffVo.condition_type - 180);
            return compatibility_mast_Proxy.HasWeakPoint(parent.Races, BattleDefine.ATTACK_ELEMENT_Extension.ToAttackElementString(attackElement));
        }

        return true;
    }

    /// <summary> 対象に正常に実行できたかどうか </summary>
    public bool CheckRaceTarget(BattleCharacterBase target, BattleDefine.BUFF_ID buffId, int paramStartIndex) {
        // Returns true as soon as one entry with this id accepts the target, enabled or not; a
        // holder with no such entry gives false.
        for (int i = 0; i < m_BuffList.Count; i++) {
            if (m_BuffList[i].BuffId != buffId) {
                continue;
            }
            if (m_BuffList[i].CheckRaceTarget(target, paramStartIndex)) {
                return true;
            }
        }
        return false;
    }

    //
    // BUFFをアタッチ(付与)
    //

    /// <summary> スキルからBUFFをアタッチ(付与) </summary>
    public void AttachBuffFromList(string buffParams) {
        // NON acts as no filter, so every listed id is attached.
        AttachTargetBuffFromList(buffParams, BattleDefine.BUFF_ID.NON);
    }
    /// <summary> スキルからBUFFをアタッチ(付与) </summary>
    /// <param name="buffParams">
    /// "buffId(1文字列):バフ効果(真数)" でカンマ区切り
    /// aa1:20  0
    /// aa3:1200        0
    /// </param>
    public void AttachTargetBuffFromList(string buffParams, BattleDefine.BUFF_ID targetBuff) {
        // Example: "aa1:20,aa3" attaches aa1 with param 20 and aa3 with param 1; "aa2:1.5" also
        // gets 1 because the value must parse as an int. The literal text "null" is treated like
        // an empty list.
        if (!string.IsNullOrEmpty(buffParams)) {
            if (buffParams != "null") { // 特例
                var splitList = buffParams.Split(',');
                for (int cnt = 0; cnt < splitList.Length; cnt++) {
                    var buffAndParam = splitList[cnt].Split(':');
                    string buffId = buffAndParam[0];

                    // バフVoをもとにバフ処理
                    var buffVo = battle_buff_mast_Proxy.Get_buff_mast_VO_From_id(buffId, false);
                    // An unknown id is logged and skipped; the remaining items are still
                    // processed.
                    if (buffVo == null) {
                        // 開発中はフリーズさせるように。
                        BaseDebug baseDebug = new BaseDebug();
                        baseDebug.LogError("存在しないバフID:" + buffId + " : " + buffParams);
                        continue;
                    }
                    // With a concrete target, only items whose master type equals it are attached;
                    // the others are skipped without a log.
                    if (((BattleDefine.BUFF_ID)buffVo.type == targetBuff) || targetBuff == BattleDefine.BUFF_ID.NON) {
                        int param;
                        if (buffAndParam.Length <= 1 || !int.TryParse(buffAndParam[1], out param)) {
                            param = 1;
                        }

                        // Uses the default time of -1 and no attacker or skill, and goes through
                        // the normal condition check.
                        AttachBuffFromVo(buffVo, param);
                    }
                }
            }
        }
    }

    /// <summary> バフをアタッチ(付与) マスターから引っ張ってくる </summary>
    public void AttachBuffFromBuffMasterId(string buffId, float param) {
        // Unknown ids are ignored without logging, unlike the list form.
        battle_buff_mast_VO buffVo = battle_buff_mast_Proxy.Get_buff_mast_VO_From_id(buffId, false);
        if (buffVo != null) {
            AttachBuffFromVo(buffVo, param);
        }
    }

    /// <summary> バフをアタッチ(付与)  TBL直接指定(effectが無い) </summary>
    public BattleBuffData AttachBuffFromVo(battle_buff_mast_VO buffVo, float param, float time = -1, System.Action<BattleBuffData> funcSetEffect = null, bool attachChecked = false, BattleCharacterBase rootAttacker = null, BattleSkill rootBattleSkill = null, BattleCharacterBase attacker = null ) {
        // attachChecked lets a caller that already ran the condition check skip it; a refused
        // attach returns null and changes nothing.
        if (attachChecked == false) {
            if (CheckBuffAttachCondition(m_Parent, m_ParentCharaVO, this, buffVo) == false) {
                return null;
            }
        }

        // バフ効果時間耐性
        for (int cnt = 0; cnt < m_BuffResistList.Count; cnt++) {
            // Every resistance entry whose id equals resist_id multiplies both values: time 10 at
            // rate 0.5 becomes 5 and param 30 at rate 0.8 becomes 24. The default time of -1 is
            // multiplied too, giving -0.5 at rate 0.5.
            if (m_BuffResistList[cnt].BuffId == buffVo.resist_id) {
                time *= m_BuffResistList[cnt].TimeRate;
                param *= m_BuffResistList[cnt].ParamRate;
            }
        }

        // キャンセルグループの処理
        if (buffVo.cancel_group_id != null) {
            // Runs before the new entry is in the list, so a cancel group naming the buff's own
            // group removes earlier copies but never the new one.
            for(int cnt = 0; cnt < buffVo.cancel_group_id.Count; cnt++){
                int cancelId = buffVo.cancel_group_id[cnt];
                if(cancelId == 0){
                    // 未設定はスルー
                    continue;
                }
                // キャンセルグループIDのバフを解除
                DetachBuff(cancelId, (BattleDefine.BUFF_CANCEL_CONDITION)buffVo.cancel_group_condition, rootAttacker);
            }
        }

        // BuffId comes from the master type; Init runs before Param and EffectTime are assigned,
        // so the resisted values replace any Init set for them.
        BattleBuffData data = new BattleBuffData();
        data.BuffId = (BattleDefine.BUFF_ID)buffVo.type;
        data.Init(buffVo, rootAttacker, rootBattleSkill, attacker);
        data.Param = param;
        data.EffectTime = time;
        // The callback sees the initialised entry before stacking and attachment, so effects it
        // sets are then shown or hidden by the visibility pass.
        if (funcSetEffect != null) {
    		funcSetEffect(data);
        }

        // 効果量が加算タイプ
        if (data.IsMixParam) {
            // 今付いてるバフで現在値を作っておくかんじ
            data.Param += GetBuffParamSum( data.BuffId );

            // Note : カウントバフは、カウントリミットバフを最大値とする
            if( data.BuffId == BattleDefine.BUFF_ID.COUNT_BUFF ) {
                // Stacking type: the new entry absorbs the capped sum of enabled entries with this
                // id, and all entries with this id, disabled ones included, are then detached,
                // leaving one combined entry; 20 existing plus 30 new gives 50, clamped here to 40
                // when the limit buffs sum to 40.
                if( IsBuff(BattleDefine.BUFF_ID.COUNT_LIMIT_BUFF) ) {
                    data.Param = Mathf.Min(data.Param, GetBuffParamSum(BattleDefine.BUFF_ID.COUNT_LIMIT_BUFF));
                }
            }
            
            // 前のを外す
            DetachBuff( data.BuffId );
        }

        // Adding comes last, so end sounds and owner callbacks from cancel and merge removals
        // happen before the new entry's start sound.
        AttachBuffDirect(data);

        return data;
    }


    //
    // BUFFをアタッチ(付与) オリジナル版
    //

    /// <summary> バフをアタッチ(付与) スクリプトから直設定版(effectが無い) </summary>
    public BattleBuffData AttachBuffFromID(BattleDefine.BUFF_ID buffId, float param, float time = -1) {
        // Bypasses master data: no condition check, resistance, cancel group, stacking or data
        // Init, and with no BuffVo set no start sound plays.
        BattleBuffData data = new BattleBuffData();
        data.BuffId = buffId;
        data.Param = param;
        data.EffectTime = time;

        AttachBuffDirect(data);

        return data;
    }


    /// <summary> バフをアタッチ(付与) 設置物用 </summary>
    public void AttachGroundBuff(BattleBuffData buff) {
        // Goes straight to the shared add step, so the caller's entry keeps whatever values it was
        // built with.
        AttachBuffDirect(buff);
    }

    /// <summary/>
    /// <remarks> AttachBuffFromVo()やAttachBuffFromID()内から呼ばれる </remarks>
    private void AttachBuffDirect(BattleBuffData buff) {
        // 重複バフチェック
        if (m_BuffList.Find(x => x == buff) != null) {
            // Duplicates are found by reference, so attaching the same object twice is a no-op
            // while two separate entries with equal values are both kept.
            return;
        }

        // OnAttach receives the owner before the entry joins the list, so the list does not yet
        // include it during that call.
        buff.OnAttach(m_Parent);

        m_BuffList.Add(buff);

        // Visibility and BodyColor are recomputed after every list change.
        EnableTopPriorityEffect();

        if (m_Parent != null && buff.BuffVo != null && buff.BuffVo.start_se_id.IsNullOrNullStringOrEmpty() == false) {
            SQ_BattleCtrl.Instance.SoundManager.PlaySe(buff.BuffVo.start_se_id, m_Parent.transform.position);
        }
    }



    /// <summary> バフを外す </summary>
    /// <param name="groupId"> バフグループID </param>
    /// <param name="cond"> バフ解除条件 </param>
    /// <param name="attacker"> BUFF_CANCEL_CONDITION.ATTACKER_MATCHの場合はアタッカーを指定 </param>
    public void DetachBuff(int groupId, BattleDefine.BUFF_CANCEL_CONDITION cond = BattleDefine.BUFF_CANCEL_CONDITION.NORMAL, BattleCharacterBase attacker = null) {
        // The attacker filter applies only to ATTACKER_MATCH; for any other condition every entry
        // in the group is removed.
        if (cond != BattleDefine.BUFF_CANCEL_CONDITION.ATTACKER_MATCH) {
            attacker = null;
        }

        // The index advances only when nothing is removed, because removal shifts the next entry
        // into the current slot; entries without a master record never match a group.
        for (int cnt = 0; cnt < m_BuffList.Count; ) {
			if( m_BuffList[cnt].BuffVo != null && m_BuffList[cnt].BuffVo.group_id == groupId) {
	            if( attacker == null || m_BuffList[cnt].RootAttacker == attacker ) {
	                DetachBuff( m_BuffList[cnt], false, true );
                    continue;
	            }
			}
            ++cnt;
        }

    }


    /// <summary> バフを外す </summary>
    public void DetachBuff(BattleDefine.BUFF_ID buffId) {
        // Matches by BuffId regardless of EnableCondition, with the same in-place removal pattern.
        for (int cnt = 0; cnt < m_BuffList.Count; ) {
            if (m_BuffList[cnt].BuffId == buffId) {
                DetachBuff(m_BuffList[cnt], false, true);
            }
            else {
                ++cnt;
            }
        }
    }


    /// <summary> バフを外す(全部) </summary>
    /// <param name="isEffectTimeUp"> 消滅前バフ終了演出するかどうか(時間制のみ) </param>
    /// <param name="isWeek"> 撤退だけとかは消したくないね </param>
    public void DetachBuff(BattleBuffData buff, bool isEffectTimeUp = false, bool isWeek = true, bool isFastDelete = false) {
        // An entry that is not in the list still goes through every step below, including sounds
        // and owner notification.
        m_BuffList.Remove(buff);

        EnableTopPriorityEffect();

        if (m_Parent != null && buff.BuffVo != null && buff.BuffVo.end_se_id.IsNullOrNullStringOrEmpty() == false) {
            SQ_BattleCtrl.Instance.SoundManager.PlaySe(buff.BuffVo.end_se_id, m_Parent.transform.position);
        }

        if (m_Parent != null) {
            // バフの終了
            m_Parent.OnDetachBuff(buff, true, isEffectTimeUp: isEffectTimeUp, isFastDelete: isFastDelete);
        }

        // Each kamewari removal is counted; outside code reads or resets the number through
        // KamewariDetachBuffCount.
        if (buff.BuffId == BattleDefine.BUFF_ID.KAMEWARI_VOMIT){
            m_KamewariDetachBuffCount++;
        }

        // 強制モーションチェンジの場合
        if (buff.BuffId == BattleDefine.BUFF_ID.FORCE_MOTION_CHAMGE){
            // Set only here and never cleared by this class; outside code clears it through the
            // property.
            m_IsForceMotionChange = true;
        }

        // バフ解除時発動バフがある場合
        if (buff.BuffVo != null && buff.BuffVo.cancel_on_detach != 0){
            // Removal can cascade: the group named by cancel_on_detach is detached with this
            // buff's cancel condition and root attacker, and each of those removals may cascade
            // again.
            this.DetachBuff(buff.BuffVo.cancel_on_detach, (BattleDefine.BUFF_CANCEL_CONDITION)buff.BuffVo.cancel_group_condition, buff.RootAttacker);
        }
    }

    /// <summary>
    /// Removes only timed entries (EffectTime above 0), keeping permanent ones such as those
    /// attached with the default time of -1.
    /// </summary>
    public void DetachBuffOnDeadEnd() {
        for (int i = 0; i < m_BuffList.Count; ) {
            BattleBuffData buff = m_BuffList[i];
            if (buff.EffectTime > 0) {
                DetachBuff(buff, false, true);
            }
            else {
                ++i;
            }
        }
    }

    /// <returns> true==敵のバフを解除できた </returns>
    public bool DetachBuffOnClearSkill() {
        // Only timed entries whose root attacker is not a friend of this character are removed;
        // entries with no root attacker, or on a holder without a parent, stay.
        var returnResult = false;
        for (int i = 0; i < m_BuffList.Count; i++) {
            BattleBuffData buff = m_BuffList[i];
            if (0 < buff.EffectTime) { // 時間で終了するバフだけが対象
                if ( buff.RootAttacker != null
                        && m_Parent != null
                        && !( BattleDefine.REGION_Extension.IsFriend(buff.RootAttacker.Region, m_Parent.Region) ) ) { // 敵のバフはすべて解除
                    // NOTE:消えるときの後始末演出用に1frame delay
                    DetachBuff(buff, false, false, true);
                    returnResult = true;
                    // Setting -1 restarts the scan at 0 after the loop increment, since the
                    // removal may have cascaded and shortened the list.
                    i = -1;
                }
            }
        }
        return returnResult;
    }

    /// <summary> バフ条件で変更されるバフがあるかも </summary>
    public void OnConditionChangeFromChara(BattleDefine.BUFF_CONDITION cond) {
        // Each entry tied to this condition type re-evaluates its enabled state against the owner.
        for (int i = 0; i < m_BuffList.Count; i++) {
            if (m_BuffList[i].ConditionType == cond) {
                m_BuffList[i].SetEnableCondition(m_Parent);
            }
        }
    }
    /// <summary>
    /// Called from Update when an entry reports a condition change; the owner receives the entry
    /// and its new enabled state, so m_Parent must be set.
    /// </summary>
    private void OnConditionChange(BattleBuffData buff) {
        m_Parent.ConditionChangeBuff(buff, buff.EnableCondition);
    }
    public void OnSetNpcFromChara() {
        // Forwards the switch to NPC control to every entry, enabled or not.
        for (int i = 0; i < m_BuffList.Count; i++) {
            m_BuffList[i].OnSetNpc();
        }
    }


    /// <summary> ドレインバフ差分書式で値の加算量を計算 バフの表示特殊用 </summary>
    public float GetBuffDefaultParamSum(BattleDefine.BUFF_ID buffId) {
        // Sums DefaultParam rather than the current Param, counting only enabled entries.
        float sum = 0.0f;
        for (int i = 0; i < m_BuffList.Count; i++) {
            var buffData = m_BuffList[i];
            if (buffData.BuffId == buffId && buffData.EnableCondition) {
                sum += buffData.DefaultParam;
            }

        }
        return sum;
    }


    /// <summary> valを減らす </summary>
    public float SubBuffParam(BattleDefine.BUFF_ID buffId, float val = 1f) {
        // Spends val across enabled entries of this id in list order: entries 3 and 5 with val 4
        // end at 0 and 4 and return 0, while val 10 leaves both at 0 and returns 2. The owner is
        // told after each change, so m_Parent must be set.
        for (int i = 0; i < m_BuffList.Count; i++) {
            BattleBuffData buffData = m_BuffList[i];
            if (buffData.BuffId == buffId && buffData.EnableCondition) {
                if (val <= buffData.Param) {
                    buffData.Param -= val;
                    val = 0;
                    m_Parent.ChangeBuffParam(buffData); // BuffDataを正確に見つけるために、Param変化する瞬間にキャラクターに計算を頼む
                    break;
                }
                val -= buffData.Param;
                buffData.Param = 0;
                m_Parent.ChangeBuffParam(buffData); // BuffDataを正確に見つけるために、Param変化する瞬間にキャラクターに計算を頼む
            }
        }

        // After spending, every entry that reports IsParamEnd is detached, whatever its id.
        for (int cnt = 0; cnt < m_BuffList.Count; ) {
            if (m_BuffList[cnt].IsParamEnd) {
                DetachBuff(m_BuffList[cnt], false, true);
            }
            else {
                ++cnt;
            }
        }

        // The unspent remainder; 0 when the entries covered the whole amount.
        return val;
    }


    //
    // バフの効果量計算
    //

    /// <summary> 効果量を足し算で計算 </summary>
    /// <param name="attenuationRate"> 同一IDバフを持っていたら減衰になる（テンション系用） </param>
    public float GetBuffParamSum(BattleDefine.BUFF_ID buffId, float attenuationRate = 1.0f) {
        // Positive values are summed first and negative ones second; zero values and disabled
        // entries never count.
        float sum = 0.0f;
        // バフの加算
        for (int i = 0; i < m_BuffList.Count; i++) {
            var buffData = m_BuffList[i];
            if (buffData.BuffId == buffId && buffData.Param > 0 && buffData.EnableCondition) {
                float paramTemp = buffData.Param;
                // 減衰
                if (attenuationRate != 1.0f) {
                    // Positives are attenuated once per earlier entry with the same master record:
                    // three entries of 10 at rate 0.5 give 10 + 5 + 2.5 = 17.5.
                    for (int ii = 0; ii < i; ii++) {
                        if (buffData.BuffVo == m_BuffList[ii].BuffVo) {
                            paramTemp *= attenuationRate;
                        }
                    }
                }
                sum += paramTemp;
            }
        }
        // デバフの負数加算
        for (int i = 0; i < m_BuffList.Count; i++) {
            var buffData = m_BuffList[i];
            if (buffData.BuffId == buffId && buffData.Param < 0 && buffData.EnableCondition) {
                float paramTemp = buffData.Param;
                if (attenuationRate != 1.0f) {
                    // Negatives are attenuated at most once because of the break: three entries of
                    // -10 at rate 0.5 give -10 - 5 - 5 = -20.
                    for (int ii = 0; ii < i; ii++) {
                        if (buffData.BuffVo == m_BuffList[ii].BuffVo) {
                            paramTemp *= attenuationRate;
                            break;
                        }
                    }
                }
                sum += paramTemp;
            }
        }

        // Note : Cap系の制限をかける
        // =======================

        var buffCapVO = buff_cap_mast_Proxy.Get_buff_cap_mast_VO_From_Buff_id((int)buffId);
        // cap_type 0 or 2 clamps the total to at most cap, and 1 or 2 to at least down_cap; with
        // cap 50 and down_cap -30, 70 becomes 50 and -40 becomes -30. An id with no cap record is
        // returned unclamped.
        if(buffCapVO != null) {
            if( buffCapVO.cap_type == (int)BUFF_CAP_STATUS.UP_CAP_ONLY
            ||  buffCapVO.cap_type == (int)BUFF_CAP_STATUS.UP_AND_DOWN_CAP ) {
                sum = Mathf.Min(sum, buffCapVO.cap);
            }
        }
        if(buffCapVO != null) {
            if( buffCapVO.cap_type == (int)BUFF_CAP_STATUS.DOWN_CAP_ONLY
            ||  buffCapVO.cap_type == (int)BUFF_CAP_STATUS.UP_AND_DOWN_CAP ) {
                sum = Mathf.Max(sum, buffCapVO.down_cap);
            }
        }
        return sum;
    }

    /// <summary> 効果量を足し算で計算 その100パーセント分を1として乗算で出力 </summary>
    public float GetBuffParamSumMul(BattleDefine.BUFF_ID buffId, float attenuationRate = 1.0f) {
        // A summed 30 gives 1.3 and -20 gives 0.8; caps and attenuation apply before the
        // conversion.
        return 1.0f + GetBuffParamSum(buffId, attenuationRate) / 100.0f;
    }

    /// <summary> 効果量を掛け算で計算 その100パーセント分を1として乗算で出力 </summary>
    public float GetBuffParamMul(BattleDefine.BUFF_ID buffId) {
        // Each enabled entry compounds: 20 and 10 give 1.2 * 1.1 = 1.32. No caps apply, and no
        // matching entry gives 1.
        float rate = 1.0f;
        for (int i = 0; i < m_BuffList.Count; i++) {
            var buffData = m_BuffList[i];
            if (buffData.BuffId == buffId && buffData.EnableCondition) {
                rate *= (1.0f + buffData.Param / 100.0f);
            }
        }
        return rate;
    }

    /// <summary> 効果量を掛け算で計算 その1倍分を1として乗算出力 </summary>
    public float GetBuffParamMulZeroStart(BattleDefine.BUFF_ID buffId) {
        // Each Param is read as a percent of the whole: 150 and 200 give 1.5 * 2 = 3.0, a single 0
        // gives 0, and no matching entry gives 1.
        float rate = 1.0f;
        for (int i = 0; i < m_BuffList.Count; i++) {
            var buffData = m_BuffList[i];
            if (buffData.BuffId == buffId && buffData.EnableCondition) {
                rate *= buffData.Param / 100.0f;
            }
        }
        return rate;
    }

    //
    // バフの効果量計算 汎用メソッド(足し算しか対応できない)
    //
    /// <summary> 汎用(足し算しか対応できない) バフの効果量を足して条件に基づいた値を返して初期化 </summary>
    public float PopBuffStackParamSum(BattleDefine.BUFF_ID buffId) {
        // Adds the PopStackParam result of every enabled entry with this id; the slip damage
        // methods turn this total into damage.
        float sum = 0.0f;
        for (int i = 0; i < m_BuffList.Count; i++) {
            var buffData = m_BuffList[i];
            if (buffData.BuffId == buffId && buffData.EnableCondition) {
                sum += buffData.PopStackParam();
            }
        }
        return sum;
    }

    /// <summary> 汎用(足し算しか対応できない) バフの効果量を足して条件に基づいた値を返して初期化 基準間隔以上のあったとき</summary>
    public float PopBuffIntervalStackParamSum(BattleDefine.BUFF_ID buff_id) {
        // Same as the stack sum but through PopIntervalStackParam.
        float sum = 0.0f;
        for (int i = 0; i < m_BuffList.Count; i++) {
            var buffData = m_BuffList[i];
            if (buffData.BuffId == buff_id && buffData.EnableCondition) {
                sum += buffData.PopIntervalStackParam();
            }
        }
        return sum;
    }

    //
    // バフ単体のエフェクトをリセット
    //
    public void EffectReset(BattleDefine.BUFF_ID buff_id) {
        // Resets effects on every entry of this id, disabled ones included.
        for (int i = 0; i < m_BuffList.Count; i++) {
            var buffData = m_BuffList[i];
            if (buffData.BuffId == buff_id) {
                buffData.EffectReset();
            }
        }
    }


    /// <summary> Idでバフを持っているかどうか </summary>
    public bool IsBuff(BattleDefine.BUFF_ID buffId) {
        // Counts only enabled entries, so a present but disabled buff reports false.
        return m_BuffList.Exists(x => (x.BuffId == buffId && x.EnableCondition));
    }
    
    /// <summary> BUFF のマシターデータを指定して、Bufを持っているかどうか </summary>
    public bool IsBuff( battle_buff_mast_VO buffVo ) {
        // Matches the master record by reference and ignores EnableCondition.
        for( int i = 0; i < m_BuffList.Count; ++i ) {
            BattleBuffData data = m_BuffList[i];
            if( data.BuffVo == buffVo ) {
                return true;
            }
        }
        return false;
    }

    /// <summary> このクラスでは無効状態でもバフを見つける</summary>
    private bool CheckBuff(BattleDefine.BUFF_ID buffId) {
        // Unlike IsBuff, this also finds disabled entries.
        return m_BuffList.Find(x => x.BuffId == buffId) != null;
    }

    /// <summary> 残り時間最小のBuffDataを取得 </summary>
    public BattleBuffData GetBuffDataTimeMin(BattleDefine.BUFF_ID buffId) {
        // Ties keep the earlier entry because the comparison is strict; an enabled permanent entry
        // with time -1 counts as the smallest remaining time.
        BattleBuffData res = null;
        for (int i = 0; i < m_BuffList.Count; i++) {
            var buffData = m_BuffList[i];
            if (buffData.BuffId == buffId && buffData.EnableCondition) {
                if (res == null || res.EffectTime > buffData.EffectTime) {
                    res = buffData;
                }
            }
        }
        return res;
    }

    /// <summary> 残り時間最小を取得 </summary>
    public float GetBuffTimeMin(BattleDefine.BUFF_ID buffId) {
        BattleBuffData data = GetBuffDataTimeMin(buffId);
        // -1 means no enabled entry with this id exists.
        return data != null ? data.EffectTime : -1.0f;
    }

    /// <summary> 残り時間最小に更新されたバフの経過時間を取得 </summary>
    public float GetBuffUpdateTimeMin(BattleDefine.BUFF_ID buffId) {
        BattleBuffData data = GetBuffDataTimeMin(buffId);
        // Elapsed time of that entry: a default of 10 with 7 left gives 3.
        return data != null ? (data.DefaultEffectTime - data.EffectTime) : -1.0f;
    }

    /// <summary> 残り時間最小の割合を取得 </summary>
    public float GetBuffTimeRateMin(BattleDefine.BUFF_ID buffId) {
        BattleBuffData data = GetBuffDataTimeMin(buffId);
        // Remaining fraction: 3 left of 10 gives 0.3.
        return data != null ? (data.EffectTime / data.DefaultEffectTime) : -1.0f;
    }

    public void ChargeMax() {
        // Passes the request to every entry regardless of id or enabled state.
        for (int i = 0; i < m_BuffList.Count; i++) {
            m_BuffList[i].ChargeMax();
        }
    }
    
    /// <summary>
    /// While false, EnableTopPriorityEffect returns at once, so list changes leave effects and
    /// BodyColor unchanged.
    /// </summary>
    private bool m_IsVisible = true;

    public void ShowBuffEffect(bool isShow) {
        m_IsVisible = isShow;
        // 表示したい場合は十分
        if (isShow) {
            // Showing relies on the priority pass, so only the winning effect and always-shown
            // ones reappear.
            EnableTopPriorityEffect();
            return;
        }

        // Hiding turns off every effect, always-shown ones included, and leaves BodyColor as it
        // was.
        for (int i = 0; i < m_BuffList.Count; i++) {
            BattleBuffData buff = m_BuffList[i];
            if (buff != null){
                if (buff.StartEffect != null){
                    buff.StartEffect.ShowEffect(isShow);
                }
                if (buff.LoopEffect != null){
                    buff.LoopEffect.ShowEffect(isShow);
                }
            }
        }
    }
    /// <summary>
    /// Always-shown entries are forced visible and tint the body; the rest compete, only the winner
    /// may show its effect and all other competitors are hidden.
    /// </summary>
    private void EnableTopPriorityEffect() {
        if (!m_IsVisible) return;

        int maxEffectPriority = -1;
        int maxEffectPriorityIndex = -1;

        Color tempColor = Color.white;
        for (int i = 0; i < m_BuffList.Count; ++i) {
            var buffData = m_BuffList[i];

            // 常時表示バフは 優先度競争に勝っても、GameObject.SetActiveする
            if (buffData.NoHide) {
                // Colours multiply per component, alpha included: (1, 0.5, 1, 1) with a winner of
                // (0.8, 1, 1, 1) gives (0.8, 0.5, 1, 1).
                tempColor *= buffData.BodyColor;

                if (buffData.StartEffect != null && !buffData.StartEffect.gameObject.activeSelf) {
                    buffData.StartEffect.ShowEffect(true);
                }

                if (buffData.LoopEffect != null && !buffData.LoopEffect.gameObject.activeSelf) {
                    buffData.LoopEffect.ShowEffect(true);
                }
                continue;
            }

            // priorityが大きい、もしくはBuff時間が短い
            if (maxEffectPriority < buffData.BuffVo.effect_priority) {
                // Higher effect_priority wins; on a tie the entry with less elapsed time wins, so
                // elapsed 1 beats elapsed 4 and the most recently started or refreshed buff of
                // equal rank is shown.
                maxEffectPriority = buffData.BuffVo.effect_priority;
                maxEffectPriorityIndex = i;
            }
            if (maxEffectPriority == buffData.BuffVo.effect_priority) {
                if (m_BuffList[maxEffectPriorityIndex].DefaultEffectTime - m_BuffList[maxEffectPriorityIndex].EffectTime  >   buffData.DefaultEffectTime - buffData.EffectTime) {
                    maxEffectPriorityIndex = i;
                }
            }

            // Every competitor, the winner included, is counted once per pass; the winner's
            // increment is undone below, so HideCount grows only for passes an entry loses.
            buffData.HideCount++;
        }

        if (maxEffectPriorityIndex >= 0) {
            // 優先度最大が見つかった
            BattleBuffData buff = m_BuffList[maxEffectPriorityIndex];
            buff.HideCount--;
            // The winner shows both effects only when its count is 0 or less; an entry that lost
            // earlier passes keeps its start effect hidden and shows its loop effect advanced to
            // the next animation.
            if (buff.HideCount <= 0) {
                if (buff.StartEffect != null) {
                    buff.StartEffect.ShowEffect(true);
                }
                if (buff.LoopEffect != null) {
                    buff.LoopEffect.ShowEffect(true);
                }
            }
            else {
                // 評価中は1frame目の強制表示をしない
                if (buff.StartEffect != null) {
                    buff.StartEffect.ShowEffect(false);
                }
                
                if (buff.LoopEffect != null) {
                    // ループ用の表示で 間隔秒未満の残り秒数だと、すぐに色が切り替わる可能性があるので、事前に切り替えておく
                    buff.LoopEffect.SetNextLoopAnim();
                    buff.LoopEffect.ShowEffect(true);
                }
            }
            // The product of always-shown colours and the winner's colour; with no competitor it
            // is the always-shown product alone, or white for an empty list.
            BodyColor = tempColor * buff.BodyColor;
        }
        else {
            // 優先度最大が見つからなかった
            BodyColor = tempColor;
        }

        // Hides the effects of every competing entry except the winner.
        for (int i = 0; i < m_BuffList.Count; i++) {
            var buffData = m_BuffList[i];
            // 常時表示バフは 上で処理済みなので無視
            if (buffData.NoHide) continue;
            // 優先度最大が見つかっている場合はスルー
            if (i == maxEffectPriorityIndex) continue;

            // 優先度最大ではないので、非表示
            if (buffData.StartEffect != null) {
                buffData.StartEffect.ShowEffect(false);
            }
            if (buffData.LoopEffect != null) {
                buffData.LoopEffect.ShowEffect(false);
            }
        }
    }

    /// <summary> バフエフェクトからバフを取得 </summary>
    public bool IsBuffEffect(BattleEffectBase effect) {
        // Compares the effect reference against both effect slots of every entry.
        if (effect == null) return false;
        for (int i = 0; i < m_BuffList.Count; i++) {
            if (m_BuffList[i].StartEffect == effect || m_BuffList[i].LoopEffect == effect) {
                return true;
            }
        }
        return false;
    }

    /// <summary> 汎用(足し算しか対応できない) 次のバフの効果量を足して条件に基づいた値を返して初期化 減算</summary>
    private void DirectSlipDamage(BattleDefine.BUFF_ID buffId) {
        // Gated on the entry with the least remaining time: if it has no stack ready, nothing is
        // popped from any entry this frame.
        BattleBuffData buff = GetBuffDataTimeMin(buffId);
        if (buff == null) return;
        if (!buff.IsStackParam) return;
        float val = PopBuffStackParamSum(buffId);
        // Only a positive total deals damage, a dead owner takes none, and the damage is shown.
        if (val > 0 && !m_Parent.IsDead) {
            this.SlipDamage(val, true);
        }
    }

    /// <summary> HP割合ダメージ 汎用(足し算しか対応できない) 次のバフの効果量を足して条件に基づいた値を返して初期化 減算</summary>
    private void RateSlipDamage(BattleDefine.BUFF_ID buffId) {
        // Same gate as DirectSlipDamage; the popped total is a percent of MaxHp, so 5 on 2000 max
        // HP deals 100, applied as invisible damage.
        BattleBuffData buff = GetBuffDataTimeMin(buffId);
        if (buff == null) return;
        if (!buff.IsStackParam) return;
        if (!m_Parent.IsDead) {
            float val = PopBuffStackParamSum(buffId) / 100.0f;
            this.SlipDamage(m_Parent.MaxHp * val, false);
        }
    }
    /// <summary>
    /// Builds an attack with no attacker, aimed at half the owner's body height, and passes the
    /// amount through DamageAtHpRateGuts before applying it.
    /// </summary>
    private void SlipDamage(float damage, bool isShowDamage) {
        BattleDamageUtili.DamageResult damageRes = new BattleDamageUtili.DamageResult();
        damageRes.m_Damage = damage;

        BattleAttackData attackData;
        if (isShowDamage) {
            // ConstPower is set on the object returned by BattleAttackData.SlipDamage or
            // InvisibleSlipDamage.
            attackData = BattleAttackData.SlipDamage;
        }
        else {
            attackData = BattleAttackData.InvisibleSlipDamage;
        }
        attackData.ConstPower = damage;
        var arg = new BattleCharacterBase.DamageArg(
            attacker: null,
            attackData: attackData,
            battleSkill: null,
            hitPoint: m_Parent.transform.position + Vector3.up * m_Parent.BodyHeight / 2f,
            res: damageRes,
            knockRate: 1.0f,
            slipDamage: true
            );

        // ダメージ計算も行い、行動不能ダメージ削減
        arg.DamageRes.m_Damage = BattleDamageUtili.DamageAtHpRateGuts(m_Parent, damage, arg.AttackData.IsHeal);

        m_Parent.Damage(arg);
    }

    /// <summary>
    /// カウントダウンタイプを持つバフが存在するか調べる.
    /// </summary>
    /// <param name="countDownType">カウントダウンタイプ</param>
    /// <returns>カウントダウンタイプのバフを持っているか.持ってる場合はtrue.</returns>
    public bool GetBuffByCountDownType(BattleDefine.BUFF_COUNT_DOWN countDownType) {
        // Ignores id and EnableCondition; any entry with this countdown type counts.
        for (int i = 0; i < m_BuffList.Count; i++) {
            if (m_BuffList[i].CountDownType == countDownType) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 生成中のエフェクトと同一チェック
    /// </summary>
    /// <param name="effect">チェック対象エフェクト</param>
    /// <returns></returns>
    public BattleBuffData GetSameEffectBuffData(BattleEffectBase effect) {
        // Returns the first entry whose start or loop effect is this object; the null checks keep
        // a null effect from matching an empty slot.
        for (var i = 0; i < BuffList.Count; i++) {
            if (BuffList[i].StartEffect != null && BuffList[i].StartEffect == effect) {
                return BuffList[i];
            }
            if (BuffList[i].LoopEffect != null && BuffList[i].LoopEffect == effect) {
                return BuffList[i];
            }
        }
        return null;
    }

    /// <summary> Update無いで BUFFによる状態異常を更新 </summary>
    public void Update(bool isBackGround = false) {
        for (int i = 0; i < m_BuffList.Count; i++) {
            // Each entry reports one result; after a removal i is decremented so the entry that
            // moved into this slot is still updated this frame.
            BattleBuffData.UPDATE_RESULT res = m_BuffList[i].Update(m_Parent, isBackGround);
            if (res == BattleBuffData.UPDATE_RESULT.REMOVE) {
                DetachBuff(m_BuffList[i], false, true);
                i--;
            }
            else if (res == BattleBuffData.UPDATE_RESULT.COND_CHANGE) {
                OnConditionChange(m_BuffList[i]);
            }
            else if (res == BattleBuffData.UPDATE_RESULT.TIME_UP_REMOVE) {
                // Time-up removals pass isEffectTimeUp as true so the owner can play an end
                // effect; plain removals do not.
                DetachBuff(m_BuffList[i], true, true);  // 時間切れの場合は終了エフェクトを表示
                i--;
            }
        }

        // Slip damage runs after the entry updates, so entries removed this frame no longer
        // contribute; HP-rate damage is applied before burning.
        if (IsBuff(BattleDefine.BUFF_ID.RATE_SLIP_DAMAGE)) {
            RateSlipDamage(BattleDefine.BUFF_ID.RATE_SLIP_DAMAGE);
        }

        // スリップダメージは一番残り時間の短いやつだけをみて終了を判定する
        if (IsBuff(BattleDefine.BUFF_ID.BURNING)) {
            DirectSlipDamage(BattleDefine.BUFF_ID.BURNING);
        }
    }

    /// <summary> キャップ系のステータス状態  RemarksTable の　cap_type </summary>
    private enum BUFF_CAP_STATUS {
        UP_CAP_ONLY = 0,       // 上限制限のみ
        DOWN_CAP_ONLY = 1,      // 下限制限のみ
        UP_AND_DOWN_CAP = 2,    // 上限、下限制限
    }

}
