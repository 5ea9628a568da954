// 匿名エモート使用設定変更確認ダイアログ
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Title, message and both button labels are looked up by key in the text master. Init must run
/// before OpenRq so the dialog has its text when it opens.
/// </summary>
public class EmoteOnOffDialogCtrl : BaseDialogCtrl
{
    // このクラスの挙動
    // [設定画面:匿名エモート使用]:[押下] ->
    // [Open] ->
    // [ダイアログ開ける]:[戻るボタン (各ボタンタイマーリセット)] ||
    // ([オフボタン]||[オンボタン]):[押下] ->
    // [値変更]:[Close] ->
    // [ダイアログ閉じる]:[生成後3秒間は戻るボタン押下(全ボタンタイマーリセット)]:[タイマーが0の時に戻るボタン押下] ->
    // [Destroy]

    [SerializeField] private Animator m_Animator;
    [SerializeField] private Text m_TextTitle;
    [SerializeField] private Text m_TextMessage;
    [SerializeField] private ButtonCtrl m_ButtonOff;
    [SerializeField] private ButtonCtrl m_ButtonOn;
    /// <summary>
    /// Defaults to true, so OpenRq plays the common sound effect unless SetPlaySe(false) was called
    /// first.
    /// </summary>
    private bool m_IsPlaySe = true;

    public void Init(
          System.Action callbackOff
        , System.Action callbackOn
        )
    {
        m_TextTitle.text = text_mast_Proxy.Get_string("EMOTE_ON_OFF_CONFIRM_DIALOG_TITLE");
        m_TextMessage.text = text_mast_Proxy.Get_string("EMOTE_ON_OFF_CONFIRM_DIALOG_MESSAGE");
        m_ButtonOff.SetOnPointerClickCallback(callbackOff, text_mast_Proxy.Get_string("EMOTE_ON_OFF_CONFIRM_BUTTON_OFF"));
        m_ButtonOn.SetOnPointerClickCallback(callbackOn, text_mast_Proxy.Get_string("EMOTE_ON_OFF_CONFIRM_BUTTON_ON"));
    }
    public void SetPlaySe(bool isPlaySe)
    {
        m_IsPlaySe = isPlaySe;
    }
    public void OpenRq()
    {
        m_Animator.SetTrigger("Open");
        if (m_IsPlaySe)
        {
            SA.m_SoundManagerCtrl.PlayCommonSE(5);
        }
    }
    /// <summary>
    /// Returns true only when layer 0 has finished its transition and is in OpenLoop. During the
    /// open animation it returns false, so a caller polling it waits until the dialog has fully
    /// opened.
    /// </summary>
    public bool IsOpen()
    {
        if (m_Animator.IsInTransition(0)) return false;
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop")) return true;
        return false;
    }
    public void CloseRq()
    {
        m_Animator.SetTrigger("Close");
    }
    /// <summary>
    /// Works like IsOpen but checks for CloseLoop. Callers poll it after CloseRq and wait for true
    /// before they destroy the dialog.
    /// </summary>
    public bool IsClose()
    {
        if (m_Animator.IsInTransition(0)) return false;
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop")) return true;
        return false;
    }
}
