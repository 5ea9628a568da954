/// <summary>
/// @file  BattleDefine.cs
/// @brief バトルシーンに限定して使用する共通定義
/// </summary>
namespace BattleDefine
{
   /// <summary>
    /// 敵に命中した時のボタン状態
    /// </summary>
    public static class CONDITION_Extension
    {
        /// <summary>
        /// スーパースキル発動ボタン
        /// </summary>
        public static bool IsSuperSkillButton(this CONDITION cond )
        {
            // True only for ON_SUPER_SKILL and ON_SUPER_SKILL_IN_AIR_DAMAGE.
            return cond==CONDITION.ON_SUPER_SKILL 
                || cond == CONDITION.ON_SUPER_SKILL_IN_AIR_DAMAGE;
        }

        /// <summary>
        /// モーション連携条件
        /// </summary>
        public static bool IsMotionDivergeCondition(this CONDITION cond)
        {
            // True for exactly these five conditions and false for every other value.
            if( cond == CONDITION.ENABLE_HIT_ATTACK_AND_DAMAGE_MODE
             || cond == CONDITION.HIT_ATTACK
             || cond == CONDITION.ENABLE_HIT_ATTACK
             || cond == CONDITION.ON_SUPER_SKILL_COOP_LOCKED
             || cond == CONDITION.NO_HIT_ATTACK )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 専用の回復バフでモーション連携条件
        /// </summary>
        public static bool IsRecoverBuffCondition(this CONDITION cond)
        {
            // True only for the two RECOVER_BUFF_HOLD_ATTACK variants.
            return cond == CONDITION.RECOVER_BUFF_HOLD_ATTACK
                || cond == CONDITION.RECOVER_BUFF_HOLD_ATTACK_AND_GROUND;

        }
    }

    /// <summary>
    /// キャラの状態
    /// </summary>
    public static class CHARA_MODE_Extension
    {
        /// <summary>
        /// 待機・待機を解除できる状態か
        /// </summary>
        public static bool IsWait( this CHARA_MODE me )
        {
            // True only for WAIT and WAIT2.
            return me == CHARA_MODE.WAIT
                || me == CHARA_MODE.WAIT2;
        }

        /// <summary>
        /// ぶん投げられてるか
        /// </summary>
        public static bool IsThrown( this CHARA_MODE me )
        {
            // Covers 10300 through 10309 and 10311 through 10319, so the single value 10310 is
            // left out; for example, (int)me == 10310 returns false and 10311 returns true.
            return ( 10300 <= (int)me && (int)me < 10310 )
                || ( 10311 <= (int)me && (int)me < 10320 );
        }

        /// <summary>
        /// 水神の踊り(準備開始～終了までの間)
        /// </summary>
        public static bool IsSuijinDance( this CHARA_MODE me )
        {
            // Both bounds are inclusive, so 10400 through 10409 count as the dance.
            return 10400 <= (int)me && (int)me <= 10409;
        }

        /// <summary>
        /// スキル発動不能かどうか
        /// </summary>
        public static bool IsAttack( this CHARA_MODE me )
        {
            // The first two ranges meet at 30000, so together they cover 20000 through 39999. The
            // last range admits only the value 9040. The super skill range stops before 40900 and
            // matches IsSuperSkill, so the 41000 range tested by IsNoStopSuperSkill does not count
            // as an attack here.
            return ( ( 20000 <= (int)me && (int)me < 30000 )   // 通常攻撃
                || ( 30000 <= (int)me && (int)me < 40000 )     // 氣合
                || ( 40100 <= (int)me && (int)me < 40900 )     // スーパースキル
                || ( 9040 <= (int)me && (int)me < 9041 ) );    // スーパースキルスリノノ共鳴時トドメ
        }
        /// <summary>
        /// 通常状態
        /// </summary>
        public static bool IsCommon(this CHARA_MODE me)
        {
            // Values 0 through 999.
            return 0 <= (int)me && (int)me < 1000;
        }
        /// <summary>
        /// クリア
        /// </summary>
        public static bool IsClear(this CHARA_MODE me)
        {
            // Values 9400 through 9498; 9499 itself is excluded by the strict bound.
            return 9400 <= (int)me && (int)me < 9499;
        }
        /// <summary>
        /// ダメージ
        /// </summary>
        public static bool IsDamage(this CHARA_MODE me)
        {
            // Values 10010 through 19999. This span also contains the blow, upper blow, thrown,
            // dance and down ranges tested below, so those modes also satisfy IsDamage.
            return   10010 <= (int)me && (int)me < 20000;
        }

