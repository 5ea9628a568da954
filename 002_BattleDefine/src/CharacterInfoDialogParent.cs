/*
 * Container for the character-info sub-dialogs, opened and closed through an Animator. OpenRq and
 * CloseRq only set request flags. Update applies a request once layer 0 has settled, out of any
 * transition, in the CloseLoop or OpenLoop state respectively, and then fires the Open or Close
 * trigger. EnabledDialog activates one child of m_DialogArray chosen by DialogType, and
 * SetDialogScale sizes the frame for that type. The typed properties expose each sub-dialog
 * controller to callers.
 */
using UnityEngine;


/// <summary>
/// キャラクター詳細ダイアログの親
/// </summary>
public class CharacterInfoDialogParent : BaseDialogCtrl
{
    /// <summary>
    /// EnabledDialog maps value n to m_DialogArray[n - 1], so the declaration order must match the
    /// array order. None (0) matches no index and deactivates every child.
    /// </summary>
    public enum DialogType {
        None,
        Profile,
        ReviseRevise,
        ReviseSheet,
        EquipChange,
        Favorite,
        ReviseSRRankup,
        Gift,
        FavoriteConfirm,
        EquipConfirm,
        FacialExpressionAndSpeech
    }

    [SerializeField]
    private CharaInfoProfileDialogCtrl m_CharaInfoProfileDialogCtrl;
    [SerializeField]
    private CharacterReviseReviseDialogCtrl m_CharacterReviseReviseDialogCtrl;
    [SerializeField]
    private CharacterReviseSheetDialogCtrl m_CharacterReviseSheetDialogCtrl;
    [SerializeField]
    private CharacterEquipChangeDialogCtrl m_CharacterEquipChangeDialogCtrl;
    [SerializeField]
    private CharacterFavoriteDialogCtrl m_CharacterFavoriteDialogCtrl;
    [SerializeField]
    private CharacterReviseRankupSRDialogCtrl m_CharacterReviseRankupSRDialogCtrl;
    [SerializeField]
    private CharacterGiftingDialogCtrl m_CharacterGiftingDialogCtrl;
    [SerializeField]
    private CharacterFavoriteConfirmDialogCtrl m_CharacterFavoriteConfirmDialogCtrl;
    [SerializeField]
    private CharacterEquipConfirmDialogCtrl m_CharacterEquipConfirmDialogCtrl;
    [SerializeField]
    private CharacterFacialExpressionAndSpeechDialogCtrl m_CharacterFacialExpressionAndSpeechDialogCtrl;

    [SerializeField]
    private RectTransform m_DialogRectTransform;
    [SerializeField]
    private GameObject[] m_DialogArray;

    private Animator m_Animator;
    /// <summary>
    /// Pending requests that Update consumes. OpenRq and CloseRq each clear the other flag, so only
    /// the latest request stays pending.
    /// </summary>
    private bool m_OpenRq;
    private bool m_CloseRq;

    // 各ダイアログ
    public CharaInfoProfileDialogCtrl charaInfoProfileDialog
    {
        get
        {
            return m_CharaInfoProfileDialogCtrl;
        }
    }
    public CharacterReviseReviseDialogCtrl characterReviseReviseDialogCtrl
    {
        get
        {
            return m_CharacterReviseReviseDialogCtrl;
        }
    }
    public CharacterReviseSheetDialogCtrl characterReviseSheetDialogCtrl
    {
        get
        {
            return m_CharacterReviseSheetDialogCtrl;
        }
    }
    public CharacterEquipChangeDialogCtrl characterEquipChangeDialogCtrl
    {
        get
        {
            return m_CharacterEquipChangeDialogCtrl;
        }
    }
    public CharacterFavoriteDialogCtrl characterFavoriteDialogCtrl
    {
        get
        {
            return m_CharacterFavoriteDialogCtrl;
        }
    }
    public CharacterReviseRankupSRDialogCtrl characterReviseRankupSRDialogCtrl
    {
        get
        {
            return m_CharacterReviseRankupSRDialogCtrl;
        }
    }
    public CharacterGiftingDialogCtrl characterGiftingDialogCtrl
    {
        get
        {
            return m_CharacterGiftingDialogCtrl;
        }
    }
    public CharacterFavoriteConfirmDialogCtrl characterFavoriteConfirmDialogCtrl
    {
        get
        {
            return m_CharacterFavoriteConfirmDialogCtrl;
        }
    }
    public CharacterEquipConfirmDialogCtrl characterEquipConfirmDialog
    {
        get
        {
            return m_CharacterEquipConfirmDialogCtrl;
        }
    }

