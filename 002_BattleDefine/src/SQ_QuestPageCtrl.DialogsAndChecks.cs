/*
 * Quest selection page logic covering confirmation and error dialogs, the quest start button,
 * saved jump targets, party checks for type-limited quests, and co-op and continual battle room
 * character setup. Most click handlers follow the same pattern: return early while ClickLock is
 * set, set m_ClickLock, play a common sound, then call ModeChange so the real work runs in the
 * requested mode. The OK buttons of the error dialogs clear m_ClickLock, which makes the page
 * accept input again. The CheckJump methods write the chosen part, category, chapter and list into
 * page fields and SVO. UpdateQuestPageHierarchy and the start flow read those values back later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// [画面] クエスト選択画面の管理クラス
/// </summary>
public partial class SQ_QuestPageCtrl : MonoBehaviour
{
  /// <summary>
  /// [操作] 挑戦履歴ダイアログ/開くボタンが押された時に呼ばれる
  /// </summary>
  private void OnClickOpenSortieHistoryDialog()
  {
    // Presses are dropped while locked. Otherwise m_ClickLock is set before the open mode is
    // requested, and nothing in this method clears it again.
    if (ClickLock)
    {
      return;
    }
    m_ClickLock = true;
    SA.m_SoundManagerCtrl.PlayCommonSE(0);
    ModeChange(MODE.SORTIE_HISTORY_DIALOG_OPEN_INIT);
  }

  /// <summary>
  /// [コールバック] 挑戦履歴ダイアログ/閉じるボタンが押された時に呼ばれる（ダイアログ側より）
  /// </summary>
  private void OnClickSortieHistoryCloseButtonCallback()
  {
    // Closing plays common SE 1, while opening plays SE 0. The same pairing appears throughout
    // this file: 1 for back, close and No, and 0 for open, confirm and Yes.
    if (ClickLock)
    {
      return;
    }
    m_ClickLock = true;
    SA.m_SoundManagerCtrl.PlayCommonSE(1);
    ModeChange(MODE.SORTIE_HISTORY_DIALOG_CLOSE_INIT);
  }

  /// <summary>
  /// ブーストアイテム購入の確認ダイアログを表示する
  /// </summary>
  /// <param name="currencyItem">作成する確認ダイアログ用のデータ</param>
  /// <param name="callbackYes">YESボタン押下時のコールバック</param>
  /// <param name="callbackNo">NOボタン押下時のコールバック</param>
  private void ShowBoostItemBuyConfirm(BoostCurrencyItem currencyItem,
      System.Action callbackYes, System.Action callbackNo)
  {
    string message = string.Empty;
    // Type "G" selects the gold message format. Any other value, null included, falls through to
    // the silver format. Both formats get the same arguments: {0} item name, {1} use count, {2}
    // amount.
    if (currencyItem.Type == "G")
    {
      message = string.Format(
        text_mast_Proxy.Get_string("QUEST_BOOST_RECOVER_CONFIRM_GOLD_MESSAGE_FORMAT"),
        currencyItem.ItemName, currencyItem.UseCount, currencyItem.Amount);
    }
    else
    {
      message = string.Format(
        text_mast_Proxy.Get_string("QUEST_BOOST_RECOVER_CONFIRM_SILVER_MESSAGE_FORMAT"),
        currencyItem.ItemName, currencyItem.UseCount, currencyItem.Amount);
    }
    // L is No and R is Yes. Each callback closes the common dialog and plays its sound before
    // calling the caller's action. A null action is skipped, so callers may pass null for either
    // button.
    SA.m_CommonDialogCtrl.OpenRq(
        1, // 表示タイプ ( 0=黒板, 1=テロップ )
        text_mast_Proxy.Get_string("TEXT_CONFIRM"), // タイトル
        message, // 内容
        true, // 内容リッチテキスト化フラグ
        text_mast_Proxy.Get_string("TEXT_NO"), // L(閉じる) ボタン名
        () =>
        {
          SA.m_CommonDialogCtrl.CloseRq();
          SA.m_SoundManagerCtrl.PlayCommonSE(1);
          if (callbackNo != null)
          {
            callbackNo();
          }
        }, // L ボタン押下時のコールバック
        false, // Lボタンアクション名フラグ ( trueにするとL,Rボタンの２つをサーバーの指示で変更可能 )
        string.Empty, // Lボタンアクション名
        null, // Lボタンアクション名 (使用する場合はaction（ボタンのaction要素に入る名称）をセット )
        true, // Rボタン有効フラグ ( 閉じるボタンの状態を指定 )
        text_mast_Proxy.Get_string("TEXT_YES"), // R ボタン名
        () =>
        {
          SA.m_CommonDialogCtrl.CloseRq();
          SA.m_SoundManagerCtrl.PlayCommonSE(0);
          if (callbackYes != null)
          {
            callbackYes();
          }
        }, // R ボタン押下時のコールバック
        false, // Rボタンアクション名フラグ ( trueにするとL,Rボタンの２つをサーバーの指示で変更可能 )
        true, // 下部ラベル有効フラグ
        AnimatorUpdateMode.Normal // アニメーションの更新モード
    );
    // These settings are applied after OpenRq, which means they act on the dialog OpenRq has just
    // opened.
    SA.m_CommonDialogCtrl.SetLeftButtonImage(
        1); // 戻るボタン
    SA.m_CommonDialogCtrl.EnableMessageRichText(true);
    // The commercial-law button uses the same Type == "G" test as the message choice above, so a
    // gold confirmation shows it and a silver one hides it.
    SA.m_CommonDialogCtrl.SetActiveCommercialLawButton(
        currencyItem.Type == "G"); // ゴールドの場合のみ表示
  }

  /// <summary>
  /// 期間限定カテゴリのクエスト「こちら」ボタンのクリック時に呼ばれる
  /// </summary>
  private void OnClickLimitQuestStart()
  {
    // OnQuestStart runs first and the sortie sound plays afterwards. The sound plays on every
    // path, including the early return into the adventure part.
    OnQuestStart();
    SA.m_SoundManagerCtrl.PlaySE(OutGameConst.sortieButtonSE, 1, 1);
  }

  /// <summary>
  /// [ボタン操作] クエスト開始ボタンのクリック時に呼ばれる
  /// </summary>
  private void OnQuestStart()
  {
    // 戦闘前シナリオがある場合はアドベンチャーパートへ
    if (AdventureConst.mfIsExistMainScenario(SVO.battle_quest.m_battle_quest_mast_VO, AdventureConst.enBattleScenario.Before))
    {
      // A pre-battle main scenario diverts to the adventure part and returns here. On that path
      // the voice preload, the jump-info save, the difficulty copy and the log entry below are all
      // skipped.
      SA.m_ChangeViewLoadingCtrl.OpenRq(null);
      ModeChange(MODE.ADVENTURE_PART_INIT);
      return;
    }

    // クエストスタートの挨拶ボイスをローディングしておく
    string partyTopCharaVoiceId = SVO.GetPartyTopCharaVoiceId();
    // The VOICE category is emptied first. Then the ACB and AWB pair named from the party's top
    // character voice id is loaded under VOICE_KEY. Nothing here waits for that load before the
    // mode change below.
    SA.m_SoundManagerCtrl.UnloadByCategory(
        Adx2Const.CATEGORY.VOICE);
    SA.m_SoundManagerCtrl.LoadAsync(
        Adx2Const.CATEGORY.VOICE, VOICE_KEY,
        string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, partyTopCharaVoiceId),
        string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, partyTopCharaVoiceId),
        false /* unloadByLoadScene */);

    // 遷移
    if (m_StartCoopQuest)
    {
      // The co-op path resets m_CoopReadyTimeCount to zero so that COOP_BATTLE_START_WAIT begins
      // from a fresh count.
      m_CoopReadyTimeCount = 0.0f;
      ModeChange(MODE.COOP_BATTLE_START_WAIT);
    }
    else if (m_SelectQuestListVO.event_type == "G")
    {
      // Event type "G" goes to the trial quest start API mode. Every other type, null included,
      // goes to the regular start API mode.
      ModeChange(MODE.TRIAL_QUEST_START_API_INIT);
    }
    else
    {
      ModeChange(MODE.QUEST_START_API_INIT);
    }
    // MY_BATTLE_LOOP is set as the after-close mode for all three branches above.
    AfterCloseModeChange(MODE.MY_BATTLE_LOOP);

    // 選択した状態を保存しておく
    SaveJumpQuestInfo();

    // 戦闘の難易度
    SVO.m_QuestDifficulty = m_CurrentDifficulty;

    // ハドゥープログを送信
    SA.m_HadoopLogManager.Add("QUEST_PAGE_CLICK_START");
  }

  /// <summary>
  /// 購入リストを表示する
  /// </summary>
  private void OpenIapList()
  {
    // The close callback can only be registered inside the load callback, because
    // SQ_ShopDialogCtrl.Instance is read there once the additive scene has loaded. Closing the
    // shop returns to BOOST_PURCHASE_LIST_INIT.
    SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.SHOP_DIALOG, () =>
    {
      SQ_ShopDialogCtrl.Instance.SetCallbackClose(() =>
      {
        ModeChange(MODE.BOOST_PURCHASE_LIST_INIT);
      });
    });
  }

  /// <summary>
  /// テロップで 課金してブーストを補充ボタンを押しました
  /// </summary>
  private void ShowBoostRecoverDialog()
  {
    // The object is activated before Init and OpenRq so that the dialog is live when its callbacks
    // and open request are set.
    m_QuestBoostRecoverDialogCtrl.gameObject.SetActive(true);
    m_QuestBoostRecoverDialogCtrl.Init(
        callbackContent: () =>
        {
          // Choosing an item moves to the purchase confirmation mode. SetPlaySe(false) is called
          // before CloseRq here, and common SE 0 is played directly instead.
          ModeChange(MODE.BOOST_PURCHASE_CONFIRM_INIT);
          m_QuestBoostRecoverDialogCtrl.SetPlaySe(false);
          m_QuestBoostRecoverDialogCtrl.CloseRq();
          SA.m_SoundManagerCtrl.PlayCommonSE(0);
        },
        callbackPurchaseIap: () =>
        {
          // OBT時は表示しない
          if (SVO.common_defines.is_obt_progress)
          {
            // While is_obt_progress is true, an OBT shop error is shown and the mode returns to
            // the purchase list loop. The recovery dialog is not closed on this path.
            SA.m_CommonDialogCtrl.OpenShopOBTError(()=> {
              ModeChange(MODE.BOOST_PURCHASE_LIST_LOOP);
            });
            return;
          }

          // Otherwise the IAP shop mode is requested and the recovery dialog is closed.
          ModeChange(MODE.SHOP_IAP_DIALOG_INIT);
          m_QuestBoostRecoverDialogCtrl.CloseRq();
        },
        callbackClose: () =>
        {
          // Closing the dialog returns the page to CLICK_INIT.
          m_QuestBoostRecoverDialogCtrl.CloseRq();
          ModeChange(MODE.CLICK_INIT);
        });
    m_QuestBoostRecoverDialogCtrl.OpenRq();
  }

  /// <summary>
  /// ブーストアイテム購入確認ダイアログを表示する
  /// </summary>
  private void ShowBoostItemBuyConfirmDialog()
  {
    // The item passed in is whatever the recovery dialog reports as selected. Yes moves to the
    // purchase API mode. No turns off the dialog's sound and returns to the purchase list.
    ShowBoostItemBuyConfirm(m_QuestBoostRecoverDialogCtrl.GetSelectedItem(),
        () =>
        {
          ModeChange(MODE.BOOST_PURCHASE_API_INIT);
        },
        () =>
        {
          m_QuestBoostRecoverDialogCtrl.SetPlaySe(false);
          ModeChange(MODE.BOOST_PURCHASE_LIST_INIT);
        });
  }

  /// <summary>
  /// 通常クエストの全てをクリアしているか
  /// </summary>
  /// <returns></returns>
  private bool IsAllClearedNormalQuest(int difficultyId)
  {
    // A null main_quests list counts as not all cleared. An empty list, or one holding only
    // tutorial chapters, returns true because no chapter fails the check.
    if (SVO.main_quests == null)
    {
      return false;
    }
    for (int partCount = 0; partCount < SVO.main_quests.Count; partCount++)
    {
      List<QuestListVO> quests = SVO.main_quests[partCount].quests;
      for (int chapterCount = 0; chapterCount < quests.Count; chapterCount++)
      {
        // Tutorial chapters are excluded from the check, so they never block the result.
        if (tutorial_party_mast_Proxy.IsTutorialChapter(quests[chapterCount].chapter_id))
        {
          continue;
        }
        // The first chapter not fully cleared at difficultyId ends the search. For example, with
        // parts [P1, P2] where P2 holds a tutorial chapter and one uncleared chapter, the loop
        // skips the tutorial chapter and returns false at the uncleared one.
        if (!quests[chapterCount].IsAllClearedNormalQuest(difficultyId))
        {
          return false;
        }
      }
    }
    return true;
  }

  /// <summary>
  /// クエストに飛ぶ時に必要な情報をローカルに保存する
  /// </summary>
  private void SaveJumpQuestInfo()
  {
    // chapter_id, quest_id and difficulty come from SVO.battle_quest, while chapter_type and
    // event_id come from m_SelectQuestListVO. Both must be set before this runs; OnQuestStart
    // calls it after its mode change.
    Dictionary<string, object> json = new Dictionary<string, object>();
    json.Add("chapter_id", SVO.battle_quest.chapter_id);
    json.Add("chapter_type", m_SelectQuestListVO.chapter_type);
    json.Add("quest_id", SVO.battle_quest.quest_id);
    json.Add("difficulty", SVO.battle_quest.difficulty);
    json.Add("event_id", m_SelectQuestListVO.event_id);
    // The dictionary is serialized with MiniJSON under key_SaveJumpQuestInfo and saved at once.
    // Each call overwrites the previous entry.
    PlayerPrefsEx.SetString(OutGameConst.key_SaveJumpQuestInfo, MiniJSON.Json.Serialize(json));
    PlayerPrefsEx.Save();
  }

  /// <summary>
  /// クエストに飛ぶ時に必要な情報をサーバーのデータ優先でローカルから読み出す
  /// </summary>
  private Dictionary<string, object> LoadJumpQuestInfo()
  {
    // Returns null when nothing is stored, when the string fails IsNullOrNullStringOrEmpty, or
    // when the parsed value is not a JSON object (the as cast fails). Callers must check for null.
    Dictionary<string, object> jumpQuestData = null;
    string json = PlayerPrefsEx.GetString(OutGameConst.key_SaveJumpQuestInfo, string.Empty);
    if (!StringExtension.IsNullOrNullStringOrEmpty(json))
    {
      jumpQuestData = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
    }
    return jumpQuestData;
  }

  /// <summary>
  /// 指定のクエスト表示に移動出来るかチェック
  /// </summary>
  private bool CheckJumpNormalQuest(int chapter_no, int difficulty)
  {
    // Part and category are reset before the search, so a miss leaves both at 0.
    // m_CurrentDifficulty is set even when no chapter matches.
    m_SelectPartNo = 0;
    m_SelectChapterCategoryId = 0;
    m_CurrentDifficulty = difficulty;
    for (int index = 0; index < SVO.main_quests.Count; index++)
    {
      List<QuestListVO> quests = SVO.main_quests[index].quests;
      for (int i = 0; i < quests.Count; i++)
      {
        // Parts and chapters are scanned in list order, and the first chapter whose chapter_no
        // matches is selected.
        if (quests[i].chapter_no == chapter_no)
        {
          // パート番号
          m_SelectPartNo = SVO.main_quests[index].part_no;
          // 各変数を設定
          m_SelectChapterCategoryId = 0;  // 通常クエストは0
          // The chapter number, list, battle list type and chapter list view are all updated
          // together from the matched entry.
          m_SelectQuestChapterNo = quests[i].chapter_no;
          m_SelectQuestListVO = quests[i];
          SVO.battle_quest_list_type = m_SelectQuestListVO.event_type;
          m_QuestChapterListCtrl.SetListVO(quests[i]);
          // Clearing m_SelectQuestVO means no individual quest stays selected inside the newly
          // chosen chapter.
          m_SelectQuestVO = null;
          return true;
        }
      }
    }
    return false;
  }

  /// <summary>
  /// 指定のクエスト表示に移動出来るかチェック
  /// </summary>
  private bool CheckJumpNormalQuest(string chapter_id, int difficulty)
  {
    // Matches on chapter_id instead of chapter_no and writes the same state as the overload above.
    // Category stays at the 0 set before the loop.
    m_SelectPartNo = 0;
    m_SelectChapterCategoryId = 0;
    m_CurrentDifficulty = difficulty;
    for (int index = 0; index < SVO.main_quests.Count; index++)
    {
      List<QuestListVO> quests = SVO.main_quests[index].quests;
      for (int i = 0; i < quests.Count; i++)
      {
        if (quests[i].chapter_id == chapter_id)
        {
          // パート番号
          m_SelectPartNo = SVO.main_quests[index].part_no;
          // 各変数を設定
          m_SelectQuestChapterNo = quests[i].chapter_no;
          // The matched list also decides SVO.battle_quest_list_type through its event_type.
          m_SelectQuestListVO = quests[i];
          SVO.battle_quest_list_type = m_SelectQuestListVO.event_type;
          m_QuestChapterListCtrl.SetListVO(quests[i]);
          m_SelectQuestVO = null;
          return true;
        }
      }
    }
    return false;
  }

  /// <summary>
  /// 指定の特別クエスト表示に移動出来るかチェック
  /// </summary>
  private bool CheckJumpSpecialQuest(int chapter_no)
  {
    // Category starts at 1 and m_CurrentDifficulty is left untouched by special jumps.
    m_SelectPartNo = 0;
    m_SelectChapterCategoryId = 1;
    for (int index = 0; index < SVO.event_chapters.Count; ++index)
    {
      if (SVO.event_chapters[index].IsExistQuestListByChapterNo(chapter_no))
      {
        QuestListVO temp_list_vo = SVO.event_chapters[index].GetQuestListVOByChapterNo(chapter_no);
        // A chapter found outside its held time does not end the search. Later event chapters are
        // still checked, and if none qualifies the result is false with category 1 and part 0.
        if (temp_list_vo.IsInHeldTime())
        {
          m_SelectQuestChapterNo = temp_list_vo.chapter_no;
          m_SelectQuestListVO = temp_list_vo;
          SVO.battle_quest_list_type = m_SelectQuestListVO.event_type;
          m_QuestChapterListCtrl.SetListVO(temp_list_vo);
          m_SelectQuestVO = null;
          // For example, event_type "S" keeps category 1, and any other type, such as "G", sets it
          // to 2.
          if (temp_list_vo.event_type != "S")
          {
            m_SelectChapterCategoryId = 2;
          }
          return true;
        }
      }
    }
    return false;
  }

  /// <summary>
  /// 指定の特別クエスト表示に移動出来るかチェック
  /// </summary>
  private bool CheckJumpSpecialQuest(string chapter_id)
  {
    m_SelectPartNo = 0;
    m_SelectChapterCategoryId = 1;
    // A null or empty chapter_id returns false, after part and category have already been reset.
    if (StringExtension.IsNullOrNullStringOrEmpty(chapter_id))
    {
      return false;
    }
    for (int index = 0; index < SVO.event_chapters.Count; ++index)
    {
      if (SVO.event_chapters[index].IsExistQuestListByChapterId(chapter_id))
      {
        QuestListVO temp_list_vo = SVO.event_chapters[index].GetQuestListVOByChapterId(chapter_id);
        if (temp_list_vo.IsInHeldTime())
        {
          m_SelectQuestChapterNo = temp_list_vo.chapter_no;
          m_SelectQuestListVO = temp_list_vo;
          SVO.battle_quest_list_type = m_SelectQuestListVO.event_type;
          m_QuestChapterListCtrl.SetListVO(temp_list_vo);
          m_SelectQuestVO = null;
          // Same category rule as the chapter_no overload: "S" stays at 1 and every other type
          // becomes 2.
          if (temp_list_vo.event_type != "S")
          {
            m_SelectChapterCategoryId = 2;
          }
          return true;
        }
      }
    }
    return false;
  }

  /// <summary>
  /// ヘルパーの詳細情報を表示
  /// </summary>
  private void GoToUserInfo()
  {
    // The target user, the follow value 7 and the disabled follow/block flags must be set before
    // the additive USER_INFO load, so that the loaded page sees them.
    SVO.m_TargetUserId = m_SelectHelperVO.user_id;
    SVO.m_FollowBy = 7;
    SVO.m_EnableFollowAndBlock = false;
    SVO.m_IsSceneAdditive = true;
    SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.USER_INFO, () =>
    {
      // The needRefresh argument is ignored, and every back key press ends in OnCloseHelperDetail.
      SQ_UserInfoPageCtrl.Instance.SetBackKeyCallback((bool needRefresh) =>
      {
        OnCloseHelperDetail();
      });
    });
  }

  /// <summary>パーティに回収依頼タイプのキャラがいるか判定する</summary>
  private bool IsHasRequestCharaInPary()
  {
    // A null party counts as having no such character. Each of the three slots is checked, empty
    // slots are skipped, and the first is_salvage character returns true.
    if (m_PartyVO == null)
    {
      return false;
    }

    if (m_PartyVO.leader_chara != null &&
        m_PartyVO.leader_chara.is_salvage)
    {
      return true;
    }

    if (m_PartyVO.sub1_chara != null &&
        m_PartyVO.sub1_chara.is_salvage)
    {
      return true;
    }

    if (m_PartyVO.sub2_chara != null &&
        m_PartyVO.sub2_chara.is_salvage)
    {
      return true;
    }
    return false;
  }

  /// <summary>回収依頼タイプのダイアログを表示する</summary>
  private void ShowHasRequestErrorDialog()
  {
    // パーティにタイプが回収依頼のキャラが編成されているのダイアログ
    SA.m_CommonDialogCtrl.OpenRq(
        1, // 表示タイプ ( 0=黒板, 1=テロップ )
        string.Empty, // タイトル
        text_mast_Proxy.Get_string("QUEST_INCLUDE_REQUEST_CHARA_IN_PARTY_MESSAGE"), // 内容
        true, // 内容リッチテキスト化フラグ
        text_mast_Proxy.Get_string("TEXT_OK"), // L(閉じる) ボタン名
        () =>
        {
          // OK releases m_ClickLock so the page accepts input again.
          m_ClickLock = false;
          SA.m_SoundManagerCtrl.PlayCommonSE(1);
          SA.m_CommonDialogCtrl.CloseRq();
        }, // L ボタン押下時のコールバック
        false, // Lボタンアクション名フラグ ( trueにするとL,Rボタンの２つをサーバーの指示で変更可能 )
        string.Empty, // Lボタンアクション名
        null, // Lボタンアクション名 (使用する場合はaction（ボタンのaction要素に入る名称）をセット )
        true, // Rボタン有効フラグ ( 閉じるボタンの状態を指定 )
        text_mast_Proxy.Get_string("QUEST_INCLUDE_REQUEST_CHARA_IN_PARTY_BUTTON"),  // R ボタン名
        () =>
        {
          // The party deck button closes the dialog without clearing m_ClickLock, leaving the lock
          // to OnClickGotoPartyDeck's flow.
          SA.m_CommonDialogCtrl.CloseRq();
          OnClickGotoPartyDeck();
        }, // R ボタン押下時のコールバック
        false, // Rボタンアクション名フラグ ( trueにするとL,Rボタンの２つをサーバーの指示で変更可能 )
        true, // 下部ラベル有効フラグ
        AnimatorUpdateMode.Normal // アニメーションの更新モード
    );
    SA.m_CommonDialogCtrl.SetLeftButtonImage(
        1); // 戻るボタン
  }

  /// <summary>リーダー編成なしのダイアログを表示する</summary>
  private void ShowEmptyLeaderPartyErrorDialog()
  {
    // クエストの難易度「やさしい」のためリーダーキャラなしで出撃が出来ません
    SA.m_CommonDialogCtrl.OpenRq(
        1, // 表示タイプ ( 0=黒板, 1=テロップ )
        string.Empty, // タイトル
        text_mast_Proxy.Get_string("QUEST_CANNOT_START_EMPTY_LEADER_MESSAGE"), // 内容
        true, // 内容リッチテキスト化フラグ
        text_mast_Proxy.Get_string("TEXT_OK"), // L(閉じる) ボタン名
        () =>
        {
          // Same release as the request-character dialog: m_ClickLock is cleared and the back
          // sound plays.
          m_ClickLock = false;
          SA.m_SoundManagerCtrl.PlayCommonSE(1);
          SA.m_CommonDialogCtrl.CloseRq();
        }, // L ボタン押下時のコールバック
        false, // Lボタンアクション名フラグ ( trueにするとL,Rボタンの２つをサーバーの指示で変更可能 )
        string.Empty, // Lボタンアクション名
        null, // Lボタンアクション名 (使用する場合はaction（ボタンのaction要素に入る名称）をセット )
        true, // Rボタン有効フラグ ( 閉じるボタンの状態を指定 )
        text_mast_Proxy.Get_string("QUEST_INCLUDE_REQUEST_CHARA_IN_PARTY_BUTTON"),  // R ボタン名  /パーティ編成へボタン
        () =>
        {
          // As with the request-character dialog, the R button goes to the party deck with the
          // lock still set.
          SA.m_CommonDialogCtrl.CloseRq();
          OnClickGotoPartyDeck();
        }, // R ボタン押下時のコールバック
        false, // Rボタンアクション名フラグ ( trueにするとL,Rボタンの２つをサーバーの指示で変更可能 )
        true, // 下部ラベル有効フラグ
        AnimatorUpdateMode.Normal // アニメーションの更新モード
    );
    SA.m_CommonDialogCtrl.SetLeftButtonImage(
        1); // 戻るボタン
  }

  /// <summary>参加型バトルパーティ用リーダー編成なしのダイアログを表示する</summary>
  private void ShowEmptyLeaderPartyErrorDialogFromContinualBattleRoom()
  {
    // クエストの難易度「やさしい」のためリーダーキャラなしで出撃が出来ません
    SA.m_CommonDialogCtrl.OpenRq(
        1, // 表示タイプ ( 0=黒板, 1=テロップ )
        string.Empty, // タイトル
        text_mast_Proxy.Get_string("QUEST_CANNOT_START_EMPTY_LEADER_MESSAGE"), // 内容
        false, // 内容リッチテキスト化フラグ
        string.Empty, // L(閉じる) ボタン名
        null, // L ボタン押下時のコールバック
        true, // Lボタンアクション名フラグ ( trueにするとL,Rボタンの２つをサーバーの指示で変更可能 )
        text_mast_Proxy.Get_string("TEXT_OK"), // Lボタンアクション名
        () =>
        {
          // This variant puts OK on the action-name form of the left button and has no right
          // button. The callback still clears m_ClickLock.
          m_ClickLock = false;
          SA.m_SoundManagerCtrl.PlayCommonSE(1);
          SA.m_CommonDialogCtrl.CloseRq();
        }, // Lボタンアクション
        false, // Rボタン有効フラグ ( 閉じるボタンの状態を指定 )
        string.Empty, // R ボタン名
        null, // R ボタン押下時のコールバック
        false, // Rボタンアクション名フラグ ( trueにするとL,Rボタンの２つをサーバーの指示で変更可能 )
        true, // 下部ラベル有効フラグ
        AnimatorUpdateMode.Normal // アニメーションの更新モード
    );
    SA.m_CommonDialogCtrl.SetLeftButtonImage(
        1); // 戻るボタン
  }

  /// <summary>
  /// 消去不可アクセサリキャラが入っているとき、出撃できないダイアログを表示する
  /// </summary>
  private void ShowLockAccessoryDialog()
  {
    // ロックされている装備品を編成したまま出撃する事はできません
    SA.m_CommonDialogCtrl.OpenRq(
        1, // 表示タイプ ( 0=黒板, 1=テロップ )
        string.Empty, // タイトル
        text_mast_Proxy.Get_string("LOCK_ACCESSORY_DIALOG_MESSAGE"), // 内容
        false, // 内容リッチテキスト化フラグ
        string.Empty, // L(閉じる) ボタン名
        null, // L ボタン押下時のコールバック
        true, // Lボタンアクション名フラグ ( trueにするとL,Rボタンの２つをサーバーの指示で変更可能 )
        text_mast_Proxy.Get_string("TEXT_OK"), // Lボタンアクション名
        () =>
        {
          // Same single-button layout. Unlike the other dialogs here, no SetLeftButtonImage call
          // follows.
          m_ClickLock = false;
          SA.m_SoundManagerCtrl.PlayCommonSE(1);
          SA.m_CommonDialogCtrl.CloseRq();
        }, // Lボタンアクション
        false, // Rボタン有効フラグ ( 閉じるボタンの状態を指定 )
        string.Empty, // R ボタン名
        null, // R ボタン押下時のコールバック
        false, // Rボタンアクション名フラグ ( trueにするとL,Rボタンの２つをサーバーの指示で変更可能 )
        true, // 下部ラベル有効フラグ
        AnimatorUpdateMode.Normal // アニメーションの更新モード
    );
  }

  /// <summary>
  /// 期間限定カテゴリのクエスト故障時ダイアログを表示する
  /// </summary>
  private void ShowLimitQuestDialog(string a_Message, string a_R_Label, System.Action a_R_CallBack, int a_R_ButtonType)
  {
    SA.m_CommonDialogCtrl.OpenRq(
        1,                                    // 表示タイプ ( 0=黒板, 1=テロップ )
        string.Empty,                         // タイトル
        a_Message,                            // 内容
        true,                                 // 内容リッチテキスト化フラグ
        text_mast_Proxy.Get_string("TEXT_OK"),// L(閉じる) ボタン名
        () =>
        {
          // The left OK button releases the lock. The right button keeps it and runs the caller's
          // action.
          m_ClickLock = false;
          SA.m_SoundManagerCtrl.PlayCommonSE(1);
          SA.m_CommonDialogCtrl.CloseRq();
        },                                    // L ボタン押下時のコールバック
        false,                                // Lボタンアクション名フラグ ( trueにするとL,Rボタンの２つをサーバーの指示で変更可能 )
        string.Empty,                         // Lボタンアクション名
        null,                                 // Lボタンアクション名 (使用する場合はaction（ボタンのaction要素に入る名称）をセット )
        true,                                 // Rボタン有効フラグ ( 閉じるボタンの状態を指定 )
        a_R_Label,                  // R ボタン名
        () =>
        {
          SA.m_CommonDialogCtrl.CloseRq();
          // a_R_CallBack is called without a null check, so callers must pass an action.
          a_R_CallBack();
        },                                    // R ボタン押下時のコールバック
        false,                                // Rボタンアクション名フラグ ( trueにするとL,Rボタンの２つをサーバーの指示で変更可能 )
        true,                                 // 下部ラベル有効フラグ
        AnimatorUpdateMode.Normal             // アニメーションの更新モード
    );
    SA.m_CommonDialogCtrl.SetLeftButtonImage(1);  // 戻るボタン
    // The right button's image comes from the caller, while the left one is fixed at 1.
    SA.m_CommonDialogCtrl.SetRightButtonImage(a_R_ButtonType);
  }

  /// <summary>
  /// 開放先がバトル系のクエストをクリア状態によって開放時に作成したパーティと違うパーティに変更したい場合がある
  /// </summary>
  private void SetLimitQuestParty()
  {
    // The changes are made on a copy so that m_PartyVO itself is not modified. The leader is never
    // removed, only sub slots whose type differs from limit_chara_type_group.
    PartyVO copyParty = new PartyVO();
    copyParty.Copy(m_PartyVO);

    // キャラ種別が合っていない場合は消す
    if (copyParty.sub1_chara !=null &&
      (int)copyParty.sub1_chara.m_CharacterType != m_SelectQuestVO.m_battle_quest_mast_VO.limit_chara_type_group)
    {
      // The id, group id and character are all cleared together, so the slot does not keep an id
      // without a character. For example, with limit 2, sub1 type 2 and sub2 type 1, only sub2 is
      // cleared.
      copyParty.sub1_chara_id = null;
      copyParty.sub1_chara_group_id = null;
      copyParty.sub1_chara = null;
    }
    if (copyParty.sub2_chara !=null &&
      (int)copyParty.sub2_chara.m_CharacterType != m_SelectQuestVO.m_battle_quest_mast_VO.limit_chara_type_group)
    {
      copyParty.sub2_chara_id = null;
      copyParty.sub2_chara_group_id = null;
      copyParty.sub2_chara = null;
    }
    // The filtered copy becomes SVO.battle_party, while the page's own party stays complete.
    SVO.battle_party = copyParty;
  }

  /// <summary>
  /// 開放先がバトル系のクエストのキャラ種別とパーティ内のキャラ種別が合っているか
  /// </summary>
  private bool IsLimitCharacterTypeMatch()
  {
    // Returns true when every occupied slot matches the limit group, and empty slots are ignored.
    // An all-empty party also returns true.
    if (m_PartyVO.leader_chara != null
      && (int)m_PartyVO.leader_chara.m_CharacterType != m_SelectQuestVO.m_battle_quest_mast_VO.limit_chara_type_group)
    {
      return false;
    }
    if (m_PartyVO.sub1_chara != null
      && (int)m_PartyVO.sub1_chara.m_CharacterType != m_SelectQuestVO.m_battle_quest_mast_VO.limit_chara_type_group)
    {
      return false;
    }
    if (m_PartyVO.sub2_chara != null
      && (int)m_PartyVO.sub2_chara.m_CharacterType != m_SelectQuestVO.m_battle_quest_mast_VO.limit_chara_type_group)
    {
      return false;
    }
    return true;
  }

  /// <summary>
  /// 開放先がバトル系のクエストのキャラ種別とパーティ内のキャラ種別が全て合っていないか
  /// </summary>
  private bool IsLimitCharacterTypeNotMatch()
  {
    // Returns true when no occupied slot matches. A mixed party, for example leader type 1 and
    // sub1 type 2 with limit 2, makes both this check and IsLimitCharacterTypeMatch false.
    if (m_PartyVO.leader_chara != null
      && (int)m_PartyVO.leader_chara.m_CharacterType == m_SelectQuestVO.m_battle_quest_mast_VO.limit_chara_type_group)
    {

      return false;
    }
    if (m_PartyVO.sub1_chara != null
      && (int)m_PartyVO.sub1_chara.m_CharacterType == m_SelectQuestVO.m_battle_quest_mast_VO.limit_chara_type_group)
    {
      return false;
    }
    if (m_PartyVO.sub2_chara != null
      && (int)m_PartyVO.sub2_chara.m_CharacterType == m_SelectQuestVO.m_battle_quest_mast_VO.limit_chara_type_group)
    {
      return false;
    }
    return true;
  }

  /// <summary>
  /// [コールバック] ヘッダーの戻るボタンのクリック時に呼ばれる
  /// </summary>
  private void OnHeaderReturnButtonCallback()
  {
    // クリック禁止中は処理をしない
    if (m_ClickLock)
    {
      return;
    }
    // This handler reads m_ClickLock directly and does not set it before handing off to
    // OnReturnButtonClickCallback.
    SA.m_SoundManagerCtrl.PlayCommonSE(1);
    OnReturnButtonClickCallback();
  }

  /// <summary>
  /// マイフォロー間ルーム参加する/しないボタン押下時のコールバック
  /// </summary>
  private void OnSetJoinRoomToOtherMutualFollowButtonCallback()
  {
    if (m_ClickLock)
    {
      return;
    }

    // The flag is flipped first so that the button image shows the new value.
    m_IsJoinRoomToOtherMutualFollow = !m_IsJoinRoomToOtherMutualFollow;
    m_QuestEventCommonInfoCtrl.ChangeJoinRoomToOtherMutualFollowButtonImage(m_IsJoinRoomToOtherMutualFollow);
    SA.m_SoundManagerCtrl.PlayCommonSE(0);
  }

  private void SetInitCoopParty()
  {
    // SVO.battle_coop_chara must already be non-null, because its chara_id is used to fetch the
    // matching entry from chara_list.
    SVO.battle_coop_chara = SVO.chara_list.GetCharaVOByCharaId(SVO.battle_coop_chara.chara_id);
    SVO.battle_coop_party = new CoopPartyVO();
    // A new party is built with the player made from SVO.user_data and that character. The
    // player's custom properties are then pushed over the network.
    SVO.battle_coop_party.player = new CoopPlayerVO(SVO.user_data, SVO.battle_coop_chara);
    SVO.battle_coop_party.player.chara.GetClientMaster();

    // プレイヤー置換用のカスタムプロパティを設定する
    SA.m_PhotonNetworkCtrl.SetPlayerCustomProperties(SVO.battle_coop_party.MakeMyPlayerProperties());
    // The solo party and the helper are cleared, leaving only the co-op data.
    SVO.battle_party = null;
    SVO.battle_helper = null;
  }

  private void OnJoinedRoomInit(bool isMasterClient)
  {
    // Order matters here. Phase 1 is published, then the index, then the join properties, and the
    // core object is created last, once the player fields are filled.
    SA.m_PhotonNetworkCtrl.SetSwitchedMasterClientCallback(OnSwitchedMasterClient);
    
    SVO.battle_coop_party.player.phase = 1;
    PhotonNetwork.player.SetCustomProperties(SVO.battle_coop_party.MakePlayerPhaseHash());

    // The index is one past the current number of sub players; for example, with two sub players
    // this player becomes index 3.
    SVO.battle_coop_party.player.index = SVO.battle_coop_party.sub_players.Count + 1;
    PhotonNetwork.player.SetCustomProperties(SVO.battle_coop_party.MakePlayerIndexHash());

    SA.m_PhotonNetworkCtrl.SetJoinPlayerPropertyEverywhere();

    SVO.battle_coop_party.player.photon_player_id = PhotonNetwork.player.ID;
    SVO.battle_coop_party.player.master_client = isMasterClient;
    if (isMasterClient)
    {
      // The master client records its own user id as the party owner. Other clients leave
      // owner_user_id unchanged.
      SVO.battle_coop_party.owner_user_id = SVO.battle_coop_party.player.user_id;
    }

    SA.m_PhotonNetworkCtrl.CreateCoopPlayerCoreObject();
  }

  /// <summary>
  /// [コールバック] アプリケーション停止時に呼ばれる
  /// </summary>
  /// <param name="pauseState">停止状態</param>
  private void OnApplicationPause(bool pauseState)
  {
    // Nothing happens on pause. On resume the page is flagged for reload, but only if its UI was
    // already initialized.
    if (pauseState)
    {
    }
    else
    {
      if (m_InitializedUI)
      {
        m_NeedQuestPageReload = true;
      }
    }
  }

  /// <summary>アクトポイントキャンペーン中か</summary>
  private bool IsActPointCampaign()
  {
    // A missing quest list or a missing campaign means no campaign is running.
    if (m_SelectQuestListVO == null)
    {
      return false;
    }

    if (m_SelectQuestListVO.actPointCampaignVO == null)
    {
      return false;
    }

    DateTime fromTime = TimeUtil.UnixTimeToDateTime(m_SelectQuestListVO.actPointCampaignVO.campaign_from_time).ToLocalTime();
    DateTime toTime = TimeUtil.UnixTimeToDateTime(m_SelectQuestListVO.actPointCampaignVO.campaign_to_time).ToLocalTime();

    // Both bounds are exclusive. For a campaign from 10:00 to 12:00, the result is false at
    // exactly 10:00, true at 11:00 and false at 12:00.
    if ((TimeUtil.GetNowDateTimeForSv() - fromTime).TotalSeconds <= 0 ||
        (toTime - TimeUtil.GetNowDateTimeForSv()).TotalSeconds <= 0)
    {
      return false;
    }
    return true;
  }

  /// <summary>
  /// 通常クエストが増えたらイベントクエスト開催時の階層を1にする、イベントが増えたら階層を1にする
  /// </summary>
  private void CheckResetQuestPageHierarchy()
  {
    // More main parts than the saved count resets and saves the hierarchy and stores the new
    // count. The method then returns without touching the saved event id list.
    if (SVO.main_quests.Count > SVO.m_MoveNormalQuestPartCount)
    {
      SVO.ResetJumpQuestPageHierarchy();
      SVO.m_MoveNormalQuestPartCount = SVO.main_quests.Count;
      QuestProxy.SaveQuestPageHierarchy();
      return;
    }
    List<string> openEventId = QuestProxy.LoadQuestPageOpenEventIds();
    List<string> nowOpenEventIdList = new List<string>();
    for (int i = 0; i < SVO.event_chapters.Count; i++)
    {
      EventChapterListVO eventChapters = SVO.event_chapters[i];
      nowOpenEventIdList.Add(eventChapters.event_id);
    }
    // An empty saved list counts as a first run. That includes a previously saved empty list, so
    // while no events are open every call resets and saves again.
    if (openEventId.Count <= 0)
    {
      // 初回の場合
      QuestProxy.SaveQuestPageOpenEventIds(nowOpenEventIdList);
      SVO.ResetJumpQuestPageHierarchy();
      QuestProxy.SaveQuestPageHierarchy();
      return;
    }
    // 今までに開いてたイベントが今開いているイベントリストにいなかったら開催が増えたのでリセット。
    for (int i = 0; i < nowOpenEventIdList.Count; i++)
    {
      // A reset happens only when an open event is missing from the saved ids. For example, saved
      // [a, b] with open [b, c] resets and saves [b, c], while open [b] causes no reset and the
      // saved [a, b] is kept.
      if (!openEventId.Exists(x => x == nowOpenEventIdList[i]))
      {
        QuestProxy.SaveQuestPageOpenEventIds(nowOpenEventIdList);
        SVO.ResetJumpQuestPageHierarchy();
        QuestProxy.SaveQuestPageHierarchy();
        return;
      }
    }
  }

  /// <summary>
  /// ヘッダーのコイン表示を更新する
  /// </summary>
  private void UpdateHeaderCoin()
  {
    // ゴールド
    SA.m_HeaderCtrl.UpdateGoldCoin();

    // シルバー
    SA.m_HeaderCtrl.UpdateSilverCoin();

    // コッパー
    SA.m_HeaderCtrl.UpdateCopperCoin();
  }

  /// <summary>
  /// 表示階層の情報を更新する
  /// </summary>
  private void UpdateQuestPageHierarchy()
  {
    // 更新
    SVO.m_SelectChapterCategoryId = m_SelectChapterCategoryId;
    // Only category and part are copied to SVO; the chapter number is not.
    SVO.m_SelectQuestPartNo = m_SelectPartNo;
  }

  #region - コールバック
  /// <summary>
  /// パーティ編成ボタンがクリックされたときに呼ばれる
  /// </summary>
  private void OnCoopChangeCharaButtonCallback()
  {
    if (ClickLock)
    {
      return;
    }

    m_ClickLock = true;
    SA.m_SoundManagerCtrl.PlayCommonSE(0);

    // Phase 2 is broadcast before the party UI closes, which distinguishes this step from the
    // phase 1 set when joining a room.
    SA.m_PhotonNetworkCtrl.UpdatePlayerPhaseEverywhere(2);
    ModeChange(MODE.COOP_PARTY_UI_CLOSE_INIT);
  }

  /// <summary>
  /// キャラ一覧ソートボタンクリック
  /// </summary>
  private void OnSortDialogOpenButtonCallback()
  {
    if (ClickLock)
    {
      return;
    }
    m_ClickLock = true;

    // The lock is set before the sound and the mode change, the same as in the other click
    // handlers.
    SA.m_SoundManagerCtrl.PlayCommonSE(0);
    ModeChange(MODE.CHARA_SORT_DIALOG_OPEN_INIT);
  }

  /// <summary>
  /// キャラ選択画面の協力者キャラアイコンがクリックされたときに呼ばれる
  /// </summary>
  /// <param name="charaIcon">キャラアイコンのコントローラー</param>
  private void OnCharaIconOfCharaListClickCallback(cCharaIconCtrl charaIcon)
  {
    if (ClickLock)
    {
      return;
    }
    m_ClickLock = true;

    // 協力者キャラを変更する
    if (SVO.battle_coop_chara == null)
    {
      // A placeholder is created when no co-op character exists yet, so the log line below can
      // read a chara_id.
      SVO.battle_coop_chara = new CharaVO();
    }
    m_BaseDebug.LogFormat("change chara {0} => {1}",
        SVO.battle_coop_chara.chara_id, charaIcon.CharaVO.chara_id);
    // The icon's CharaVO replaces the co-op character directly. GetClientMaster and
    // m_ChangeToUseCoopChara then mark that character for use.
    SVO.battle_coop_chara = charaIcon.CharaVO;
    SVO.battle_coop_chara.GetClientMaster();
    m_ChangeToUseCoopChara = true;

    // クリック音再生
    SA.m_SoundManagerCtrl.PlayCommonSE(0);

    ModeChange(MODE.CHARA_LIST_CLOSE_INIT);
  }

  /// <summary>
  /// 参加型バトルパーティ用 キャラ選択画面の参戦キャラアイコンがクリックされたときに呼ばれる
  /// </summary>
  /// <param name="charaIcon">キャラアイコンのコントローラー</param>
  private void OnCharaIconOfContinualBattleRoomCharaListClickCallback(cCharaIconCtrl charaIcon)
  {
    if (ClickLock)
    {
      return;
    }
    m_ClickLock = true;

    // Swap chara.
    switch (m_ChangePartyCharaIndex)
    {
      // If the picked character's group already sits in another slot, that slot takes the current
      // leader and the leader then takes the pick. For example, with leader A and sub1 B, picking
      // B gives leader B and sub1 A. With no group match, the old leader is simply replaced.
      case ContinualBattleRoomVO.PARTY_INDEX.LEADER:
        {
          // Swap chara for Sub1.
          if (m_ContinualBattleRoomPartyVO.sub1_chara_group_id == charaIcon.CharaVO.chara_group_id)
          {
            m_ContinualBattleRoomPartyVO.sub1_chara = m_ContinualBattleRoomPartyVO.leader_chara;
            m_ContinualBattleRoomPartyVO.sub1_chara_group_id = m_ContinualBattleRoomPartyVO.leader_chara_group_id;
            m_ContinualBattleRoomPartyVO.sub1_chara_id =  m_ContinualBattleRoomPartyVO.leader_chara_id;
          }
          // Swap chara for Sub2.
          else if (m_ContinualBattleRoomPartyVO.sub2_chara_group_id == charaIcon.CharaVO.chara_group_id)
          {
            m_ContinualBattleRoomPartyVO.sub2_chara = m_ContinualBattleRoomPartyVO.leader_chara;
            m_ContinualBattleRoomPartyVO.sub2_chara_group_id = m_ContinualBattleRoomPartyVO.leader_chara_group_id;
            m_ContinualBattleRoomPartyVO.sub2_chara_id = m_ContinualBattleRoomPartyVO.leader_chara_id;
          }

          // Set chara for leader.
          m_ContinualBattleRoomPartyVO.leader_chara = charaIcon.CharaVO;
          m_ContinualBattleRoomPartyVO.leader_chara_group_id = charaIcon.CharaVO.chara_group_id;
          m_ContinualBattleRoomPartyVO.leader_chara_id = charaIcon.CharaVO.chara_id;
          break;
        }
      // Sub1 follows the same swap rule, checking the leader slot first and then sub2.
      case ContinualBattleRoomVO.PARTY_INDEX.SUB1:
        {
          // Swap chara for Leader.
          if (m_ContinualBattleRoomPartyVO.leader_chara_group_id == charaIcon.CharaVO.chara_group_id)
          {
            m_ContinualBattleRoomPartyVO.leader_chara = m_ContinualBattleRoomPartyVO.sub1_chara;
            m_ContinualBattleRoomPartyVO.leader_chara_group_id = m_ContinualBattleRoomPartyVO.sub1_chara_group_id;
            m_ContinualBattleRoomPartyVO.leader_chara_id = m_ContinualBattleRoomPartyVO.sub1_chara_id;
          }
          // Swap chara for Sub2.
          else if (m_ContinualBattleRoomPartyVO.sub2_chara_group_id == charaIcon.CharaVO.chara_group_id)
          {
            m_ContinualBattleRoomPartyVO.sub2_chara = m_ContinualBattleRoomPartyVO.sub1_chara;
            m_ContinualBattleRoomPartyVO.sub2_chara_group_id = m_ContinualBattleRoomPartyVO.sub1_chara_group_id;
            m_ContinualBattleRoomPartyVO.sub2_chara_id = m_ContinualBattleRoomPartyVO.sub1_chara_id;
          }

          // Set chara for sub1.
          m_ContinualBattleRoomPartyVO.sub1_chara = charaIcon.CharaVO;
          m_ContinualBattleRoomPartyVO.sub1_chara_group_id = charaIcon.CharaVO.chara_group_id;
          m_ContinualBattleRoomPartyVO.sub1_chara_id = charaIcon.CharaVO.chara_id;
          break;
        }
      // Sub2 follows the same swap rule, checking the leader slot first and then sub1.
      case ContinualBattleRoomVO.PARTY_INDEX.SUB2:
        {
          // Swap chara for Leader.
          if (m_ContinualBattleRoomPartyVO.leader_chara_group_id == charaIcon.CharaVO.chara_group_id)
          {
            m_ContinualBattleRoomPartyVO.leader_chara = m_ContinualBattleRoomPartyVO.sub2_chara;
            m_ContinualBattleRoomPartyVO.leader_chara_group_id = m_ContinualBattleRoomPartyVO.sub2_chara_group_id;
            m_ContinualBattleRoomPartyVO.leader_chara_id = m_ContinualBattleRoomPartyVO.sub2_chara_id;
          }
          // Swap chara for Sub1.
          else if (m_ContinualBattleRoomPartyVO.sub1_chara_group_id == charaIcon.CharaVO.chara_group_id)
          {
            m_ContinualBattleRoomPartyVO.sub1_chara = m_ContinualBattleRoomPartyVO.sub2_chara;
            m_ContinualBattleRoomPartyVO.sub1_chara_group_id = m_ContinualBattleRoomPartyVO.sub2_chara_group_id;
            m_ContinualBattleRoomPartyVO.sub1_chara_id = m_ContinualBattleRoomPartyVO.sub2_chara_id;
          }

          // Set chara for sub2.
          m_ContinualBattleRoomPartyVO.sub2_chara = charaIcon.CharaVO;
          m_ContinualBattleRoomPartyVO.sub2_chara_group_id = charaIcon.CharaVO.chara_group_id;
          m_ContinualBattleRoomPartyVO.sub2_chara_id = charaIcon.CharaVO.chara_id;
          break;
        }
    }

    // クリック音再生
    SA.m_SoundManagerCtrl.PlayCommonSE(2);

    // After the party update and common SE 2, the character list close mode is requested.
    // m_ClickLock stays set at this point.
    ModeChange(MODE.CONTINUAL_BATTLE_ROOM_CHARA_LIST_CLOSE_INIT);
  }
  #endregion  // コールバック
}