        /// <summary>
        /// ブロー
        /// </summary>
        public static bool IsBlowDamage(this CHARA_MODE me)
        {
            // The numeric range is 10100 through 10109; the two named side-blow modes are accepted
            // by explicit comparison.
            return ( 10100 <= (int)me && (int)me < 10110 )
                || CHARA_MODE.CIRCLE_SIDE_BLOW==me
                || CHARA_MODE.THROW_SIDE_BLOW==me;
        }

        /// <summary>
        /// 上空ノックバックか
        /// </summary>
        public static bool IsUpperBlowDamage( this CHARA_MODE me )
        {
            // Values 10170 through 10179.
            return 10170 <= (int)me && (int)me < 10180;
        }
        
        /// <summary>
        /// ダウン
        /// </summary>
        public static bool IsDown( this CHARA_MODE me )
        {
            // Values 18000 through 18999.
            return 18000 <= (int)me && (int)me < 19000;
        }

        /// <summary>
        /// ダウン中かつ不死になるダウン[起き上がり途中も除く]
        /// </summary>
        public static bool IsNotWakeDown(this CHARA_MODE me)
        {
            // Starts from the full IsDown range and removes only WAKE_1 and WAKE_2.
            return IsDown(me) 
                && me != CHARA_MODE.WAKE_1
                && me != CHARA_MODE.WAKE_2;
        }

        /// <summary>
        /// ダッシュ中
        /// </summary>
        public static bool IsDash( this CHARA_MODE me )
        {
            // Values 300 through 399.
            return 300<=(int)me && (int)me<400;
        }

        /// <summary>
        /// スーパースキルモード中
        /// </summary>
        public static bool IsSuperSkill( this CHARA_MODE me )
        {
            // Values 40100 through 40899, the same range IsAttack uses for super skills.
            return 40100<=(int)me && (int)me < 40900;
        }
        /// <summary>
        /// スーパースキルモード中及び発動終了直後
        /// </summary>
        public static bool IsSuperSkillAndEnd(this CHARA_MODE me)
        {
            // Unlike IsSuperSkill the upper bound is inclusive, so 40900 returns true here but
            // false there.
            return 40100 <= (int)me && (int)me <= 40900;
        }
        /// <summary>
        /// 完全に停止しないスーパースキルモード中
        /// </summary>
        public static bool IsNoStopSuperSkill(this CHARA_MODE me)
        {
            // Values 41000 through 41899. This range lies outside every IsAttack range and outside
            // IsSuperSkill.
            return 41000 <= (int)me && (int)me < 41900;
        }

        /// <summary>
        /// 小狐ぶん投げ
        /// </summary>
        public static bool IsKogituneThrow( this CHARA_MODE me )
        {
            // Values 510 through 519.
            return 510<=(int)me && (int)me<520;
        }
    }

    /// <summary>
    /// 無敵判定
    /// </summary>
    public static class INVALID_TYPE_Extension
    {
        /// <summary>
        /// ダッシュを無効に出来るかどうか
        /// </summary>
        public static bool IsDashInvalidEnd(this INVALID_TYPE me)
        {
            // The literal 0 converts to any enum type in C#, so this compares against the zero
            // value of INVALID_TYPE; the result is true only for that value and SUPER_ARMER.
            return
                me == 0 ||
                me == INVALID_TYPE.SUPER_ARMER;
        }
        /// <summary>
        /// 割り込みとガードとブローを無効
        /// </summary>
        public static bool IsRaidSuperArmer( this INVALID_TYPE me )
        {
            // True only for RAID_SUPER_ARMER and RAID_SUPER_ARMER_AND_FLYING.
            return (me == INVALID_TYPE.RAID_SUPER_ARMER
                || me == INVALID_TYPE.RAID_SUPER_ARMER_AND_FLYING)
                && me != INVALID_TYPE.UNAVAILABLE_SUPER_ARMER_AND_BLIND;
        }

