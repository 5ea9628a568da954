/*
 * Drives the end-of-battle flow and the player-facing callbacks around it: deaths and breaks,
 * time-up, last-enemy kill, clear, mission failure, character switching, pause and retire menus,
 * game-over dialog buttons and the combo counter. Most paths are coroutines that stage camera,
 * time-scale and sound effects, then pass control on by calling DmodeChange (dialog state) or
 * ModeChange (battle state). Clear runs CoroutineLastEnemyDestroy, then CoroutineClear, then
 * CoroutineClearCommon; a forced clear goes through CoroutineForceLoseClear into the same common
 * step. Dialog-button handlers act only when m_Dmode holds the expected state, so stray taps in
 * other states are ignored.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public partial class SQ_BattleCtrl : MonoBehaviour {

    /// <summary>
    /// Starts the same death coroutine as OnLosePlayer; this one is private and the other public.
    /// </summary>
    private void OnDeadPlayer(BattleCharacterBase player) {
        StartCoroutine(CoroutinePlayerDead(player));
    }

    private void OnDeadCoopMember(BattleCharacterBase player) {
        // Only network-controlled players get a continue-limit timer, set with the values 21 and
        // 3; other coop member types are left untouched.
        if (player.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_PLAYER) {
            BattlePlayer bp = player as BattlePlayer;
            if (null != bp && bp.ContinueLimitTimeCtrl != null) {
                bp.ContinueLimitTimeCtrl.Set(21f, 3f);
            }
        }
    }

    public void OnLosePlayer(BattleCharacterBase player) {
        StartCoroutine(CoroutinePlayerDead(player));
    }

    public void OnBreakPlayer(BattleCharacterBase player) {
        StartCoroutine(CoroutinePlayerBreak(player, false));
    }

    /// <summary>
    /// Solo-only slow-motion close-up when the local player (or any target when isGameOver is true)
    /// breaks, followed by a wait until the target settles. Waits for cut-in and hit stop to end
    /// first so the slow motion doesn't overlap them. Time runs at a quarter of DefaultTimeScale
    /// and WaitForSeconds uses scaled time, so the 0.25 s hold lasts about 1 s of real time when
    /// DefaultTimeScale is 1.
    /// </summary>
    private IEnumerator CoroutinePlayerBreak(BattleCharacterBase target, bool isGameOver) {
        if (IsCoop == false) {
            if (target == m_Player || isGameOver) {
                m_Camera.LookTarget = target;
                while (true == target.IsCutIn || true == target.IsHitStop) {
                    yield return null;
                }
                Time.timeScale = 0.25f * DefaultTimeScale;
                Vector3 offset = m_Camera.LookOffset;
                m_Camera.LookOffset = new Vector3(0, 1f, 0);
                m_Camera.ZoomTo(m_Camera.DefaultZoom * 0.8f, 0.05f, 1.5f, -1f, BattleAcceleFlip.ACCELE_TYPE.INOUT);

                if (target.CharacterType == BattleCharacterBase.CHARACTER_TYPE.GIMMICK) {
                    yield return new WaitForSeconds(0.5f);
                } else {
                    yield return new WaitForSeconds(0.25f);
                }
                m_Camera.ZoomTo(m_Camera.DefaultZoom, 0.4f, 1.5f, -1f, BattleAcceleFlip.ACCELE_TYPE.INOUT);
                yield return new WaitForSeconds(0.1f);
                // Restores the saved offset and points the camera back at the local player, then
                // resets both time scale and the maximum frame delta.
                m_Camera.LookOffset = offset;
                m_Camera.LookTarget = m_Player;
                Time.timeScale = DefaultTimeScale;
                Time.maximumDeltaTime = 0.2f / DefaultTimeScale;
            }
        }

        // Gimmicks get a fixed 2 s wait. Other targets are polled each frame while they are dead
        // but not yet at dead-end, or alive but still taking damage.
        if (target as BattleGimmick != null) {
            yield return new WaitForSeconds(2f);
        } else {
            while (null != target && ((target.IsDead == true && target.IsDeadEnd == false) || (target.IsDead == false && target.IsDamage == true))) {
                yield return null;
            }
        }
    }

    private IEnumerator CoroutineTimeUp() {
        // In coop, time-up fails the whole party at once. Solo instead shows the dead-end dialog,
        // blocks UI input and force-pauses game time before moving on to the gold shop list after
        // one second.
        if (IsCoop == true) {
            OnMapTimeupCoop();
        } else {
            DmodeChange(DIALOG_MODE.PLAYER_DEAD_END);
            m_BattleUI.UICanvasGroup.blocksRaycasts = false;
            Instance.GameTimeScaleCtrl.SetAndAllClear(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SYSTEM_PAUSE_FORCE, 0f);

            yield return m_WaitOneSeconds;

            DmodeChange(DIALOG_MODE.GOLD_SHOP_LIST_API_INIT);
        }
    }

    /// <summary>
    /// Finishing sequence for the last enemy. It unfreezes every character's game time, slows the
    /// system layer to 0.25, fades the BGM out over 2 s and freezes the player. When an enemy is
    /// given, all enemies are frozen as well and the camera zooms to the enemy. Either way a
    /// focus-line effect plays for 2.5 s before the camera, sound and time scale are restored and
    /// CoroutineClear starts.
    /// </summary>
    private IEnumerator CoroutineLastEnemyDestroy(BattleCharacterBase enemy) {
        SetResult("clear"); // 念のため呼んでおく  ⇒  例：必殺技でのクリア
        yield return null;
        for (int i = 0; i < Enemies.Count; i++) {
            Enemies[i].NoGameTimeScale = false;
        }
        for (int i = 0; i < FieldPlayers.Count; i++) {
            FieldPlayers[i].NoGameTimeScale = false;
        }
        m_BattleUI.Fade(false, 0f, false, false);
        Instance.GameTimeScaleCtrl.SetAndAllClear(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SYSTEM_PAUSE, 0.25f);
        Time.timeScale = 1f;
        SoundManager.PlaySe2D("se003", 1f, 1f);
        SA.m_SoundManagerCtrl.SetFadeCategoryVolume(Adx2Const.CATEGORY.BGM, 0f, 2f);
        m_Player.SetHitStop(0.375f, Vector3.zero);
        BattleEffectBase focusLine;
        if (enemy != null) {
            for (int i = 0; i < Enemies.Count; i++) {
                BattleEnemy battleEnemy = Enemies[i];
                battleEnemy.SetHitStop(0.375f, new Vector3(0f, 0, 0f));
            }
            focusLine = BattleUtili.ShowCutInEffect("Focus_line", null, true, (obj) => {
                OnComleteEffect(obj);
                obj.DestroySelf();
            });
            m_Camera.LookTarget = enemy;
            // FinishAtHighPlace lifts the look offset to the enemy's height; it is cleared again
            // after the sequence so the next finish starts from the default 1-unit offset.
            if (m_Camera.FinishAtHighPlace == true) {
                m_Camera.LookOffset = new Vector3(0f, enemy.transform.position.y, 0f);
            } else {
                m_Camera.LookOffset = new Vector3(0f, 1f, 0f);
            }
            m_Camera.ZoomTo(m_Camera.DefaultZoom * 0.8f, 0.2f, 1.5f, -1f, BattleAcceleFlip.ACCELE_TYPE.INOUT);

            yield return new WaitForSeconds(2.5f);
        } else {
            focusLine = BattleUtili.ShowCutInEffect("Focus_line", null, true, (obj) => {
                OnComleteEffect(obj);
                obj.DestroySelf();
            });
            yield return new WaitForSeconds(2.5f);
        }

        m_Camera.ResetLookOffset();
        m_Camera.LookTarget = m_Player;
        m_Camera.ZoomTo(m_Camera.DefaultZoom, 0.4f, 1.5f, -1f, BattleAcceleFlip.ACCELE_TYPE.INOUT);
        m_Camera.FinishAtHighPlace = false;
        SA.m_SoundManagerCtrl.StopAllBGM();
        Instance.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SYSTEM_PAUSE, 1f);
        // focusLine is assigned in both branches above, so SetEnd always has an effect to end.
        focusLine.SetEnd();
        yield return new WaitForSeconds(1f);
        SA.m_SoundManagerCtrl.ResetSubVolume();
        Instance.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SYSTEM_PAUSE, 1f);
        DmodeChange(DIALOG_MODE.CLEAR);
        StartCoroutine(CoroutineClear());
    }

    /// <summary>
    /// Chooses the lookup by id range. Ids under 100 index FieldPlayers directly. Ids 100–1999 are
    /// enemies, 3000–3999 are bullets, and everything else, including 2000–2999 and 4000 and up,
    /// goes to map gimmicks. For example, 3050 searches m_Bullets. The Find branches return null
    /// when no unit has that id.
    /// </summary>
    public BattleCharacterBase GetCharacterByUnitId(short unitId) {
        if (unitId < 100) {
            return FieldPlayers[unitId];
        } else if (unitId < 2000) {
            return this.Enemies.Find((x) => { return x.UnitId == unitId; });
        } else if (3000 <= unitId && unitId < 4000) {
            return m_Bullets.Find((x) => { return x != null && x.UnitId == unitId; }); // 弾
        } else {
            return Map.Gimmicks.Find((x) => { return x.UnitId == unitId; }); // ギミック
        }
    }

    /// <summary>
    /// Plays the clear BGM (tutorial variant in tutorials) and starts an asynchronous load of the
    /// clear UI prefab if none exists yet. Surviving characters are switched into their clear
    /// motion meanwhile. Waits any extra time from the CLEAR_MOTION_OVER_TIME buff, then polls
    /// until the prefab callback has assigned m_GameClear, opens it, and waits for it to finish.
    /// </summary>
    private IEnumerator CoroutineClear() {
        this.m_BaseDebug.Log("CoroutineClear()");
        if (this.IsTutorialBattle) {
            SA.m_SoundManagerCtrl.PlayBGM("t_bgm004003", 1f, false);
        } else {
            SA.m_SoundManagerCtrl.PlayBGM("bgm004003", 1f, false);
        }
        if (this.IsCoop == true) {
            this.m_UIRadioChatParent.gameObject.SetActive(false);
        }
        if (this.m_GameClear == null) {
            ResourceUtil.LoadBattlePrefab("BattleUIGameClear", (string sName, GameObject prefab) => {
                this.m_GameClear = GameObject.Instantiate(prefab).GetComponent<BattleUIGameClear>();
                this.m_GameClear.transform.SetParent(UIParent, false);
            });
        }
        this.ReleaseThrowChildFieldPlayer();
        for (int i = 0; i < this.m_AllPlayers.Count; i++) {
            BattlePlayer player = this.m_AllPlayers[i];
            if (player.IsDead == false) {
                // Only the local player and NPCs of either kind are put into clear mode; living
                // network players are skipped here.
                if (player == this.m_Player
                    || player.CharacterType == BattleCharacterBase.CHARACTER_TYPE.PHOTON_NPC
                    || player.CharacterType == BattleCharacterBase.CHARACTER_TYPE.NPC
                ) {
                    player.ModeChange(BattleDefine.CHARA_MODE.CLEAR);
                }
            }
        }
        var clearMotionOverTime = this.m_Player.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.CLEAR_MOTION_OVER_TIME, 1f);
        if (clearMotionOverTime > 0f) {
            yield return new WaitForSeconds(clearMotionOverTime);
        }

        while (this.m_GameClear == null) {
            yield return null;
        }
        this.m_GameClear.Open();
        while (this.m_GameClear.IsFinish() == false) {
            yield return null;
        }
        this.CoroutineClearCommon(false);
    }

    /// <summary>
    /// Forced clear: closes the screen with a wipe, loads the clear UI the same way as
    /// CoroutineClear, but ends it immediately with ForceEnd instead of playing it. It passes true
    /// so any clear scenario is shown as an overlay.
    /// </summary>
    private IEnumerator CoroutineForceLoseClear() {
        m_BattleUI.PlayWipeAnimation(CloseWipeType, false);
        yield return m_WaitOneSeconds;

        if (this.IsCoop == true) {
            this.m_UIRadioChatParent.gameObject.SetActive(false);
        }
        if (this.m_GameClear == null) {
            ResourceUtil.LoadBattlePrefab("BattleUIGameClear", (string sName, GameObject prefab) => {
                this.m_GameClear = GameObject.Instantiate(prefab).GetComponent<BattleUIGameClear>();
                this.m_GameClear.transform.SetParent(this.UIParent, false);
            });
        }
        while (this.m_GameClear == null) {
            yield return null;
        }
        this.m_GameClear.ForceEnd();
        while (this.m_GameClear.IsFinish() == false) {
            yield return null;
        }
        CoroutineClearCommon(true);
    }

    /// <summary>
    /// Despite the name this is an ordinary method called at the end of both clear coroutines. It
    /// stops BGM, restores the BGM sub-volume, then either finalizes or queues the clear scenario.
    /// The queued request makes the adventure phase call ChangeFinalizeMode when it finishes.
    /// </summary>
    private void CoroutineClearCommon(bool isForceLoseClear) {
        SA.m_SoundManagerCtrl.StopAllBGM();

        /// SubVolume戻す
        SA.m_SoundManagerCtrl.ResetSubVolume(Adx2Const.CATEGORY.BGM);

        if (m_AdvSkipFlg) {
            ModeChange(MODE.FINALIZE); // こっちに来ることは、まずない
        } else if (AdventureConst.mfIsExistMainScenario(QuestMast, AdventureConst.enBattleScenario.Clear)) {
            // クリア演出は後で再生
            m_RequestAdvParam = new RequestAdvParam {
                ScenarioType = AdventureConst.enBattleScenario.Clear,
                RestoreBgm = null,
                OnFinishedCallback = ChangeFinalizeMode,
                IsOverlay = isForceLoseClear,
            };
            ModeChange(MODE.ADV_INIT);
        } else {
            ModeChange(MODE.FINALIZE);
        }
    }

    //ミッション失敗更新
    private IEnumerator CoroutineMissionFailed() {
        // Plays the failure BGM and an optional random retire voice, closes the game-over panel,
        // and records "abort" if the player retired or "failure" otherwise. It then force-pauses
        // game time, plays the mission-failed animation, and waits one extra frame before opening
        // the input-wait dialog state.
        this.ForceCloseRetireLimit();
        if (this.IsTutorialBattle) {
            SA.m_SoundManagerCtrl.PlayBGM("t_bgm004009", 1f, false);
        } else {
            SA.m_SoundManagerCtrl.PlayBGM("bgm004009", 1f, false);
        }
        string voiceKey = Player.m_BattleVoice.GetRandomVoice("Retire");
        if (!string.IsNullOrEmpty(voiceKey)) {
            Instance.SoundManager.PlayVoice2D(voiceKey, 1f, 1f);
        }
        m_GameOver.ShowGameOver(BattleUIGameOver.SHOW_MODE.FAILED_CLOSE);
        SetResult(m_Retired ? "abort" : "failure"); // ⇒ クリアと喧嘩するのでSetResultメソッド
        Instance.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SYSTEM_PAUSE_FORCE, 0f);
        if (this.IsCoop == true) {
            this.m_UIRadioChatParent.gameObject.SetActive(false);
        }
        m_GameOver.ShowMissionFailed();
        while (m_GameOver.IsFinishedFailedAnim() == false) {
            yield return null;
        }
        yield return null; //ボタン無効化が間に合わないフレームがあったので
        DmodeChange(DIALOG_MODE.GAME_OVER_FAILED_INPUT_WAIT);
    }

    private IEnumerator CoroutineMissionFailedEnd() {
        // Runs the closing wipe and waits for it before clearing the dialog state and finalizing
        // the battle.
        m_GameOver.ShowMissionFailedEnd();
        m_BattleUI.PlayWipeAnimation(CloseWipeType, true);
        while (m_BattleUI.IsEndWipeAnimation == false) {
            yield return null;
        }
        DmodeChange(DIALOG_MODE.NONE);
        ModeChange(MODE.FINALIZE);
    }

    public BattlePlayer GetSwitchCharacter(int index) {
        // Returns null for an index past the end of the background list rather than throwing.
        if (m_BackGroundPlayers.Count <= index) {
            return null;
        } else {
            return m_BackGroundPlayers[index];
        }
    }


    /// <summary>
    /// Swaps the controlled character with background slot index. A negative index picks the first
    /// living background character; if none is alive, the method returns -1 and changes nothing.
    /// Example: background [dead A, B] with index -1 selects slot 1, B becomes m_Player and the old
    /// player is stored in slot 1. IsSwitching stays true until OnSwitchInPlayer clears it.
    /// </summary>
    public int SwitchPlayer(int index) {
        if (index < 0) {
            for (int i = 0; i < m_BackGroundPlayers.Count; i++) {
                if (!m_BackGroundPlayers[i].IsDead) {
                    index = i;
                    break;
                }
            }
        }
        if (index < 0) {
            return -1;
        }

        SwitchOutPlayer = m_Player;

        m_Player = m_BackGroundPlayers[index];
        m_BackGroundPlayers[index] = SwitchOutPlayer;
        m_Player.IsLeft = SwitchOutPlayer.IsLeft; // 同じ向き
        this.BattleCamera.LookTarget = null; // スイッチ描画のため一度処理
        SwitchOutPlayer.SwitchBackGround(false, index, SwitchOutPlayer.MotionCenterPos);
        m_Player.SwitchBackGround(true, index, SwitchOutPlayer.MotionCenterPos);
        IsSwitching = true;
        // Field slot 0 holds the controlled character, so it must follow the swap.
        m_FieldPlayers[0] = m_Player;
        BattleUI.Instance.SwitchReset(m_Player, SwitchOutPlayer, index);

        return index;
    }

    /** リトライ時専用のアウトインスイッチ */
    public void SwitchPlayerForRetry(int index) {
        // Completes the out and in steps right away instead of waiting for a switch animation, so
        // IsSwitching is cleared and the camera is re-targeted within this call.
        SwitchPlayer(index);
        OnSwitchOutPlayer(SwitchOutPlayer);
        OnSwitchInPlayer(m_Player);
        if (SwitchOutPlayer.BattleUiMiniHp != null) {
            SwitchOutPlayer.BattleUiMiniHp.Close();
        }
        SwitchOutPlayer.IsLeft = false;
    }

    private void OnSwitchOutPlayer(BattleCharacterBase player) {
    }

    private void OnSwitchOutCoopMember(BattleCharacterBase player) {
    }

    private void OnSwitchInPlayer(BattleCharacterBase player) {
        // Ends the switch begun in SwitchPlayer and gives the camera back to the new controlled
        // character.
        IsSwitching = false;
        this.BattleCamera.LookTarget = m_Player;
    }

    private void OnSwitchInCoopMemver(BattleCharacterBase player) {
    }

    /**
 * 通常の一時停止メニューを開く処理
 */
    public void OnPauseOrRetireMenu() {
        // Solo battles get the pause menu; coop has no pause, so the same button opens the retire
        // dialog.
        if (IsCoop == false) {
            OnPauseMenu();
        } else {
            OnRetireMenuOpen();
        }
    }

    private void OnPauseMenu() {
        // Ignored during events unless tutorial pause is allowed, once game time has run out, or
        // while the player is dead.
        if (this.IsTutorialPause == false && this.IsEvent) {
            return;
        }
        if (this.m_GameTime <= 0f) {
            return;
        }
        if (this.m_Player.IsDead == true) {
            return;
        }

        // Acts as a toggle: a menu already open and looping is closed, otherwise the menu is
        // loaded and opened.
        if (m_PauseMenuCtrl != null && m_PauseMenuCtrl.IsOpen() && m_PauseMode == PAUSE_MODE.PAUSE_LOOP) {
            OnPauseMenuReturn();
        } else {
            StartCoroutine(WaitForPauseLoading());
        }
    }

    private void OnRetireMenuOpen() {
        // Refused during events and while any dialog mode is already running.
        if (!IsEvent && !IsRunDmode) {
            m_BaseDebug.Log("OnRetireMenuOpen()");
            DmodeChange(DIALOG_MODE.COOP_RETIRE_INIT);
        }
    }

    private void OnRecieveRadioChatMessage(int photonId, string message) {
        // Unity's overloaded equality reports a destroyed component as null, so a message arriving
        // after the controller is destroyed is dropped.
        if (this == null) {
            return;
        }
        CoopPlayerVO partyPlayer = SVO.battle_coop_party.GetPlayerVOByPhotonId(photonId);
        // The sender's balloon is shown on the local player if the user ids match, otherwise on
        // the first coop NPC with that user id; the second argument differs between the two cases.
        if (m_Player.UserId == partyPlayer.user_id) {
            m_Player.PlayBalloonPopup(message, true);
            return;
        }
        for (int i = 0; i < m_CoopNpcPlayers.Count; i++) {
            if (m_CoopNpcPlayers[i].UserId == partyPlayer.user_id) {
                m_CoopNpcPlayers[i].PlayBalloonPopup(message, false);
                break;
            }
        }
    }

    private void OnAndroidBackKeyOrApplicationPause() {
        // Ignored while already paused, before the battle UI has finished its fade, without a
        // player, or during a super skill.
        if (IsPause || this.m_BattleUI == null || this.m_BattleUI.IsAlphaFade == false || Player == null || Player.IsSuperSkill) {
            return;
        }
        OnPauseOrRetireMenu();
    }

    /// <summary>
    /// Unity calls this when the app is paused or resumed. appPause isn't read, so the guards in
    /// OnAndroidBackKeyOrApplicationPause alone decide; coop never pauses here.
    /// </summary>
    private void OnApplicationPause(bool appPause) {
        if (this.IsCoop == false) {
            OnAndroidBackKeyOrApplicationPause();
        }
    }

    public void OnPauseMenuReturn() {
        if (this.IsTutorialPause == false && this.IsEvent) {
            return;
        }
        // The close sound plays only while the guide-go panel is open.
        if (m_BattleUI.CurrentGuidGoType == BattleUI.GuidGoType.Open) {
            SoundManager.PlaySe2D("se048", 1f, 1f);
        }
        if (m_PauseMenuCtrl != null) {
            m_PauseMenuCtrl.CloseRq(null);
        }
        if (BattleUI.Instance.LeftButtonPanel != null) {
            // Moves the left button panel back under the battle UI canvas group when the menu
            // closes.
            BattleUI.Instance.LeftButtonPanel.transform.SetParent(m_BattleUI.UICanvasGroup.transform, false);
        }
        PauseModeChange(PAUSE_MODE.PAUSE_CLOSE_LOOP);
    }

    /// 共通ミッション失敗
    public void OnPauseMenuRetire() {
        if (IsEvent && !this.IsTutorialPause) {
            return;
        }

        // Same closing steps as OnPauseMenuReturn, but the close loop then leads into retire.
        m_PauseMenuCtrl.CloseRq(null);
        if (BattleUI.Instance.LeftButtonPanel != null) {
            BattleUI.Instance.LeftButtonPanel.transform.SetParent(m_BattleUI.UICanvasGroup.transform, false);
        }
        PauseModeChange(PAUSE_MODE.PAUSE_CLOSE_LOOP_TO_RETIRE);
    }

    public void OnAuto() {
        if (SA.m_HadoopLogManager != null) {
            // Logs AutoMode as it stands before SetAuto runs.
            SA.m_HadoopLogManager.Add("BATTLE_CLICK_AUTO", "type_id", ((int)AutoMode).ToString());
        }
        SoundManager.PlaySe2D("se274", 1f, 1f);
        SetAuto();
    }

    public void OnGameOverReturn() {
        // Each game-over button acts only while the dialog sits in GAME_OVER_LOOP.
        if (m_Dmode == DIALOG_MODE.GAME_OVER_LOOP) {
            SA.m_SoundManagerCtrl.PlayCommonSE(6);
            m_GameOver.ShowGameOver(BattleUIGameOver.SHOW_MODE.FAILED_CLOSE);
            DmodeChange(DIALOG_MODE.GAME_OVER_CLOSE_TO_ESCAPE_CONFIRM_DIALOG);
        }
    }

    // 救助時の死亡によるタイムアップ強制ミッション失敗
    public void OnGameOverTimeup() {
        this.m_BaseDebug.Log("OnGameOverTimeup");
        // Clears the stored last time to NaN before entering the coop game-over wait and the
        // disconnect-failure dialog. Any open common dialog is then closed.
        m_GameoverLasttime = float.NaN;
        ModeChange(MODE.COOP_GAMEOVER_WAIT);
        DmodeChange(DIALOG_MODE.GAME_OVER_FAILED_COOP_DISCONNECT_INIT);
        SA.m_CommonDialogCtrl.CloseRq();
    }

    /** 丸ごと失敗 */
    public void OnMapTimeupCoop() {
        this.m_BaseDebug.Log("OnMapTimeupCoop");
        ModeChange(MODE.COOP_GAMEOVER_WAIT);
        SetResult("failure");
        DmodeChange(DIALOG_MODE.MAP_TIMEUP_INIT);
    }

    public void OnGameOverContinueSilver() {
        if (m_Dmode == DIALOG_MODE.GAME_OVER_LOOP) {
            SA.m_SoundManagerCtrl.PlayCommonSE(0);
            m_GameOver.ShowGameOver(BattleUIGameOver.SHOW_MODE.FAILED_CLOSE);
            DmodeChange(DIALOG_MODE.GAME_OVER_CLOSE_TO_CONTINUE_SILVER_CONFIRM_DIALOG);
        }
    }
    public void OnGameOverContinueGold() {        
        if (m_Dmode == DIALOG_MODE.GAME_OVER_LOOP) {            
            // Compares the user's gold coins with the price of the continue item. When short in
            // solo, the panel closes and either the OBT error dialog opens, whose callback
            // re-opens game over, or the shop dialog starts. In coop the panel is simply
            // re-initialised. With enough coins the gold continue confirmation follows.
            if (SVO.user_data.gold_coin < SVO.gold_shop.GetCost(GoldShopListVO.CATEGORY.CONTINUE_GAME)) {                
                if (IsCoop == false) {                    
                    SA.m_SoundManagerCtrl.PlayCommonSE(0);
                    m_GameOver.ShowGameOver(BattleUIGameOver.SHOW_MODE.FAILED_CLOSE);
                    if (SVO.common_defines.is_obt_progress == true) { // OBT async
                        SA.m_CommonDialogCtrl.OpenShopOBTError(() => {
                            DmodeChange(DIALOG_MODE.GAME_OVER_INIT); //再ダイアログ表示
                        });
                    }else{
                        DmodeChange(DIALOG_MODE.GAME_OVER_CLOSE_TO_SHOP_DIALOG);
                    }
                } else { //コープ
                    SA.m_SoundManagerCtrl.PlayCommonSE(1);
                    DmodeChange(DIALOG_MODE.GAME_OVER_INIT);
                }
            } else {                
                SA.m_SoundManagerCtrl.PlayCommonSE(0);
                m_GameOver.ShowGameOver(BattleUIGameOver.SHOW_MODE.FAILED_CLOSE);
                DmodeChange(DIALOG_MODE.GAME_OVER_CLOSE_TO_CONTINUE_GOLD_CONFIRM_DIALOG);
            }
        }
    }
    public void OnGameOverFailedClose() {
        // Moves on from the failure input-wait state only; taps at other times do nothing.
        if (m_Dmode == DIALOG_MODE.GAME_OVER_FAILED_INPUT_WAIT) {
            SA.m_SoundManagerCtrl.PlayCommonSE(6);
            DmodeChange(DIALOG_MODE.GAME_OVER_FAILED_END_INIT);
        }
    }

    public void ResetCombo() {
        m_ComboTime = 0f;
        m_ComboNum = 0;
    }

    public void AddCombo(int count) {
        // Returns only when no combo is running and count is not positive. A running combo has its
        // timer refreshed even for zero or negative counts, but only positive counts update the UI
        // and the recorded maximum. Example: combo 5 with count 3 gives 8 and raises m_MaxCombo to
        // 8 if it was lower.
        if (m_ComboNum <= 0 && count <= 0) {
            return;
        }

        m_ComboNum += count;
        m_ComboTime = Instance.GameConstComboTime;
        if (count > 0) {
            m_BattleUI.Combo.OnAddCombo();
            SVO.m_QuestRegisterBattleVO.m_MaxCombo = Mathf.Max(m_ComboNum, SVO.m_QuestRegisterBattleVO.m_MaxCombo);
        }
    }
    /// <summary>
    /// True when the current stage number equals the map count of the rarity master entry, e.g.
    /// stage 3 of map_num 3.
    /// </summary>
    private bool IsLastMap () {
        return (m_StageNo == this.RarityMast.map_num);
    }
}
