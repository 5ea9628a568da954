/*
 * Shows a details dialog for an exchange item. SetExchangeItem picks the character, equipment or
 * skill panel from goods_type, sets the title, shows only that panel, fills it from goods_info and
 * then sets the dialog height. For a character, the panel's voice button is wired to
 * OnVoiceButtonCallback. That callback shares two fields with ResetParam and OnDestroy: the last
 * loaded character ID and a once-per-item unload flag. Pressing the same character again therefore
 * replays the voice without reloading it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラ、装備、スキルの詳細ダイアログ
/// </summary>
public class CharaAndAccessoryDetailsDialog : StandardDialogCtrl
{
  public static readonly string VOICE_KEY = "exchange_character";

  [Header("Dialog Contents")]
  [SerializeField]
  private CharacterDetailsContent m_CharaDetailsContent;
  [SerializeField]
  private EquipDetailsContent m_EquipDetailsContent;
  [SerializeField]
  private SkillDetailsContent m_SkillDetailsContent;

  [SerializeField]
  private Text m_DialogTitle;

  /// <summary>
  /// Heights applied by AdjustDialogSize; only the height of m_DialogParent changes, and its
  /// current width is kept.
  /// </summary>
  private static readonly float CharaDetailsDialogHeight = 660.0f;

  private static readonly float SkillDetailsDialogHeight = 500.0f;

  private static readonly float EquipDetailsDialogHeight = 480.0f;

  [SerializeField]
  private RectTransform m_DialogParent;

  // サウンドのアンロード完了済みか
  private bool m_IsUnloadedVoice;

  // 連続再生しないように最後にロードしたキャラID
  private string m_LoadedVoiceCharaId = string.Empty;

  /// <summary>
  /// Unloads all voice data and clears the loaded ID, but only when SA.m_SoundManagerCtrl is
  /// present.
  /// </summary>
  void OnDestroy()
  {
    // サウンドの事後処理
    if (SA.m_SoundManagerCtrl != null)
    {
      SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
      m_LoadedVoiceCharaId = string.Empty;
    }
  }
  /// <summary>
  /// 引数のキャラと装備を設定する
  /// </summary>
  /// <param name="exchangeItemVO"></param>
  public void SetExchangeItem(ExchangerVO exchangeItemVO)
  {
    // A goods type other than cha, acc or ski leaves the panels and title as they were, but
    // AdjustDialogSize still applies the character height through its default branch.
    switch (exchangeItemVO.goods_type)
    {
      case ExchangerVO.GoodsType.cha:
        m_DialogTitle.text = text_mast_Proxy.Get_string("CHARACTER_INFO_TOP");
        m_CharaDetailsContent.gameObject.SetActive(true);
        m_EquipDetailsContent.gameObject.SetActive(false);
        m_SkillDetailsContent.gameObject.SetActive(false);

        // Once Init has run, the voice callback is bound and ResetParam clears the loaded ID and
        // unload flag, so the first voice press for this item unloads old voice data and loads
        // fresh.
        m_CharaDetailsContent.Init(exchangeItemVO.goods_info);
        // ボイス再生ボタンの設定
        m_CharaDetailsContent.SetVoiceButtonCallback(OnVoiceButtonCallback);
        // 再生用変数を初期化
        ResetParam();
        break;
      case ExchangerVO.GoodsType.acc:
        m_DialogTitle.text = text_mast_Proxy.Get_string("DETAILS_CONFIRM_DIALOG_EQUIP_TITLE_TEXT");
        m_EquipDetailsContent.gameObject.SetActive(true);
        m_CharaDetailsContent.gameObject.SetActive(false);
        m_SkillDetailsContent.gameObject.SetActive(false);

        m_EquipDetailsContent.Init(exchangeItemVO.goods_info);
        break;
      case ExchangerVO.GoodsType.ski:
        m_DialogTitle.text = text_mast_Proxy.Get_string("DETAILS_CONFIRM_DIALOG_SKILL_TITLE_TEXT");
        m_SkillDetailsContent.gameObject.SetActive(true);
        m_CharaDetailsContent.gameObject.SetActive(false);
        m_EquipDetailsContent.gameObject.SetActive(false);

        m_SkillDetailsContent.Init(exchangeItemVO.goods_info);
        break;
    }

    AdjustDialogSize(exchangeItemVO.goods_type);
  }//SetExchangeItem

  private void AdjustDialogSize(ExchangerVO.GoodsType goodsType)
  {
    switch (goodsType)
    {
      case ExchangerVO.GoodsType.cha:
      default:
        m_DialogParent.sizeDelta = new Vector2(m_DialogParent.sizeDelta.x, CharaDetailsDialogHeight);
        break;
      case ExchangerVO.GoodsType.ski:
        m_DialogParent.sizeDelta = new Vector2(m_DialogParent.sizeDelta.x, SkillDetailsDialogHeight);
        break;
      case ExchangerVO.GoodsType.acc:
        m_DialogParent.sizeDelta = new Vector2(m_DialogParent.sizeDelta.x, EquipDetailsDialogHeight);
        break;
    }
  }

  // ボイスボタンの押下時のコールバック
  private void OnVoiceButtonCallback(string charaId, System.Action onPlay)
  {
    // ボイス再生停止
    SA.m_SoundManagerCtrl.StopAllVoice();
    // ボイスファイルのアンロード
    if(!m_IsUnloadedVoice)
    {
      // Runs once per shown character, on the first press after ResetParam; later presses skip the
      // unload until the flag is cleared again.
      SA.m_SoundManagerCtrl.UnloadByCategory(Adx2Const.CATEGORY.VOICE);
      m_IsUnloadedVoice = true;
    }

    // 最後にロードしたキャラと同じキャラなら再生だけ
    if (m_LoadedVoiceCharaId == charaId)
    {
      // ロード中なら再生しない（ロード中に再生を呼ぶとエラーになる）
      if(!SA.m_SoundManagerCtrl.m_IsLoading)
      {
        // Same character as the last load: play without reloading. A press while loading is
        // dropped, because the pending load callback plays the voice itself.
        onPlay();
      }
      return;
    }

    // Set before the load starts, so a second press for this character during loading takes the
    // play-only branch instead of loading again.
    m_LoadedVoiceCharaId = charaId;

    // ボイスのロードと再生
    SA.m_SoundManagerCtrl.LoadAsync(
      Adx2Const.CATEGORY.VOICE,
      VOICE_KEY,
      string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, charaId),
      string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, charaId),
      false,
      () =>
      {
        // 念のために再生の停止
        SA.m_SoundManagerCtrl.StopAllVoice();
        onPlay();
      });
  }//OnVoiceButtonCallback

  // 再生用の変数の初期化
  private void ResetParam()
  {
    m_LoadedVoiceCharaId = string.Empty;
    m_IsUnloadedVoice = false;
  }

}