        /// <summary>
        /// 浮遊
        /// </summary>
        public static bool IsFlying( this INVALID_TYPE me )
        {
            // RAID_SUPER_ARMER_AND_FLYING satisfies both this check and IsRaidSuperArmer, and
            // FORCE_GUARD_AND_FLYING satisfies both this check and IsNoDamageReturn.
            return me == INVALID_TYPE.FLYING 
                || me == INVALID_TYPE.FLYING_AND_ALL
                || me == INVALID_TYPE.FORCE_GUARD_AND_FLYING
                || me == INVALID_TYPE.RAID_SUPER_ARMER_AND_FLYING;
        }

        /// <summary>
        /// ガードでもダメージが返ってこない
        /// </summary>
        public static bool IsNoDamageReturn( this INVALID_TYPE me )
        {
            // True only for FORCE_GUARD_AND_FLYING and FORCE_GUARD_NO_DAMAGE_RETURN.
            return me == INVALID_TYPE.FORCE_GUARD_AND_FLYING
                || me == INVALID_TYPE.FORCE_GUARD_NO_DAMAGE_RETURN;
        }
    }


    /// <summary>
    /// CharacterObject.REGIONを拡張して使うための機能群
    /// </summary>
    public static class REGION_Extension
    {
        /// <summary>
        /// Treats REGION as bit flags, and a side matches when any of its bits is set. For example,
        /// me PLAYER with target PLAYER_GIMMICK returns true. If me has bits from both sides, the
        /// player test runs first and decides the result. If me has neither side's bits, the result
        /// is false.
        /// </summary>
        public static bool IsFriend( this REGION me, REGION target )
        {
            if( (me & (REGION.PLAYER|REGION.PLAYER_GIMMICK)) != 0 )
            {
                return (target & (REGION.PLAYER|REGION.PLAYER_GIMMICK)) != 0;
            }
            else
            {
                if( (me & (REGION.ENEMY | REGION.ENEMY_GIMMICK)) != 0 )
                {
                    return (target & (REGION.ENEMY | REGION.ENEMY_GIMMICK)) != 0;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// バフのID
    /// </summary>
    public static class BUFF_ID_Extension
    {
        /// <summary>
        /// 速度変更系のバフかどうか
        /// </summary>
        public static bool IsSpdBuff(this BUFF_ID me)
        {
            // True only for the six speed buffs, covering both add-up and rate-up forms.
            return me == BUFF_ID.SPD_ADDUP ||
                me == BUFF_ID.SPD_RATEUP ||
                me == BUFF_ID.ACCESSORY_SPD_ADDUP ||
                me == BUFF_ID.ACCESSORY_SPD_RATEUP ||
                me == BUFF_ID.CHARACTER_SPD_ADDUP ||
                me == BUFF_ID.CHARACTER_SPD_RATEUP;
        }

        /// <summary>
        /// 色変更系のバフかどうか
        /// </summary>
        public static bool IsBgColorBuff(this BUFF_ID me)
        {
            // True only for BG_COLOR and WORLD_COLOR.
            return me == BUFF_ID.BG_COLOR ||
                me == BUFF_ID.WORLD_COLOR;
        }

        /// <summary>
        /// 全属性のの攻撃エフェクトを設定できるバフかどうか
        /// </summary>
        public static bool IsElementCommonAttackBuff(this BUFF_ID me)
        {
            // IDs 1200 through 1249, where the offset from 1200 encodes the element that
            // GetElement extracts.
            return 1200 <= (int)me && (int)me < 1250;
        }

        /// <summary>
        /// 対象とした属性に対して異なるエフェクトに変更できるバフかどうか（全属性時に無効になるバフ）
        /// </summary>
        public static bool IsElementAllAttackBuff(this BUFF_ID me)
        {
            // IDs 1250 through 1299, offset from 1250 in the same way.
            return 1250 <= (int)me && (int)me < 1300;
        }

        /// <summary>
        /// 属性に依存する変更できるバフかどうか
        /// </summary>
        public static bool IsHitEffectBuff(this BUFF_ID me)
        {
            return me.IsElementCommonAttackBuff()|| me.IsElementAllAttackBuff();
        }

        /// <summary>
        /// 属性取得
        /// </summary>
        public static ATTACK_ELEMENT GetElement(this BUFF_ID me)
        {
            // Subtracts the base of whichever range matches. For example, ID 1203 and ID 1253 both
            // yield element value 3. An ID outside both ranges returns NON.
            ATTACK_ELEMENT element = ATTACK_ELEMENT.NON;
            if (me.IsElementCommonAttackBuff())
            {
                element = (ATTACK_ELEMENT)((int)me - 1200 );
            }
            else if (me.IsElementAllAttackBuff())
            {
                element = (ATTACK_ELEMENT)((int)me - 1250 );
            }
            
            return element;
        }

        /// <summary>
        /// 弾数バフかどうか
        /// </summary>
        public static bool IsBulletBuff(this BUFF_ID me)
        {
            // True only for these three IDs.
            return me == BUFF_ID.GUARD_BULLET_COUNTER 
                || me == BUFF_ID.DAMAGE_AFTER_DETACHED_BAFF_BY_TIME_UP
                || me == BUFF_ID.DAMAGE_AFTER_DETACHED_BUFF_BY_TIME_UP_IN_WORLD;
        }
    }

    /// <summary>
    /// バフのカウントダウン方式
    /// </summary>
    public static class BUFF_COUNT_DOWN_Extension
    {
        /// <summary>
        /// モノクロシェーダを無視するバフの行動速度変化を表す条件かどうか
        /// </summary>
        public static bool IsIgnoreMonochormShaderCountDownType( this BUFF_COUNT_DOWN me )
        {
            // True only for ROOT_ATTACKER_SPECIAL and EFFECT_TIME_SCALE_BATTLE_SCENE.
            return me == BUFF_COUNT_DOWN.ROOT_ATTACKER_SPECIAL ||
              me == BUFF_COUNT_DOWN.EFFECT_TIME_SCALE_BATTLE_SCENE;
        }
    }

    /// <summary>
    /// バフ発現条件
    /// </summary>
    public static class BUFF_CONDITION_Extension
    {
       /// <summary>
        /// エフェクトを表示しない条件かどうか
        /// </summary>
        public static bool IsShowNoEffect(this BUFF_CONDITION me)
        {
            // The negation makes this true everywhere except 180 through 199. For example, 179
            // returns true and 185 returns false.
            return !(180 <= (int)me && (int)me < 200);
        }
    }

    /// <summary>
    /// 攻撃属性 (刀装にも使用)
    /// </summary>
    public static class ATTACK_ELEMENT_Extension
    {

        /// <summary>
        /// Maps ten elements to lowercase names. NON, and any other value with no case in the
        /// switch, falls through to null, so callers must handle a null result.
        /// </summary>
        public static string ToAttackElementString(this ATTACK_ELEMENT me)
        {
            switch(me)
            {
                case ATTACK_ELEMENT.DARKNESS:           return "darkness";
                case ATTACK_ELEMENT.LIGHT:              return "light";
                case ATTACK_ELEMENT.SOIL:               return "soil";
                case ATTACK_ELEMENT.THUNDER:            return "thunder";
                case ATTACK_ELEMENT.FIRE:               return "fire";
                case ATTACK_ELEMENT.TREE:               return "tree";
                case ATTACK_ELEMENT.ICE:                return "ice";
                case ATTACK_ELEMENT.METAL:              return "metal";
                case ATTACK_ELEMENT.WATER:              return "water";
                case ATTACK_ELEMENT.WIND:               return "wind";
            }
            return null;
        }

    }
}
