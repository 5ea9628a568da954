/*
 * Shows the notice for an item picked up during battle. Init puts the caller's name and icon into
 * the inherited text and image, then sizes the text box to fit the name. SetOpen, SetClose and
 * CloseRq each start a named Animator state, and do nothing while the object is inactive.
 */
using UnityEngine;

// バトル中の入手アイテム通知の制御
public class BattleAwardDisplayCtrl : AwardDisplayCtrl
{

    [SerializeField]
    private Animator m_Animator;

    public void Init(string _awardName,Sprite _awardIcon)
    {
        m_AwardNameText.text = _awardName;
        m_IconImage.sprite = _awardIcon;

        SetNativeSize();
    }

    public void SetOpen()
    {
        if (!gameObject.GetActive())
            return;
        m_Animator.Play("OpenLoop");
    }

    public void SetClose()
    {
        if (!gameObject.GetActive())
            return;
        m_Animator.Play("CloseLoop");
    }

    public void CloseRq()
    {
        if (!gameObject.GetActive())
            return;
        m_Animator.Play("Close");
    }

    // エディタで表示サイズ調整するのに使います
    [ContextMenu("SetNativeSize")]
    private void SetNativeSize()
    {
        m_AwardNameText.rectTransform.sizeDelta = new Vector2(m_AwardNameText.preferredWidth, m_AwardNameText.preferredHeight);
    }
}
