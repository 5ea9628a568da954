/*
 * Runs the battle scene as a per-frame state machine with a main mode, plus separate dialog, pause
 * and co-op modes. Update advances the timers and the combo. It then runs the co-op and dialog
 * updates, runs UpdateNormal when in co-op or when no dialog is shown, and runs UpdatePause last.
 * Most INIT cases start a coroutine or action and switch to a LOOP or WAIT mode in the same frame.
 * Empty LOOP cases wait for other code to call ModeChange. FINALIZE through FINISH poll sound,
 * disconnect and loading UI before loading the result scene. The retire flow runs through the
 * pause modes and then hands off to dialog mode RETIRE_INIT.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public partial class SQ_BattleCtrl:
    MonoBehaviour
{
    //ゲームモードの変更
    public void ModeChange(MODE mode)
    {
        // Only START writes the detailed party breadcrumb, and only when both the quest and the
        // party exist; every other mode logs just its name.
        if (mode == MODE.START)
        {
            if ((SVO.battle_quest != null) && (SVO.battle_party != null))
            {
                // Each member is written as "role:charaId+accessoryId", using the first slot's
                // accessory or the text "null" when the slot list is empty. For example, chara 10
                // whose first slot holds accessory X gives "leader:10+X". The leader and its slot
                // list must be non-null here, while sub1, sub2 and the helper are each checked
                // first.
                string battle_party_leader = String.Format("leader:{0}+{1}", SVO.battle_party.leader_chara_id, SVO.battle_party.leader_chara.slot.Count > 0 ? SVO.battle_party.leader_chara.slot[0].accessory_id : "null");
                string battle_party_sub1 = "null";
                if (SVO.battle_party.sub1_chara != null)
                {
                    battle_party_sub1 = String.Format("sub1:{0}+{1}", SVO.battle_party.sub1_chara_id, SVO.battle_party.sub1_chara.slot.Count > 0 ? SVO.battle_party.sub1_chara.slot[0].accessory_id : "null");
                }
                string battle_party_sub2 = "null";
                if (SVO.battle_party.sub2_chara != null)
                {
                    battle_party_sub2 = String.Format("sub2:{0}+{1}", SVO.battle_party.sub2_chara_id, SVO.battle_party.sub2_chara.slot.Count > 0 ? SVO.battle_party.sub2_chara.slot[0].accessory_id : "null");
                }
                string battle_party_friend = "null";
                if (SVO.battle_helper != null && SVO.battle_helper.m_HelperChara != null)
                {
                    battle_party_friend = String.Format("friend:{0}+{1}", SVO.battle_helper.m_HelperChara.chara_id, SVO.battle_helper.m_HelperChara.slot.Count > 0 ? SVO.battle_helper.m_HelperChara.slot[0].accessory_id : "null");
                }
                // NOTE: ステージ名・キャラID・装備名をログに残す
                string battle_start_log;
                // The breadcrumb has a "stage:chapter-quest" line and then one line per party
                // position, so a position left empty still appears as "null".
                battle_start_log = String.Format("stage:{0}-{1}\n{2}\n{3}\n{4}\n{5}", SVO.battle_quest.chapter_id, SVO.battle_quest.quest_id, battle_party_leader, battle_party_sub1, battle_party_sub2, battle_party_friend);
                m_BaseDebug.Log(battle_start_log);
                Crittercism.LeaveBreadcrumb(battle_start_log);
                // Only the first reported joystick name is logged, and nothing is logged when the
                // array is empty.
                string[] names = Input.GetJoystickNames();
                if (names != null && names.Length > 0)
                {
                    m_BaseDebug.Log(names[0]);
                }
            }
        }
        else
        {
            m_BaseDebug.Log(mode);
            Crittercism.LeaveBreadcrumb("BattleMode:" + mode.ToString());
        }
        // m_ModeTime is reset on every change, so code that measures time spent in the current
        // mode starts again from zero.
        m_Mode = mode;
        m_ModeTime = 0f;

        // The scene manager gets the mode as its enum name string; the call is skipped when no
        // manager is present.
        if (SA.m_SQManager != null)
        {
            SA.m_SQManager.SetCurrentSQMode(mode.ToString());
        }

        //終了時
        if (mode == MODE.FINISH)
        {
            //時止め処理を切る
            this.OnDestroy();

            // FINISH also calls OnDestroy by hand before the FINISH case in UpdateNormal runs. The
            // debug parameter object is destroyed outside the battle edit scene, and
            // Time.timeScale is set back to 1 for the scenes that follow.
            if (SA.m_BattleDebugParam != null && !BattleUtili.IsBattleEditScene)
            {
                UnityEngine.Object.Destroy(SA.m_BattleDebugParam.gameObject);
            }
            Time.timeScale = 1f;
        }
    }

    public void DmodeChange(DIALOG_MODE mode)
    {
        // Leaving a co-op retire dialog mode for anything other than RETIRE_INIT, NONE or another
        // co-op retire mode tears down the retire panel. For example, COOP_RETIRE_LOOP to
        // COOP_RETIRE_YES_LOOP keeps it, and COOP_RETIRE_LOOP to any other mode closes it.
        if (IsRetireDmode(m_Dmode) && mode != DIALOG_MODE.RETIRE_INIT && mode != DIALOG_MODE.NONE && !IsRetireDmode(mode))
        {
            FinishTheRetire();
        }
        m_Dmode = mode;
        m_ModeTime = 0f;
        // Outside co-op, any dialog mode other than NONE, set after the main mode has started,
        // parks the main mode in DIALOG_MODE_WAIT, which also resets m_ModeTime again.
        if (!IsCoop && m_Mode != MODE.NONE && m_Dmode != DIALOG_MODE.NONE)
        {
            this.ModeChange(MODE.DIALOG_MODE_WAIT);
        }
    }

    /// <summary>
    /// Returns true only for the five COOP_RETIRE_* values; the solo RETIRE_INIT mode is
    /// deliberately not counted.
    /// </summary>
    bool IsRetireDmode(DIALOG_MODE mode)
    {
        if (mode ==  DIALOG_MODE.COOP_RETIRE_INIT   ||
            mode ==  DIALOG_MODE.COOP_RETIRE_LOAD   ||
            mode ==  DIALOG_MODE.COOP_RETIRE_LOOP   ||
            mode ==  DIALOG_MODE.COOP_RETIRE_YES_LOOP ||
            mode ==  DIALOG_MODE.COOP_RETIRE_NO_LOOP)
        {
            return true;
        }
        return false;
    }

    void FinishTheRetire()
    {
        // Does nothing when the retire panel was never created.
        if (m_PauseRetire == null)
        {
            return;
        }
        else if (SA.m_CommonDialogCtrl.IsOpenRq())
        {
            // While a dialog open request is still pending, closing would race it, so the teardown
            // is deferred; UpdatePause retries once the dialog reports open.
            m_FinishTheRetireFlag = true;
        }
        else
        {
            m_PauseRetire.gameObject.SetActive(false);
            // The panel is given to the common dialog as content in RETIRE_LOAD, so it is moved
            // back under the battle UI with worldPositionStays false to keep its local layout for
            // the next use.
            m_PauseRetire.transform.SetParent(m_BattleUI.transform, false);
            SA.m_CommonDialogCtrl.CloseRq();
        }
    }

    /// @fn CoopModeChange
    /// @brief 通信関連のモードの切り替え
    void CoopModeChange(COOP_MODE mode)
    {
        // A plain assignment; the co-op state handling elsewhere reads m_CoopMode each frame.
        m_CoopMode = mode;
    }
    void CoopDisconnect()
    {
        m_BaseDebug.Log(String.Format("m_CoopMode[{0}]", m_CoopMode));
        // A disconnect is requested only from ISCONNECTED_LOOP; in any other co-op state the call
        // only logs. FINALIZE_WAIT then polls CoopIsDisconnected.
        if (CoopIsConnected())
        {
            this.CoopModeChange(COOP_MODE.DISCONNECT_INIT);
        }
    }
    bool CoopIsConnected()
    {
        if (m_CoopMode == COOP_MODE.ISCONNECTED_LOOP)
        {
            return true;
        }
        return false;
    }
    bool CoopIsDisconnected()
    {
        if (m_CoopMode == COOP_MODE.DISCONNECTED_LOOP)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// ポーズ中のモード変更
    /// </summary>
    /// <param name="mode"></param>
    public void PauseModeChange(PAUSE_MODE mode)
    {
        // A plain assignment; UpdatePause acts on the new mode from the next time it runs.
        m_PauseMode = mode;
    }

    /// <summary>
    /// m_ModeTime uses unscaled delta, so mode waits keep counting during slow motion or pause. The
    /// combo and game timers use scaled delta and freeze while IsEvent is true.
    /// </summary>
    void Update()
    {
        //モード内の時間を量産
        m_ModeTime += this.GameDeltTimeNoScale;

        if (!IsEvent)
        {
            m_ComboTime -= this.GameDeltTime;
            // The combo expires when its timer reaches zero. It is clamped at 0, so ResetCombo
            // runs again every frame while no combo is active.
            if (0f >= m_ComboTime)
            {
                m_ComboTime = 0f;
                this.ResetCombo();
            }

            //ゲーム中の時間を量産
            m_GameTime += this.GameDeltTime;
        }

        // The background fade and the time-scale controller run on unscaled time, so they keep
        // progressing while the game is paused.
        m_BgFade.UpdateManual(GameDeltTimeNoScale);

        this.GameTimeScaleCtrl.Update(this.GameDeltTimeNoScale);

        UpdateCoop();

        bool isDialogDisp = UpdateDialog();

        // In co-op the main mode keeps updating under dialogs; in solo it is suspended while
        // UpdateDialog reports a dialog displayed.
        if (IsCoop || !isDialogDisp)
        {
            UpdateNormal();
        }

        // Pause handling runs every frame after everything else, whatever the dialog state.
        this.UpdatePause();
    }

    void UpdateNormal()
    {
        //モードの更新
        switch (m_Mode)
        {
            case MODE.START:
                m_BaseDebug.Log("開始");
                // The back-key callback stack is cleared unless the battle was loaded additively,
                // and then the battle's own handler is pushed on top.
                if (!SVO.m_IsSceneAdditive)
                {
                    SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback();
                }
                SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnAndroidBackKeyOrApplicationPause);
                // Stage progress counters are reset before loading, so a battle always begins at
                // stage 1.
                m_StageNo = 1;
                m_ReachStageNoMax = 0;
                m_BackStageByFall = false;


                //定数取得
                GameConstPowerRate = game_const_mast_Proxy.Get_float("BATTLE_DAMAGE_POWER_RATE");                   //与ダメージ算出用攻撃力係数
                GameConstAtkRate = game_const_mast_Proxy.Get_float("BATTLE_DAMAGE_ATK_RATE");                       //与ダメージ算出用力係数
                GameConstPlayerDefRate = game_const_mast_Proxy.Get_float("BATTLE_DAMAGE_PLAYER_DEF_RATE");          //与ダメージ算出用防御力係数(味方用)
                GameConstEnemyDefRate = game_const_mast_Proxy.Get_float("BATTLE_DAMAGE_ENEMY_DEF_RATE");            //与ダメージ算出用防御力係数(敵用)
                // Stored as a reciprocal so damage code can multiply; a master value of 0 would
                // make this infinity.
                GameConstCtrRate = 1f / game_const_mast_Proxy.Get_float("PARAM_TECH_UNIT");                         //与ダメージ算出用クリティカルヒット率算出。presetPTech÷PARAM_TECH_UNIT（１００になっているので注意）
                GameConstDamageRate = game_const_mast_Proxy.Get_float("BATTLE_DAMAGE_DAMAGE_RATE");                 //ダメージ計算パラメータ
                GameConstRevisionRate = game_const_mast_Proxy.Get_float("BATTLE_DAMAGE_REVISION_RATE");             //ダメージ計算パラメータ
                GameConstCriticalRoolNum = game_const_mast_Proxy.Get_int("BATTLE_DAMAGE_CRITICAL_ROOL_NUM");        //会心の一撃判定値
                GameConstCriticalDamageBaseRate = game_const_mast_Proxy.Get_float("BATTLE_DAMAGE_CRITICAL_DAMAGE_BASE_RATE");  //会心の一撃時のダメージ固定補正
                GameConstCriticalDamageStatusRate = game_const_mast_Proxy.Get_float("BATTLE_DAMAGE_CRITICAL_DAMAGE_STATUS_RATE");  //会心の一撃時のダメージ率補正
                GameConstMinDamage = game_const_mast_Proxy.Get_int("BATTLE_DAMAGE_MIN_DAMAGE");                     //最低ダメージ
                GameConstMaxDamage = game_const_mast_Proxy.Get_int("BATTLE_DAMAGE_MAX_DAMAGE");                     //最大ダメージ(最低でも1で打ち止めになる値)
                GameMaxDamageOnceDeclineLine = game_const_mast_Proxy.Get_int("DAMAGE_LIMITBREAK_DECLINELINE_c00500");
                GameMaxDamageOnceValue = game_const_mast_Proxy.Get_int("DAMAGE_LIMITBREAK_MAXLINE_c00500");
                ExtinctionWhenDeadSize = game_const_mast_Proxy.Get_float("EXTINCTION_WHEN_DEAD_SIZE");
                GameConstMaxLimitStartDamage = game_const_mast_Proxy.Get_int("BATTLE_DAMAGE_MAX_LIMIT_START_DAMAGE");   //最大ダメージ超えのダメージ(リミットオーバー)の始まりのダメージ。MAXUP用
                GameConstRandDamageRateMin = game_const_mast_Proxy.Get_float("BATTLE_DAMAGE_RAND_RATE_MIN");        //ランダムダメージ係数最小値
                GameConstRandDamageRateMax = game_const_mast_Proxy.Get_float("BATTLE_DAMAGE_RAND_RATE_MAX");        //ランダムダメージ係数最大値
                GameConstSuperArmerHitStop = game_const_mast_Proxy.Get_float("BATTLE_SUPER_ARMER_HIT_STOP");        //黄色の被弾時に与えるヒットストップ時間
                GameConstPinchHpRate = game_const_mast_Proxy.Get_float("BATTLE_PINCH_HP_RATE");                     //瀕死状態になるHPの比率

                GameConstPreInputTime = game_const_mast_Proxy.Get_float("BATTLE_PRE_INPUT_TIME");                   //先行入力の猶予時間
                GameConstJustInputTimeStart = game_const_mast_Proxy.Get_float("BATTLE_JUST_INPUT_TIME_START");      //ジャストガードの時間
                GameConstJustInputTimeEnd = game_const_mast_Proxy.Get_float("BATTLE_JUST_INPUT_TIME_END");          //ジャストガードの時間
                GameConstComboTime = game_const_mast_Proxy.Get_float("BATTLE_COMBO_TIME");                          //コンボ持続時間
                // For example, a master value of 50 becomes 0.5.
                GameConstComboDamageRateMax = game_const_mast_Proxy.Get_float("BATTLE_COMBO_DAMAGE_RATE_MAX") / 100.0f;            //コンボダメージ増加率(最大値、%からfの数値に変換しておく)
                GameConstPlayerAutoGorillaProba = game_const_mast_Proxy.Get_float("BATTLE_PLAYER_AUTO_GORILLA_PROBA");             //オートバトル(ゴリラプロバビリティ)
                GameConstPlayerAutoNoTargetHpRate = game_const_mast_Proxy.Get_float("BATTLE_PLAYER_AUTO_NO_TARGET_HP_RATE");       //オートバトル　前提：敵がいない　条件：HPがある比率以下で回復を使用するか
                GameConstPlayerAutoMoveLimitTime = game_const_mast_Proxy.Get_float("BATTLE_PLAYER_AUTO_MOVE_LIMIT_TIME");          //オートバトルでの1行動時間(無駄に動き回らない時間)

                GameConstEnemyMaxNum = game_const_mast_Proxy.Get_int("ENEMY_MAX_NUM");                              //敵最大数
                GameConstDamageNumberMaxNum = game_const_mast_Proxy.Get_int("DAMAGE_NUMBER_MAX_NUM");               //ダメージNum表示最大数
                GameConstArmoredMaxNum = game_const_mast_Proxy.Get_int("ARMORED_MAX_NUM");                          //アーマード最大数
                GameConstNoEffectMaxNum = game_const_mast_Proxy.Get_int("NO_EFFECT_MAX_NUM");                       //ノーエフェクト最大数
                GameConstLuckyMaxNum = game_const_mast_Proxy.Get_int("LUCKY_EFFECT_MAX_NUM");
                GameConstSuperSkillAddGaugeAttackHit = game_const_mast_Proxy.Get_int("SUPER_SKILL_ADD_GAUGE_ATTACK_HIT");    //超必殺技の増加ゲージ量_攻撃ヒット
                GameConstSuperSkillAddGaugeKill = game_const_mast_Proxy.Get_int("SUPER_SKILL_ADD_GAUGE_KILL");                      //超必殺技の増加ゲージ量_倒す
                GameConstSuperSkillAddGaugeDamage = game_const_mast_Proxy.Get_int("SUPER_SKILL_ADD_GAUGE_DAMAGE");                  //超必殺技の増加ゲージ量_被弾
                GameConstMapEffectAreaMaxNum = game_const_mast_Proxy.Get_int("MAP_EFFECT_AREA_MAX_NUM");            //マップギミック設置最大数（魔単UL全体演出）
                GameConstGurenganCannonAreaMaxNum = game_const_mast_Proxy.Get_int("GURENGAN_CANNON_AREA_MAX_NUM");  //マップギミック設置最大数（ぐれんがんUL全体演出）

                GameConstHighAttack = game_const_mast_Proxy.Get_int("BATTLE_HIGH_ATTACK");  //及ぼす衝撃Lv3から適用される最低ライン
                GameConstElementRateMin = game_const_mast_Proxy.Get_float("BATTLE_ELEMENT_RATE_MIN");  //5属性のそれぞれの属性による増減の幅
                GameConstElementRateMax = game_const_mast_Proxy.Get_float("BATTLE_ELEMENT_RATE_MAX");

                // The saved damage-size setting defaults to 2 when the key was never written, and
                // the int is cast straight to the enum.
                GameConstDamageNumberSize = (SettingDamageSizeCtrl.DamageSize)PlayerPrefs.GetInt(OutGameConst.key_SettingDamageSize, 2);  //ダメージ表示を小さくするか

                // The capacity comes from GameConstEnemyMaxNum, so this must stay after that
                // constant is read.
                BattleFindTargetsCache = new List<BattleCollisionUtil.FindTargetsResult>(this.GameConstEnemyMaxNum);

                m_GameTimeScaleCtrl.Init();
                m_BattleGravityCtrl.Init();

                // START lasts one frame; the constants above are loaded once per battle here.
                ModeChange(MODE.LOAD_INIT);

                break;

            case MODE.LOAD_INIT:
                // The load coroutine owns LOAD_LOOP, whose empty case waits until the coroutine
                // changes the mode.
                StartCoroutine(CoroutineLoad());
                ModeChange(MODE.LOAD_LOOP);

                break;

            case MODE.LOAD_LOOP:
                break;

            case MODE.ADV_INIT:
                // m_RequestAdvParam must be set before entering ADV_INIT. The scenario file is
                // chosen from the quest master and the requested scenario type.
                string advStreamingAssetsFile = AdventureConst.mfGetMainScenarioName(QuestMast, m_RequestAdvParam.ScenarioType);
                string restoreBgm = m_RequestAdvParam.RestoreBgm;
                bool isFloatingPlay = m_RequestAdvParam.IsOverlay;
                m_AdventureCtrl.Play(advStreamingAssetsFile, restoreBgm, isFloatingPlay);
                ModeChange(MODE.ADV_WAIT);
                break;

            case MODE.ADV_WAIT:
                // Waits until the adventure player reports it has started before moving on to
                // watching for its end.
                if(m_AdventureCtrl.IsStarted == true)
                {
                    this.ModeChange(MODE.ADV_LOOP);
                }
                break;

            case MODE.ADV_LOOP:
                // ADV_LOOP never changes the mode itself; the finish callback is expected to. The
                // request is nulled after the callback returns, so a request assigned inside the
                // callback does not survive.
                if(m_AdventureCtrl.IsFinished() == true)
                {
                    m_AdventureCtrl.Release();
                    m_RequestAdvParam.OnFinishedCallback();
                    m_RequestAdvParam = null;
                }
                break;

            case MODE.WAVE_IN_INIT:
                // Like the load and fall-out coroutines, the wave-in coroutine must move the mode
                // on from WAVE_IN_LOOP.
                StartCoroutine(CoroutineWaveIn());

                ModeChange(MODE.WAVE_IN_LOOP);
                break;
            case MODE.WAVE_IN_LOOP:
                break;
            case MODE.WAVE_OUT_LOOP:
                break;


            case MODE.STAGE_FALL_OUT_INIT:
                // STAGE_FALL_OUT_LOOP is left to the coroutine to advance.
                StartCoroutine(CoroutineStageFallOut());
                ModeChange(MODE.STAGE_FALL_OUT_LOOP);
                break;

            case MODE.STAGE_FALL_OUT_LOOP:
                break;

            // Each battle frame runs collision and background players, then the time-limit display
            // and off-screen enemy guides, then the clear, lose and fall checks in that priority.
            case MODE.BATTLE_LOOP:
                UpdateCharacterCollision();
                for (int i = 0; i < m_BackGroundPlayers.Count; ++i)
                {
                    BattlePlayer player = m_BackGroundPlayers[i];
                    player.UpdateBackGround();
                }
                if (Instance.Map.CurrentMapParam != null)
                {
                    if (Instance.Map.CurrentMapParam.m_ClearCondition == BattleDefine.CLEAR_CONDITION.GIMMICK_ALIVE ||
                        Instance.Map.CurrentMapParam.m_FailedCondition == BattleDefine.FAILED_CONDITION.TIME_LIMIT)
                    {
                        // remaining = LimitTime - GameTime, and checkTime shifts it by the
                        // countdown animation offset and clamps at 0. For example, LimitTime 60,
                        // GameTime 57.4 and offset 0.5 give remaining 2.6 and checkTime 3.1. That
                        // shows count 3 when TimeCountNum is above 3.
                        float limitTime = Instance.Map.CurrentMapParam.LimitTime - Instance.Map.GameTime;
                        float checkTime = Mathf.Max(limitTime + m_TimeUp.TimeCountAnimOffset, 0f);
                        if (1 <= checkTime && checkTime < m_TimeUp.TimeCountNum)
                        {
                            m_TimeUp.Show((BattleUITimeUp.SHOW_MODE)(int)checkTime);
                        }
                        else if (limitTime <= 0)
                        {
                            // Once time runs out, a GIMMICK_ALIVE clear condition shows the
                            // success TIME_UP, and a TIME_LIMIT failure shows TIME_UP_FAILED. The
                            // display is requested every frame after that.
                            if (Instance.Map.CurrentMapParam.m_ClearCondition == BattleDefine.CLEAR_CONDITION.GIMMICK_ALIVE)
                            {
                                m_TimeUp.Show(BattleUITimeUp.SHOW_MODE.TIME_UP);
                            }
                            else
                            {
                                m_TimeUp.Show(BattleUITimeUp.SHOW_MODE.TIME_UP_FAILED);
                            }
                        }
                    }
                }
                {
                    // The guide lists are rebuilt every frame from living enemies that are off
                    // screen. An enemy at exactly the camera's x goes into neither list.
                    m_LeftEnemyPosList.Clear();
                    m_RightEnemyPosList.Clear();
                    for (int i = 0; i < Enemies.Count; ++i)
                    {
                        BattleEnemy character = Enemies[i];
                        if (character.IsDead)
                        {
                            continue;
                        }
                        if (!BattleCamera.IsOutScreen(character))
                        {
                            continue;
                        }
                        if (BattleCamera.transform.position.x < character.transform.position.x)
                        {
                            m_RightEnemyPosList.Add(character.transform.position);
                        }
                        if (character.transform.position.x < BattleCamera.transform.position.x)
                        {
                            m_LeftEnemyPosList.Add(character.transform.position);
                        }
                    }
                    m_BattleUI.SetEnemyGuide(m_RightEnemyPosList, m_LeftEnemyPosList);
                }
                //フィールド全体の敵をすべて倒したか
                if (Map.IsAllWaveEnd)
                {
                    //すべて倒したらクリア
                    ClearMap();
                }
                //フィールドの敵に倒されたかどうか
                else if (Map.IsLose)
                {
                    m_BaseDebug.Log("Map.IsLose");
                    // A loss is only reached when not every wave has ended, and it is handed to
                    // the time-up coroutine for the end sequence.
                    StartCoroutine(CoroutineTimeUp());
                }
                else
                {
                    //キャラが崖から落ちて、戻れない状態か？
                    for (int i = 0; i < FieldPlayers.Count; ++i)
                    {
                        BattlePlayer player = FieldPlayers[i];
                        // Only PLAYER-type characters count. The first fallen one sets the wait
                        // mode before BackStage runs, and break stops the scan.
                        if (player.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PLAYER && player.IsFall)
                        {
                            this.ModeChange(MODE.STAGE_OUT_GUID_LOOP_COOP_WAIT);
                            BackStage();
                            break;
                        }
                    }
                }
                break;

            case MODE.GAME_OVER_WAIT:
                break;

            case MODE.NEXT_MAP_GUID_LOOP:
                // In co-op only the master client checks for the next map; other clients and
                // paused frames do nothing here.
                if (this.IsCoop && !SVO.battle_coop_party.IsMasterClient)
                {
                    break;
                }
                if (this.IsPause)
                {
                    break;
                }
                UpdateCharacterCollision();
                for (int i = 0; i < m_BackGroundPlayers.Count; ++i)
                {
                    BattlePlayer player = m_BackGroundPlayers[i];
                    player.UpdateBackGround();
                }

                // On success the mode moves to the co-op wait before the start-map message is
                // sent. The send happens in solo play too.
                if (m_Map.CheckNextMap())
                {
                    this.ModeChange(MODE.NEXT_MAP_GUID_LOOP_COOP_WAIT);
                    SA.m_PhotonNetworkCtrl.SendStartMap(0);
                }
                else
                {
                    break;
                }
                break;

            case MODE.NEXT_MAP_GUID_LOOP_COOP_WAIT:
                break;

            case MODE.STAGE_OUT_GUID_INIT:
                StartCoroutine(CoroutineWaveOutGuid());
                ModeChange(MODE.STAGE_OUT_GUID_WAIT);

                break;

            case MODE.STAGE_OUT_GUID_WAIT:
                UpdateCharacterCollision();
                break;

            case MODE.STAGE_OUT_GUID_LOOP:
                // Stage exit also waits while the network controller holds any lock.
                if (this.IsCoop && (!SVO.battle_coop_party.IsMasterClient || SA.m_PhotonNetworkCtrl.IsAnyLock))
                {
                    break;
                }
                if (this.IsPause)
                {
                    break;
                }
                UpdateCharacterCollision();
                for (int i = 0; i < m_BackGroundPlayers.Count; ++i)
                {
                    BattlePlayer player = m_BackGroundPlayers[i];
                    player.UpdateBackGround();
                }

                // After all maps end and no switch is running, a non-NPC player reaching the exit
                // edge ends the stage. In normal scroll only common players count, within 1.5
                // units of MoveArea.xMax; in reverse scroll any non-NPC counts within 1.5 of xMin.
                // For example, xMax 20 and player x 18.6 triggers, since 18.5 <= 18.6.
                if (m_Map.IsAllMapEnd && !this.IsSwitching)
                {
                    for (int i = 0; i < FieldPlayers.Count; ++i)
                    {
                        BattlePlayer player = FieldPlayers[i];
                        if (player.IsNpc)
                        {
                            continue;
                        }
                        if (player.IsCommon && !(Map.BattleStageParam.m_ReverseScroll))
                        {
                            if (!(m_Map.MoveArea.xMax - 1.5f <= player.transform.position.x))
                            {
                                continue;
                            }
                        }
                        else
                        {
                            if (Map.BattleStageParam.m_ReverseScroll)
                            {
                                if (!(m_Map.MoveArea.xMin + 1.5f >= player.transform.position.x))
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                continue;
                            }
                        }
                        // The first qualifying player triggers the clear message, and break
                        // prevents sending it twice in one frame.
                        this.ModeChange(MODE.STAGE_OUT_GUID_LOOP_COOP_WAIT);
                        SA.m_PhotonNetworkCtrl.SendClearStage(0);
                        break;
                    }
                }

                break;

            case MODE.STAGE_OUT_GUID_LOOP_COOP_WAIT:
                break;

            case MODE.FINALIZE:
                // FINALIZE runs once. A co-op battle whose result is not "clear" also requests a
                // disconnect so FINALIZE_WAIT can poll for it.
                ResetMiniCharaAndCache();

                m_SoundManager.FinalizeBattle(this.IsStreamingAssetTutorialBattle);

                if (IsCoop && SVO.m_QuestRegisterBattleVO.m_QuestResult != "clear")
                {
                    CoopDisconnect();
                }
                ModeChange(MODE.FINALIZE_WAIT);
                break;

            case MODE.FINALIZE_WAIT:
                // Waits for sound finalization first, then for non-clear co-op battles also waits
                // for the disconnect to complete.
                if (!m_SoundManager.IsFinalized)
                {
                    break;
                }

                if (IsCoop && SVO.m_QuestRegisterBattleVO.m_QuestResult != "clear" && !CoopIsDisconnected())
                {
                    break;
                }

                // After the battle tutorial is finished, a fade and the normal loading screen are
                // used; otherwise the tip loader shows the battle tip, if that loader exists.
                if (SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE))
                {
                    // NOTE: Fadeを開始
                    SA.m_CommonCanvasCtrl.SetFade2DOut();

                    // NOTE: Loading Canvasを開始
                    SA.m_ChangeViewLoadingCtrl.OpenRq(null);
                }
                else
                {
                    if (SA.m_TipLoadingCtrl != null)
                    {
                        SA.m_TipLoadingCtrl.SetTipsIdForTutorial((uint)TipsInfo.TIPS_ID.TIPS_BATTLE);
                        SA.m_TipLoadingCtrl.OpenRqExceptSetTips();
                    }
                }
                ModeChange(MODE.FINISH);
                break;

            case MODE.FINISH:
                // FINISH polls whichever loading screen FINALIZE_WAIT opened. With no tip loader
                // it proceeds at once and starts loading the quest result scene.
                if (SVO.user_data.IsFinishedTutorial(TutorialManager.CATEGORY.BATTLE))
                {
                    if (!SA.m_ChangeViewLoadingCtrl.IsOpen())
                    {
                        break;
                    }
                }
                else
                {
                    if (SA.m_TipLoadingCtrl != null)
                    {
                        if (!SA.m_TipLoadingCtrl.IsOpen())
                        {
                            break;
                        }
                    }
                }
                SA.m_SQManager.LoadAsync(SQManager.SQ.QUEST_RESULT);

                ModeChange(MODE.FINISH_END);
                break;

            case MODE.RETRY_INIT:
                // RETRY_INIT marks the retry, stops BGM, clears cached minis and resets the
                // time-scale layers with SYSTEM_PAUSE_FORCE at 1 before reloading. RETRY_WAIT then
                // idles until the reload replaces the scene.
                SVO.m_BattleRetriedFlg = true;
                SA.m_SoundManagerCtrl.StopAllBGM();
                this.ResetMiniCharaAndCache();
                this.GameTimeScaleCtrl.SetAndAllClear(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SYSTEM_PAUSE_FORCE, 1f, -1f, false);
                SA.m_SQManager.ReLoadForBattleRetry();
                ModeChange(MODE.RETRY_WAIT);
                break;

            case MODE.RETRY_WAIT:
                break;
            
        }
    }

    void UpdatePause()
    {
        switch (m_PauseMode)
        {
            case PAUSE_MODE.PAUSE_CLOSE_LOOP:
                // This case stays put while the relevant IsClose() returns true and finishes on
                // the first frame it returns false. The tutorial dialog pause checks the common
                // dialog; otherwise the pause menu is checked.
                if (this.IsTutorialCommonDialogPause)
                {
                    if (SA.m_CommonDialogCtrl.IsClose())
                    {
                        break;
                    }
                }
                else
                {
                    if (m_PauseMenuCtrl.IsClose())
                    {
                        break;
                    }
                }
                // Only solo play lifts the forced pause layer. Input to the battle UI is then
                // re-enabled by restoring raycast blocking.
                if (!IsCoop)
                {
                    Instance.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SYSTEM_PAUSE_FORCE, 1f, -1f);
                }

                PauseModeChange(PAUSE_MODE.NONE);
                BattleUI.Instance.UICanvasGroup.blocksRaycasts = true;
                break;

            case PAUSE_MODE.PAUSE_CLOSE_LOOP_TO_RETIRE:
                // Uses the same IsClose() test as PAUSE_CLOSE_LOOP before moving on to the retire
                // prompt.
                if (m_PauseMenuCtrl.IsClose())
                {
                    break;
                }
                PauseModeChange(PAUSE_MODE.RETIRE_INIT);
                break;

            case PAUSE_MODE.RETIRE_INIT:
                // The retire prefab is loaded and instantiated only once and kept hidden.
                // RETIRE_LOAD then waits until the callback has assigned m_PauseRetire, whether it
                // runs at once or later.
                if (m_PauseRetire == null)
                {
                    ResourceUtil.LoadBattlePrefab("BattleUIRetire", delegate(string iName, GameObject aObj)
                    {
                        m_PauseRetire = UnityEngine.Object.Instantiate(aObj).GetComponent<BattleUIRetire>();
                        m_PauseRetire.gameObject.SetActive(false);
                    }, false);
                }
                PauseModeChange(PAUSE_MODE.RETIRE_LOAD);
                break;

            case PAUSE_MODE.RETIRE_LOAD:
                if (m_PauseRetire == null)
                {
                    break;
                }
                // Opens the confirm dialog with the retire panel as content and unscaled
                // animation, so it plays while time is paused. No returns to the pause menu, the
                // blank-labelled button does nothing, and Yes goes on to RETIRE_CLOSE_LOOP.
                SA.m_CommonDialogCtrl.OpenRq(1,
                                            text_mast_Proxy.Get_string("BATTLE_TEXT_PAUSE_RETIRE_TITLE"),
                                            null, true,
                                            text_mast_Proxy.Get_string("TEXT_NO"),
                                            delegate()
                                            {
                                                SA.m_CommonDialogCtrl.CloseRq();
                                                SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
                                                PauseModeChange(PAUSE_MODE.RETIRE_CLOSE_LOOP_TO_PAUSE);
                                            },
                                            false,
                                            " ",
                                            delegate()
                                            {
                                                return;
                                            },
                                            true,
                                            text_mast_Proxy.Get_string("TEXT_YES"),
                                            delegate()
                                            {
                                                SA.m_CommonDialogCtrl.CloseRq();
                                                SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN);
                                                PauseModeChange(PAUSE_MODE.RETIRE_CLOSE_LOOP);
                                            },
                                            false,
                                            false,
                                            AnimatorUpdateMode.UnscaledTime,
                                            m_PauseRetire.gameObject
                                            );
                SA.m_CommonDialogCtrl.SetLeftButtonImage(1);
                PauseModeChange(PAUSE_MODE.RETIRE_LOOP);
                m_PauseRetire.gameObject.SetActive(true);
                m_PauseRetire.Init();

                break;

            case PAUSE_MODE.RETIRE_LOOP:
                break;

            case PAUSE_MODE.RETIRE_CLOSE_LOOP:
                // Waits for the dialog to close fully. The panel is then hidden and returned to
                // the battle UI, the result is set to "abort", and dialog mode RETIRE_INIT takes
                // over the retire flow.
                if (!SA.m_CommonDialogCtrl.IsClose())
                {
                    break;
                }

                m_PauseRetire.gameObject.SetActive(false);
                m_PauseRetire.transform.SetParent(m_BattleUI.transform, false);
                this.SetResult("abort");
                this.DmodeChange(DIALOG_MODE.RETIRE_INIT);
                PauseModeChange(PAUSE_MODE.NONE);
                break;

            case PAUSE_MODE.RETIRE_CLOSE_LOOP_TO_PAUSE:
                if (!SA.m_CommonDialogCtrl.IsClose())
                {
                    // After the dialog closes, the panel is put away and the pause menu is
                    // reopened. The pause mode itself is not changed in this case.
                    break;
                }

                m_PauseRetire.gameObject.SetActive(false);
                m_PauseRetire.transform.SetParent(m_BattleUI.transform, false);
                OnPauseMenu();
                break;
        }
        // Retries a FinishTheRetire that was deferred while the dialog's open request was pending,
        // and clears the flag after the call.
        if (m_FinishTheRetireFlag && SA.m_CommonDialogCtrl.IsOpen())
        {
            this.FinishTheRetire();
            m_FinishTheRetireFlag = false;
        }
    }
}
