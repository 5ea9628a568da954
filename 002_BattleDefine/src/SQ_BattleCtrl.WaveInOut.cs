/*
 * Runs the battle's stage transitions: the intro when a wave starts, the wave-out and fall-out
 * exits, and the decision made when a player dies. CoroutineWaveIn freezes battle time on the
 * SYSTEM_PAUSE layer while flagging players, enemies and gimmicks to ignore it. It then plays one
 * of four intro paths, syncs coop users at two phases, and finishes in OnBattleStartFromWaveIn,
 * which lifts the pause and enters BATTLE_LOOP. CoroutineWaveOut and CoroutineStageFallOut both
 * release throws, run OnStagetOut to drop stage-bound buffs and switch to LOAD_INIT. The helpers
 * loop over the player lists this partial class shares with the rest of SQ_BattleCtrl, and the
 * IEnumerator methods only advance when run through StartCoroutine.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// バトル状態制御.
/// </summary>
public partial class SQ_BattleCtrl : MonoBehaviour
{
    /// <summary>
    /// フレンドユニットを削除
    /// </summary>
    void DeleteFriend()
    {
        // Removes every entry whose UnitId equals FRIEND_UNIT_ID. After a removal the index
        // restarts at zero, so the scan begins again and the shrinking list never skips an
        // element. Unity defers the actual destruction to the end of the frame, so the object
        // still exists until then.
        for(int i = 0; i < m_AllPlayers.Count; )
        {
            BattlePlayer player = m_AllPlayers[i];
            if(player.UnitId == FRIEND_UNIT_ID)
            {
                GameObject.Destroy(player.gameObject);
                player = null;
                m_AllPlayers.RemoveAt(i);
                i = 0;
                continue;
            }
            ++i;
        }

        // m_FieldPlayers is a separate list from m_AllPlayers, so friend entries are searched for
        // and removed from it with the same restart-on-removal scan.
        for (int i = 0; i < m_FieldPlayers.Count; )
        {
            BattlePlayer player = m_FieldPlayers[i];
            if (player.UnitId == FRIEND_UNIT_ID)
            {
                GameObject.Destroy(player.gameObject);
                player = null;
                m_FieldPlayers.RemoveAt(i);
                i = 0;
                continue;
            }
            ++i;
        }
    }

    /// <summary>
    /// メンバーモード切り替え( Player )
    /// </summary>
    void ModeChangePlayer(BattleDefine.CHARA_MODE mode)
    {
        // In a coop battle a dead local player keeps its current mode and the call is only logged.
        // Outside coop the mode change is applied even when the player is dead.
        if(this.IsCoop && this.m_Player.IsDead)
        {
            m_BaseDebug.Log("<color=red>player is dead!</color>");
        }
        else
        {
            m_Player.ModeChange(mode);
        }
    }

    /// <summary>
    /// メンバーモード切り替え( Friends 味方NPC )
    /// </summary>
    void ModeChangeFriendAndPhotonNpc(BattleDefine.CHARA_MODE mode, bool? isLeft = null)
    {
        // Applies the mode to every living field player other than this.Player, so friends and
        // network-driven NPCs are handled alike while dead ones are skipped entirely.
        for(int i = 0; i < m_FieldPlayers.Count; ++i)
        {
            BattlePlayer player = m_FieldPlayers[i];
            if (player != this.Player && !player.IsDead)
            {
                // A null isLeft keeps each character's current facing. A value sets the facing
                // before the mode change, so the new mode starts in that direction.
                if (isLeft != null)
                {
                    player.IsLeft = isLeft.Value;
                }
                player.ModeChange(mode);
            }
            else
            {
                continue;
            }
        }
    }

    /// <summary>
    /// Opens the award display on the mini HP gauge of every field player except the local one.
    /// CloseRqAward below mirrors it, and CoroutineWaveIn pairs the two around the intro of a newly
    /// entered stage.
    /// </summary>
    void SetOpenAward()
    {
		for (int i = 0; i < m_FieldPlayers.Count; ++i)
        {
            BattlePlayer fPlayer = m_FieldPlayers[i];
            if(fPlayer == m_Player) continue;
            fPlayer.BattleUiMiniHp.SetOpenAward();
        }
    }
    /// <summary>
    /// アワード表示を閉じる
    /// </summary>
    void CloseRqAward()
    {
		for (int i = 0; i < m_FieldPlayers.Count; ++i)
        {
            BattlePlayer fPlayer = m_FieldPlayers[i];
            if(fPlayer == m_Player) continue;
            fPlayer.BattleUiMiniHp.CloseRqAward();
        }
    }

    /// <summary>
    /// フィールドプレイヤーの投げ状態を解除
    /// </summary>
    void ReleaseThrowChildFieldPlayer()
    {
		// Every field player, including the local one, has ReleaseThrowChild called before the
		// stage is left.
		for (int i = 0; i < m_FieldPlayers.Count; ++i)
        {
            BattlePlayer fPlayer = m_FieldPlayers[i];
            fPlayer.ReleaseThrowChild();
        }
    }

    /// <summary>
    /// Yields until the navmesh step reports completion and then waits for one more end of frame.
    /// m_AdditiveSceneName ends holding the additively loaded scene name, or an empty string when
    /// none was loaded.
    /// </summary>
    public IEnumerator LoadNavMesh()
    {

        bool navMeshEnable = !string.IsNullOrEmpty(Map.BattleStageParam.m_NavMeshName);
		// navmesh 落ちる回避.
        if (navMeshEnable)
        {
            navMeshEnable = false;
        }

        bool isFinishedLoadScene = false;
        if (navMeshEnable)
        {
            ResourceUtil.LoadNavMeshScene(Map.BattleStageParam.m_NavMeshName, (sceneName) =>
            {
                SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
                m_AdditiveSceneName = sceneName;
                isFinishedLoadScene = true;
            });
        }
        else
        {
            m_AdditiveSceneName = string.Empty;
            isFinishedLoadScene = true;
        }

        // Polls once per frame. If the completion flag was already set synchronously, the loop
        // exits without waiting.
        while (!isFinishedLoadScene)
        {
            yield return null;
        }

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// プレイヤーの同期待ち
    /// </summary>
    /// <param name="phase"></param>
    /// <returns></returns>
    IEnumerator CoroutineWaitCoopPlayerPhase(int phase, System.Action callBack = null)
    {
        // isEnd is captured by the callback that the network controller invokes for the given
        // phase. The optional callBack runs inside that same callback, just after the flag is set.
        bool isEnd = false;
        SA.m_PhotonNetworkCtrl.UpdatePlayerPhaseAndCallBackAllUser(phase, () =>
        {
            isEnd = true;
            if(callBack != null){
                callBack();
            }
        } );

        // timeout sums Time.deltaTime, which Time.timeScale scales, so the limit of 30 means 30
        // seconds only at a time scale of 1. Once exceeded, the session is disconnected and the
        // coroutine ends without calling callBack itself.
        float timeout = 0.0f;

        while (!isEnd)
        {
            if (timeout > 30.0f)
            {
                SA.m_PhotonNetworkCtrl.Disconnect();
                break;
            }

            timeout += Time.deltaTime;
            yield return null;
        }
    }

    IEnumerator CoroutineWaveIn()
    {
        // Picks one intro path in the priority order boss, gimmick, first wave, ordinary. The
        // first three flags need IsNewEntryStage, so a stage that is not newly entered always
        // takes the ordinary path. A last map that matches none of the others also takes the
        // ordinary intro, but still gets the condition display and UI wait afterwards.
        bool isBossWave = (Map.IsBoss && IsNewEntryStage);
        bool isGimmickWave = (Map.IsGimmickWave && IsNewEntryStage);
        bool isFirstWave = (m_StageNo == 1 && IsNewEntryStage);
        bool isLastWave = IsLastMap();

        // 特別演出が入る場合は最初に画面を暗くしない.
        if (isBossWave || isGimmickWave || isFirstWave || isLastWave)
        {
            m_BattleUI.Fade(false, 0.0f, true);
            // The award display opens only for a newly entered stage, matching the CloseRqAward
            // calls after the round call.
            if (this.IsNewEntryStage)
            {
                SetOpenAward();
            }

        }
        else
        {
            m_BattleUI.Fade(true, 0.0f);
            // Ordinary intros also stop the UI canvas group from receiving raycasts, so its
            // buttons cannot be pressed during the intro.
            m_BattleUI.UICanvasGroup.blocksRaycasts = false;
        }

        // 演出リアル時間処理.
        for (int i = 0; i < this.m_AllPlayers.Count; ++i)
        {
            BattlePlayer allPly = this.m_AllPlayers[i];
            allPly.NoGameTimeScale = true;
        }
        m_Player.NoGameTimeScale = true;
        for (int i = 0; i < this.Enemies.Count; ++i)
        {
            BattleEnemy bEne = this.Enemies[i];
            bEne.NoGameTimeScale = true;
        }
        for (int i = 0; i < this.Map.Gimmicks.Count; ++i)
        {
            BattleGimmick bGim = this.Map.Gimmicks[i];
            bGim.NoGameTimeScale = true;
        }
    
        // Battle time is frozen on the SYSTEM_PAUSE layer only after the actors have been flagged
        // NoGameTimeScale, so they keep animating through the intro while battle time stands
        // still. OnBattleStartFromWaveIn clears the flags and sets the layer back to 1.
        this.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SYSTEM_PAUSE, 0.0f);
        // One frame passes, so the intro begins on the frame after the pause is set.
        yield return null;

        bool needShowCondition = true;

        // ボス演出 / 討伐時.
        if (isBossWave)
        {
            m_BattleUI.PlayWipeAnimation(OpenWipeType);
            ModeChangePlayer(BattleDefine.CHARA_MODE.START_WAVE_IN);

            yield return new WaitForSeconds(0.2f);
            

            // When the adventure part is skipped, each boss is moved to its EnemyParam's position
            // and set to WAIT, because the appearance sequence below will not run.
            if (m_AdvSkipFlg)
            {
                for (int i = 0; i < Map.BossEnemies.Count; ++i)
                {
                    var ene = Map.BossEnemies[i];
                    ene.transform.position = ene.EnemyParam.transform.position;
                    ene.ModeChange(BattleDefine.CHARA_MODE.WAIT);
                }
            }
            ModeChangeFriendAndPhotonNpc(BattleDefine.CHARA_MODE.START_WAVE_IN);

            // レアキャラウェーブ
            if (Map.CurrentMapParam.IsRareEnemyAppear)
            {
                // Rare enemy waves spend 0.45 + 1.85 = 2.3 seconds around the cut-in and sound,
                // against a plain 1.3 seconds otherwise.
                yield return new WaitForSeconds(0.45f);

                // カットイン(SE).
                BattleUtili.ShowCutInEffect(
                    Map.CurrentMapParam.GetRareWaveEffectName(),
                    "rare_enemy_Appear");

                SoundManager.PlaySe2D(Map.CurrentMapParam.GetRareWaveSEName(), 1.0f, 1.0f);

                // レア召喚の演出終了待ち.
                yield return new WaitForSeconds(1.85f);
            }
            else
            {
                yield return new WaitForSeconds(1.3f);
            }

            if (this.IsCoop)
            {
                m_UIRadioChatParent.gameObject.SetActive(true);
            }

            if(!m_AdvSkipFlg)
            {
                    // ボスのカメラ注目距離.
                m_Camera.SetExHeight(0.0f);

                // The camera target is the mean of the boss positions, with y taken from
                // BodyHeight and x shifted by AppearOffsetX. For example, two bosses at x 2 and x
                // 6 with zero offsets give a target x of 4.
                Vector3 pos = Vector3.zero;
                for (int i = 0; i < Map.BossEnemies.Count; ++i)
                {
        
                    var ene = Map.BossEnemies[i];
                    Vector3 bossPos = ene.transform.position;
                    bossPos.y = ene.BodyHeight;
                    bossPos.x +=  ene.AppearOffsetX;
                    pos += bossPos;
                }
                pos /= (float)Map.BossEnemies.Count;


                // The camera position is saved here and restored after the appearance, before
                // LookTarget returns to the player.
                Vector3 defaultCameraPos = m_Camera.transform.position;

                m_Camera.LookTarget = null;
                m_Camera.MoveTo(pos, 1.0f, 1.5f, -1.0f, BattleAcceleFlip.ACCELE_TYPE.INOUT);

                for (int i = 0; i < Map.BossEnemies.Count; ++i)
                {
                    var ene = Map.BossEnemies[i];
                    if (ene.IsAnotherBossAppear)
                    {
                        ene.ModeChange(BattleDefine.CHARA_MODE.BOSS_APPEAR2_START);
                    }
                    else
                    {
                        ene.ModeChange(BattleDefine.CHARA_MODE.BOSS_APPEAR_START);
                    }
                }

                // Only the first boss's IsBossAppear gates this loop. While it is true, an
                // adventure part may be started from outside; once that part reports finished it
                // is released and the playing flag cleared. Outside starts are disabled again
                // after the loop.
                m_IsEnableAdvFromExternal = true;
                while (Map.BossEnemies[0].IsBossAppear)
                {
                    yield return null;

                        // アドベンチャーパート途中開始.
                    if (m_IsPlayingAdvFromExternal && m_AdventureCtrl.IsFinished())
                    {
                        m_AdventureCtrl.Release();
                        m_IsPlayingAdvFromExternal = false;
                    }
                }
                m_IsEnableAdvFromExternal = false;

                if (BattleUI.Instance.LeftButtonPanel != null && !BattleUI.Instance.LeftButtonPanel.ignoreParentGroups)
                {
                    BattleUI.Instance.LeftButtonPanel.ignoreParentGroups = true;
                }

                var frontCutin = BattleUtili.ShowCutInEffect("CutInBossAppear",
                        null,
                        onComplete: (eff) =>
                        {
                        });
                var frontCutinBossName = frontCutin as BattleEffectBossNameCutIn;

                SoundManager.PlaySe2D("jingle004014", 1.0f, 1.0f);

                // Each step below is timed from beginTime against m_ModeTime: a sound at 1.45, the
                // name set and opened at 1.75, closed at 2.967, bosses sent to their BACK mode at
                // 3.13, and the cut-in destroyed at 3.667.
                float beginTime = m_ModeTime;
                while ((m_ModeTime - beginTime) < 1.45f)
                {
                    yield return null;
                }

                SoundManager.PlaySe2D("se087", 1.0f, 1.0f);

                while ((m_ModeTime - beginTime) < 1.75f)
                {
                    yield return null;
                }
                // SetBossNameText is called once per boss, in list order, on the same cut-in
                // before it opens.
                for (int i = 0; i < Map.BossEnemies.Count; ++i)
                {
                    var ene = Map.BossEnemies[i];
                     frontCutinBossName.SetBossNameText(ene.CharaName, ene.NameRuby);
                }
                frontCutinBossName.Open();

                while ((m_ModeTime - beginTime) < 2.967f)
                {
                    yield return null;
                }

                frontCutinBossName.Close();

                while ((m_ModeTime - beginTime) < 3.13f)
                {
                    yield return null;
                }

                for (int i = 0; i < Map.BossEnemies.Count; ++i)
                {
                    var ene = Map.BossEnemies[i];

                    // IsAnotherBossAppear selects the second appearance pair, so each boss uses
                    // matching START and BACK modes.
                    if (ene.IsAnotherBossAppear)
                    {
                        ene.ModeChange(BattleDefine.CHARA_MODE.BOSS_APPEAR2_BACK);
                    }
                    else
                    {
                        ene.ModeChange(BattleDefine.CHARA_MODE.BOSS_APPEAR_BACK);
                    }
                }

                while ((m_ModeTime - beginTime) < 3.667f)
                {
                    yield return null;
                }

                GameObject.Destroy(frontCutin.gameObject);

                SA.m_SoundManagerCtrl.PlayBGM(Map.BattleStageParam.m_BgmId, 1.0f, Map.BattleStageParam.m_ReplayBgm);

                // The 1.5 second wait matches the 1.5 passed to MoveTo. After it, the camera
                // follows the player again with its default extra height, and the bosses settle
                // into WAIT.
                m_Camera.MoveTo(defaultCameraPos, 1.0f, 1.5f, -1.0f, BattleAcceleFlip.ACCELE_TYPE.INOUT);

                yield return new WaitForSeconds(1.5f);

                m_Camera.LookTarget = m_Player;
                m_Camera.ResetExHeight();
                for (int i = 0; i < Map.BossEnemies.Count; ++i)
                {
                    var ene = Map.BossEnemies[i];
                    ene.ModeChange(BattleDefine.CHARA_MODE.WAIT);
                }
            }
            else
            {
                // With the appearance skipped, only the stage BGM starts, followed by the same 1.5
                // second wait.
                SA.m_SoundManagerCtrl.PlayBGM(Map.BattleStageParam.m_BgmId, 1.0f, Map.BattleStageParam.m_ReplayBgm);
                yield return new WaitForSeconds(1.5f);
            }

            // Looks up a wave-in tutorial by chapter, quest and the one-based map number
            // (CurrentMapIndex + 1). The final argument is 1 here and 2 in
            // OnBattleStartFromWaveIn. When an entry exists, the intro waits for its tutorial to
            // finish.
            var tbmVo = tutorial_battle_mast_Proxy.GetTutorialBattle(SVO.battle_quest.chapter_id, SVO.battle_quest.quest_id, m_Map.CurrentMapIndex + 1, 1);
            if (tbmVo != null)
            {
                yield return StartCoroutine(m_TutorialCtrl.CoPlayTutorial(tbmVo));
            }

            

            // The start call plays on stage 1, or when the map's clear condition is anything other
            // than STAGE_CLEAR.
            if(m_StageNo == 1 || Map.CurrentMapParam.m_ClearCondition != BattleDefine.CLEAR_CONDITION.STAGE_CLEAR)
            {
                ModeChangePlayer(BattleDefine.CHARA_MODE.START_CALL);
                ModeChangeFriendAndPhotonNpc(BattleDefine.CHARA_MODE.START_CALL);
            }

        }
        else if (isGimmickWave)
        {
            // The gimmick intro plays its tutorial before the wipe, whereas the boss path plays it
            // after the appearance.
            var tbmVo = tutorial_battle_mast_Proxy.GetTutorialBattle(SVO.battle_quest.chapter_id, SVO.battle_quest.quest_id, m_Map.CurrentMapIndex + 1, 1);
            if (tbmVo != null)
            {
                yield return StartCoroutine(m_TutorialCtrl.CoPlayTutorial(tbmVo));
            }


            m_BattleUI.PlayWipeAnimation(OpenWipeType);
            ModeChangePlayer(BattleDefine.CHARA_MODE.START_WAVE_IN);
            yield return new WaitForSeconds(0.2f);
            ModeChangeFriendAndPhotonNpc(BattleDefine.CHARA_MODE.START_WAVE_IN);
            yield return new WaitForSeconds(1.3f);

            if (this.IsCoop)
            {
                m_UIRadioChatParent.gameObject.SetActive(true);
            }


            // The camera aims at the mean clear-condition gimmick position at a fixed height of
            // 0.5. It zooms to 16 while the lens eases to its default.
            Vector3 pos = Vector3.zero;
            for (int i = 0; i < Map.CurrentMapParam.m_ClearConditionWaveParam.Gimmicks.Count; ++i)
            {

                BattleGimmick gimmick = Map.CurrentMapParam.m_ClearConditionWaveParam.Gimmicks[i];
                Vector3 gimmickPos = gimmick.transform.position;
                gimmickPos.y = 0.5f;
                pos += gimmickPos;
            }
            pos /= (float)Map.CurrentMapParam.m_ClearConditionWaveParam.Gimmicks.Count;


            Vector3 defaultCameraPos = m_Camera.transform.position;

            m_Camera.LookTarget = null;
            m_Camera.MoveTo(pos, 1.0f, 1.5f, -1.0f, BattleAcceleFlip.ACCELE_TYPE.INOUT);
            m_Camera.LensTo(m_Camera.DefaultLens, 1.0f , 1.5f, -1.0f , BattleAcceleFlip.ACCELE_TYPE.INOUT);
            m_Camera.ZoomTo(16.0f, 1.0f, 1.8f, -1.0f, BattleAcceleFlip.ACCELE_TYPE.INOUT);
            yield return m_WaitOneSeconds;

            // Only stage 1 may show the FirstGimmick scenario, and only when adventure skip is off
            // and the quest has one. The loop waits while m_IsPlayingAdvFromExternal is set,
            // releasing the adventure controller once it reports finished.
            if (m_StageNo == 1)
            {
                m_IsEnableAdvFromExternal = true;
                if(m_AdvSkipFlg)
                {
                    m_IsEnableAdvFromExternal = false;
                }
                else if (AdventureConst.mfIsExistMainScenario(SVO.battle_quest.m_battle_quest_mast_VO, AdventureConst.enBattleScenario.FirstGimmick))
                {
                    PlayAdvFromExternal(AdventureConst.mfGetMainScenarioName(SVO.battle_quest.m_battle_quest_mast_VO, AdventureConst.enBattleScenario.FirstGimmick));
                }

                while (m_IsPlayingAdvFromExternal)
                {
                    if (m_AdventureCtrl.IsFinished())
                    {
                        m_AdventureCtrl.Release();
                        m_IsPlayingAdvFromExternal = false;
                        break;
                    }
                    yield return null;
                }
                m_IsEnableAdvFromExternal = false;

                if (BattleUI.Instance.LeftButtonPanel != null && !BattleUI.Instance.LeftButtonPanel.ignoreParentGroups)
                {
                    BattleUI.Instance.LeftButtonPanel.ignoreParentGroups = true;
                }
            }

            // GIMMICK_ALIVE maps show a defense cut-in naming the first clear-condition gimmick.
            // It opens after 2.0 seconds, closes 1.3 seconds later and is destroyed 0.367 seconds
            // after that, with the stage BGM started last.
            if (Map.CurrentMapParam.m_ClearCondition == BattleDefine.CLEAR_CONDITION.GIMMICK_ALIVE)
            {
                var frontCutin = BattleUtili.ShowCutInEffect("DefenseAppear",
                        null,
                        onComplete: (eff) =>
                        {
                        });
                var frontCutinBossName = frontCutin as BattleEffectDefenseNameCutIn;

                SoundManager.PlaySe2D("jingle004015", 1.0f, 1.0f);

                BattleGimmick gimmick = Instance.Map.CurrentMapParam.m_ClearConditionWaveParam.Gimmicks[0];
                frontCutinBossName.SetDefenseNameText(gimmick.CharaName, gimmick.NameRuby);

                yield return new WaitForSeconds(2.0f);
                frontCutinBossName.Open();

                SoundManager.PlaySe2D("se282", 1.0f, 1.0f);

                yield return new WaitForSeconds(1.3f);

                frontCutinBossName.Close();
                yield return new WaitForSeconds(0.367f);

                GameObject.Destroy(frontCutin.gameObject);

                frontCutinBossName = null;

                SA.m_SoundManagerCtrl.PlayBGM(Map.BattleStageParam.m_BgmId, 1.0f, Map.BattleStageParam.m_ReplayBgm);
            }

            // Camera position, lens and zoom all ease back over 1.5, and the wait matches that
            // duration before the camera follows the player again.
            float waitTime = 1.5f;
            
            m_Camera.MoveTo(defaultCameraPos, 1.0f, 1.5f, -1.0f, BattleAcceleFlip.ACCELE_TYPE.INOUT);
            m_Camera.LensTo(m_Camera.DefaultLens, 1.0f, 1.5f, -1.0f, BattleAcceleFlip.ACCELE_TYPE.INOUT);
            m_Camera.ZoomTo(m_Camera.DefaultZoom, 1.0f, 1.5f, -1.0f, BattleAcceleFlip.ACCELE_TYPE.INOUT);


            yield return new WaitForSeconds(waitTime);

            m_Camera.LookTarget = m_Player;

            ModeChangePlayer(BattleDefine.CHARA_MODE.START_CALL);
            ModeChangeFriendAndPhotonNpc(BattleDefine.CHARA_MODE.START_CALL);
        }
        else if (isFirstWave)
        {
            // First wave order: tutorial, wipe, 0.5 seconds before the player enters, friends 0.2
            // seconds later, and the start call after a further 1.3 seconds.
            var tbmVo = tutorial_battle_mast_Proxy.GetTutorialBattle(SVO.battle_quest.chapter_id, SVO.battle_quest.quest_id, m_Map.CurrentMapIndex + 1, 1);
            if (tbmVo != null)
            {
                yield return StartCoroutine(m_TutorialCtrl.CoPlayTutorial(tbmVo));
            }



            m_BattleUI.PlayWipeAnimation(OpenWipeType);
            yield return new WaitForSeconds(0.5f);
            ModeChangePlayer(BattleDefine.CHARA_MODE.START_WAVE_IN);

            yield return new WaitForSeconds(0.2f);

            if (this.IsCoop)
            {
                m_UIRadioChatParent.gameObject.SetActive(true);
            }

            ModeChangeFriendAndPhotonNpc(BattleDefine.CHARA_MODE.START_WAVE_IN);
            yield return new WaitForSeconds(1.3f);
            ModeChangePlayer(BattleDefine.CHARA_MODE.START_CALL);
            ModeChangeFriendAndPhotonNpc(BattleDefine.CHARA_MODE.START_CALL);
        }
        else
        {
            m_BattleUI.PlayWipeAnimation(OpenWipeType);

            // m_BackStageByFall selects FALL_WAVE_IN instead of START_WAVE_IN for both the player
            // and the friends.
            if (m_BackStageByFall)
            {
                ModeChangePlayer(BattleDefine.CHARA_MODE.FALL_WAVE_IN);
            }
            else
            {
                ModeChangePlayer(BattleDefine.CHARA_MODE.START_WAVE_IN);
            }

            yield return new WaitForSeconds(0.2f);

            if (this.IsCoop)
            {
                m_UIRadioChatParent.gameObject.SetActive(true);
            }

            var tbmVo = tutorial_battle_mast_Proxy.GetTutorialBattle(SVO.battle_quest.chapter_id, SVO.battle_quest.quest_id, m_Map.CurrentMapIndex + 1, 1);
            if (tbmVo != null)
            {
                yield return StartCoroutine(m_TutorialCtrl.CoPlayTutorial(tbmVo));
            }

            if (m_BackStageByFall)
            {
                ModeChangeFriendAndPhotonNpc(BattleDefine.CHARA_MODE.FALL_WAVE_IN);
            }
            else
            {
                ModeChangeFriendAndPhotonNpc(BattleDefine.CHARA_MODE.START_WAVE_IN);
            }

            yield return new WaitForSeconds(1.3f);


            // On a boss map that is not newly entered, the bosses go straight to WAIT without
            // their appearance sequence.
            if (Map.IsBoss)
            {
                for (int i = 0; i < Map.BossEnemies.Count; ++i)
                {
                    var ene = Map.BossEnemies[i];
                    ene.ModeChange(BattleDefine.CHARA_MODE.WAIT);
                }
            }
        }

        // In coop, users sync on phase 19 after every intro path and before the round call.
        if(this.IsCoop){
            yield return StartCoroutine(CoroutineWaitCoopPlayerPhase(19));
        }

        // isUIWait records whether a branch below showed the battle condition; if so, a one-second
        // wait follows the fade.
        bool isUIWait = false;

        // ボス演出 / 討伐時.
        if (isBossWave)
        {
            if(needShowCondition)
            {
                m_BattleUI.ShowBattleCondition();
            }

            // The boss round call plays two se004_a and one se004_b, spaced 0.3, 0.3 and 0.8
            // seconds, for 1.4 seconds in total. That equals the first-wave count of 4 × 0.3 + 0.2
            // and the plain 1.4 second wait for gimmick or last waves.
            BattleUtili.ShowCutInEffect("RoundCall",
                        "boss_round_call");

            SoundManager.PlaySe2D("se004_a", 1.0f, 1.0f);
            yield return new WaitForSeconds(0.3f);
            SoundManager.PlaySe2D("se004_a", 1.0f, 1.0f);
            yield return new WaitForSeconds(0.3f);
            SoundManager.PlaySe2D("se004_b", 1.0f, 1.0f);
            yield return new WaitForSeconds(0.8f);
            if (this.IsNewEntryStage)
            {
                CloseRqAward();
            }
            isUIWait = true;
        }
        else if (isFirstWave)
        {

            if (needShowCondition)
            {
                m_BattleUI.ShowBattleCondition();
            }

            BattleUtili.ShowCutInEffect("RoundCall",
                        "round_call");

            SoundManager.PlaySe2D("se004_a", 1.0f, 1.0f);
            yield return new WaitForSeconds(0.3f);
            SoundManager.PlaySe2D("se004_a", 1.0f, 1.0f);
            yield return new WaitForSeconds(0.3f);
            SoundManager.PlaySe2D("se004_a", 1.0f, 1.0f);
            yield return new WaitForSeconds(0.3f);
            SoundManager.PlaySe2D("se004_a", 1.0f, 1.0f);
            yield return new WaitForSeconds(0.3f);
            SoundManager.PlaySe2D("se004_b", 1.0f, 1.0f);
            yield return new WaitForSeconds(0.2f);
            if (this.IsNewEntryStage)
            {
                CloseRqAward();
            }
            isUIWait = true;
        }
        else if (isGimmickWave || isLastWave)
        {
            if (needShowCondition)
            {
                m_BattleUI.ShowBattleCondition();
            }

            yield return new WaitForSeconds(1.4f);
            if (this.IsNewEntryStage)
            {
                CloseRqAward();
            }
            isUIWait = true;
        }

        // The loop starts at index 1, so slot 0 is not reset. Each other non-null skill resets the
        // button with the same index, and the super skill button is reset regardless.
        for (int i = 1; i < this.Player.Skills.Length; ++i)
        {
            bool isSkill = (this.Player.Skills[i] != null);
            if (isSkill)
            {
                m_BattleUI.SkillButtons[i].ResetAnimatorTime();
            }
        }
        m_BattleUI.SuperSkilllButton.ResetAnimatorTime();

        // フェードイン.
        m_BattleUI.Fade(true, 1.0f);
        // The one-second wait happens only when a condition display was shown; ordinary waves
        // continue right after Fade is called.
        if (isUIWait) yield return m_WaitOneSeconds;

        // A newly entered stage stores m_StageNo in m_ReachStageNoMax.
        if (IsNewEntryStage)
        {
            m_ReachStageNoMax = m_StageNo;
        }

        // In coop, OnBattleStartFromWaveIn runs as the phase 20 callback, so it happens only when
        // that callback fires. Solo play calls it directly.
        if(this.IsCoop){
            yield return StartCoroutine(CoroutineWaitCoopPlayerPhase(20, OnBattleStartFromWaveIn));
        }
        else{
            OnBattleStartFromWaveIn();
        }

        yield break;
    }

    /// <summary>
    /// Ends the intro pause. It restores the SYSTEM_PAUSE layer and Time.timeScale, enables auto
    /// play when an auto mode is set, returns characters to WAIT, clears every NoGameTimeScale flag
    /// and enters BATTLE_LOOP.
    /// </summary>
    public void OnBattleStartFromWaveIn()
    {
        //リアル時間処理解除.

        this.GameTimeScaleCtrl.Set(BattleTimeScaleCtrl.TIME_SCALE_LAYER.SYSTEM_PAUSE, 1.0f);

        Time.timeScale = DefaultTimeScale;

        if (AutoMode != AUTO_MODE.NON)
        {
            m_IsUseAuto = true;
        }

        // The delta cap is divided by the default time scale: 0.2 at a scale of 1, 0.1 at a scale
        // of 2.
        Time.maximumDeltaTime = 0.2f / DefaultTimeScale;

        ModeChangePlayer(BattleDefine.CHARA_MODE.WAIT);
        ModeChangeFriendAndPhotonNpc(BattleDefine.CHARA_MODE.WAIT);
        for (int i = 0; i < this.m_AllPlayers.Count; ++i)
        {
            BattlePlayer allPly = this.m_AllPlayers[i];
            allPly.NoGameTimeScale = false;
        }
        for (int i = 0; i < this.Enemies.Count; ++i)
        {
            BattleEnemy bEne = this.Enemies[i];
            bEne.NoGameTimeScale = false;
        }
        for (int i = 0; i < this.Map.Gimmicks.Count; ++i)
        {
            BattleGimmick bGim = this.Map.Gimmicks[i];
            bGim.NoGameTimeScale = false;
        }


        //マップ初の戦闘開始時チュートリアル.
        var tbmVo = tutorial_battle_mast_Proxy.GetTutorialBattle(SVO.battle_quest.chapter_id, SVO.battle_quest.quest_id, m_Map.CurrentMapIndex + 1, 2);
        // The battle-start tutorial is started without waiting on it, so BATTLE_LOOP begins while
        // it plays.
        if (tbmVo != null)
        {
            StartCoroutine(m_TutorialCtrl.CoPlayTutorial(tbmVo));
        }

        ModeChange(MODE.BATTLE_LOOP);
    }

    IEnumerator CoroutineWaveOutGuid()
    {
        m_BattleUI.ShowGuidGo(Map.BattleStageParam.m_ReverseScroll);
        yield return m_WaitOneSeconds;
        // Switches to STAGE_OUT_GUID_LOOP only if the mode did not change during the one-second
        // wait.
        if (this.m_Mode == MODE.STAGE_OUT_GUID_WAIT)
        {
            ModeChange(MODE.STAGE_OUT_GUID_LOOP);
        }
    }

    IEnumerator CoroutineWaveOut()
    {
        m_BaseDebug.Log("CoroutineWaveOut()");
        this.BattleCamera.ResetZoomDefaultTime();
        this.BattleCamera.ResetOnStage();
        m_BattleUI.UICanvasGroup.blocksRaycasts = false;

        if(this.IsCoop){
            m_UIRadioChatParent.gameObject.SetActive(false);
        }

        // m_ReverseScroll decides the exit facing. A dead local player keeps its facing, and dead
        // friends are skipped by ModeChangeFriendAndPhotonNpc entirely.
        bool isLeft = Map.BattleStageParam.m_ReverseScroll;

        ReleaseThrowChildFieldPlayer();

        if (m_Player.IsDead == false)
        {
            m_Player.IsLeft = isLeft;
        }
        ModeChangePlayer(BattleDefine.CHARA_MODE.WAVE_OUT);
        ModeChangeFriendAndPhotonNpc(BattleDefine.CHARA_MODE.WAVE_OUT, isLeft);

        m_BattleUI.PlayWipeAnimation(CloseWipeType);

        // After one second of wipe, the guide is hidden, the screen fade reset and field voices
        // stopped. Stage buffs are then cleared and the controller moves to LOAD_INIT.
        yield return m_WaitOneSeconds;

        m_BattleUI.HideGuidGo(Map.BattleStageParam.m_ReverseScroll);
        m_BattleUI.Screenfade.Reset();
        for (int i = 0; i < m_FieldPlayers.Count; ++i)
        {
            m_FieldPlayers[i].StopVoice();
        }

        OnStagetOut();
        ModeChange(MODE.LOAD_INIT);
    }

    IEnumerator CoroutineStageFallOut()
    {
        m_BaseDebug.Log("CoroutineStageFallOut()");

        // Polls each frame until the player's fall reports finished. The exit then follows the
        // wave-out steps, but without the WAVE_OUT mode, guide or voice handling.
        while (Player.IsFallEnd == false)
        {
            yield return null;
        }

        m_BattleUI.PlayWipeAnimation(CloseWipeType);
        yield return m_WaitOneSeconds;

        this.BattleCamera.ResetZoomDefaultTime();
        this.BattleCamera.ResetOnStage();
        
        ReleaseThrowChildFieldPlayer();

        OnStagetOut();
        ModeChange(MODE.LOAD_INIT);
    }

    /// <summary>
    /// ステージ退出.
    /// </summary>
    void OnStagetOut()
    {
        m_BaseDebug.Log("OnStagetOut()");

        // Runs for every player in m_AllPlayers that has a Buff. NEXT_STAGE_DELETE_BUFF is always
        // detached, while COUNT_BUFF is detached only for players holding
        // COUNT_BUFF_RESET_CHANGE_STAGE.
        for (int i = 0; i < m_AllPlayers.Count; ++i)
        {
            var player = m_AllPlayers[i];
            if (player.Buff != null)
            {
                // ステージ移行に切れるバフ.
                player.Buff.DetachBuff(BattleDefine.BUFF_ID.NEXT_STAGE_DELETE_BUFF);

                // ステージ移行で変化するバフの場合はステージ移行時にバフを解除する.
                if (player.Buff.IsBuff(BattleDefine.BUFF_ID.COUNT_BUFF_RESET_CHANGE_STAGE))
                {
                    player.Buff.DetachBuff(BattleDefine.BUFF_ID.COUNT_BUFF);
                }
            }
        }
    }

    IEnumerator CoroutinePlayerDead(BattleCharacterBase target){

        // Checks run in order and the first match decides: lose map, coop, no switching, live
        // target, then any live background player. Coop ends only when the local player is dead.
        // For example, in solo play with the target dead and one background player alive, the
        // result is false and the mode becomes BATTLE_LOOP_DEAD; an empty background list keeps
        // true.
        bool isGameOver = true;
        // 負けマップ(元は敵を倒すと負けるマップ).
        if (Map.IsLose)
        {
            isGameOver = true;
        }
        else if (this.IsCoop) //マルチバトル.
        {
            isGameOver = m_Player.IsDead;
        }
		else if (IsDisableChange) // 交代不能.
		{
			isGameOver = true;
		}
		// まだ行動できるキャラがいるか?
        else if (target != null && !target.IsDead)
        {
            isGameOver = false;
        }
        else
        {
            for (int i = 0; i < m_BackGroundPlayers.Count; ++i)
            {
                var bPly = m_BackGroundPlayers[i];
                if (!bPly.IsDead)
                {
                    isGameOver = false;
                    break;
                }
            }
        }


        // On game over, the dead-end dialog mode is set and UI raycasts are blocked before the
        // break coroutine runs.
        if (isGameOver)
        {
            DmodeChange(DIALOG_MODE.PLAYER_DEAD_END);
            m_BattleUI.UICanvasGroup.blocksRaycasts = false;
        }
        else
        {
            ModeChange(MODE.BATTLE_LOOP_DEAD);
        }

        // 強制負け(バトルクリアだが結果は負けて表示される)
        if (isGameOver && Map.CurrentMapParam != null && Map.CurrentMapParam.m_ForceLoseBattle)
        {
            SetResult("clear");
        }
        
        // Waits for CoroutinePlayerBreak with the decision. Forced-lose maps then get the clear
        // dialog and CoroutineForceLoseClear, other game overs get the finish dialog, and
        // otherwise the battle loop resumes.
        yield return StartCoroutine(CoroutinePlayerBreak(target, isGameOver));

		// ゲームオーバー時の勝利チェック.(特殊負けステージ)
        if (isGameOver)
        {
			if (Map.CurrentMapParam != null && Map.CurrentMapParam.m_ForceLoseBattle)
			{
				DmodeChange(SQ_BattleCtrl.DIALOG_MODE.CLEAR);
                StartCoroutine(CoroutineForceLoseClear());
			}
            else
            {
                DmodeChange(DIALOG_MODE.PLAYER_DEAD_FINISH);
            }
        }
        else
        {
            ModeChangeBattleLoop();
        }
    }
}
