/*
 * Holds one attack hit definition built from an attack_VO master row, together with its optional
 * skill, and answers battle questions about it. The constructor copies and converts the row: it
 * resolves buff ids, turns the string "null" into a real null, maps special shape codes and splits
 * the hit-stop sign into a flag. Most queries go through Characteristic, which ORs the attack's
 * own flags with the skill's, so a flag set on either side counts. Several properties read
 * sentinel values of EndTime and MaxHitNum instead of separate fields. The static slip-damage
 * properties build minimal instances through the private constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// ----------------------------------------------------------------
/// <summary>
/// 攻撃判定情報
/// </summary>
/// ----------------------------------------------------------------
public class BattleAttackData
{
#region インナークラス

    /// <summary>
    /// 攻撃時に与えるバフ情報
    /// </summary>
    public class BattleAttackBuffData
    {

        /// <summary>
        /// The constructor fills this with a plain cast of buff_param_type, so the integer column
        /// must match these values: 0 is NORMAL, 1 CHARACTER_ATTACK and 2 MINUS_NORMAL.
        /// </summary>
        public enum BUFF_PARAM_TYPE
        {
            NORMAL = 0,         // そのまま使用
            CHARACTER_ATTACK,   // キャラの攻撃力に効果になるようにする
            MINUS_NORMAL,       // -を補正する用(-にすると+になってしまうため)
        }

        /// <summary>バフマスタ情報</summary>
        public battle_buff_mast_VO BuffVo { get; set; }

        /// <summary>パラム値タイプ</summary>
        public BattleAttackData.BattleAttackBuffData.BUFF_PARAM_TYPE ParamType { get; set; }

        /// <summary>パラム倍率</summary>
        public float Param { get; set; }

        /// <summary>効果時間</summary>
        public float EffectTime { get; set; }
    }
#endregion

#region データフィールド
    /// <summary>攻撃ベース情報インデックス</summary>
    public int Index;

    public int UqId;    // ユニーク Id

    /// <summary>ID</summary>
    public int Id;

    /// <summary>攻撃終了時間</summary>
    public float EndTime;

    /// <summary>攻撃力（ガードなし）</summary>
    public float Power;

    /// <summary>固定ダメージ</summary>
    public float ConstPower;

    /// <summary>クリティカル率</summary>
    public float Critical;

    /// <summary>攻撃時に与えるバフ</summary>
    public List<BattleAttackBuffData> Buffs;

    /// <summary>ターゲット方向</summary>
    BattleDefine.REGION TargetRegion;

    /// <summary>攻撃形状の対象</summary>
    public BattleDefine.SHAPE_TARGET ShapeTarget;

    /// <summary>実体としての形状情報</summary>
    public BattleShape Shape;

    /// <summary>最大ヒット数</summary>
    public int MaxHitNum;

    /// <summary>被ダメージモード</summary>
    public BattleDefine.CHARA_MODE DamageMode;

    /// <summary>被ダメージモード</summary>
    public BattleDefine.DAMAGE_RETURN_TYPE DamageReturn;

    /// <summary>被ダメージ後補正をかけてからの時間</summary>
    public float DamageTime;

    /// <summary>被ダメージ後補正情報</summary>
    public float DamageMoveX;
    /// <summary>
    /// Normally Y and Z are the vector's own components. When the random-angle flag is set,
    /// RandomDamegeMove uses them instead as degree offsets added to the random Y and Z rotation.
    /// </summary>
    public float DamageMoveY;
    public float DamageMoveZ;

    /// <summary>ヒットストップ</summary>
    public float HitStopTime;
    /// <summary>
    /// ヒットストップ対象者のみ適用する
    /// HitStopTime マイナス指定の場合にオンを設定する
    /// </summary> 
    public bool IsHitStopTargetOnly;

    /// <summary>HitStop中トランスフォームバイブレーション</summary>
    public float CharaVib;

    /// <summary>ヒット時に表示するエフェクトのパス</summary>
    public string HitEffect;

    /// <summary>エフェクトの向き</summary>
    public float HitEffectAngle;

    /// <summary>ヒット時に鳴らすSEのパス</summary>
    public string HitSe;

    /// <summary>ヒット音のピッチ</summary>
    public float HitSePitch;

    /// <summary>HitStop中 カメラシェイク</summary>
    public float CameraVib;

    /// <summary>HitStop中 カメラシェイク時間</summary>
    public float CameraVibTime;

    /// <summary>
    /// Only the constructor fills this, by splitting the comma-separated column. It stays null when
    /// that column fails the IsNullOrNullStringOrEmpty check.
    /// </summary>
    public string[] attack_elements { private set; get; }

    /// <summary>反射する弾専用</summary>
    public BattleAttackData m_BodyBullet;

    /// <summary> 奥の壁ダメージの有効判定情報 </summary>
    public BattleAttackData m_WallDamage;

    /// <summary> 奥の壁ダメージ 通った場合のダメージ終了情報 </summary>
    public BattleAttackData m_WallDamageFieldOn;

    /// <summary>地面ダメージの有効判定情報</summary>
    public BattleAttackData m_GroundDamage;

    /// <summary>カメラ左右端の壁ダメージの有効判定情報</summary>
    public BattleAttackData m_CameraSideDamage;

    /// <summary>スキル実体</summary>
    public BattleSkill SkillData;

    /// <summary>
    /// The attack's own flags from ConvCharacteristic, read through Characteristic, which adds the
    /// skill's flags.
    /// </summary>
    BattleDefine.ATTACK_CHARACTERISTIC m_Characteristic;
    /// <summary>
    /// Filled through the out parameter of the same ConvCharacteristic call and returned unchanged
    /// by OtherCharacteristic.
    /// </summary>
    List<string> m_OtherCharacteristic;
#endregion

#region プロパティ


    /// <summary>エンドレス攻撃判定か</summary>
    public bool IsEndress
    {
        get
        {
            // Uses an exact float comparison against -1, unlike the other EndTime sentinels, which
            // use Mathf.Approximately.
            return EndTime == -1f;
        }
    }

    /// <summary>被ダメージ後補正情報</summary>
    public Vector3 DamageMove
    {
        get
        {
            // This is the same flag test as in RandomDamegeMove, so the random branch always sees
            // the flag set and applies its spread.
            if (IsRandomDamageMove)
            {
                Vector3 move = RandomDamegeMove;
                return move;
            }
            else
            {
                return new Vector3(DamageMoveX, DamageMoveY, DamageMoveZ);
            }
        }
    }

    /// <summary>ランダムに角度のついたダメージベクトル</summary>
    public Vector3 RandomDamegeMove
    {
        get
        {
            // ばらつきの最大 15 度
            Vector3 rand = Vector3.zero;
            // Builds Euler angles in degrees (0, random ±15 + DamageMoveY, random ±15 +
            // DamageMoveZ) and rotates (DamageMoveX, 0, 0) by them, so only X sets the length.
            // Example: X = 4, Y = Z = 0, rolls of 10 and 0 give the X-axis vector turned 10
            // degrees about Y, still of length 4. Without the flag the angles stay zero and the
            // result is (DamageMoveX, 0, 0).
            if ((Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.DAMAGE_MOVE_RANDOM_ANGLE_YZ_15) == BattleDefine.ATTACK_CHARACTERISTIC.DAMAGE_MOVE_RANDOM_ANGLE_YZ_15)
            {
                // ばらつきの最大 15 度
                rand.y = UnityEngine.Random.Range(-15.0f, 15.0f) + DamageMoveY;
                rand.z = UnityEngine.Random.Range(-15.0f, 15.0f) + DamageMoveZ;
            }

            // クォータニオンにすれば全方向に角度が変化できる
            return Quaternion.Euler(rand) * new Vector3(DamageMoveX, 0.0f, 0.0f);
        }
    }

    /// <summary>
    /// 壁ダメージ情報
    /// 壁ダメージが通った場合は null を返す
    /// </summary>
    public BattleAttackData WallDamageOld
    {
        get
        {
            // WallDamageOld and WallDamage2 split m_WallDamage by its EndTime. When that EndTime
            // is about -15, only WallDamage2 returns it; otherwise only WallDamageOld does. Both
            // return null when m_WallDamage is null.
            if (WallDamage2 != null) { return null; }
            return m_WallDamage;
        }
    }

    /// <summary>壁ダメージが通ったか</summary>
    public BattleAttackData WallDamage2
    {
        get
        {
            if (m_WallDamage != null && Mathf.Approximately(m_WallDamage.EndTime, -15f)) { return m_WallDamage; }
            return null;
        }
    }

    /// <summary>特殊効果</summary>
    public BattleDefine.ATTACK_CHARACTERISTIC Characteristic
    {
        get
        {
            // A bitwise OR, so the skill can add flags but never clear the attack's own. With no
            // skill, only m_Characteristic counts.
            if (SkillData != null)
            {
                return m_Characteristic | SkillData.Characteristic;
            }

            return m_Characteristic;
        }
    }

    /// <summary>
    /// 特殊効果外要素
    /// </summary>
    public List<string> OtherCharacteristic
    {
        get
        {
            return this.m_OtherCharacteristic;
        }
    }

    /// <summary>当たり判定が消されているか</summary>
    public bool IsNoDamage
    {
        get
        {
            // True only when none of SWITCH_ATTACK, INVISIBLE_FINISH or DESTROY_BLOCK_BOX is set
            // and both Power and ConstPower are zero or negative. Any one of those flags keeps the
            // hit active even with no power.
            return
                (Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.SWITCH_ATTACK) != BattleDefine.ATTACK_CHARACTERISTIC.SWITCH_ATTACK &&
                (Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.INVISIBLE_FINISH) != BattleDefine.ATTACK_CHARACTERISTIC.INVISIBLE_FINISH &&
                (Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.DESTROY_BLOCK_BOX) != BattleDefine.ATTACK_CHARACTERISTIC.DESTROY_BLOCK_BOX &&
                (Power <= 0 && ConstPower <= 0);
        }
    }

    /// <summary>ダメージを見せるか</summary>
    public bool IsShowDamage
    {
        get
        {
            // Damage is hidden when any of INVISIBLE_FINISH, INVISIBLE_ATTACK or DESTROY_BLOCK_BOX
            // is set, so InvisibleSlipDamage never shows its damage.
            return
                (Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.INVISIBLE_FINISH) != BattleDefine.ATTACK_CHARACTERISTIC.INVISIBLE_FINISH &&
                (Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.INVISIBLE_ATTACK) != BattleDefine.ATTACK_CHARACTERISTIC.INVISIBLE_ATTACK &&
                (Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.DESTROY_BLOCK_BOX) != BattleDefine.ATTACK_CHARACTERISTIC.DESTROY_BLOCK_BOX;
        }
    }

    /// <summary>回復攻撃</summary>
    public bool IsHeal
    {
        get
        {
            // Any one of the four flags is enough, so CLEAR_DEBUFF alone also makes the attack
            // count as a heal.
            return
                (Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.HEAL_HP) == BattleDefine.ATTACK_CHARACTERISTIC.HEAL_HP ||
                (Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.HEAL_SPE) == BattleDefine.ATTACK_CHARACTERISTIC.HEAL_SPE ||
                (Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.HEAL_SKILL) == BattleDefine.ATTACK_CHARACTERISTIC.HEAL_SKILL ||
                (Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.CLEAR_DEBUFF) == BattleDefine.ATTACK_CHARACTERISTIC.CLEAR_DEBUFF;
        }
    }

    /// <summary>スーパーアーマー無効化</summary>
    public bool IsArmorless
    {
        get
        {
            return (Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.ARMORLESS) == BattleDefine.ATTACK_CHARACTERISTIC.ARMORLESS;
        }
    }

    /// <summary>
    /// レイドボス用スーパーアーマー無効化
    /// </summary>
    /// <param name="target">ターゲット</param>
    /// <returns>結果</returns>
    public bool CheckRaidArmorless(BattleCharacterBase target)
    {
        // Depends only on the RAID_ARMORLESS flag; target is accepted but not read.
        return (Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.RAID_ARMORLESS) == BattleDefine.ATTACK_CHARACTERISTIC.RAID_ARMORLESS;
    }

    /// <summary>スーパーアーマー無効化チェック</summary>
    /// <param name="target">ターゲット</param>
    /// <param name="isTargetBuff">ターゲットのバフ情報がスーパアーマー無効化対象か　デフォルトTrue</param>
    /// <returns>スーパーアーマー無効化効果の対象か</returns>
    public bool CheckArmorless(BattleCharacterBase target, bool isTargetBuff = true)
    {
        //以下の条件は無条件でスーパーアーマー無効化
        if (IsArmorless || CheckRaidArmorless(target))
        {
            return true;
        }
        // ターゲットがダウン状態か動作無効中なら、省スーパーアーマー発動
        if ((Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.DOWN_AND_MOTION_INVALID_ARMORLESS) == BattleDefine.ATTACK_CHARACTERISTIC.DOWN_AND_MOTION_INVALID_ARMORLESS
            && target != null)
        {
            // Reached only when DOWN_AND_MOTION_INVALID_ARMORLESS is set and target is not null. A
            // downed target, or one that is both airborne and in damage, loses its armor.
            if (target.IsDown) { return true; }
            if (target.IsAir && target.IsDamage) { return true; }
        }

        //SAアーマー無効バフで無効化
        if (isTargetBuff && target != null && target.Buff != null && target.Buff.IsBuff(BattleDefine.BUFF_ID.SUPER_ARMER_INVALID))
        {
            return true;
        }

        // With a null target, only the flag checks above can return true. Passing isTargetBuff as
        // false skips the SUPER_ARMER_INVALID buff test.
        return false;
    }

    /// <summary> 軽アーマー無効化か </summary>
    public bool CheckLightArmorless(BattleCharacterBase target)
    {
        // Accepts everything CheckArmorless accepts, buff test included, plus LIGHT_ARMORLESS on
        // its own.
        return CheckArmorless(target, true) || (Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.LIGHT_ARMORLESS) == BattleDefine.ATTACK_CHARACTERISTIC.LIGHT_ARMORLESS;
    }

    /// <summary>ターゲットを倒さないか</summary>
    public bool IsNoKill
    {
        get
        {
            // Includes IsNoDamage, so a hit that deals nothing is also treated as non-lethal.
            return
                IsNoDamage ||
                (Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.NO_KILL) == BattleDefine.ATTACK_CHARACTERISTIC.NO_KILL ||
                (Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.COMBO_NO_KILL) == BattleDefine.ATTACK_CHARACTERISTIC.COMBO_NO_KILL;
        }
    }

    /// <summary>弾を状態異常無効で跳ね返すか</summary>
    public bool IsBodyBullet
    {
        get
        {
            // EndTime -10 marks this case. The values -11 to -15 are the reflect sentinels below,
            // and -15 is also the value WallDamage2 checks.
            return Mathf.Approximately(EndTime, -10f);
        }
    }

    /// <summary>弾反射に使用できるか</summary>
    public bool IsBoundAttackData
    {
        get
        {
            return
                Mathf.Approximately(EndTime, -13f) ||
                Mathf.Approximately(EndTime, -11f) ||
                Mathf.Approximately(EndTime, -14f) ||
                Mathf.Approximately(EndTime, -12f) ||
                Mathf.Approximately(EndTime, -15f);
        }
    }

    /// <summary>ミス表示しないか</summary>
    public bool IsNoMiss
    {
        get
        {
            // IsArmorless alone also suppresses the miss display, without NO_MISS.
            return IsArmorless || (Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.NO_MISS) == BattleDefine.ATTACK_CHARACTERISTIC.NO_MISS;
        }
    }

    /// <summary>ダメージベクトル方向にランダム調整がかかっているか</summary>
    public bool IsRandomDamageMove
    {
        get
        {
            return (Characteristic & BattleDefine.ATTACK_CHARACTERISTIC.DAMAGE_MOVE_RANDOM_ANGLE_YZ_15) == BattleDefine.ATTACK_CHARACTERISTIC.DAMAGE_MOVE_RANDOM_ANGLE_YZ_15;
        }

    }

    /// <summary>
    /// 一定時間にヒットするのは一回であるAttackか
    /// ヒットのたびではなくダメージが発生するたびの時間を返すようにメソッドを変更した
    /// </summary>
    public float NoOnceHitTime
    {
        get
        {
            // Negative MaxHitNum values encode an interval in seconds: -4 gives 1, -3 gives 3, and
            // -10 down to -19 give (-MaxHitNum - 10) / 10, so -15 gives 0.5 and -10 gives 0. Any
            // other value, positive hit counts included, gives -1.
            if (MaxHitNum == -4) { return 1f; }
            if (MaxHitNum == -3) { return 3f; }
            if (-10 >= MaxHitNum && MaxHitNum > -20) { return ((-MaxHitNum + -10) / 10f); }
            return -1f;
        }
    }

    /// <summary>毒攻撃情報</summary>
    public static BattleAttackData SlipDamage
    {
        get
        {
            // Each read creates a new instance, so a caller's changes affect no one else. Every
            // field except Index and the flags keeps its default, so Power, ConstPower, Shape and
            // SkillData are zero or null.
            BattleAttackData attackData = new BattleAttackData
            {
                Index = -1,
                m_Characteristic = BattleDefine.ATTACK_CHARACTERISTIC.COMBO_NO_KILL | BattleDefine.ATTACK_CHARACTERISTIC.SLIP_DAMAGE
            };

            return attackData;
        }
    }

    /// <summary>不可視の毒攻撃情報</summary>
    public static BattleAttackData InvisibleSlipDamage
    {
        get
        {
            // Same as SlipDamage plus INVISIBLE_FINISH, which makes IsShowDamage false.
            BattleAttackData attackData = new BattleAttackData
            {
                Index = -1,
                m_Characteristic = BattleDefine.ATTACK_CHARACTERISTIC.COMBO_NO_KILL | BattleDefine.ATTACK_CHARACTERISTIC.INVISIBLE_FINISH | BattleDefine.ATTACK_CHARACTERISTIC.SLIP_DAMAGE
            };
            return attackData;
        }
    }

    /// <summary>
    /// ターゲット方向を取得する
    /// 未指定の場合は攻撃者のターゲット方向を使う
    /// </summary>
    /// <param name="attacker">攻撃者</param>
    /// <returns>ターゲット方向</returns>
    public BattleDefine.REGION GetTargetRegion(BattleCharacterBase attacker)
    {
        // default(REGION) is the enum's zero value. Attacks whose region column is 0 take the
        // attacker's current region, and a null attacker leaves the zero value unchanged.
        if (TargetRegion == default(BattleDefine.REGION) && attacker != null)
        {
            return attacker.TargetRegion;
        }

        return TargetRegion;
    }
#endregion

#region




    //-----------------------------------------------------------------------
    /// <summary>
    /// コンストラクタ
    /// </summary>
    //-----------------------------------------------------------------------
    private BattleAttackData()
    {
    }

    /// <summary>
    /// Copies one attack_VO row. skillData may be null, and index and uqid are stored as given.
    /// </summary>
    public BattleAttackData(attack_VO attack_VO, int index, BattleSkill skillData, int uqid)
    {
        this.Index = index;
        this.UqId = uqid;

        this.Id = attack_VO.id;
        this.EndTime = attack_VO.end_time;
        this.Power = attack_VO.power_guard;
        this.ConstPower = attack_VO.const_power_guard;
        this.Critical = attack_VO.critical;
        // The literal string "null" means no buffs. Each comma-separated id is looked up; ids
        // without a master entry are logged and skipped. Every buff found gets the same
        // buff_param, buff_param_type and buff_time from the row.
        if (attack_VO.buff != "null")
        {
            foreach (string buffId in attack_VO.buff.Split(','))
            {
                BattleAttackBuffData data = new BattleAttackBuffData();

                data.BuffVo = battle_buff_mast_Proxy.Get_buff_mast_VO_From_id(buffId, false);
                if (data.BuffVo == null)
                {
                    new BaseDebug().LogError($"バフが見つかりません{buffId}");
                    continue;
                }
                data.Param = attack_VO.buff_param;
                data.ParamType = (BattleAttackData.BattleAttackBuffData.BUFF_PARAM_TYPE)attack_VO.buff_param_type;
                data.EffectTime = attack_VO.buff_time;

                // The list is created lazily, so Buffs is null rather than empty when no id
                // resolves.
                if (this.Buffs == null)
                {
                    this.Buffs = new List<BattleAttackBuffData>();
                }

                this.Buffs.Add(data);
            }
        }
        // Returns the flag bits and fills m_OtherCharacteristic through the out parameter in the
        // same call.
        this.m_Characteristic = BattleUtili.ConvCharacteristic(attack_VO.characteristic, out m_OtherCharacteristic);

        if (!attack_VO.attack_elements.IsNullOrNullStringOrEmpty())
        {
            this.attack_elements = attack_VO.attack_elements.Split(',');
        }

        this.TargetRegion = (BattleDefine.REGION)attack_VO.region;

        // The raw column is cast first. Codes 323, 223 and 224 then replace both the shape and
        // ShapeTarget; every other code keeps the cast value with ShapeTarget SELF.
        BattleDefine.ATTACK_SHAPE shape = (BattleDefine.ATTACK_SHAPE)attack_VO.shape_type;
        // エクセルデータから特殊値で補正
        if (attack_VO.shape_type == 323)
        {
            this.ShapeTarget = BattleDefine.SHAPE_TARGET.MOTION_CENTER;
            shape = BattleDefine.ATTACK_SHAPE.CENTER_CIRCLE3D;
        }
        else if (attack_VO.shape_type == 223)
        {
            this.ShapeTarget = BattleDefine.SHAPE_TARGET.MOTION_CENTER;
            shape = BattleDefine.ATTACK_SHAPE.CENTER_RECT3D;
        }
        else if (attack_VO.shape_type == 224)
        {
            this.ShapeTarget = BattleDefine.SHAPE_TARGET.BONE_MOVE_ANIM_CENTER;
            shape = BattleDefine.ATTACK_SHAPE.CENTER_RECT3D;
        }
        else
        {
            this.ShapeTarget = BattleDefine.SHAPE_TARGET.SELF;
        }

        // These seven shapes take a 3D position and a 3D size. All others use the shorter
        // constructor with only shape_x, size_x and size_z, so shape_y, shape_z and size_y are not
        // passed.
        if (shape == BattleDefine.ATTACK_SHAPE.CENTER_RECT3D
            || shape == BattleDefine.ATTACK_SHAPE.CENTER_CIRCLE3D
            || shape == BattleDefine.ATTACK_SHAPE.LINE_TO_MOVE_3D
            || shape == BattleDefine.ATTACK_SHAPE.EXTERN
            || shape == BattleDefine.ATTACK_SHAPE.EXTERN_OFFSET_POS
            || shape == BattleDefine.ATTACK_SHAPE.ATTACKER_EXTERN
            || shape == BattleDefine.ATTACK_SHAPE.ONLY_PARENT
            )
        {
            this.Shape = new BattleShape(shape, attack_VO.shape_x, attack_VO.shape_y, attack_VO.shape_z, attack_VO.size_x, attack_VO.size_y, attack_VO.size_z);
        }
        else
        {
            this.Shape = new BattleShape(shape, attack_VO.shape_x, attack_VO.size_x, attack_VO.size_z);
        }

        this.MaxHitNum = attack_VO.max_hit_num;
        this.DamageMode = (BattleDefine.CHARA_MODE)attack_VO.damage_motion;
        this.DamageReturn = (BattleDefine.DAMAGE_RETURN_TYPE)attack_VO.damage_return;
        this.DamageTime = attack_VO.damage_time;
        this.DamageMoveX = attack_VO.damage_move_x;
        this.DamageMoveY = attack_VO.damage_move_y;
        this.DamageMoveZ = attack_VO.damage_move_z;
        // The sign of hit_stop_time is split: the magnitude becomes HitStopTime and a negative
        // value sets IsHitStopTargetOnly. For example, -0.2 gives 0.2 and true, while 0.2 gives
        // 0.2 and false.
        this.HitStopTime = Mathf.Abs(attack_VO.hit_stop_time);
        // 多段ヒットのとき
        // プラス値で設定された場合、ヒットごとにヒットストップがかかる（「攻撃ヒット時ボーン制御」を都度呼び出すこと）
        // マイナス値で設定された場合、ヒットストップは攻撃時に１度しかかからない（「攻撃ヒット時ボーン制御」を一回だけ呼ぶ）
        this.IsHitStopTargetOnly = attack_VO.hit_stop_time < 0;
        this.CharaVib = attack_VO.chara_vib;
        this.HitEffect = attack_VO.hit_effect;
        // The master uses the string "null" for no value; it is turned into a real null here and
        // for HitSe below.
        if (this.HitEffect == "null")
        {
            this.HitEffect = null;
        }
        this.HitEffectAngle = attack_VO.hit_effect_angle;
        this.HitSe = attack_VO.hit_se;
        if (this.HitSe == "null")
        {
            this.HitSe = null;
        }
        this.HitSePitch = attack_VO.pitch;
        this.CameraVib = attack_VO.camera_vib;
        this.CameraVibTime = attack_VO.camera_vib_time;

        if (skillData != null)
        {
            this.SkillData = skillData;
        }
    }
    #endregion

}
