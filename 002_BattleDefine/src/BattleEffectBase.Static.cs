/*
 * Static helpers for the battle scene. They spawn and parent cut-in effects, resolve where a shape
 * is anchored and which horizontal sign it uses, and search the battle controller's player, enemy
 * and gimmick lists for a target, either by distance and angle or by a caller-supplied comparison.
 * They also turn comma-separated config strings into attack flags and resist tables, step gauges
 * toward a target value, pick a facing after a hit, and rank enemies by id. Almost all helpers
 * read SQ_BattleCtrl.Instance, so they need a live battle controller. The only shared mutable
 * state is the ShapeSignList scratch list, which GetShapeSign clears on every call and copies out.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MiniJSON;
using Spine;
using AnimationState = Spine.AnimationState;

//==========================================================
using Event = Spine.Event;

/// <summary>
/// Groups the battle helpers; apart from ShapeSignList and the IsBattleEditScene flag, every member
/// works only on its arguments and the battle controller.
/// </summary>
public static class BattleUtili
{
    //==========================================================
    /// <summary>
    /// リソース破棄
    /// </summary>
    /// <param name="target"></param>
    public static void ResourceDestroy(GameObject target) {
        // Deactivating first hides the object and stops its behaviours at once, because
        // GameObject.Destroy only takes effect later in the frame.
        target.SetActive(false);
        GameObject.Destroy(target);
    }

    //==========================================================
    /// <summary>
    /// カットインエフェクトを生成
    /// </summary>
    public static BattleEffectCutIn ShowCutInEffect(string effectId, string action, bool isFrontUI = true, System.Action<BattleEffectBase> onComplete = null) {
        // Looks the cut-in up by id in the effect manager; an unknown id is logged and yields
        // null, so callers must null-check the result.
        var prefab = SQ_BattleCtrl.Instance.EffectManager.GetPrefab(effectId);
        if (prefab == null) {
            new BaseDebug().LogError("存在しないカットインがコールされました:" + effectId);
            return null;
        }
        var cutIn = GameObject.Instantiate(prefab);
        // `as` yields null when the instantiated object is not a BattleEffectCutIn; the overload
        // below then logs and returns, and this method returns that null.
        BattleEffectCutIn cutInEffect = cutIn as BattleEffectCutIn;

        // Starts the effect with no face animation or sprite, a zero face centre, start time 0,
        // not mirrored and no vibration, so only the action name matters here.
        ShowCutInEffect(cutInEffect, null, null, Vector2.zero, action, 0.0f, isFrontUI, false, false, onComplete);
        return cutInEffect;
    }

    /// <summary>
    /// カットインエフェクトを生成
    /// </summary>
    public static void ShowCutInEffect(BattleEffectCutIn cutIn, SkeletonAnimation faceAnimPrefab, Sprite faceSprite, Vector2 faceCenter, string action, float startTime, bool isFrontUI, bool isLeft, bool isVib, System.Action<BattleEffectBase> onComplete)
    {
        if (cutIn == null)
        {
            new BaseDebug().LogError("存在しないカットインがコールされました");
            return;
        }

        //表示位置を設定
        if (isFrontUI) {
            // SetParent with worldPositionStays false keeps the prefab's local position, rotation
            // and scale under the new parent instead of preserving its world placement.
            cutIn.transform.SetParent(SQ_BattleCtrl.Instance.UIParent, false);
        } else {
            // The non-front case puts the cut-in beside the background fade object, under that
            // object's parent.
            cutIn.transform.SetParent(SQ_BattleCtrl.Instance.BgFade.transform.parent, false);
        }

        //終了コールバック加工
        if (onComplete == null)
        {
            // With no callback the effect removes itself when done; a caller that passes its own
            // onComplete takes over destroying the cut-in object.
            onComplete = (BattleEffectBase effectBase) =>
            {
                //キャラはシーンゲームオブジェクトにレジストされているため、破棄する
                UnityEngine.Object.Destroy(cutIn.gameObject);
            };
        }

        //エフェクト起動
        cutIn.Init(faceAnimPrefab, faceSprite, faceCenter, action, startTime, isLeft, isVib, onComplete);
    }

    //==========================================================
    //スキルやシンボル、強攻撃の座標決定取得
    static List<int> ShapeSignList = new List<int>();

    /// <summary>
    /// シェイプの座標ターゲット取得
    /// </summary>
    public static Vector3 GetShapeTargetPos(BattleCharacterBase attacker, BattleDefine.SHAPE_TARGET shapeTarget, BattleCharacterBase target = null) {
        // Convenience overload that drops both out values; it behaves exactly like the full
        // overload.
        int moveSign = 0;
        bool isTargetExist = false;
        return GetShapeTargetPos(attacker, shapeTarget, target, out moveSign, out isTargetExist);
    }
    /// <summary>
    /// Keeps moveSign but drops the target-exists flag.
    /// </summary>
    public static Vector3 GetShapeTargetPos(BattleCharacterBase attacker, BattleDefine.SHAPE_TARGET shapeTarget, BattleCharacterBase target, out int moveSign) {
        bool isTargetExist = false;
        return GetShapeTargetPos(attacker, shapeTarget, target, out moveSign, out isTargetExist);
    }
    public static Vector3 GetShapeTargetPos(BattleCharacterBase attacker, BattleDefine.SHAPE_TARGET shapeTarget, BattleCharacterBase target,
        out int moveSign, out bool isTargetExist) {
        // Defaults are sign 1 and "found"; each case overwrites them as it resolves, and a case
        // that finds nothing breaks out to the attacker fallback at the end.
        moveSign = 1;
        isTargetExist = true;
        switch (shapeTarget) {
            case BattleDefine.SHAPE_TARGET.SELF:
                moveSign = attacker.MoveSign;
                return attacker.transform.position;

            // A missing target clears isTargetExist and falls through to the attacker's own
            // position and sign.
            case BattleDefine.SHAPE_TARGET.TARGET:
                if (target != null) {
                    moveSign = target.MoveSign;
                    return target.transform.position;
                } else {
                    isTargetExist = false;
                }
                break;

            // PLAYER always resolves to the controller's Player, whatever the attacker or target
            // is.
            case BattleDefine.SHAPE_TARGET.PLAYER:
                moveSign = SQ_BattleCtrl.Instance.Player.MoveSign;
                return SQ_BattleCtrl.Instance.Player.transform.position;

            // Only the first boss in BossEnemies is used; with an empty list the flag is cleared
            // and the attacker position is used.
            case BattleDefine.SHAPE_TARGET.BOSS:
                if (SQ_BattleCtrl.Instance.Map.BossEnemies.Count > 0) {
                    moveSign = SQ_BattleCtrl.Instance.Map.BossEnemies[0].MoveSign;
                    return SQ_BattleCtrl.Instance.Map.BossEnemies[0].transform.position;
                } else {
                    isTargetExist = false;
                }
                break;

            // Like BOSS and PLAYER_SYMBOL, only element 0 of the gimmick list is used, and an
            // empty list drops to the attacker fallback.
            case BattleDefine.SHAPE_TARGET.ENEMY_SYMBOL:
                if (SQ_BattleCtrl.Instance.Map.EnemyGimmicks.Count > 0) {
                    moveSign = SQ_BattleCtrl.Instance.Map.EnemyGimmicks[0].MoveSign;
                    return SQ_BattleCtrl.Instance.Map.EnemyGimmicks[0].transform.position;
                }
                break;

            case BattleDefine.SHAPE_TARGET.PLAYER_SYMBOL:
                if (SQ_BattleCtrl.Instance.Map.PlayerGimmicks.Count > 0) {
                    moveSign = SQ_BattleCtrl.Instance.Map.PlayerGimmicks[0].MoveSign;
                    return SQ_BattleCtrl.Instance.Map.PlayerGimmicks[0].transform.position;
                } else {
                    isTargetExist = false;
                }
                break;


            // These two cases return positions the attacker itself computes for its current
            // motion, not its transform position.
            case BattleDefine.SHAPE_TARGET.MOTION_CENTER:
                moveSign = attacker.MoveSign;
                return attacker.MotionCenterPos;
            case BattleDefine.SHAPE_TARGET.BONE_MOVE_ANIM_CENTER:
                moveSign = attacker.MoveSign;
                return attacker.BoneMoveAnimCenterPos;

            // Same as SELF but flattened onto z = 0, e.g. attacker at (3, 1, 4) gives (3, 1, 0).
            case BattleDefine.SHAPE_TARGET.SELF_Z0:
                moveSign = attacker.MoveSign;
                Vector3 ret = attacker.transform.position;
                ret.z = 0.0f;
                return ret;

            // Any other enum value returns the centre of the map's movable area and leaves
            // moveSign at 1 and isTargetExist at true.
            default:
                return SQ_BattleCtrl.Instance.Map.MoveArea.center;
        }
        // Reached only from cases that break: the attacker's own position and sign are the
        // fallback.
        moveSign = attacker.MoveSign;
        return attacker.transform.position;
    }

    /// <summary>
    /// シェイプの座標TO取得
    /// </summary>
    public static Vector3 GetShapeTargetToTargetPos(BattleCharacterBase self, BattleDefine.SHAPE_TARGET_TO_TARGET shapeTargetToTarget, BattleCharacterBase target) {
        // Unlike GetShapeTargetPos, TO_TARGET has no null check, so the caller must pass a target
        // for that case.
        switch (shapeTargetToTarget) {
            case BattleDefine.SHAPE_TARGET_TO_TARGET.TO_SELF:
                return self.transform.position;

            case BattleDefine.SHAPE_TARGET_TO_TARGET.TO_TARGET:
                return target.transform.position;
        }
        // Any value other than the two handled ones resolves to self.
        return self.transform.position;
    }

    /// <summary>
    /// シェイプの符号取得
    /// </summary>
    public static int[] GetShapeSign(BattleCharacterBase self, BattleDefine.SHAPE_SIGN shapeSign, bool revEnable,
        BattleShape shape, int targetSign, Vector3 centerPos, Vector3 targetPos) {
        // The scratch list is static and reused across calls, so it is cleared first and copied
        // out with ToArray at the end; callers must not expect to receive the list itself.
        ShapeSignList.Clear();

        int retSign = 0;

        // revEnable flips the chosen sign when the shape's offset would put it outside the
        // horizontal bounds of this area.
        Rect moveArea = SQ_BattleCtrl.Instance.Map.MoveArea;
        switch (shapeSign) {
            case BattleDefine.SHAPE_SIGN.SELF_SIGN:
                retSign = self.MoveSign;
                if (revEnable) {
                    // Example: centre x 9, OffsetX 2, sign +1 and xMax 10 gives 11 > 10, so the
                    // sign becomes -1 and the shape is placed on the other side.
                    if (centerPos.x + shape.OffsetX * retSign < moveArea.xMin
                        || moveArea.xMax < centerPos.x + shape.OffsetX * retSign) {
                        retSign *= -1;
                    }
                }
                ShapeSignList.Add(retSign);
                break;

            default:
            // The default label sits on this case, so any unlisted SHAPE_SIGN value behaves like
            // TARGET_SIGN and uses the caller's targetSign.
            case BattleDefine.SHAPE_SIGN.TARGET_SIGN:
                retSign = targetSign;
                if (revEnable) {
                    if (centerPos.x + shape.OffsetX * retSign < moveArea.xMin
                        || moveArea.xMax < centerPos.x + shape.OffsetX * retSign) {
                        retSign *= -1;
                    }
                }
                ShapeSignList.Add(retSign);
                break;


            case BattleDefine.SHAPE_SIGN.POS_SIGN:
                // Takes the sign of the horizontal gap from centre to target; Unity's Mathf.Sign
                // returns 1 for a gap of exactly 0, so the result is never 0.
                retSign = (int)Mathf.Sign(targetPos.x - centerPos.x);
                if (revEnable) {
                    if (centerPos.x + shape.OffsetX * retSign < moveArea.xMin
                        || moveArea.xMax < centerPos.x + shape.OffsetX * retSign) {
                        retSign *= -1;
                    }
                }
                ShapeSignList.Add(retSign);
                break;

            case BattleDefine.SHAPE_SIGN.SELF_FORWARD_AND_BACK:
                // Produces two signs, targetSign then its negation, with no bounds check, so a
                // shape is laid out on both sides.
                ShapeSignList.Add(targetSign);
                ShapeSignList.Add(targetSign * -1);
                break;
        }

        // Returns one element for every case except SELF_FORWARD_AND_BACK, which returns two.
        return ShapeSignList.ToArray();
    }

    //==========================================================
    //ターゲッティング処理
    public delegate bool EnableFunction(BattleCharacterBase enemy);

    /// <summary>
    /// 攻撃位置に応じてターゲットを探索
    /// </summary>
    public static BattleCharacterBase FindTarget(BattleCharacterBase attacker, BattleDefine.REGION target, bool invalidEnable = false) {
        // Uses the attacker's local position as centre, range 99 and an allowed half-angle of 180,
        // which accepts any direction, so this picks the nearest valid candidate within 99 units.
        return FindTarget(
                attacker.transform.localPosition, 99.0f, 0.0f, 180.0f, target, false, invalidEnable
            );
    }
    public static BattleCharacterBase FindTarget(Vector3 center, float range, float angle, float anglreRange, BattleDefine.REGION target, bool twoSide = false, bool invalidEnable = false)
    {
        return FindTarget(
                center, range, angle, anglreRange, target, twoSide, (BattleCharacterBase enemy) => {
                    // The default filter skips candidates whose IsAllInvalid is set unless
                    // invalidEnable is true.
                    return invalidEnable || !enemy.IsAllInvalid;
                }
            );
    }


    /// <summary>
    /// 攻撃位置に応じてターゲットを探索
    /// 
    /// attacker : 攻撃者か、center＋angle＋anglreRangeを指定してください
    /// range : 攻撃範囲　キャラの半径込み
    /// angle : 角度
    /// anglreRange : 許容角度　キャラの半径込み
    /// target : 候補　攻撃可能なオブジェクト
    /// twoSide : 裏角度をチェック
    /// enableFunction :　候補除外フラグ
    /// </summary>
    public static BattleCharacterBase FindTarget(Vector3 center, float range, float angle, float anglreRange, BattleDefine.REGION target, bool twoSide, EnableFunction enableFunction)
    {
        //裏射線判定    
        float backAngle = angle + 180.0f;
        // Folds the reverse direction into the range -180 to 180, e.g. angle 90 gives 270, which
        // becomes -90.
        while (backAngle > 180.0f) {
            backAngle -= 360.0f;
        }
        while (backAngle < -180.0f) {
            backAngle += 360.0f;
        }

        //最終的なターゲット
        BattleCharacterBase ret = null;
        // Holds the best squared distance so far; it starts at range squared, e.g. range 99 gives
        // 9801, and shrinks each time a candidate is accepted.
        float preDistance = range * range;


        // Candidates are scanned players, then enemies, then enemy gimmicks, then player gimmicks,
        // all sharing preDistance, so the nearest across every selected region wins; on an equal
        // distance the later-scanned one replaces the earlier.
        if ((target & BattleDefine.REGION.PLAYER) == BattleDefine.REGION.PLAYER) {
            for (int i = 0; i < SQ_BattleCtrl.Instance.FieldPlayers.Count; i++) {
                BattlePlayer p = SQ_BattleCtrl.Instance.FieldPlayers[i];

                //候補除外フラグ
                if (!enableFunction(p)) {
                    continue;
                }

                // A hit on the front arc tightens preDistance; the back arc is only tried when the
                // front test fails and twoSide is set.
                if (GetTargetSqrRange(p, center, range, angle, anglreRange, ref preDistance)) {
                    ret = p;
                } else if (twoSide) {
                    //裏射線
                    if (GetTargetSqrRange(p, center, range, backAngle, anglreRange, ref preDistance)) {
                        ret = p;
                    }
                }
            }
        }

        // The enemy list may be null here, so it is checked before iterating; the player list is
        // not.
        if ((target & BattleDefine.REGION.ENEMY) == BattleDefine.REGION.ENEMY) {
            if (SQ_BattleCtrl.Instance.Enemies != null) {
                for (int i = 0; i < SQ_BattleCtrl.Instance.Enemies.Count; i++) {
                    BattleEnemy enemy = SQ_BattleCtrl.Instance.Enemies[i];
                    //候補除外フラグ
                    if (!enableFunction(enemy)) {
                        continue;
                    }
                    if (GetTargetSqrRange(enemy, center, range, angle, anglreRange, ref preDistance)) {
                        ret = enemy;
                    } else if (twoSide) {
                        //裏射線
                        if (GetTargetSqrRange(enemy, center, range, backAngle, anglreRange, ref preDistance)) {
                            ret = enemy;
                        }
                    }
                }
            }
        }

        // Gimmicks come from the map's combined list and are kept only when their own Region
        // carries the flag being searched.
        if ((target & BattleDefine.REGION.ENEMY_GIMMICK) == BattleDefine.REGION.ENEMY_GIMMICK) {
            for (int i = 0; i < SQ_BattleCtrl.Instance.Map.Gimmicks.Count; i++) {
                BattleGimmick gimmick = SQ_BattleCtrl.Instance.Map.Gimmicks[i];
                // Requires every bit of ENEMY_GIMMICK to be present in the gimmick's region, not
                // just any overlap.
                if ((gimmick.Region & BattleDefine.REGION.ENEMY_GIMMICK) != BattleDefine.REGION.ENEMY_GIMMICK) {
                    continue;
                }
                //候補除外フラグ
                if (!enableFunction(gimmick)) {
                    continue;
                }

                if (GetTargetSqrRange(gimmick, center, range, angle, anglreRange, ref preDistance)) {
                    ret = gimmick;
                } else if (twoSide) {
                    //裏射線
                    if (GetTargetSqrRange(gimmick, center, range, backAngle, anglreRange, ref preDistance)) {
                        ret = gimmick;
                    }
                }
            }
        }

        // Scans the same combined gimmick list again, this time keeping those flagged
        // PLAYER_GIMMICK; a gimmick carrying both flags can be tested twice.
        if ((target & BattleDefine.REGION.PLAYER_GIMMICK) == BattleDefine.REGION.PLAYER_GIMMICK) {
            for (int i = 0; i < SQ_BattleCtrl.Instance.Map.Gimmicks.Count; i++) {
                BattleGimmick gimmick = SQ_BattleCtrl.Instance.Map.Gimmicks[i];
                if ((gimmick.Region & BattleDefine.REGION.PLAYER_GIMMICK) != BattleDefine.REGION.PLAYER_GIMMICK) {
                    continue;
                }
                //候補除外フラグ
                if (!enableFunction(gimmick)) {
                    continue;
                }

                if (GetTargetSqrRange(gimmick, center, range, angle, anglreRange, ref preDistance)) {
                    ret = gimmick;
                } else if (twoSide) {
                    //裏射線
                    if (GetTargetSqrRange(gimmick, center, range, backAngle, anglreRange, ref preDistance)) {
                        ret = gimmick;
                    }
                }
            }
        }

        // Null when nothing passed the filter, distance and angle checks.
        return ret;
    }

    //対象が範囲に入っているかとその時の距離を返す
    public static bool GetTargetSqrRange(BattleCharacterBase target, Vector3 center, float range, float angle, float anglreRange, ref float resSqrRange)
    {
        // Dead characters are never hits, whatever the distance.
        if (target.IsDead) {
            return false;
        }
        //攻撃範囲外
        Vector3 dirRange = target.transform.position - center;
        // Rejects anything farther than the best hit so far; resSqrRange is both the limit and, on
        // success, the new best.
        if (dirRange.sqrMagnitude > resSqrRange) {
            return false;
        }

        //ターゲットまでの角度
        float targetAngle = Mathf.Atan2(dirRange.z, dirRange.x) * Mathf.Rad2Deg;

        // The direction is measured on the ground plane with Atan2(z, x), so y differences do not
        // affect the angle; the difference is folded into -180 to 180 before comparing.
        float distAngle = targetAngle - angle;
        while (distAngle > 180.0f) {
            distAngle -= 360.0f;
        }
        while (distAngle < -180.0f) {
            distAngle += 360.0f;
        }

        //攻撃側のキャラ周辺判定を含み正面で居ない
        if (Mathf.Abs(distAngle) > anglreRange) {
            // Example: target straight along +z from centre gives 90 degrees; with angle 0 and
            // anglreRange 45 the gap of 90 exceeds 45 and the target is rejected.
            return false;
        }

        // Only accepted targets update the caller's best distance, which is what makes each later
        // candidate need to be at least as close.
        resSqrRange = dirRange.sqrMagnitude;
        return true;
    }

    //===================================================
    public delegate bool ScoreFunction(BattleCharacterBase enemy, ref float score, BattleCharacterBase currentEnemy);

    /// <summary>
    /// ターゲットを探索
    /// </summary>
    public static BattleCharacterBase FindTarget_Old(BattleDefine.REGION target, ScoreFunction scoreFunction)
    {
        // The running best score is captured by the lambda, so the score function can read and
        // raise it across all candidates of one search.
        float currentScore = -1.0f;

        //比較を逆にするだけで旧方式になる
        return FindTarget(target, (BattleCharacterBase enemy, BattleCharacterBase currentEnemy) => {
            // A true result from the score function is reported as -1, which tells FindTarget to
            // make this candidate the new best.
            if (scoreFunction(enemy, ref currentScore, currentEnemy)) {
                return -1;
            }
            return 1;
        });
    }
    /// <summary>
    /// ターゲットを探索
    /// </summary>
    public static BattleCharacterBase FindTarget(BattleDefine.REGION target, Comparison<BattleCharacterBase> scoreFunction)
    {
        // The comparison is called as (candidate, currentBest), and currentBest is null on the
        // first call, so the comparison must accept a null second argument.
        BattleCharacterBase ret = null;

        //最終的なターゲット
        if ((target & BattleDefine.REGION.PLAYER) == BattleDefine.REGION.PLAYER) {
            for (int i = 0; i < SQ_BattleCtrl.Instance.FieldPlayers.Count; i++) {
                BattlePlayer p = SQ_BattleCtrl.Instance.FieldPlayers[i];
                // A negative result means the candidate beats the current best; ties (0) and
                // positives keep the earlier one. No dead or invalid filtering is done here, so
                // the comparison must handle that.
                if (scoreFunction(p, ret) < 0) {
                    ret = p;
                }
            }
        }

        if ((target & BattleDefine.REGION.ENEMY) == BattleDefine.REGION.ENEMY) {
            if (SQ_BattleCtrl.Instance.Enemies != null) {
                for (int i = 0; i < SQ_BattleCtrl.Instance.Enemies.Count; i++) {
                    BattleEnemy e = SQ_BattleCtrl.Instance.Enemies[i];
                    if (scoreFunction(e, ret) < 0) {
                        ret = e;
                    }
                }
            }
        }

        // This search reads the map's split EnemyGimmicks and PlayerGimmicks lists, whereas the
        // distance-based FindTarget filters the combined Gimmicks list by Region.
        if ((target & BattleDefine.REGION.ENEMY_GIMMICK) == BattleDefine.REGION.ENEMY_GIMMICK) {
            for (int i = 0; i < SQ_BattleCtrl.Instance.Map.EnemyGimmicks.Count; i++) {
                BattleGimmick g = SQ_BattleCtrl.Instance.Map.EnemyGimmicks[i];
                if (scoreFunction(g, ret) < 0) {
                    ret = g;
                }
            }
        }

        if ((target & BattleDefine.REGION.PLAYER_GIMMICK) == BattleDefine.REGION.PLAYER_GIMMICK) {
            for (int i = 0; i < SQ_BattleCtrl.Instance.Map.PlayerGimmicks.Count; i++) {
                BattleGimmick g = SQ_BattleCtrl.Instance.Map.PlayerGimmicks[i];
                if (scoreFunction(g, ret) < 0) {
                    ret = g;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// ターゲットを探索
    /// </summary>
    public static BattleCharacterBase FindTargetOrder(BattleDefine.REGION target, int order, int orderType, Comparison<BattleCharacterBase> scoreFunction)
    {
        // An order of 1 or less, including zero or negative, is just the single best search.
        if (order <= 1) {
            return FindTarget(target, scoreFunction);
        }

        //候補を保持しておく
        List<BattleCharacterBase> comDate = new List<BattleCharacterBase>(order);
        // Pre-fills order slots with null so the last slot can always be compared against and
        // replaced.
        for (int i = 0; i < order; i++) {
            comDate.Add(null);
        }

        //最終的なターゲット
        if ((target & BattleDefine.REGION.PLAYER) == BattleDefine.REGION.PLAYER) {
            for (int i = 0; i < SQ_BattleCtrl.Instance.FieldPlayers.Count; i++) {
                BattlePlayer p = SQ_BattleCtrl.Instance.FieldPlayers[i];
                // The last slot holds the weakest kept candidate; a better one replaces it and the
                // list is re-sorted so the ranking stays ordered. The comparison therefore must
                // also order nulls after real candidates so empty slots stay at the tail.
                if (scoreFunction(p, comDate[order - 1]) < 0) {
                    comDate[order - 1] = p;
                    // Sorting after every insertion keeps slot order-1 as the cut-off; e.g. with
                    // order 3, slots hold the three best seen so far, best first.
                    comDate.Sort(scoreFunction);
                }
            }
        }

        if ((target & BattleDefine.REGION.ENEMY) == BattleDefine.REGION.ENEMY) {
            if (SQ_BattleCtrl.Instance.Enemies != null) {
                for (int i = 0; i < SQ_BattleCtrl.Instance.Enemies.Count; i++) {
                    BattleEnemy e = SQ_BattleCtrl.Instance.Enemies[i];
                    if (scoreFunction(e, comDate[order - 1]) < 0) {
                        comDate[order - 1] = e;
                        comDate.Sort(scoreFunction);
                    }
                }
            }
        }

        if ((target & BattleDefine.REGION.ENEMY_GIMMICK) == BattleDefine.REGION.ENEMY_GIMMICK) {
            for (int i = 0; i < SQ_BattleCtrl.Instance.Map.EnemyGimmicks.Count; i++) {
                BattleGimmick g = SQ_BattleCtrl.Instance.Map.EnemyGimmicks[i];
                if (scoreFunction(g, comDate[order - 1]) < 0) {
                    comDate[order - 1] = g;
                    comDate.Sort(scoreFunction);
                }
            }
        }

        if ((target & BattleDefine.REGION.PLAYER_GIMMICK) == BattleDefine.REGION.PLAYER_GIMMICK) {
            for (int i = 0; i < SQ_BattleCtrl.Instance.Map.PlayerGimmicks.Count; i++) {
                BattleGimmick g = SQ_BattleCtrl.Instance.Map.PlayerGimmicks[i];
                if (scoreFunction(g, comDate[order - 1]) < 0) {
                    comDate[order - 1] = g;
                    comDate.Sort(scoreFunction);
                }
            }
        }

        // With orderType 1 and fewer candidates than order, the pick wraps around the candidates
        // found instead of returning null.
        if (orderType == 1) {
            //渦巻判定が一人のときに途切れていたら元に戻っていく処理
            if (comDate[order - 1] == null && comDate[0] != null) {
                for (int i = 1; i < order; i++) {
                    if (comDate[i] == null) {
                        // i is the count of filled slots. Example: order 5 with two candidates A
                        // and B gives i 2 and (5-1) % 2 = 0, so A; with three candidates (4 % 3 =
                        // 1) it returns the second.
                        return comDate[(order - 1) % i];
                    }
                }
            }
        }

        // Otherwise returns the order-th best, or null when fewer than order candidates exist.
        return comDate[order - 1];
    }


    //==========================================================
    //特性コンバート
    public static BattleDefine.ATTACK_CHARACTERISTIC ConvCharacteristic(string characteristic, out List<string> otherCharacteristic) {
        // Tokens combine into one flag value with bitwise OR, so repeated tokens are harmless and
        // order does not matter.
        BattleDefine.ATTACK_CHARACTERISTIC retChara = BattleDefine.ATTACK_CHARACTERISTIC.NON;
        otherCharacteristic = new List<string>();

        // An empty string, null, or the literal text "null" means no characteristics and an empty,
        // non-null list.
        if (string.IsNullOrEmpty(characteristic) || characteristic == "null") {
            return retChara;
        }

        // Tokens are matched exactly and case-sensitively with no trimming, so " GD" with a
        // leading space is not recognised.
        foreach (string split_s in characteristic.Split(',')) {
            switch (split_s) {
                case "GD":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.GUARDLESS;
                    break;

                case "GROUND":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.GROUND;
                    break;

                case "GROUND_POS":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.GROUND_POS;
                    break;

                case "SWITCH":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.SWITCH_ATTACK;
                    break;

                case "EX_ATK1":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.EX_ATK1;
                    break;
                case "EX_ATK2":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.EX_ATK2;
                    break;

                case "NO_KILL":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.NO_KILL;
                    break;
                case "NO_HIT_CORPSE":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.NO_HIT_CORPSE;
                    break;
                case "ARMORLESS":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.ARMORLESS;
                    break;
                case "COMBO_NO_KILL":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.COMBO_NO_KILL;
                    break;
                case "INVISIBLE_FINISH":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.INVISIBLE_FINISH;
                    break;
                case "INEVITABLE_ATTACK":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.INEVITABLE_ATTACK;
                    break;

                case "COMMON_THROW":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.COMMON_THROW;
                    break;

                case "HEAL_HP":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.HEAL_HP;
                    break;
                case "HEAL_SPE":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.HEAL_SPE;
                    break;
                case "HEAL_SKILL":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.HEAL_SKILL;
                    break;

                case "THROW":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.THROW;
                    break;

                case "BOW_ATTACK":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.BOW_ATTACK;
                    break;
                case "GURENGAN_GATLING":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.GURENGAN_GATLING;
                    break;
                case "NO_MOTION_END_HIT":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.NO_MOTION_END_HIT;
                    break;
                case "BOOST_ATTACK":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.BOOST_ATTACK;
                    break;
                case "WALL_KNOCK_BACK":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.WALL_KNOCK_BACK;
                    break;
                case "ARMORED_ENABLE":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.ARMORED_ENABLE;
                    break;
                case "FRIEND_ATTACK":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.FRIEND_ATTACK;
                    break;
                case "INVISIBLE_ATTACK":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.INVISIBLE_ATTACK;
                    break;
                case "RESET_COMBO_TIME":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.RESET_COMBO_TIME;
                    break;
                case "PENETRATION":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.PENETRATION;
                    break;
                case "NO_WEIGHT":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.NO_WEIGHT;
                    break;
                case "CONST_DAMAGE":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.CONST_DAMAGE;
                    break;
                case "BULLET":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.BULLET;
                    break;
                case "MELEE":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.MELEE;
                    break;
                case "DAMAGE_LIMITBREAK_ONCE":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.DAMAGE_LIMITBREAK_ONCE;
                    break;
                case "EVENT_ATTACK":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.EVENT_ATTACK;
                    break;
                case "LIGHT_ARMORLESS":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.LIGHT_ARMORLESS;
                    break;
                case "CRITICAL_FOR_STUN":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.CRITICAL_FOR_STUN;
                    break;
                case "TARGET_BLACK":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.TARGET_BLACK;
                    break;
                case "COMMON_THROW_BOOST":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.COMMON_THROW_BOOST;
                    break;
                case "BACK_ONLY":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.BACK_ONLY;
                    break;
                case "NO_MISS":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.NO_MISS;
                    break;
                case "DOWN_ATTACK":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.DOWN_ATTACK;
                    break;
                case "PARTY_BUFF":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.PARTY_BUFF;
                    break;
                case "STUN_ONLY":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.STUN_ONLY;
                    break;
                case "EXTINCTION_WHEN_DEAD":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.EXTINCTION_WHEN_DEAD;
                    break;
                case "DAMAGE_MOVE_RANDOM_ANGLE_YZ_15":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.DAMAGE_MOVE_RANDOM_ANGLE_YZ_15;
                    break;
                case "EXTERN_DAMAGE_MODE":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.EXTERN_DAMAGE_MODE;
                    break;
                case "DESTROY_BLOCK_BOX":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.DESTROY_BLOCK_BOX;
                    break;
                case "COOP_LOCK":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.COOP_LOCK;
                    break;
                case "DOWN_AND_MOTION_INVALID_ARMORLESS":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.DOWN_AND_MOTION_INVALID_ARMORLESS;
                    break;
                case "RAID_ARMORLESS":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.RAID_ARMORLESS;
                    break;
                case "COOP_HIT_LIST":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.COOP_HIT_LIST;
                    break;
                case "IGNORE_INVALID_BUFF":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.IGNORE_INVALID_BUFF;
                    break;
                case "FATAL":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.FATAL;
                    break;
                case "INVALID_GURAD_ATTACH_BUFF":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.INVALID_GURAD_ATTACH_BUFF;
                    break;
                case "CLEAR_DEBUFF":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.CLEAR_DEBUFF;
                    break;
                case "COOP_ALL_MEMBER_ADD_TOTAL_DAMAGE":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.COOP_ALL_MEMBER_ADD_TOTAL_DAMAGE;
                    break;
                case "GUARD_INVALID":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.GUARD_INVALID;
                    break;
                case "NO_GROUND_COUNTER":
                    retChara |= BattleDefine.ATTACK_CHARACTERISTIC.NO_GROUND_COUNTER;
                    break;

                default:
                    // Unrecognised tokens, including empty ones from ",," or a trailing comma, are
                    // kept in input order for the caller to handle.
                    otherCharacteristic.Add(split_s);
                    break;

            }
        }
        return retChara;
    }

    /// <summary>
    /// 耐性のコンバート
    /// </summary>
    public static void ConvResistCharacteristic(string resist, out Dictionary<string, int> exResist) {
        // The out dictionary is always created, so callers get an empty dictionary rather than
        // null when the input is rejected below.
        exResist = new Dictionary<string, int>();

        // Uses an extension check on the string; input it rejects produces no entries.
        if (resist.IsNullOrNullStringOrEmpty()) {
            return;
        }

        // Format is "key:value" pairs separated by commas, e.g. "a:10,b:-5" gives {a: 10, b: -5}.
        string[] splitA_s = resist.Split(',');
        for (var i = 0; i < splitA_s.Length; i++) {
            string[] splitB_s = splitA_s[i].Split(':');
            // Dictionary.Add throws on a repeated key, a pair without ':' fails on index 1, and a
            // non-integer value makes int.Parse throw; the input must be well formed.
            exResist.Add(splitB_s[0], int.Parse(splitB_s[1]));
        }
    }

    //==========================================================
    /// <summary>
    /// 画面上の角度から攻撃角度を取得
    /// </summary>
    /// <param name="p1"></param>
    /// <param name="p2"></param>
    /// <param name="moveSign"></param>
    /// <param name="maxAngle"></param>
    /// <returns></returns>
    public static float GetScreenAngle(Vector3 p1, Vector3 p2, int moveSign, float maxAngle, bool isChildAnimParent = false) {
        // Both points are projected through the battle camera so the angle matches what is seen on
        // screen, not the world geometry.
        Vector3 prePos = SQ_BattleCtrl.Instance.BattleCamera.TargetCamera.WorldToScreenPoint(p1);
        Vector3 armPos = SQ_BattleCtrl.Instance.BattleCamera.TargetCamera.WorldToScreenPoint(p2);

        Vector3 dir = armPos - prePos;
        // Multiplying x by moveSign mirrors the angle for left-facing characters. y is mirrored
        // too unless isChildAnimParent. Example: screen dir (-10, 10), moveSign -1 gives
        // Atan2(-10, 10) = -45, or +45 with the flag.
        float angle = Mathf.Atan2(dir.y * (isChildAnimParent?1:moveSign), dir.x * moveSign) * Mathf.Rad2Deg;
        // Clamps to plus or minus maxAngle, e.g. -45 with maxAngle 30 becomes -30.
        if (Mathf.Abs(angle) > maxAngle) {
            angle = angle > 0.0f ? maxAngle : -maxAngle;
        }
        return angle;
    }

    //==========================================================
    //ゲージ増減処理
    public struct UpdateGaugeResult
    {
        public float rate;
        public int count;
        public bool isCountChange;
    }

    // 総合的なゲージの増減処理
    public static UpdateGaugeResult UpdateGauge(float countRate, int oldCount, float oldRate, int maxCount)
    {
        // countRate is the total gauge as one number, whole part = filled count and fraction =
        // progress on the next unit.
        UpdateGaugeResult ret = new UpdateGaugeResult();
        // At or above maxCount the partial bar shows full; e.g. 2.7 with max 3 gives count 2, rate
        // 0.7, while 3.2 gives rate 1 and count 3.
        float rate = maxCount <= countRate ? 1 : countRate - (int)countRate;
        int count = (int)countRate;

        //リキッドゲージを施す際に、整数外を含む現状ゲージ値がこの処理を通ると切れる処理になってしまうので、
        //0.1単位で切っているのを利用して、リキッドゲージを作るか、
        float oldInt = oldCount + oldRate - (int)oldRate;
        // oldInt rebuilds the previous total from count plus the fractional part of oldRate, so an
        // oldRate of exactly 1 adds nothing.
        float addInt = countRate - oldInt;
        // Rises of more than 0.1 are limited to +0.1 per call, so repeated calls fill the gauge
        // gradually; falls and small rises apply at once, and a negative oldCount skips the limit.
        if (oldCount >= 0 && addInt > 0.1f) {
            //巻き戻し
            count = (int)(oldInt + 0.1f);
            // Example: old total 2.3 and target 2.7 gives about 2.4, so count 2 and rate about 0.4
            // this call instead of 0.7.
            rate = oldInt + 0.1f - (int)(oldInt + 0.1f);

            // Stepping onto the last unit shows a full bar, e.g. old 2.95 stepping to 3.05 with
            // max 3 gives count 3, rate 1.
            if (count == maxCount) {
                rate = 1;
            }
        }

        ret.rate = rate;
        ret.count = count;
        // Reports only upward count changes; a drop in count leaves this false.
        ret.isCountChange = count > oldCount;
        return ret;
    }

    //音処理
    public static float ToADXPitch(float pitch) {
        // Maps a multiplier where 1.0 means unchanged onto a scale where 0 means unchanged: 1.5
        // gives 600 and 0.5 gives -600.
        return (pitch - 1.0f) * 1200.0f;
    }

    //========================================================
    /// <summary>
    /// ダメージを受けた際に、反撃するかどうか
    /// </summary>
    public static bool IsDamageReturnLeft(BattleCharacterBase attacker, BattleAttackData attackData, BattleCharacterBase target, bool isGuardCheck = false) {
        //負の値を正に補正
        bool isInv = (int)attackData.DamageReturn < 0;
        // Variants whose underlying value is negative invert the comparisons below; inv carries
        // that as a -1 factor for the position tests.
        int inv = isInv ? -1 : 1;

        // The result is the IsLeft facing the target should take after the hit; every case without
        // a decision keeps the target's current facing.
        switch (attackData.DamageReturn) {
            case BattleDefine.DAMAGE_RETURN_TYPE.ATTACKER_ANGLE_INV:
            case BattleDefine.DAMAGE_RETURN_TYPE.ATTACKER_ANGLE:
                //攻撃角度により反撃
                if (attacker != null
                    && (target.IsLeft == attacker.IsLeft) ^ isInv
                    ) {
                    // Plain variant: when both face the same way the target turns to the side
                    // opposite the attacker's. Inverted: only when they face different ways, and
                    // the target takes the attacker's facing.
                    return !attacker.IsLeft ^ isInv;
                }
                break;

            case BattleDefine.DAMAGE_RETURN_TYPE.DAMAGE_POS_ANGLE_INV:
            case BattleDefine.DAMAGE_RETURN_TYPE.DAMAGE_POS_ANGLE:
                //攻撃位置と敵の位置で角度により反撃
                if (attacker != null) {
                    // Uses the attack point, the attacker's x shifted by the shape's offset on the
                    // attacker's facing side. Example: attack point -2, target x 0, target
                    // MoveSign 1, inv 1 gives -2 < 0, so the target flips.
                    if ((attacker.transform.position.x
                            + attackData.Shape.OffsetPos.x * attacker.MoveSign //攻撃位置のオフセットでも可能に
                            - target.transform.position.x) * target.MoveSign * inv < 0.0f) {

                        return !target.IsLeft;
                    }
                }
                break;

            case BattleDefine.DAMAGE_RETURN_TYPE.ATTACKER_POS_ANGLE_INV:
            case BattleDefine.DAMAGE_RETURN_TYPE.ATTACKER_POS_ANGLE:
                //攻撃者と敵の位置で角度により反撃
                if (attacker != null) {
                    // Same test as above but from the attacker's own x, ignoring the shape offset.
                    if ((attacker.transform.position.x - target.transform.position.x) * target.MoveSign * inv < 0.0f) {
                        return !target.IsLeft;
                    }
                }
                break;

            // Always flips the target, with or without an attacker.
            case BattleDefine.DAMAGE_RETURN_TYPE.FORCE_RETURN:
                //強制的に反撃
                return !target.IsLeft;

            case BattleDefine.DAMAGE_RETURN_TYPE.ATTACKER_REVERCE_ANGLE:
                if (attacker != null) {
                    // Takes the attacker's facing, inverted when isGuardCheck is true; this is the
                    // only case that reads isGuardCheck.
                    return attacker.IsLeft ^ isGuardCheck;
                }
                break;
        }

        // Reached for unlisted types, a null attacker, or a failed position test: facing is
        // unchanged.
        return target.IsLeft;
    }

    //敵ランクの取得
    public static int GetEnemyRank(string id) {
        // Ids shorter than five characters are rank 1.
        int rank = 1;
        if (id.Length < 5)
        {
            return rank;
        }
        // Reads the two characters at index 3 and 4 as the rank, e.g. "x12345" gives 34. If
        // parsing fails, TryParse sets rank to 0, which the category helper treats as common.
        bool successParse = int.TryParse(id.Substring(3, 2), out rank);

        //地下と上級リレーとエリートはランク2
        if (
                id == "o03010" ||   //通常 b10 からシンボル敵に降格
                id == "o02010" ||
                id == "o02011" ||   //エリートに統合
                id == "o02012"
            )
        {
            // These exact ids are forced to rank 2 whatever their digits say.
            rank = 2;
        }

        return rank;
    }

    //敵ランクカテゴリの取得
    public static BattleDefine.ENEMY_RANK GetEnemyRankCategory(string id)
    {
        // Category comes purely from the numeric rank; rank 1 or below, including a failed parse's
        // 0, is COMMON.
        int rank = GetEnemyRank(id);

        if (rank <= 1) {
            return BattleDefine.ENEMY_RANK.COMMON;
        }

        // Groups ranks by tens: ranks 2 to 9 map to enum value 1, 10 to 19 to value 2, 34 to value
        // 4.
        return (BattleDefine.ENEMY_RANK)(1 + (rank / 10));
    }


    //逆恨み判定
    public static bool CanFatal(BattleCharacterBase target, float successRate = 1.0f)
    {
        // Only BattleEnemy targets qualify; null and every other character type return false.
        if (target == null || !(target is BattleEnemy)) {
            //攻撃者がいないときか、敵以外は無効
            return false;
        }

        //通常時も確率判定は行うように
        bool isSuccess = successRate < 1.0f ? UnityEngine.Random.Range(0.0f, 1.0f) < successRate : true;

        // A successRate of 1 or more skips the roll and always passes; 0 never passes, because
        // Random.Range never returns below 0.
        if (!isSuccess) {
            return false;
        }

        // The rank category decides the extra rule; categories not listed in the switch return
        // false.
        BattleDefine.ENEMY_RANK rankCategory = BattleUtili.GetEnemyRankCategory(target.Id);

        bool ret = false;
        switch (rankCategory)
        {
            case BattleDefine.ENEMY_RANK.COMMON:
            case BattleDefine.ENEMY_RANK.ELITE:
                //一般＆エリートは確率判定は行う
                ret = isSuccess;
                break;
            case BattleDefine.ENEMY_RANK.BOSS:
            case BattleDefine.ENEMY_RANK.SCENARIO_BOSS:
                //ボスシナリオボスはHP35%以下
                ret = isSuccess && target.HpRate <= 0.35f && target.Hp <= 99999.0f;
                break;
            // Named bosses are always excluded, even when the roll succeeds.
            case BattleDefine.ENEMY_RANK.NAMED_BOSS:
                //ネームドボスは逆恨みしない
                ret = false;
                break;
        }

        return ret;
    }

    //==========================================================

    public static bool IsBattleEditScene {
        // Static flag shared by all callers; it is false until something sets it.
        get; set;
    }

    //==========================================================
    //==========================================================
    public static BattleDefine.ATTACK_ELEMENT StringToAttackElement(String element)
    {
        // Matching is exact and lowercase; any other value, including null or a capitalised name,
        // falls through to NON.
        switch (element)
        {
            case "darkness":
                return BattleDefine.ATTACK_ELEMENT.DARKNESS;
            case "light":
                return BattleDefine.ATTACK_ELEMENT.LIGHT;
            case "soil":
                return BattleDefine.ATTACK_ELEMENT.SOIL;
            case "thunder":
                return BattleDefine.ATTACK_ELEMENT.THUNDER;
            case "fire":
                return BattleDefine.ATTACK_ELEMENT.FIRE;
            case "tree":
                return BattleDefine.ATTACK_ELEMENT.TREE;
            case "ice":
                return BattleDefine.ATTACK_ELEMENT.ICE;
            case "metal":
                return BattleDefine.ATTACK_ELEMENT.METAL;
            case "water":
                return BattleDefine.ATTACK_ELEMENT.WATER;
            case "wind":
                return BattleDefine.ATTACK_ELEMENT.WIND;
        }
        return BattleDefine.ATTACK_ELEMENT.NON;
    }

    public static bool IsEquipSkillFilterForCoopBeta(string accessoryId)
    {
        bool result = true;
        // Looks the accessory up by id; the record must exist, since its field is read without a
        // check.
        accessory_mast_VO accessory = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(accessoryId);
        // Only a coop_skill_control of exactly 1 filters the accessory out; every other value
        // leaves the result true.
        if (accessory.coop_skill_control == 1)
        {
            result = false;
        }
        return result;
    }

}
