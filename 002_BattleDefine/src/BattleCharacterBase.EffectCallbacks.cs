/*
 * Spawns network-synced bullets from effect data and keeps them in m_BulletList until each reports
 * its dead end, which removes it again. It restores the SPECIAL_SKILL time-scale layer to
 * m_CutinOldTimeScale when the active cut-in starts fading in or completes, whichever comes first.
 * Deleted effects are dropped from the child and effect lists before being destroyed. It also
 * switches buff visuals together on the buff, the mini HP bar and every tracked bullet.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャラクタ基底
/// </summary>
public partial class BattleCharacterBase : MonoBehaviour
{
    /// <summary>
    /// バレット処理を再生
    /// </summary>
    /// <param name="unitId"></param>
    /// <param name="effectDataUqID"></param>
    /// <param name="position"></param>
    /// <param name="isAnimLeft"></param>
    public void PlaySyncBullet(short unitId, int effectDataUqID, Vector3 position, bool isAnimLeft)
    {
        // Bullets spawned here are always typed PHOTON_BULLET, whatever the effect data holds.
        BattleCharacterBase.CHARACTER_TYPE type_ = BattleCharacterBase.CHARACTER_TYPE.PHOTON_BULLET;

        BattleBullet controller = null;
        BattleEffectData effectData_ = SQ_BattleCtrl.Instance.FindEffectData(effectDataUqID);
        // An unknown effect id spawns nothing and registers nothing.
        if (effectData_ == null)
        {
            return;
        }

        BattleBullet bulletPrefab = SQ_BattleCtrl.Instance.EffectManager.GetBulletPrefab(effectData_.EffectId);
        controller = Instantiate(bulletPrefab);
        if (0 < controller.PoolNum) { controller.PoolNum = 0; } //PhotonNetworkを使用した戦闘なので。


        SkeletonAnimation user = null;
        // 100 is kept when StartMode is negative; otherwise the value is drawn through
        // GetStartMode using this character's m_RandomTable.
        int startModeAttacknum = 100;
        if (effectData_.StartMode >= 0)
        {
            startModeAttacknum = effectData_.GetStartMode(m_RandomTable);
        }
        // Passing false keeps the prefab's local transform values relative to EffectParent instead
        // of preserving its world position.
        controller.transform.SetParent(SQ_BattleCtrl.Instance.EffectParent, false);
        // OnDeadEndBullet is the end callback, so the bullet later unsubscribes itself and leaves
        // m_BulletList.
        controller.InitByEffect(type_, this, user, isAnimLeft, position, effectData_.EffectId, 0, startModeAttacknum, new System.Action<BattleCharacterBase>(OnDeadEndBullet));
        // The short id is cast to ushort, so a negative id wraps (for example -1 becomes 65535).
        controller.UnitId = (ushort)unitId;
        if (m_BulletList != null)
        {
            m_BulletList.Add(controller);
        }

        // The battle controller registers the bullet even when m_BulletList is null.
        SQ_BattleCtrl.Instance.AddBullet(controller);
    }

    protected bool IsPossibleToTimeScale()
    {
        // The root's type decides, not this object's own type, so children follow their root;
        // types outside the four listed return false.
        BattleCharacterBase.CHARACTER_TYPE type_ = RootParent.CharacterType;
        switch (type_)
        {
            case CHARACTER_TYPE.PLAYER:
            case CHARACTER_TYPE.ENEMY:
            case CHARACTER_TYPE.GIMMICK:
            case CHARACTER_TYPE.PHOTON_ENEMY:
                return true;
        }


        return false;
    }


    /// <summary>
    /// 呼び出し時には子供のエフェクトをストップ状態に
    /// </summary>
    protected void ClearChildEffect()
    {
        if (m_ChildEffects != null)
        {
            for (int i = 0; i < m_ChildEffects.Count; ++i)
            {

                // Buff effects keep playing; only the others get SetEnd, and no entries are
                // removed from the list here.
                if (m_Buff.IsBuffEffect(m_ChildEffects[i])) { continue; }

                BattleEffectBase childEffect = m_ChildEffects[i];
                childEffect.SetEnd();
            }
        }
    }

    #region virtual_method

    /// <summary>
    /// カットインの作成
    /// </summary>
    /// <param name="cutIn"></param>
    protected virtual void PlayEffectCutin(BattleEffectCutIn cutIn, BattleEffectData effectData)
    {
         // Only the cut-in object is passed, with no skeleton, sprite or text; the side flag is
         // IsLeft only for sign cut-ins, and OnCutInComplete runs at the end.
         BattleUtili.ShowCutInEffect( cutIn
                                    , (SkeletonAnimation)null
                                    , (Sprite)null //cutInImage
                                    , Vector2.zero
                                    , (string)null
                                    , 0.0f
                                    , true
                                    //----------------------------------
                                    , effectData.IsSignCutIn ? this.IsLeft : false
                                    , effectData.IsVib
                                    , OnCutInComplete
                                    );
    }
    #endregion virtual_method

    protected void OnCutInFadeStart(BattleEffectBase effectBase)
    {
        // Acts only on the current cut-in: it drops the fade-in hook, forgets the cut-in and
        // restores the saved time scale.
        if (m_CutInEffect == effectBase)
        {
            (m_CutInEffect as BattleEffectAnimatorCutIn).OnFadeInStart = null;
            m_CutInEffect = null;
            SQ_BattleCtrl.Instance.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SPECIAL_SKILL, m_CutinOldTimeScale);
        }
    }

    public void OnCutInComplete(BattleEffectBase effectBase)
    {
        // If OnCutInFadeStart already ran, m_CutInEffect is null here, so the time scale is not
        // restored a second time.
        if (m_CutInEffect == effectBase)
        {
            m_CutInEffect = null;
            SQ_BattleCtrl.Instance.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SPECIAL_SKILL, m_CutinOldTimeScale);
        }

        if (m_BGCutInEffect == effectBase)
        {
            m_BGCutInEffect = null;
        }
        // The effect is destroyed whether or not it matched either reference, with fromComplete
        // false.
        effectBase.DestroySelf(fromComplete: false);
    }


    /// <summary>
    /// 子供のエフェクトがデリートされた時に呼ばれる
    /// </summary>
    protected void OnChildEffectDelete(BattleEffectBase effect)
    {
        // The combo ring reference is cleared only when the deleted effect was a child; the call
        // below always runs, so the effect also leaves m_Effects and is destroyed.
        if (m_ChildEffects.Exists(x => x == effect))
        {
            m_ChildEffects.Remove(effect);
            if (m_EffectComboRing == effect) { m_EffectComboRing = null; }
        }

        this.OnEffectDelete(effect);
    }

    /// <summary>
    /// エフェクトがデリートされた時に呼ばれる
    /// </summary>
    protected void OnEffectDelete(BattleEffectBase effect)
    {
        if (m_Effects.Exists(x => x == effect))
        {
            m_Effects.Remove(effect);
        }

        // The effect is destroyed even if m_Effects did not contain it, this time with
        // fromComplete true.
        effect.DestroySelf(fromComplete: true);
    }

    private void OnDeadEndBullet(BattleCharacterBase bullet_)
    {
        BattleBullet bullet = bullet_ as BattleBullet;
        // Unsubscribing first stops a second dead-end event from reaching this handler.
        bullet.OnDeadEndEvent -= OnDeadEndBullet;
        if (m_BulletList != null)
        {
            m_BulletList.Remove(bullet);
        }
    }

    private void OnDeadEndGimmick(BattleCharacterBase gimmick_)
    {
        BattleGimmick bullet = gimmick_ as BattleGimmick;
        // Same pattern as OnDeadEndBullet, applied to m_Gimmicks.
        bullet.OnDeadEndEvent -= OnDeadEndGimmick;
        if (m_Gimmicks != null)
        {
            m_Gimmicks.Remove(bullet);
        }
    }

    /// <summary>
    /// フィーバーになった時のエフェクト
    /// </summary>
    /// <param name="isShow"></param>
    /// <param name="isRecoverInNextMotion"></param>
    private void ShowBuffEffect(bool isShow, bool isRecoverInNextMotion = false)
    {
        if (Buff != null)
        {
            Buff.ShowBuffEffect(isShow);
        }

        if (m_BattleUiMiniHp != null)
        {
            m_BattleUiMiniHp.ShowBuffIcon(isShow);
        }
        // With the default argument this clears any pending request to show the buff in the next
        // motion.
        m_IsShowBuffInNextMotion = isRecoverInNextMotion;

        for (int i = 0; i < m_BulletList.Count; ++i)
        {
            // Null bullets and bullets without a buff controller are skipped.
            if (m_BulletList[i] == null || m_BulletList[i].BattleBulletBuffCtrl == null) { continue; }
            m_BulletList[i].BattleBulletBuffCtrl.OnShowBuffEffect(m_BulletList[i], isShow);
        }
    }

    /// <summary>
    /// マップの中心座標取得
    /// </summary>
    /// <returns></returns>
    private Vector3 GetMapCenterPosition()
    {
        if (SQ_BattleCtrl.Instance != null)
        {
            // Returns the centre of the map's move area; without a battle controller instance the
            // zero vector is returned.
            return SQ_BattleCtrl.Instance.Map.MoveArea.center;
        }
        return Vector3.zero;
    }


    protected BattleMoveData BattleMoveData { get { return m_BattleMoveData; } }

    /// <summary>移動ベクトル</summary>
    public Vector3 MoveVector { get { return m_Speed.normalized; } }

    /// <summary>移動モーションの時の中心座標(ボスなどタイプで変わる)</summary>
    public Vector3 MotionCenterPos { get { return m_MotionCenterPos; } }

    /// <summary>ボーンいごモードのポジション(火炎防火壁で使用)</summary>
    public Vector3 BoneMoveAnimCenterPos { get { return m_BoneMoveAnimCenterPos; } }

    /// <summary>移動終了時の座標</summary>
    public Vector3? MoveEndPos { get { return m_MoveEndPos; } }

    /// <summary>
    /// Among these position properties, only TempPos is writable from outside.
    /// </summary>
    public Vector3 TempPos { get { return m_TempPos; } set { m_TempPos = value; } }


    /// <summary>
    /// ボーントレース移動かどうか
    /// </summary>
    public bool IsBoneTrace
    {
        get
        {
            // True only for the three bone-attached move types; with no move data the result is
            // false.
            return m_BattleMoveData != null && (m_BattleMoveData.MoveType == BattleDefine.BattleMoveType.ATTACH_PARENT_BONE || m_BattleMoveData.MoveType == BattleDefine.BattleMoveType.ATTACH_POSITION_BONE || m_BattleMoveData.MoveType == BattleDefine.BattleMoveType.ATTACH_POSITION_BONE_END_Y);
        }
    }

}
