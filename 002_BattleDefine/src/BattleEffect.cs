/*
 * Turns effect rows from effect_Proxy into BattleEffectData for the current party and serves them
 * by id and time. A row's numeric Type is read in two parts: Type % 100 picks the kind (effect,
 * bullet, trap, timed effect and so on) and Type / 100 picks the placement, while some flags such
 * as the cut-in ones compare the whole Type. IsCamera and IsGimmick are fixed when the row is
 * built, from Type and the effect name. BattleEffect.Load must run before any lookup; GetDatas
 * then walks the rows of one id in table order to decide which to start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleEffectData
{
    /// <summary>
    /// Set by Load to the row's position in the full effect table; UqId gets the same value there.
    /// </summary>
    public int Index;
    public int UqId;
    public int Id;
    public int Type;
    public string EffectId;
    public string EffectParam;
    public string AnimeId;
    public float AnimeSpeed;
    public float AnimeTime;
    public BattleDefine.EFFECT_TURN_TYPE TurnType;
    public int StartMode;
    public Vector3 Offset;
    public Vector3 Angle;
    public Vector3 Scale;
    public Color Color;
    public effect_VO m_Vo;

    /// <summary>
    /// ボススキル用コンストラクタ
    /// </summary>
    public BattleEffectData(int Id, string EffectId)
    {
        // Only Id and EffectId are set; every other field keeps its default, so Type is 0 and
        // IsCamera and IsGimmick are false.
        this.Id = Id;
        this.EffectId = EffectId;
    }

    /// <summary>
    /// Copies one table row; index and uqId come from Load, where both equal the row's position in
    /// the full table.
    /// </summary>
    public BattleEffectData(effect_VO effect_VO, int index, int uqId)
    {
        Index = index;
        UqId = uqId;
        Id = effect_VO.id;
        Type = (int)effect_VO.type;
        EffectId = effect_VO.effect_id;
        EffectParam = effect_VO.effect_param;
        AnimeId = effect_VO.anime_id;
        AnimeSpeed = effect_VO.anime_speed;
        AnimeTime = effect_VO.anime_time;
        TurnType = (BattleDefine.EFFECT_TURN_TYPE)effect_VO.turn_type;
        StartMode = effect_VO.start_mode;
        Offset.Set(effect_VO.x, effect_VO.y, effect_VO.z);
        Angle.Set(effect_VO.angle_x, effect_VO.angle_y, effect_VO.angle_z);
        Scale.Set(effect_VO.scale_x, effect_VO.scale_y, effect_VO.scale_z);
        Color = new Color(effect_VO.color_r, effect_VO.color_g, effect_VO.color_b, effect_VO.color_a);
        m_Vo = effect_VO;


        // The literal text "null" becomes a real null, so later null checks treat it as absent.
        if (EffectId == "null")
        {
            EffectId = null;
        }

        if (AnimeId == "null")
        {
            AnimeId = null;
        }

        // Worked out once here rather than on each read: Type 41, or one of the listed camera
        // effect names, marks a camera row.
        IsCamera = Type == 41 ||
                   EffectId == "CameraVib" ||
                   EffectId == "CameraVib2" ||
                   EffectId == "CameraZoom" ||
                   EffectId == "CameraZoom2" ||
                   EffectId == "CameraOffset" ||
                   EffectId == "CameraRot2" ||
                   EffectId == "CameraZoomReset" ||
                   EffectId == "CameraZoomReset2" ||
                   EffectId == "CameraOffsetReset" ||
                   EffectId == "CameraRotReset2" ||
                   EffectId == "CameraExHeight" ||
                   EffectId == "CameraExHeightReset" ||
                   EffectId == "CameraLimmitOffset" ||
                   EffectId == "CameraLimmitOffsetReset" ||
                   EffectId == "CameraLookAt" ||
                   EffectId == "CameraLookAtReset" ||
                   EffectId == "CameraLookSpeed" ||
                   EffectId == "CameraLookSpeedReset" ||
                   EffectId == "CameraBossLens" ||
                   EffectId == "CameraBossZoom" ||
                   EffectId == "CameraBossLensReset" ||
                   EffectId == "CameraBossZoomReset" ||
                   EffectId == "CameraBossMove";

        // Type 42, or one of the listed effect names, marks a gimmick row.
        IsGimmick = Type == 42 ||
                    EffectId == "AddEnemy" ||
                    EffectId == "AddElementPillar" ||
                    EffectId == "ShadowHide" ||
                    EffectId == "FieldEvent" ||
                    EffectId == "FieldOn" ||
                    EffectId == "FieldOff" ||
                    EffectId == "ChangeMapLevel1" ||
                    EffectId == "ChangeMapLevel2" ||
                    EffectId == "AreaUsedNo" ||
                    EffectId == "AreaUsedFlagOn" ||
                    EffectId == "AreaUsedFlagOff" ||
                    EffectId == "TimeStopOn" ||
                    EffectId == "TimeStopOff" ||
                    EffectId == "SetTimeScale" ||
                    EffectId == "ClearChildEffect" ||
                    EffectId == "RemoveChildBullet" ||
                    EffectId == "AdvEvent" ||
                    EffectId == "BgColor" ||
                    EffectId == "BgColorReset" ||
                    EffectId == "BgGrdColor" ||
                    EffectId == "BgGrdColorReset" ||
                    EffectId == "ScreenColor" ||
                    EffectId == "ScreenBlendAlpha" ||
                    EffectId == "ScreenBlendAdd" ||
                    EffectId == "ScreenBlendSub" ||
                    EffectId == "ScreenBlendNega" ||
                    EffectId == "StartFormation" ||
                    EffectId == "ModeChangeToFakeClone" ||
                    EffectId == "ResetPlayerTarget" ||
                    EffectId == "SetPosition" ||
                    EffectId == "HideBuffEffect" ||
                    EffectId == "ShowBuffEffect" ||
                    EffectId == "ComboCountEffect" ||
                    EffectId == "CutInDestroy" ||
                    EffectId == "ChangeForm" ||
                    EffectId == "DrawOrder" ||
                    EffectId == "ResetDamageCount" ||
                    EffectId == "Skin" ||
                    EffectId == "DamageNumberTop" ||
                    EffectId == "DamageNumberTopReset" ||
                    EffectId == "TimerStart" ||
                    EffectId == "ReleaseThrowTarget"
                    ;
    }

    /// <summary>
    /// Read from the row on each access; GetDatas treats -1 as never ending.
    /// </summary>
    public float EndTime
    {
        get
        {
            return m_Vo.end_time;
        }
    }

    public float AnimeOffsetTime
    {
        get
        {
            return m_Vo.offset_time;
        }
    }

    /// <summary>
    /// Kind 1 or 8 counts, and so does a cut-in; cut-ins match only whole Types 10 to 15, so Type
    /// 110 (kind 10, placement 1) is not an effect through that path.
    /// </summary>
    public bool IsEffect
    {
        get
        {
            return (Type % 100 == 1
                || IsCutIn
                || Type % 100 == 8
                );
        }
    }

    /// <summary>
    /// Kinds 2, 30, 32 and 52 in any placement; for Type 352, 352 % 100 = 52 makes it a bullet and
    /// 352 / 100 = 3 makes it IsTargetPos.
    /// </summary>
    public bool IsBullet
    {
        get
        {
            return (Type % 100 == 2
                || Type % 100 == 30
                || Type % 100 == 32
                || Type % 100 == 52
                );
        }
    }

    public bool IsCopyParentAnim
    {
        get
        {
            return (Type % 100 == 30);
        }
    }

    public bool IsShadowAvater
    {
        get
        {
            return (Type % 100 == 31);
        }
    }

    public bool IsCopyLeaderSkillCharaAnim
    {
        get
        {
            return (Type % 100 == 32);
        }
    }

    /// <summary>
    /// Kind 4 or 9; kind 9 also sets IsBreakableBox and IsReverseRegion.
    /// </summary>
    public bool IsTrap
    {
        get
        {
            return (Type % 100 == 4
                || Type % 100 == 9);
        }
    }

    public bool IsSpecifyNoScaleTimeEffect
    {
        get
        {
            return (Type % 100 == 5);
        }
    }

    public bool IsSpecifyTimeEffect
    {
        get
        {
            return (Type % 100 == 6
                || Type % 100 == 7
                );
        }
    }

    /// <summary>
    /// Kinds overlap: kind 6 is also a timed effect, kind 8 is also an effect and
    /// IsEndWithParentAttack, and kind 7, which ends with the root parent, is a timed effect as
    /// well.
    /// </summary>
    public bool IsEndWithParentDamage
    {
        get
        {
            return (Type % 100 == 6
                || Type % 100 == 8
                );
        }
    }

    public bool IsEndWithRootParentDamage
    {
        get
        {
            return (Type % 100 == 7);
        }
    }

    public bool IsEndWithParentAttack
    {
        get
        {
            return (Type % 100 == 8);
        }
    }

    public bool IsBreakableBox
    {
        get
        {
            return (Type % 100 == 9);
        }
    }


    public bool IsCamera
    {
        get;
        private set;
    }

    public bool IsScreenCaptureEffect
    {
        get
        {
            return EffectId == "CameraScreenBreak" || EffectId == "CameraScreenSlash" || EffectId == "CameraScreenThreeSlash";
        }
    }

    public bool IsGimmick
    {
        get;
        private set;
    }

    /// <summary>
    /// From here the placement flags test Type / 100, so a row has at most one of them, apart from
    /// IsAnimSpineChild and IsReverseRegion, which reuse other tests.
    /// </summary>
    public bool IsChild
    {
        get
        {
            return (Type / 100 == 1
                );
        }
    }

    public bool IsAnimChild
    {
        get
        {
            return (Type / 100 == 10
                );
        }
    }

    /// <summary>
    /// Same test as IsBoneTraceEffect, placement 14.
    /// </summary>
    public bool IsAnimSpineChild
    {
        get
        {
            return IsBoneTraceEffect;
        }
    }

    public bool IsSpeedAngle
    {
        get
        {
            return (Type / 100 == 2
                );
        }
    }

    public bool IsTargetPos
    {
        get
        {
            return (Type / 100 == 3
                );
        }
    }

    public bool IsTargetChild
    {
        get
        {
            return (Type / 100 == 4
                );
        }
    }

    public bool IsGroundEffect
    {
        get
        {
            return (Type / 100 == 5
                );
        }
    }

    public bool IsCenterZBaseEffect
    {
        get
        {
            return (Type / 100 == 6
                );
        }
    }

    public bool IsLastSpecifyTimeEffectPos
    {
        get
        {
            return (Type / 100 == 7
                );
        }
    }

    public bool IsMoveEndPos
    {
        get
        {
            return (Type / 100 == 8
                );
        }
    }

    public bool IsSpineBonePos
    {
        get
        {
            return (Type / 100 == 9
                );
        }
    }

    public bool IsRandomStartMode
    {
        get
        {
            return (Type / 100 == 11
                );
        }
    }

    public bool IsRandomCannon
    {
        get
        {
            return (Type / 100 == 12
                );
        }
    }

    public bool IsFakeClone
    {
        get
        {
            return (Type / 100 == 13
                );
        }
    }

    public bool IsBoneTraceEffect
    {
        get
        {
            return (Type / 100 == 14
                );
        }
    }

    public bool IsAttackTargetChild
    {
        get
        {
            return (Type / 100 == 15
                );
        }
    }

    public bool IsReverseRegion
    {
        get
        {
            return (Type % 100 == 9 || Type / 100 == 16);
        }
    }

    public bool IsMapCenterEffect
    {
        get
        {
            return (Type / 100 == 17);
        }
    }

    /// <summary>
    /// Whole-Type tests: only Types 10 to 15 with placement 0 are cut-ins.
    /// </summary>
    public bool IsCutIn
    {
        get
        {
            return (Type == 10
                || Type == 11
                || Type == 12
                || Type == 13
                || Type == 14
                || Type == 15
                );
        }
    }

    /// <summary>
    /// Every cut-in Type except 12.
    /// </summary>
    public bool IsCutInTimeStop
    {
        get
        {
            return (Type == 10
                || Type == 11
                || Type == 13
                || Type == 14
                || Type == 15
                );
        }
    }

    /// <summary>
    /// Types 10 and 14; Type 14 is also IsCutInFadeStart.
    /// </summary>
    public bool IsSuperCutIn
    {
        get
        {
            return (Type == 10
                || Type == 14
                );
        }
    }

    public bool IsBreakCutIn
    {
        get
        {
            return (
                IsBreakCutIn1
                || IsBreakCutIn2
            );
        }
    }

    public bool IsBreakCutIn1
    {
        get
        {
            return (Type == 13
                );
        }
    }

    public bool IsBreakCutIn2
    {
        get
        {
            return (Type == 11
                );
        }
    }

    public bool IsSignCutIn
    {
        get
        {
            return (Type == 12
                );
        }
    }

    /// <summary>
    /// Tests the same Type 12 as IsSignCutIn, so the two are always equal.
    /// </summary>
    public bool IsVib
    {
        get
        {
            return (Type == 12
                );
        }
    }

    public bool IsCutInFadeStart
    {
        get
        {
            return (Type == 14
                );
        }
    }

    public bool IsSpineEffect
    {
        get
        {
            return (Type == 20
                );
        }
    }

    public bool IsChildEffectToWorld
    {
        get
        {
            // Type 40, or Type 43, which also sets IsAllChildEffectToWorld.
            return (
                Type == 40
                || IsAllChildEffectToWorld
                );
        }
    }

    public bool IsAllChildEffectToWorld
    {
        get
        {
            return (Type == 43
                );
        }
    }

    public bool IsAllStopChildParticleEffect
    {
        get
        {
            return (Type == 44
                );
        }
    }

    /// <summary>
    /// 協力SQデータと同期する必要がある弾
    /// </summary>
    public bool IsCoopSyncBullet
    {
        // Compares the whole Type, so only placement 0 qualifies; Type 152 is still a bullet but
        // is not registered for sync.
        get { return Type == 52; }
    }

    /// <summary>
    /// For a random start mode (placement 11), keeps StartMode's hundreds and replaces its last two
    /// digits with a table entry: StartMode 305 with a four-entry table gives index 5 % 4 = 1, so
    /// the result is 300 plus randomTable[1]. randomTable must not be empty, since a modulo by
    /// length zero throws. Other rows return StartMode unchanged.
    /// </summary>
    public int GetStartMode(int[] randomTable)
    {
        if (IsRandomStartMode)
        {
            var baseMode = StartMode / 100 * 100;
            var randomIndex = (StartMode % 100) % randomTable.Length;
            var index = randomTable[randomIndex];
            return baseMode + index;
        }
        else
        {
            return StartMode;
        }
    }
}

public class BattleEffect
{
    /// <summary>
    /// Kept rows in table order; null until Load runs.
    /// </summary>
    private List<BattleEffectData> Datas;
    /// <summary>
    /// Shared result list of GetDatas, cleared on each call; a caller must copy it to keep it past
    /// the next call.
    /// </summary>
    private List<BattleEffectData> m_LastDataChache = new List<BattleEffectData>();

    public BattleEffect()
    {
    }

    /// <summary>
    /// フェイクキャラを持っているSQかどうか。
    /// </summary>
    public bool IsFakeClone
    {
        // True if any loaded row has placement 13, checked across all ids.
        get
        {
            for (var i = 0; i < Datas.Count; i++)
            {
                if (Datas[i].IsFakeClone)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public void Load(string[] character_ids)
    {
        var vos = effect_Proxy.Get_effect_VOs();
        if (vos == null)
        {
            new BaseDebug().LogError("BattleEffectの読み込みに失敗しました。");
        }

        Datas = new List<BattleEffectData>();

        var sortIndex = -1;
        for (var i = 0; i < vos.elements.Count; i++)
        {
            var vo = vos.elements[i];
            sortIndex++;

            //リーダーIDの左から判断する
            //キャラIDが存在しない場合は読み込まない。
            var leaderIndex = System.Array.IndexOf(character_ids, vo.chara_id);
            if (leaderIndex < 0)
            {
                continue;
            }

            //キャラIDが重複している場合は、より優先順位の高い物を読み込む。
            var cancel = false;
            for (var j = 0; j < vos.elements.Count; j++)
            {
                var other = vos.elements[j];
                if (other.id != vo.id)
                {
                    continue;
                }

                var otherLeaderIndex = System.Array.IndexOf(character_ids, other.chara_id);
                if (otherLeaderIndex < 0)
                {
                    continue;
                }

                if (otherLeaderIndex < leaderIndex)
                {
                    cancel = true;
                    break;
                }
            }

            //キャンセル
            if (cancel)
            {
                continue;
            }

            // sortIndex grows on every row, skipped ones included, so it always equals i here.
            var data = new BattleEffectData(vo, sortIndex, i);
            Datas.Add(data);

            //協力SQなら
            if (SQ_BattleCtrl.Instance != null && SQ_BattleCtrl.Instance.IsCoop == true)
            {
                // Unlike attacks, only rows of exactly Type 52 are registered, keyed by their
                // position in the full table.
                if (data.IsCoopSyncBullet)
                {
                    SQ_BattleCtrl.Instance.AddEffectData(i, data);
                }
            }
        }
    }

    /// <summary>
    /// First row with this id in table order, whatever its time; null if none.
    /// </summary>
    public BattleEffectData GetData(int id)
    {
        for (var i = 0; i < Datas.Count; i++)
        {
            var data = Datas[i];
            if (data.Id == id)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Picks the effect rows to start for id at time. If beforeData is null or of another id, rows
    /// of id are collected from the first; otherwise collection starts just after beforeData. A
    /// collected row is added before the stop test, so the result ends with the first row still
    /// running. Example with rows of id 3 ending at 0.5, 1.0 and -1, beforeData the first: time 0.8
    /// gives [second]; time 1.2 gives [second, third]; with beforeData null, time 0 gives [first].
    /// </summary>
    public List<BattleEffectData> GetDatas(int id, float time, BattleEffectData beforeData, bool isStopByCutIn)
    {
        m_LastDataChache.Clear();

        //攻撃を行っている間であれば、変化してはいけない
        if (beforeData != null && beforeData.Id == id)
        {
            // EndTime -1 counts as never ending, so such a row is returned alone for as long as
            // the same id is asked for with it.
            if (beforeData.EndTime == -1f || time < beforeData.EndTime)
            {
                m_LastDataChache.Add(beforeData);
                return m_LastDataChache;
            }
        }

        //switchを参照するデータかどうか
        var isNewLoopStart = (beforeData == null || id != beforeData.Id);

        //必要なデータ以外は参照しない
        for (var i = 0; i < Datas.Count; i++)
        {
            var data = Datas[i];

            if (data.Id != id)
            {
                continue;
            }

            if (isNewLoopStart)
            {
                m_LastDataChache.Add(data);

                // When cut-ins halt the scan, the cut-in row is the last one returned even if it
                // has already ended.
                if (isStopByCutIn && data.IsCutIn)
                {
                    break;
                }
            }

            // Collection starts with the next row, so beforeData itself is not returned again.
            if (data == beforeData)
            {
                isNewLoopStart = true;
            }

            // A collected row that is still running ends the scan; a finished one lets the scan go
            // on to the next row of the id.
            if (isNewLoopStart && (data.EndTime == -1f || time < data.EndTime))
            {
                break;
            }

        }

        return m_LastDataChache;
    }

    /// <summary>
    /// Returns the internal list itself, not a copy; null before Load.
    /// </summary>
    public List<BattleEffectData> GetAll()
    {
        return Datas;
    }
}
