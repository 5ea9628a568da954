using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

#if WW_DEBUG
using UnityEditor;
#endif

/// <summary>
/// キャラクター基底クラス
/// </summary>
public partial class BattleCharacterBase : MonoBehaviour {
    #region エフェクトコマンド

    public void PlayEffectInternal(BattleEffectData effectData, float currentTime, bool isCallBackForce, int count){
        if(string.IsNullOrEmpty(effectData.EffectId)){
            return ;
        }

        bool isMyPlayer = (RootParent.CharacterType == CHARACTER_TYPE.PHOTON_NPC && !IsSuperSkill)
        || (RootParent.CharacterType == CHARACTER_TYPE.PHOTON_PLAYER && !IsSuperSkill)
        || (RootParent.CharacterType == CHARACTER_TYPE.SHADOW_AVATER)
        || (RootParent.CharacterType == CHARACTER_TYPE.NPC);
        
        if(effectData.IsCamera){
            if(!isMyPlayer){
                //カメラ効果
                SQ_BattleCtrl.Instance.BattleCamera.PlayEffect(this, effectData, effectData.EndTime - currentTime);
            }
        }else if(effectData.IsGimmick){
            switch(effectData.EffectId){
                case "AddEnemy":
                    //     イベント開始 0123456789
                    if(effectData.EffectParam.IsNullOrNullStringOrEmpty()){
                        //全てのイベント出現
                        SQ_BattleCtrl.Instance.Map.ActivateAllEventWave();
                    }else{
                        SQ_BattleCtrl.Instance.Map.ActivateEventWave(effectData.EffectParam);
                    }
                    break;
                case "AddElementPillar":
                    if(effectData.EffectParam == "1"){
                        //前回の柱があれば消す
                        SQ_BattleCtrl.Instance.Map.DestroyOldElementPillar();
                    }
                    //属性魔法陣
                    SQ_BattleCtrl.Instance.Map.ActivateElementPillar(transform.position,effectData.Offset,effectData.Scale);
                    break;
                case "FieldEvent": 
                    //     イベント開始 0123456789
                    SQ_BattleCtrl.Instance.Map.PlayEffect(effectData);
                    break;
                case "FieldOn":
                    if(!isMyPlayer){
                        //     フィールドギミック表示 0123456789
                        SQ_BattleCtrl.Instance.Map.FieldDisp = true;
                        SQ_BattleCtrl.Instance.BgCanvasGameObject.SetActive(false);
                    
                        for(int i = 0; i < SQ_BattleCtrl.Instance.Map.Gimmicks.Count; i++){
                            var v = SQ_BattleCtrl.Instance.Map.Gimmicks[i];
                            if(!v.IsFieldDisp){
                                continue;
                            }
                            v.SetDisp(true);
                        }
                    }
                    break;
                case "FieldOff":
                    if(!isMyPlayer){
                        //     フィールドギミック非表示 0123456789
                        SQ_BattleCtrl.Instance.Map.FieldDisp = false;
                        
                        bool isBgActive = true;
                        if(effectData.EffectParam == "BgDeactivate"){
                            isBgActive = false;
                        }
                        SQ_BattleCtrl.Instance.BgCanvasGameObject.SetActive(isBgActive);
                    
                        for(int i = 0; i < SQ_BattleCtrl.Instance.Map.Gimmicks.Count; i++){
                            var v = SQ_BattleCtrl.Instance.Map.Gimmicks[i];
                            if(!v.IsFieldDisp){
                                continue;
                            }
                            v.SetDisp(false);
                        }
                    }
                    break;
                case "DamageNumberTop":
                    //     ダメージ数字表示を最前面へ 0123456789
                    SQ_BattleCtrl.Instance.SetDamageNumberOnTop(true);
                    break;
                case "DamageNumberTopReset":
                    //     ダメージ数字表示のリセット 0123456789
                    SQ_BattleCtrl.Instance.SetDamageNumberOnTop(false);
                    break;
                case "ChangeMapLevel1":
                    //     マップレベルを１へ 0123456789
                    SQ_BattleCtrl.Instance.Map.ChangeLevel(1);
                    break;
                case "ChangeMapLevel2":
                    //     マップレベルを２へ 0123456789
                    SQ_BattleCtrl.Instance.Map.ChangeLevel(2);
                    break;
                case "AreaUsedNo":
                    //     マップエリアNoをセットする 0123456789
                    int resultNo;
                    if(Int32.TryParse(effectData.EffectParam, out resultNo)){
                        m_UsedAreaNo = resultNo;
                    }                    
                    break;
                case "AreaUsedFlagOn":
                case "AreaUsedFlagOff":
                    //     マップエリア情報のセットをOnにする 0123456789
                    bool used = (effectData.EffectId == "AreaUsedFlagOn") ? true:false;
                    if(m_UsedAreaNo >= 0){
                        SQ_BattleCtrl.Instance.Map.SetAreaUsedFlag(m_UsedAreaNo, used);
                    }
                    break;
                    
                case "TimeStopOn":
                    if(!isMyPlayer){
                        if(effectData.EffectParam.IsNullOrNullStringOrEmpty()){
                            this.NoGameTimeScale = true;
                            SQ_BattleCtrl.Instance.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SPECIAL_SKILL, 0f);
                        }else{
                            this.NoGameTimeScale = true;
                            SQ_BattleCtrl.Instance.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SPECIAL_SKILL, 0f);
                        
                            if(effectData.EffectParam == "ExternTarget0" && AttackCollider.HitList.Count > 0){
                                //         ゲームタイム時間が動く係数をセットなしに 0123456789
                                BattleCharacterBase target = AttackCollider.HitList[0];
                                target.SetNoGameTimeScale(NO_TIME_SCALE_TYPE.DAMAGE);
                            }else if(effectData.EffectParam == "ExternTargetAllAndShadow"){
                                var hitList = AttackCollider.HitList;
                                
                                for(int i = 0;i < hitList.Count; i++){
                                    hitList[i].SetNoGameTimeScale(NO_TIME_SCALE_TYPE.DAMAGE);
                                }

                                BattlePlayer player = this as BattlePlayer;
                                if(player != null &&
                                    player.ShadowAvater != null && player.ShadowAvater.ShadowPlayer != null ){
                                
                                    hitList = player.ShadowAvater.ShadowPlayer.AttackCollider.HitList;
                                
                                    for(int i = 0;i < hitList.Count; i++){
                                        hitList[i].SetNoGameTimeScale(NO_TIME_SCALE_TYPE.DAMAGE);
                                    }
                                }
                            }else{
                                m_BaseDebug.LogError("TimeStopOnで不正なパラメータが検出されました");
                            }
                        }
                    }
                    break;
                case "TimeStopOff":
                    if(!isMyPlayer){
                        this.NoGameTimeScale = false;
                        SQ_BattleCtrl.Instance.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SPECIAL_SKILL, 1f);
                        //         ゲームタイム時間が動く係数を通常に 0123456789
                        
                        SQ_BattleCtrl.Instance.ResetNoTimeScale = false;
                    }
                    break;
                case "SetTimeScale":
                    if(!IsPossibleToTimeScale()){
                        break;
                    }
                    