    public CharacterFacialExpressionAndSpeechDialogCtrl characterFacialExpressionAndSpeechDialogCtrl
    {
        get
        {
            return m_CharacterFacialExpressionAndSpeechDialogCtrl;
        }
    }

    protected override void Awake()
    {
        // The Animator is fetched before base.Awake runs.
        m_Animator = GetComponent<Animator>();
        base.Awake();
    }

    private void Update()
    {
        // An open request waits until the animator is fully in CloseLoop. It stays pending while a
        // transition is in progress.
        if(m_OpenRq && IsClose())
        {
            Open();
            m_OpenRq = false;
        }
        // A close request likewise waits until the animator rests in OpenLoop.
        if(m_CloseRq && IsOpen())
        {
            Close();
            m_CloseRq = false;
        }
    }

    /// <summary>
    /// 開く.
    /// </summary>
    public void OpenRq(bool isPlayOpenSE = true)
    {
        if (isPlayOpenSE)
        {
            // The sound plays as soon as the request is made, even if the open itself happens on a
            // later frame.
            SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN);
        }

        m_OpenRq = true;
        m_CloseRq = false;
    }

    public bool IsOpen()
    {
        // During any transition on layer 0 this returns false, even when that transition leads to
        // OpenLoop.
        if (m_Animator.IsInTransition(0)) {
            return false;
        }
        if(m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop")) {
            return true;
        }
        return false;
    }

    public void Open()
    {
        // The GameObject is activated before the trigger is set so that the Animator can process
        // it.
        gameObject.SetActive(true);
        m_Animator.SetTrigger("Open");
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    public void CloseRq()
    {
        // If the dialog is already closed, nothing happens and the back-key callback is not
        // popped.
        if(IsClose())
        {
            return;
        }

        // The back-key callback is popped when the close is requested, not when the close
        // animation finishes.
        SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
        m_OpenRq = false;
        m_CloseRq = true;
    }

    public bool IsClose()
    {
        // Same settling rule as IsOpen, but for the CloseLoop state.
        if (m_Animator.IsInTransition(0)) {
            return false;
        }
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop")) {
            return true;
        }
        return false;
    }

    public void Close()
    {
        m_Animator.SetTrigger("Close");
    }

    // IDの順番で表示してくれ
    public void EnabledDialog(DialogType type)
    {
        // Activates only the child at index (int)type - 1. For example, Favorite (5) activates
        // m_DialogArray[4] and deactivates all others.
        for (int i = 0; i < m_DialogArray.Length; ++i)
        {
            m_DialogArray[i].SetActive((int)type - 1 == i);
        }
    }

    public void SetDialogScale(DialogType type) {
        // Some types set a fixed sizeDelta from OutGameConst, while others use the S, M or L
        // presets of m_AutoResizer. None has no case, so the size is left unchanged.
        switch (type) {
            case DialogType.Profile:
                m_DialogRectTransform.sizeDelta = OutGameConst.infoProfileDialogSize;
                break;
            case DialogType.EquipConfirm:
                m_DialogRectTransform.sizeDelta = OutGameConst.infoEquipConfirmDialogSize;
                break;
            case DialogType.FacialExpressionAndSpeech:
                m_DialogRectTransform.sizeDelta = OutGameConst.infoFacialExpressionAndSpeechDialogSize;
                break;
            case DialogType.Gift:
                m_DialogRectTransform.sizeDelta = OutGameConst.infoGiftDialogSize;
                break;
            case DialogType.ReviseRevise:
            case DialogType.Favorite:
            case DialogType.ReviseSRRankup:
                m_AutoResizer.Resize(DialogAutoResizer.ResizeType.M); 
                break;
            case DialogType.FavoriteConfirm:
                m_AutoResizer.Resize(DialogAutoResizer.ResizeType.S);
                break;
            case DialogType.EquipChange:
                m_AutoResizer.Resize(DialogAutoResizer.ResizeType.L);
                break;
            case DialogType.ReviseSheet:
                    // The result depends on the sheet dialog's IsDialogSizeS, so that dialog's
                    // state needs to be prepared before this call.
                    if(characterReviseSheetDialogCtrl.IsDialogSizeS){
                        m_AutoResizer.Resize(DialogAutoResizer.ResizeType.S);
                    } else {
                        m_AutoResizer.Resize(DialogAutoResizer.ResizeType.M);
                    }

                                    break;
        }
    }

}