                    if(!SQ_BattleCtrl.Instance.IsEvent){
                        float scaleTime = -1f;
                        if(!Mathf.Approximately(effectData.AnimeSpeed, 1f)){
                            scaleTime = effectData.AnimeTime;
                        }
                        SQ_BattleCtrl.Instance.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.DEFAULT, effectData.AnimeSpeed, scaleTime);
                        this.NoGameTimeScale = !Mathf.Approximately(1f, effectData.AnimeSpeed);
                    }
                    break;
                case "ShadowHide":
                    //     影のスケール 0123456789
                    ShadowSize = effectData.Scale.x;
                    break;
                case "SpineSize":
                    //     変身等でspine自身を拡大縮小する 0123456789
                    transform.localScale = new Vector3(effectData.Scale.x * MoveSign, effectData.Scale.y, effectData.Scale.z);
                    break;
                case "ClearChildEffect": // 子エフェクトだけ消す
                    ClearChildEffect();
                    break;
                    
                case "RemoveChildBullet":
                    //     子の弾を消す 0123456789
                    
                    for(int i = 0; i < m_BulletList.Count; i++){
                        if(m_BulletList[i].CharaName == effectData.EffectParam){
                            m_BulletList[i].ModeChange(BattleDefine.CHARA_MODE.DEAD_END);
                            i--;
                        }
                    }
                    break;
                    
                case "AdvEvent":
                    int defaultFlg = PlayerPrefs.GetInt("SETTING_ADV_EVENT_SWITCH", 0);
                    //　ADVイベント初クリア時は、スキップ
                    if(OutGameUtility.IsClearedQuestWithADV(SVO.battle_quest.chapter_id,SVO.battle_quest.quest_id,SVO.battle_quest.part_no) && defaultFlg == 1){
                    break;
                    }
                    //バトル終了時にアドベンチャーを再生
                    //外部から強制的に再生場合(隠しボス討伐時)
                    if(SQ_BattleCtrl.Instance.IsFinishedAdvFromExternal() && AdventureConst.mfIsExistMainScenario(SVO.battle_quest.m_battle_quest_mast_VO,AdventureConst.enBattleScenario.BossAppear )){
                        SQ_BattleCtrl.Instance.PlayAdvFromExternal(AdventureConst.mfGetMainScenarioName(SVO.battle_quest.m_battle_quest_mast_VO,AdventureConst.enBattleScenario.BossAppear));
                        return;
                    }
                    break;
                    
                case "BgColor":
                    //    フィールドの色を変更(設定値は前のフィールドまで引き継ぐ
                    
                    SQ_BattleCtrl.Instance.Map.FieldParam.Fade(effectData.Color, effectData.AnimeTime);
                    break;
                case "BgColorReset":
                    //    フィールドの色を変更を戻す
                    
                    SQ_BattleCtrl.Instance.Map.FieldParam.FadeDefault(effectData.AnimeTime);
                    break;
                case "BgGrdColor":
                    //    更新中グラフィックの色変更
                    SQ_BattleCtrl.Instance.BgFade.ColorToUpdate(
                        effectData.Color,
                        new Color(effectData.Scale.x,effectData.Scale.y,effectData.Scale.z),
                        effectData.AnimeTime);
                    break;
                case "BgGrdColorReset":
                    //    更新中グラフィックの色のリセット
                    SQ_BattleCtrl.Instance.BgFade.ColorToUpdate(
                        Color.black,
                        Color.black,
                        effectData.AnimeTime);
                    break;
                case "BgGrdPosition":
                    //    更新中グラフィックの深度値変更
                    if(effectData.EffectParam != "Default"){
                        SQ_BattleCtrl.Instance.BgCanvas.planeDistance = effectData.Offset.z;
                    }else{
                        SQ_BattleCtrl.Instance.BgCanvas.planeDistance = SQ_BattleCtrl.Instance.BgCanvasDefaultDistance;
                    }
                    break;
                case "BgGrdOrder":
                    //    更新中グラフィックの表示順変更
                    if(effectData.EffectParam != "Default"){
                        SQ_BattleCtrl.Instance.BgCanvas.sortingOrder = (int)effectData.Offset.z;
                    }else{
                        SQ_BattleCtrl.Instance.BgCanvas.sortingOrder = (int)SQ_BattleCtrl.Instance.BgCanvasDefaultOrder;
                    }
                    break;
                    
                case "ScreenColor":
                    //    画面の色を変更
                    BattleUI.Instance.Screenfade.ColorToUpdate(
                        effectData.Color,
                        effectData.Color,
                        effectData.AnimeTime);
                    break;
                case "ScreenBlendAlpha":
                    //    画面のブレンドを変更
                    BattleUI.Instance.Screenfade.Blend(BattleDefine.BLEND.ALPHA);
                    break;
                case "ScreenBlendAdd":
                    //    画面のブレンドを変更
                    BattleUI.Instance.Screenfade.Blend(BattleDefine.BLEND.ADD);
                    break;
                case "ScreenBlendSub":
                    //    画面のブレンドを変更
                    BattleUI.Instance.Screenfade.Blend(BattleDefine.BLEND.SUB);
                    break;
                case "ScreenBlendNega":
                    //    画面のブレンドを変更
                    BattleUI.Instance.Screenfade.Blend(BattleDefine.BLEND.NEGA);
                    break;
                case "ScreenBlendMono":
                    //    画面のブレンドを変更
                    BattleUI.Instance.Screenfade.Blend(BattleDefine.BLEND.MONO);
                    break;
                    
                    
                case "StartFormation":
                    BattleEnemy enemyStartFormation = this as BattleEnemy;
                    
                    if(enemyStartFormation != null){
                        int entryFormation = int.Parse(effectData.EffectParam);
                        enemyStartFormation.OnStartFormation(entryFormation);
                    }
                    
                break;

                case "ModeChangeToFakeClone":
                    BattleEnemy smEnemy = this as BattleEnemy;
                    
                    if(smEnemy != null){
                        string[] param = effectData.EffectParam.Split(':');
                        int formatinoNo = int.Parse(param[0]);
                        float time = float.Parse(param[1], System.Globalization.CultureInfo.InvariantCulture);
                        smEnemy.ModeChangeToFakeClone(formatinoNo,time);
                    }
                break;
                case "ResetPlayerTarget":
                    //プレイヤー側ターゲット無効化
                    for(int i = 0; i < SQ_BattleCtrl.Instance.FieldPlayers.Count; i++){
                        BattlePlayer player =  SQ_BattleCtrl.Instance.FieldPlayers[i];
                        player.ResetAutoTarget();
                    }
                break;
                case "SetPosition":
                    //      、親からみた位置 0123456789
                    TempPos = transform.position + effectData.Offset;
                    break;
                case "HideBuffEffect":
                    
                    //      、バフエフェクトを隠す 0123456789
                    ShowBuffEffect(false,(effectData.EffectParam == "RecoverNextMotion"));
                    break;
                case "ShowBuffEffect":
                    //      、バフエフェクトを戻すの 0123456789
                    ShowBuffEffect(true,false);
                    break;
                case "IsShowMiniHP":
                    //      、ミニHPバーの表示のオンオフ 0123456789
                    if(effectData.EffectParam == "1"){
                        BattleUI.Instance.IsShowMiniHP(true);
                    }else{
                        BattleUI.Instance.IsShowMiniHP(false);
                    }
                    break;
                    
                case "ComboCountEffect":
                    //      、コンボ数をカウントアップするエフェクト
                    if(SQ_BattleCtrl.Instance.ComboNum > 0){
                        BattleUI.Instance.Combo.StartRenzankouEffect();
                    }
                    break;
                case "CutInDestroy":
                    //      背景Cutinを強制デストロイ
                    if(m_BGCutInEffect != null){
                        m_BGCutInEffect.SetEnd();
                    }
                    break;
                case "ChangeForm":
                    //      フォーム変更
                    BattleEnemy enemy = this as BattleEnemy;
                    if(enemy != null){
                        enemy.Form = int.Parse(effectData.EffectParam);
                        BattleUI.Instance.ShowBossHpBreak();
                    }
                    break;

                case "DrawOrder":
                    //      表示順変更
                    
                    if(effectData.EffectParam == "HitTarget"){
                        //指定された位置に配置する
                        if(m_AttackCollider != null && m_AttackCollider.HitList != null){
                            for(int i = 0; i < m_AttackCollider.HitList.Count; i++){
                                if(m_AttackCollider.HitList[i] == null){
                                    continue;
                                }
                                var ef = m_AttackCollider.HitList[i].Anim;
                                if(ef != null){
                                    Renderer renderer = ef.GetComponent<Renderer>();
                                    if(renderer != null){
                                        renderer.sortingOrder = (int)effectData.Offset.z;
                                    }
                                }
                            }
                        }
                    }else{
                        if(m_Anim != null){
                            Renderer renderer = m_Anim.GetComponent<Renderer>();
                            if(renderer != null){
                                renderer.sortingOrder = (int)effectData.Offset.z;
                            }
                        }
                    }
                    break;
                case "ResetDamageCount":
                    //被ダメージの総数リセット
                    if(m_DamageCount > 0){
                    m_DamageCount = 0;
                    }
                    break;
                case "Skin":
                    //          スキンを変える
                    if(m_Anim != null){
                        if(effectData.EffectParam != "Default"){
                            SetAnimSkin(m_Anim, effectData.EffectParam);
                        }else{
                            //                              モンスターバイト中の場合状態異常を打ち消さない
                            if(m_Buff != null && m_Buff.IsBuff(BattleDefine.BUFF_ID.KAMEWARI_VOMIT)){
                                SetAnimSkin(m_Anim, "buff");
                                SetAnimSkin(m_EffectAnim, "buff");
                            }else{
                            SetAnimSkin(m_Anim, "normal");
                            SetAnimSkin(m_EffectAnim, "normal");
                            }
                        }
                    }
                break;
                case "Layer":
                    //      レイヤー変更
                    if(m_Anim != null){
                        int layer = 0;
                        if(effectData.EffectParam != "Default"){
                            layer = LayerMask.NameToLayer(effectData.EffectParam);
                        }else{
                            layer = LayerMask.NameToLayer("BattleChar");
                        }
                        if(m_Anim != null){
                            m_Anim.gameObject.layer = layer;
                        }
                        if(m_EffectAnim != null){
                            m_EffectAnim.gameObject.layer = layer;
                        }
                    }
                    break;
                    
                case "BillboardZ":
                    if(m_AnimEventObject != null){
                        m_AnimEventObject.AutoUpdateFlag = BattleBillboard.AUTO_UPDATE.AUTO_UPDATE_ALL;
                        m_AnimEventObject.ZOffset = effectData.Offset.z;
                    }
                    break;
                case "BillboardZReset":
                    if(m_AnimEventObject != null){
                        if((this as BattlePlayer) == null){
                            break;
                        }
                        m_AnimEventObject.AutoUpdateFlag = BattleBillboard.AUTO_UPDATE.AUTO_UPDATE_ROT_X;
                        m_AnimEventObject.ZOffset = 0f;
                        m_AnimEventObject.transform.localPosition = Vector3.zero;
                        m_AnimEventObject.transform.localScale = new Vector3(0.6f,0.6f,1f);
                    }
                    break;
                case "BodySize":
                    if(BodyCollider != null){
                        if(effectData.EffectParam != "Default"){
                            BodyCollider.BodySize = effectData.Scale.x;
                        }else{
                            BodyCollider.BodySize = BodyCollider.DefaultBodySize;
                        }
                    }
                    break;
                case "TargetColor":
                    if(m_AttackCollider != null && m_AttackCollider.HitList != null){
                        bool isDefault = (effectData.EffectParam == "Default") ? true:false;
                        for(int i = 0; i < m_AttackCollider.HitList.Count; i++){
                            if(m_AttackCollider.HitList[i] == null){
                                continue;
                            }
                            var ef = m_AttackCollider.HitList[i].AnimEventObjectColor;
                            if(ef != null){
                                if(isDefault == false){
                                    ef.ColorToUpdate(effectData.Color, effectData.AnimeTime,1);
                                }else{
                                    ef.ColorToUpdate(Color.white, effectData.AnimeTime,1);
                                }
                            }
                        
                        }
                    }
                    break;
                case "Gravity":
                    SQ_BattleCtrl.Instance.BattleGravityCtrl.Entry( new BattleGravityCtrl.GravityData(
                        this,
                        BattleGravityCtrl.GRAVITY_TYPE.VEC,
                        TargetRegion,
                        new BattleShape(BattleDefine.ATTACK_SHAPE.CENTER_RECT3D,effectData.Offset.x,effectData.Offset.y, effectData.Offset.z,effectData.Scale.x,effectData.Scale.y,effectData.Scale.z),
                        effectData.Angle,
                        effectData.AnimeTime
                    ));
                    break;
                case "SetBillboardZOffset":
                        if(m_AnimEventObject != null){
                            m_AnimEventObject.ZOffset = effectData.Offset.z;
                        }
                        if(m_EffectAnimEventObject != null){
                            m_EffectAnimEventObject.ZOffset = effectData.Offset.z;
                        }
                break;
                case "TimerStart":
                    m_IsTimerActive = true;
                    m_DurationTime = 0f;
                    bool ret;
                    ret = float.TryParse (effectData.EffectParam, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out m_DurationTimeLimit);
                    break;
                case "ReleaseThrowTarget":
                    ReleaseThrowChild();
                    if(this is BattlePlayer){
                        for(int i = 0; i < m_BulletList.Count;i++){
                            m_BulletList[i].ReleaseThrowChild();
                        }
                    }
                    break;
                case "MutsuCounterSuccess":
                    SuperSkillSuccess(m_Mode);
                    break;
                case "ChargeLimitFluctuate":
                    int limitId = 0;
                    if( false == int.TryParse( effectData.EffectParam, out limitId ) ){
                         break;
                    }
                    SetNextChargeLimit( limitId );
                    break;
                
                case "ShadowAvaterHomingFinish":
                    BattlePlayer myPlayer = this as BattlePlayer;
                    
                    if(myPlayer != null && myPlayer.ShadowAvater != null){
                        myPlayer.ShadowAvater.HomingFinish();
                    }
                    break;
                default:
                    m_BaseDebug.LogError("未定義のエフェクトコマンド:" + effectData.EffectId);
                    break;
            }
        }else if(effectData.IsCutIn){
            if(CharacterType == CHARACTER_TYPE.NPC || CharacterType == CHARACTER_TYPE.SHADOW_AVATER){
                return ;
            }
            
            if(SVO.common_defines.apple_flag && effectData.IsBreakCutIn){
                return ;// カットインを中断するエフェクトに対応していないため、無視する
            }
            
            // コープのフリーズ時は、カットインを中断するエフェクトはスキップ
            if(SQ_BattleCtrl.Instance.IsCoop)
            {
                if(SQ_BattleCtrl.Instance.GameTimeScale != 0f
                && effectData.IsBreakCutIn)
                {
                    return;       
                }
            }
            
            BattleEffectBase prefab = SQ_BattleCtrl.Instance.EffectManager.GetPrefab(effectData.EffectId);
            BattleEffectBase cutin = (BattleEffectBase)GameObject.Instantiate(prefab);

            BattleEffectCutIn battleEffectCutin = cutin as BattleEffectCutIn;
            if(battleEffectCutin != null){
                
                if(effectData.IsCutInTimeStop == true){
                    //カットインの間は時間を止める
                    m_CutinOldTimeScale = SQ_BattleCtrl.Instance.GameTimeScale;
                    SQ_BattleCtrl.Instance.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SPECIAL_SKILL, 0f);

                    m_CutInEffect = battleEffectCutin;
                }else{
                    m_BGCutInEffect = battleEffectCutin;   
                }
                PlayEffectCutin(battleEffectCutin, effectData);

                //フェードインがスタートした時にアクションを再生する
                if(effectData.IsCutInFadeStart == true){
                    BattleEffectAnimatorCutIn animCutIn = battleEffectCutin as BattleEffectAnimatorCutIn;
                    if(animCutIn != null){
                        animCutIn.OnFadeInStart = OnCutInFadeStart;
                    }
                }
                
            }
        }else if(effectData.IsEffect || effectData.IsSpecifyNoScaleTimeEffect || effectData.IsSpecifyTimeEffect || isCallBackForce){
            if(effectData.IsAttackTargetChild && m_AttackCollider.HitList.Count <= 0){
                return ;
            }
                
            BattleEffectBase effect = SQ_BattleCtrl.Instance.EffectManager.GetInstance(effectData.EffectId);
            float animeSpeed = effectData.AnimeSpeed;
            float myTimeScale = this.GameTimeScaleSelf;

            bool isEndWithDamage = false;
            bool isEndWithAttack = false;

            //親の被ダメージによって終了
            if(effectData.IsEndWithParentDamage || effectData.IsEndWithRootParentDamage){
                isEndWithDamage = true;
            }
            //親の攻撃によって終了
            if(effectData.IsEndWithParentAttack){
                isEndWithAttack = true;
            }
            
            //ルート時の影響を受ける
            BattleCharacterBase damageParent = (effectData.IsEndWithRootParentDamage) ? RootParent : this;

            if(effectData.IsChild){
                //自分の子供
                effect.transform.SetParent(transform, false);
                Vector3 angle = effectData.Angle;
                effect.Init(effectData.AnimeId, animeSpeed, myTimeScale, effectData.AnimeOffsetTime, effectData.Offset, angle, 1, effectData.TurnType, effectData.Scale, effectData.Color, damageParent, isEndWithDamage, isEndWithAttack, OnChildEffectDelete);
                m_ChildEffects.Add(effect);
            }else if(effectData.IsAnimChild){
                //自分の子供
                effect.transform.SetParent(m_AnimParent.transform, false);
                Vector3 angle = effectData.Angle;
                effect.Init(effectData.AnimeId, animeSpeed, myTimeScale, effectData.AnimeOffsetTime, effectData.Offset, angle, 1, effectData.TurnType, effectData.Scale, effectData.Color, damageParent, isEndWithDamage, isEndWithAttack, OnChildEffectDelete);
                m_ChildEffects.Add(effect);
            }else if(effectData.IsAnimSpineChild){
                //自分の子供
                effect.transform.SetParent(m_Anim.transform, false);
                Vector3 angle = effectData.Angle;
                effect.Init(effectData.AnimeId, animeSpeed, myTimeScale, effectData.AnimeOffsetTime, effectData.Offset, angle, 1, effectData.TurnType, effectData.Scale, effectData.Color, damageParent, isEndWithDamage, isEndWithAttack, OnChildEffectDelete);
                m_ChildEffects.Add(effect);
            }else if(effectData.IsSpeedAngle ){
                //進行方向にあわせる（角度も合わせる）
                effect.transform.SetParent(SQ_BattleCtrl.Instance.EffectParent, false);

                Vector3 offset = effectData.Offset;
                Vector3 angle = effectData.Angle;
                Vector3 scale = effectData.Scale;

                if(m_Speed.x < 0){
                    offset.x = -offset.x;
                    scale.x = -scale.x;
                    angle.y -= angle.y;
                    angle.z += Mathf.Atan2(-m_Speed.y, -m_Speed.x) * Mathf.Rad2Deg;
                }else{
                    angle.z += Mathf.Atan2(m_Speed.y, m_Speed.x) * Mathf.Rad2Deg;
                }

                effect.Init(effectData.AnimeId, animeSpeed, myTimeScale, effectData.AnimeOffsetTime, transform.localPosition + offset, angle, MoveSign, effectData.TurnType, scale, effectData.Color, damageParent, isEndWithDamage, isEndWithAttack, OnEffectDelete);
            }else if(effectData.IsTargetPos && m_HomingTarget != null){
                effect.transform.SetParent(SQ_BattleCtrl.Instance.EffectParent, false);

                Vector3 offset = effectData.Offset;
                Vector3 angle = effectData.Angle;
                
                if(IsLeft){
                    offset.x = -offset.x;
                    angle.y = 180 - angle.y;
                }

                effect.Init(effectData.AnimeId, animeSpeed, myTimeScale, effectData.AnimeOffsetTime, m_HomingTarget.transform.localPosition + offset, angle, MoveSign, effectData.TurnType, effectData.Scale,effectData.Color, damageParent, isEndWithDamage, isEndWithAttack, OnEffectDelete);
            }else if(effectData.IsTargetChild && m_HomingTarget != null){
                //親ターゲットの子供
                effect.transform.SetParent(m_HomingTarget.transform, false);
                Vector3 angle = effectData.Angle;
                effect.Init(effectData.AnimeId, animeSpeed, myTimeScale, effectData.AnimeOffsetTime, effectData.Offset, angle, 1, effectData.TurnType, effectData.Scale, effectData.Color, damageParent, isEndWithDamage, isEndWithAttack, OnChildEffectDelete);
                m_ChildEffects.Add(effect);
            }else if(effectData.IsAttackTargetChild && m_AttackCollider.HitList.Count > 0){
                //攻撃ターゲットの子供
                effect.transform.SetParent(m_AttackCollider.HitList[0].transform, false);
                Vector3 angle = effectData.Angle;
                effect.Init(effectData.AnimeId, animeSpeed, myTimeScale, effectData.AnimeOffsetTime, effectData.Offset, angle, 1, effectData.TurnType, effectData.Scale, effectData.Color, damageParent, isEndWithDamage, isEndWithAttack, m_AttackCollider.HitList[0].OnChildEffectDelete);
                m_AttackCollider.HitList[0].m_ChildEffects.Add(effect);
                m_AttackCollider.HitList[0].m_Effects.Add(effect);
            }else{
                //親エフェクト化
                effect.transform.SetParent(SQ_BattleCtrl.Instance.EffectParent, false);

                Vector3 offset = effectData.Offset;
                Vector3 angle = effectData.Angle;
                
                if(IsLeft){
                    offset.x = -offset.x;
                    if(effectData.TurnType != BattleDefine.EFFECT_TURN_TYPE.ALWAYS_RIGHT){
                        angle.y = 180 - angle.y;
                    }
                }
                Vector3 pt = transform.localPosition + offset;
                
                if(effectData.IsMoveEndPos && m_MoveEndPos != null){
                    pt = m_MoveEndPos.Value + offset;
                }
                
                if(effectData.IsGroundEffect){
                   pt.y = 0f;
                }
                
                
                //Z座標を親バイトのどきから取得しない
                if(effectData.IsCenterZBaseEffect){
                    pt.z = offset.z;
                }else if(effectData.IsMapCenterEffect){
                    var centCenter = GetMapCenterPosition();
                    pt = centCenter + offset;
                }

                effect.Init(effectData.AnimeId, animeSpeed, myTimeScale, effectData.AnimeOffsetTime, pt, angle, MoveSign, effectData.TurnType, effectData.Scale,effectData.Color, damageParent, isEndWithDamage, isEndWithAttack, OnEffectDelete);
            }


            if(effectData.IsSpecifyNoScaleTimeEffect == true){
                //現在位置を記録しておく
                m_LastSpecifyTimeEffectPos = effect.transform.position;
                //エフェクトの死亡時間をセット
                effect.DestroyTime = effectData.AnimeTime;
                effect.UseNoScaleTime = true;
            }else if(effectData.IsSpecifyTimeEffect== true){
                //現在位置を記録しておく
                m_LastSpecifyTimeEffectPos = effect.transform.position;
                //エフェクトの死亡時間をセット
                effect.DestroyTime = effectData.AnimeTime;
                effect.UseNoScaleTime = false;
            }

            //骨情報を追加
            if(effectData.IsBoneTraceEffect){
                BattleBoneTrace[] boneTraces = effect.GetComponentsInChildren<BattleBoneTrace>();
                for(int i = 0; i < boneTraces.Length; i++){
                    boneTraces[i].Init(m_Anim);
                }
            }
            
            m_Effects.Add(effect);
        }else if(effectData.IsChildEffectToWorld || effectData.IsAllStopChildParticleEffect){
            //ワールド空間に親エフェクト化する
            string effectBaseName = effectData.EffectId + "(Clone)";

            for(int i = 0; i < m_ChildEffects.Count; i++){
                if(m_ChildEffects[i].name.Contains(effectBaseName)){
                    if(effectData.IsAllStopChildParticleEffect){
                        //パーティクルの停止
                        for(int j = 0; j < m_ChildEffects[i].ParticleList.Count; j++){
                            m_ChildEffects[i].ParticleList[j].Stop();
                        }
                    }else{
                        //TimeScaleを元に戻す
                        if(m_ChildEffects[i].TimeScale <= 0){
                            m_ChildEffects[i].TimeScale = 1;
                        }
                        m_ChildEffects[i].transform.SetParent(SQ_BattleCtrl.Instance.EffectParent);
                        m_ChildEffects[i].ResetComplete(null);
                        m_ChildEffects.RemoveAt(i);
                        i--;

                        //全てエフェクトを親に移すか、一つなら終了
                        if(!effectData.IsAllChildEffectToWorld){
                            break;
                        }
                    }
                }
            }
        }else if(effectData.IsBullet){
            
            //コープ用
            if(effectData.IsCoopSyncBullet && RootParent.IsAttackEnable == false){
                return ;
            }
            
            BattleCharacterBase.CHARACTER_TYPE charaType = BattleCharacterBase.CHARACTER_TYPE.BULLET;
            //コープ用に攻撃できないキャラがいた場合
            if(IsAttackEnable == false){
                charaType = BattleCharacterBase.CHARACTER_TYPE.PHOTON_BULLET;
            }
            
            BattleBullet bullet = null;
            
#region 弾のプール  
            if(m_BattleBulletPool != null){
                bullet = m_BattleBulletPool.GetBullet(effectData.EffectId);
            }

            if(bullet == null){
                BattleBullet prefab = SQ_BattleCtrl.Instance.EffectManager.GetBulletPrefab(effectData.EffectId);
                bullet = (BattleBullet)GameObject.Instantiate(prefab);
                bullet.PoolNum = 0;
            }
#endregion  

            //弾の反転
            bool isEnemyLeft;

            if(effectData.TurnType == BattleDefine.EFFECT_TURN_TYPE.ALWAYS_RIGHT){
                isEnemyLeft = false;
            }else if(effectData.TurnType == BattleDefine.EFFECT_TURN_TYPE.REVERSE){
                isEnemyLeft = !IsLeft;
            }else{
                isEnemyLeft = IsLeft;
            }
            
            SkeletonAnimation anim = null;
            
            int item =100;//ノーマル弾発射でドロップ品を使用
            if (effectData.StartMode >= 0){//ドロップ対象の出現タイプなので
                item = effectData.GetStartMode (m_RandomTable);
            }


            if(effectData.IsChild){
                bullet.transform.SetParent(transform, false);
                bullet.InitByEffect(charaType, this, anim, false, transform.position + effectData.Offset, effectData.EffectId, 0,item, OnDeadEndBullet);
            }else if(effectData.IsSpeedAngle){
                //弾の初期値
                bullet.transform.SetParent(SQ_BattleCtrl.Instance.EffectParent, false);
                
                Vector3 offset = effectData.Offset;
                if(IsLeft){
                    offset.x = -offset.x;
                }
                bullet.InitByEffect(charaType, this, anim, isEnemyLeft, transform.localPosition + offset, effectData.EffectId, 0, item, OnDeadEndBullet);
            }else if(effectData.IsAttackTargetChild && m_AttackCollider.HitList.Count > 0){
                //攻撃ターゲットの子供
                int num = count;
                bullet.transform.SetParent(m_AttackCollider.HitList[num].transform, false);

                Vector3 pos = m_AttackCollider.HitList[num].transform.position;

                if(effectData.EffectParam == "DamageBodyCenter"){
                    //目線に合わす
                    pos.y += m_AttackCollider.HitList[num].DamageBodyHeight / 2f;
                }else{
                    //頭の当たり判定の上（miniHPの上と同じ高さにセットする）
                    //頭の高さにセット(Offsetの意味がなくなるので、子供にするか、Offsetに＋するように）
                    pos.y += m_AttackCollider.HitList[num].MiniHpHeight;
                }
                bullet.InitByEffect(charaType, this, anim, isEnemyLeft, pos + effectData.Offset, effectData.EffectId, 0, item, OnDeadEndBullet );
            }else if(effectData.IsMapCenterEffect){
                bullet.transform.SetParent(SQ_BattleCtrl.Instance.EffectParent, false);
                
                Vector3 offset = effectData.Offset;
                if(IsLeft){
                    offset.x = -offset.x;
                }
                Vector3 pt = Vector3.zero;

                Vector3 gyroPos = GetMapCenterPosition();
                pt = gyroPos + offset;
     
                bullet.InitByEffect(charaType, this, anim, isEnemyLeft, pt, effectData.EffectId, 0, item, OnDeadEndBullet );
            }else{
                //親の方向を見て出す
                bullet.transform.SetParent(SQ_BattleCtrl.Instance.EffectParent, false);
                
                Vector3 offset = effectData.Offset;
                if(IsLeft){
                    offset.x = -offset.x;
                }
                Vector3 pt = transform.localPosition + offset;
                
                //スペシャルスキルの最後に出現した場所から弾を射出する
                if(effectData.IsLastSpecifyTimeEffectPos){
                    pt = m_LastSpecifyTimeEffectPos;
                }else if(effectData.IsSpineBonePos){
                    //v.EffectParamの骨から位置を出す
                    Spine.Bone bone = m_Anim.Skeleton.Bones.Find(x => x.Data.name == effectData.EffectParam);
                    
                    if(bone != null){
                        Vector3 v = new Vector3(bone.WorldX * m_Anim.transform.localScale.x,
                                                bone.WorldY * m_Anim.transform.localScale.y, 
                                                0);
                        if(IsLeft){
                            v.x = -v.x;
                        }
                        pt = transform.position + v;
                    }
                }

                if(effectData.IsCenterZBaseEffect){
                    pt.z = offset.z;
                }
                
                if(effectData.IsCopyLeaderSkillCharaAnim && this.BattleCopyOtherCharaAnim != null){
                    bullet.InitByEffectCopyAnim(charaType, this, anim, isEnemyLeft, pt, effectData.EffectId, 0, item, OnDeadEndBullet, this.BattleCopyOtherCharaAnim.CopyCharaID);
                }else{
                    bullet.InitByEffect(charaType, this, anim, isEnemyLeft, pt, effectData.EffectId, 0, item, OnDeadEndBullet );
                }
            }
            if(SQ_BattleCtrl.Instance.IsCoop && effectData.IsCoopSyncBullet){
                
                m_SyncBulletCount = (m_SyncBulletCount < 99) ? m_SyncBulletCount+1:0;
                
                int bulletId = 3000 + (UnitId * 100) + m_SyncBulletCount;
                bullet.UnitId = (ushort)bulletId;
                
                //コープの同期エフェクト
                SA.m_PhotonNetworkCtrl.SendStartBullet((short)UnitId, (short)bulletId, effectData.UqId, bullet.transform.position, bullet.IsLeft);
            }
            if(m_BulletList != null){
                m_BulletList.Add(bullet);
            }
            SQ_BattleCtrl.Instance.AddBullet(bullet);
        }else if(effectData.IsTrap){

            //レベルの反映(壊せるオブジェクトのレベルは固定)
            int lv;
            if(effectData.IsBreakableBox){
                lv = 1;
            }else{
                //親のレベルを参照
                lv = Level;
            }
            
            //味方を守る
            //味方から出た＝→ 敵ギミック
            //敵から出た＝→ 味方ギミック
            //IsReverseRegionは敵スキルを味方が食らったときにビームにのみ登録（物理反射）                                                            0123456789
            BattleDefine.REGION region = BattleDefine.REGION.NON; 
            if(this.Region == BattleDefine.REGION.ENEMY || 
                (effectData.IsReverseRegion && this.Region == BattleDefine.REGION.PLAYER) ){
                region = BattleDefine.REGION.ENEMY_GIMMICK;
            }else if(this.Region == BattleDefine.REGION.PLAYER ||
                (effectData.IsReverseRegion && this.Region == BattleDefine.REGION.ENEMY) ){
                region = BattleDefine.REGION.PLAYER_GIMMICK;
            }
            
            //offset.zの時は、BattleMap.AddGimmickでプレイヤーギミックの深度値に設定
            //offsetに値を何も登録しないときはマップの深度値に設定                                                                                 0123456789

            Vector3 offset = effectData.Offset;
            Vector3 angle = effectData.Angle;
            
            bool isEnemyLeft;
            if(effectData.TurnType == BattleDefine.EFFECT_TURN_TYPE.ALWAYS_RIGHT){
                isEnemyLeft = false;
            }else if(effectData.TurnType == BattleDefine.EFFECT_TURN_TYPE.REVERSE){        
                isEnemyLeft = !IsLeft;
            }else{
                isEnemyLeft = IsLeft;
            }
            
            if(IsLeft){
                offset.x = -offset.x;
            }
                
            Vector3 pt = transform.localPosition + offset;
            
            if(effectData.IsGroundEffect){
                pt.y = 0f;
            }
            
            if(effectData.IsCenterZBaseEffect){
                pt.z = offset.z;
            }
            
            int startMode = 100;// ギミックの初期化の時、NORMALを使用
            if (effectData.IsRandomCannon){//大砲
                for(int i = 0; i < m_RandomTable.Length; i++){
                    int num = m_RandomTable[i];
                    if( num < SQ_BattleCtrl.Instance.GameConstGurenganCannonAreaMaxNum &&
                        SQ_BattleCtrl.Instance.Map.GetAreaUsedFlag(num) == false){

                        startMode = effectData.StartMode + (num*10) + UnityEngine.Random.Range(0,2);
                        break;
                    }
                }
            }else if (effectData.StartMode >= 0){
                startMode = effectData.GetStartMode (m_RandomTable);
            }

            List<BattleMapEnemyParam.DropItem> breakDropList = null;
            if( effectData.IsBreakableBox ){
                breakDropList = new List<BattleMapEnemyParam.DropItem>();
                
                //EffectParam="003:6,004:3,003:5,003:4,004:2"
                string[] itemStrings = effectData.EffectParam.Split(',');
                for(int i = 0; i < itemStrings.Length; i++){    
                
                //003:6
                string[] dropItem = itemStrings[i].Split(':'); //Lvが入力している場合はそのLv。入力がない場合は、砂時計のLvを適用
                    BattleMapEnemyParam.DropItem obj = new BattleMapEnemyParam.DropItem();
                    
                    obj.m_EnemyId =dropItem[0];
                    
                    if( dropItem[1] != "-1" ){
                        obj.m_Lv = int.Parse(dropItem[1]);
                    }else{
                        obj.m_Lv = Level;
                    }
                    breakDropList.Add(obj);
                }                
            }
                
            var enemy = this as BattleEnemy;
            ushort fakeCloneGimmickUnitId = 9999;
            
            //指定したフェイククローンがいた場合、start
            if(effectData.IsFakeClone && enemy != null){
                //startModeからフェイク番号をとる
                int num = (startMode - 8000) / 100;
                fakeCloneGimmickUnitId = enemy.GetFakeGimmickUnitId(num);
            }
                
            var gimmick = SQ_BattleCtrl.Instance.Map.AddGimmick(breakDropList, this, effectData.EffectId,lv, region, pt, isEnemyLeft, angle, string.Empty, startMode, fakeCloneGimmickUnitId);
            gimmick.OnDeadEndEvent += OnDeadEndGimmick;
            
            m_Gimmicks.Add(gimmick);
            
            //ギミックIDを保存用に保持
            if(effectData.IsFakeClone && enemy != null){
                enemy.OnCreateFakeClone(gimmick);
            }
        }else if(effectData.IsShadowAvater){
            BattlePlayer player = this as BattlePlayer;
            
            //プレイヤーのみ
            if(player != null && player.ShadowAvater != null){
                Vector3 homingTargetPos;
            
                //敵のターゲットを設定
                if(m_HomingTarget != null){
                    homingTargetPos = m_HomingTarget.transform.position * 2f - transform.position;
                    homingTargetPos.y = transform.position.y;
                }else{
                    Vector3 pt = effectData.Offset;
                    if(IsLeft){
                        pt.x = -pt.x;
                    }
                    homingTargetPos = transform.position + pt;
                }

                player.ShadowAvater.Start(m_HomingTarget, homingTargetPos, (BattleDefine.CHARA_MODE)effectData.StartMode);
            }
        }
    }

    #endregion
};
