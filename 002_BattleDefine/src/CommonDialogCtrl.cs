/*
 * Runs a shared dialog that registers itself in SA.m_CommonDialogCtrl on Awake. Callers configure
 * it through OpenRq, which sets the title, message, up to three buttons with callbacks, the size
 * and an Android back-key handler, and then raises an open request. Update drives the animator: it
 * fires the Open trigger once the dialog reports CloseLoop and clears the request at OpenLoop. A
 * close request mirrors this and also restores the default message and button styling. A button
 * tap does not call the caller's action directly; it queues the action and clears all three, so
 * Update runs it on the next frame, and at most one button action runs per open. CloseRq pops the
 * back-key handler that OpenRq pushed.
 */
using UnityEngine;
using UnityEngine.UI;

/*
 ====================================================================================================
 Description    : 共通ダイアログを呼び出すクラス
 ----------------------------------------------------------------------------------------------------*/
public class CommonDialogCtrl : MonoBehaviour
{
    [System.Serializable]
    public struct ButtonType
    {
        public ButtonCtrl button;
        public Text text;
        public UiOutline2D outline;
    }

    // ダイアログ
    [System.Serializable]
    public struct DialogType
    {
        public GameObject parent;
        public Text title;
        public ButtonType lButton;
        public ButtonType cButton;
        public ButtonType rButton;
    }

    public const int TYPE_SMALL = 1;
    public const int TYPE_MIDDLE = 2;
    public const int TYPE_LARGE = 3;
	public const int TYPE_ERROR = 11;

	public readonly Vector2 BUTTON_SIZE_NORMAL = new Vector2(270f,  72f);
	public readonly Vector2 BUTTON_SIZE_SMALL  = new Vector2(220f,  72f);

    /// <summary>
    /// These values index both m_SpriteButtons and BUTTON_OUTLINE_COLOR, so both arrays must keep
    /// the order blue, white, red.
    /// </summary>
    public const int BUTTON_TYPE_BLUE = 0;
    public const int BUTTON_TYPE_WHITE = 1;
    public const int BUTTON_TYPE_RED = 2;

    [SerializeField]
    private Sprite[] m_SpriteButtons;

	[SerializeField, Header("非表示時延々スクロールするバグを修正するために参照")]
	private ScrollRect m_LScrollRect;
	[SerializeField, Header("LサイズのScrollViewのコンテント")]
	private RectTransform m_LContent;

    [SerializeField, Header("ダイアログ")]
    private DialogType m_CommonDialog;

    [SerializeField, Header("スクロールの親")]
    private GameObject m_ScrollParent;

    [SerializeField, Header("メッセージ内容")]
    private Text       m_Message;

    [SerializeField, Header("特商法ボタン")]
    private ButtonCtrl m_ButtonCommercialLaw;

    private DialogAutoResizer m_DialogAutoResizer;

    private Animator m_Animator;
    /// <summary>
    /// The Rq flags are pending requests; the Run flags make sure each animator trigger fires only
    /// once per request while Update waits for the animation.
    /// </summary>
    private bool m_OpenRq;
    private bool m_CloseRq;
    private bool m_OpenRun;
    private bool m_CloseRun;
    private System.Action m_L_Callback;
    private System.Action m_C_Callback;
    private System.Action m_R_Callback;
    /// <summary>
    /// The callback queued by a button tap, which Update runs and then clears.
    /// </summary>
    private System.Action m_CallbackRq;
    private bool m_IsOpenedByUser;

    private int m_DialogType = TYPE_SMALL; //Open時に参照
    private bool m_NeedsPlayOpenSE = true; //Open時に参照

    [SerializeField]
    private RectTransform m_LButtonRect;
    [SerializeField]
    private RectTransform m_CButtonRect;
    [SerializeField]
    private RectTransform m_RButtonRect;
    [SerializeField]
    private UnityEngine.UI.LayoutElement m_CenterButtonSpacing;
    /// <summary>
    /// This is the preferred width of the spacer between buttons; the compact value is used only
    /// when all three buttons appear in a small or error dialog.
    /// </summary>
    private const float CENTER_BUTTON_DEFAULT_SPACE = 1000;
    private const float CENTER_BUTTON_COMPACT_SPACE = 160;

    private readonly Color[] BUTTON_OUTLINE_COLOR = {
        new Color(18 / 255f,  74 / 255f,  82 / 255f),
        new Color(92 / 255f,  78 / 255f,  64 / 255f),
        new Color(194 / 255f, 26 / 255f, 36 / 255f),
    };

    private void Awake()
    {
        m_Animator = GetComponent<Animator>();
        m_DialogAutoResizer = GetComponentInChildren<DialogAutoResizer>();
        // Registers this instance as the shared dialog, so a later Awake of another instance would
        // replace it.
        SA.m_CommonDialogCtrl = this;

        if (m_ButtonCommercialLaw != null)
        {
            m_ButtonCommercialLaw.SetOnPointerClickCallback(() =>
                                                            {
                                                                SA.m_CommonMenuCtrl.LoadCommonWebView("tokusho_ho_android");
                                                            }, null);
            SetActiveCommercialLawButton(false);
        }
    }

    private void Update()
    {
        // 閉じる要求
        if (m_CloseRq)
        {
            if (IsOpen())
            {
                if (m_CloseRun == false)
                {
                    Close();
                    m_CloseRun = true;
                }
            }
            // Closeアニメーション検出
            if (IsClose())
            {
                // Once CloseLoop is reached, the scroll area, the law button, the font size, the
                // button colours and the message colour all return to their defaults, so the next
                // OpenRq starts clean.
                m_CloseRq = false;
                m_OpenRun = false;
                m_CloseRun = false;
                m_ScrollParent.SetActive(false);
                SetActiveCommercialLawButton(false);
                SetMessageFontSize(DEFAULT_MESSAGE_FONT_SIZE);
                SetLeftButtonImage(BUTTON_TYPE_BLUE);
                SetCenterButtonImage(BUTTON_TYPE_BLUE);
                SetRightButtonImage(BUTTON_TYPE_BLUE);

                m_Message.color = Color.white;
            }
        }
        // 開く要求
        else if (m_OpenRq)
        {
            if (IsClose())
            {
                if (m_OpenRun == false)
                {
                    Open();
                    m_OpenRun = true;
                }
            }
            // Openアニメーション検出
            if (IsOpen())
            {
                m_OpenRq = false;
                m_OpenRun = false;
                m_CloseRun = false;
            }
        }

        // コールバック実行
        if (m_CallbackRq != null)
        {
            // Runs after the animation handling, one frame after the tap at the earliest, and only
            // once, because the field is cleared.
            m_CallbackRq(); m_CallbackRq = null;
        }
    }


    public void SetLeftButtonImage(Sprite sprite)
	{
        m_CommonDialog.lButton.button.SetImageSprite(sprite);
    }

    public void SetCenterButtonImage(Sprite sprite)
	{
        m_CommonDialog.cButton.button.SetImageSprite(sprite);
    }

    public void SetRightButtonImage(Sprite sprite)
	{
        m_CommonDialog.rButton.button.SetImageSprite(sprite);
    }

    /// <summary>
    /// spriteType must be 0, 1 or 2; any other value is out of range for the outline colour array.
    /// </summary>
    public void SetLeftButtonImage(int spriteType)
    {
		SetLeftButtonImage(m_SpriteButtons[spriteType]);
		m_CommonDialog.lButton.outline.Color = BUTTON_OUTLINE_COLOR[spriteType];
    }

    public void SetCenterButtonImage(int spriteType)
    {
        SetCenterButtonImage(m_SpriteButtons[spriteType]);
        m_CommonDialog.cButton.outline.Color = BUTTON_OUTLINE_COLOR[spriteType];
    }

    public void SetRightButtonImage(int spriteType)
    {
        SetRightButtonImage(m_SpriteButtons[spriteType]);
        m_CommonDialog.rButton.outline.Color = BUTTON_OUTLINE_COLOR[spriteType];
    }

    private const int DEFAULT_MESSAGE_FONT_SIZE = 30;

    public void SetMessageFontSize(int size)
    {
        m_Message.fontSize = size;
    }

    public void SetActiveCommercialLawButton(bool isActive)
    {
        if (m_ButtonCommercialLaw != null)
        {
			m_ButtonCommercialLaw.gameObject.SetActive(isActive);
        }
    }

    // 左ボタンの内部コールバック
    public void L_Callback()
    {
        if (m_L_Callback != null) { m_CallbackRq = m_L_Callback; }
        // 全てのコールバック破棄
        m_L_Callback = null;
        m_C_Callback = null;
        m_R_Callback = null;
    }
    // 中央ボタンの内部コールバック
    public void C_Callback()
    {
        if (m_C_Callback != null) { m_CallbackRq = m_C_Callback; }
        // 全てのコールバック破棄
        m_L_Callback = null;
        m_C_Callback = null;
        m_R_Callback = null;
    }
    // 右ボタンの内部コールバック
    public void R_Callback()
    {
        if (m_R_Callback != null) { m_CallbackRq = m_R_Callback; }
        // 全てのコールバック破棄
        m_L_Callback = null;
        m_C_Callback = null;
        m_R_Callback = null;
    }

    //SRの問題文以下の選択肢グレーアウト用(外部からCloseRqを呼び出してSetActive(false)される場合分岐のためみ)
    public void SetScrollObjDeactive () {
        m_ScrollParent.gameObject.SetActive (false);
    }

    public void SetMessageAlignment(TextAnchor a_Anchor) {
        m_Message.alignment = a_Anchor;
    }

	/*
	 * Open要求
	 */
	public void OpenRq
	(
	    int a_Type, string a_Title, string a_Message,
		bool a_L_Active, string a_L_Label, System.Action a_L_Callback,
		bool a_C_Active, string a_C_Label, System.Action a_C_Callback,
		bool a_R_Active = false, string a_R_Label = null, System.Action a_R_Callback = null,
        bool   isOpenedByUser    = false,
        bool   needsPlayOpenSE   = true,
	    AnimatorUpdateMode updateMode = AnimatorUpdateMode.Normal,
        GameObject addUI = null
	)
    {
	    bool isTrue = true;
	    // Because of operator precedence, this reads as L && C && (R == true); it is true only
	    // when all three buttons are shown.
	    bool isTrue1 = a_L_Active && a_C_Active && a_R_Active == isTrue;
		// The normal sizes are restored first, so a compact layout from an earlier three-button
		// dialog does not carry over to the next one.
		m_LButtonRect.sizeDelta  = BUTTON_SIZE_NORMAL;
		m_CButtonRect.sizeDelta  = BUTTON_SIZE_NORMAL;
		m_RButtonRect.sizeDelta  = BUTTON_SIZE_NORMAL;
		m_CenterButtonSpacing.preferredWidth = CENTER_BUTTON_DEFAULT_SPACE;

	    switch ( a_Type )
        {
            case TYPE_LARGE:
                m_DialogAutoResizer.Resize(DialogAutoResizer.ResizeType.L);
                break;
            case TYPE_MIDDLE:
                m_DialogAutoResizer.Resize(DialogAutoResizer.ResizeType.M);
                break;
            case TYPE_SMALL:
            case TYPE_ERROR:
				// In small and error dialogs with three buttons, each button shrinks from 270 to
				// 220 wide and the spacer drops from 1000 to 160, so all three fit. A type not
				// listed here skips the resize entirely.
				var doMakeButtonsSmallAndSpaceBetween = isTrue1;
                m_DialogAutoResizer.Resize(DialogAutoResizer.ResizeType.S);
                if (doMakeButtonsSmallAndSpaceBetween)
                {
                	m_CenterButtonSpacing.preferredWidth = CENTER_BUTTON_COMPACT_SPACE;
				    m_LButtonRect.sizeDelta = BUTTON_SIZE_SMALL;
				    m_CButtonRect.sizeDelta = BUTTON_SIZE_SMALL;
				    m_RButtonRect.sizeDelta = BUTTON_SIZE_SMALL;
				}
                break;
        }
		m_Message.text = a_Message;
		m_Message.enabled = isTrue;

	    // The scroll container is shown only for the large type.
	    m_ScrollParent.gameObject.SetActive(a_Type == TYPE_LARGE);

	    EnableMessageRichText(false);
	    EnableOutLine(false, Color.black);

	    SetMessageAlignment(TextAnchor.MiddleCenter);

	    m_IsOpenedByUser = isOpenedByUser;
	    m_NeedsPlayOpenSE = needsPlayOpenSE;

        m_DialogType = a_Type;

		// タイトル
		m_CommonDialog.title.text = a_Title;

		if (m_LScrollRect != null && m_DialogType == TYPE_LARGE)
		{
			m_LScrollRect.enabled = isTrue;
			// A normalized position of 1 is the top, so a large dialog always opens scrolled to
			// its start.
			m_LScrollRect.verticalNormalizedPosition = 1;
        }

		// 選択肢
        m_CommonDialog.lButton.button.gameObject.SetActive(false);
        m_CommonDialog.cButton.button.gameObject.SetActive(false);
        m_CommonDialog.rButton.button.gameObject.SetActive(false);

		// コールバック設定
		m_L_Callback = null;
		m_C_Callback = null;
		m_R_Callback = null;
		// コールバック登録
		m_L_Callback = a_L_Callback;
		m_C_Callback = a_C_Callback;
		m_R_Callback = a_R_Callback;

        if (a_L_Active)
        {
            m_CommonDialog.lButton.button.gameObject.SetActive(isTrue);
            m_CommonDialog.lButton.text.text = a_L_Label;
            m_CommonDialog.lButton.button.SetOnPointerClickCallback(L_Callback, null);
        }
        if (a_C_Active)
        {
            m_CommonDialog.cButton.button.gameObject.SetActive(isTrue);
            m_CommonDialog.cButton.text.text = a_C_Label;
            m_CommonDialog.cButton.button.SetOnPointerClickCallback(C_Callback, null);
        }
        if (a_R_Active)
        {
            m_CommonDialog.rButton.button.gameObject.SetActive(isTrue);
            m_CommonDialog.rButton.text.text = a_R_Label;
            m_CommonDialog.rButton.button.SetOnPointerClickCallback(R_Callback, null);
        }

        m_OpenRq                 = isTrue;

        // Lets the caller choose, for example, UnscaledTime so the dialog still animates while the
        // time scale is zero.
        m_Animator.updateMode    = updateMode;

        if ( addUI != null ) 
        {
            AddDialogObject( addUI.transform );
        }

		// Back key: ignored unless the dialog is fully open. It then triggers left if that button
		// is active and still has an action, otherwise center; right is never triggered, and after
		// a tap it does nothing because the actions are cleared.
		SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(() =>
		                                            {
		                                                if (IsOpen() == false)
		                                                {
		                                                    return;
		                                                }

		                                                if (a_L_Active)
		                                                {
		                                                    if (m_L_Callback != null)
		                                                    {
		                                                        L_Callback();
		                                                        return;
		                                                    }
		                                                }

                                                        if (a_C_Active)
                                                        {
                                                            if (m_C_Callback != null)
                                                            {
                                                                C_Callback();
                                                                return;
                                                            }
                                                        }
		                                            });
	}

    /// <summary>
    /// Replaces the left action after OpenRq; the click handler reads this field at tap time, so
    /// the new action is the one that runs.
    /// </summary>
    public void SetCallbackLButton(System.Action callback)
    {
        m_L_Callback = callback;
    }

    public void SetCallbackRButton(System.Action callback)
    {
        m_R_Callback = callback;
    }

    public void SetNeedsPlayOpenSE(bool isPlay)
    {
        m_NeedsPlayOpenSE = isPlay;
    }

	/*
	 * 完全に開いたかどうか
	 */
	public bool IsOpen()
    {
		// Returns false during any transition on layer 0; only the settled OpenLoop state counts
		// as open.
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}

		// 開いた状態のチェック
		if (true == m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
        {
            return true;
        }

        return false;
	}

	/*
	 * Open要求されているか？
	 */
	public bool IsOpenRq()
    {
		return m_OpenRq;
    }

	/*
	 * Open開始
	 */
	public void Open()
    {
        // An error dialog always plays the error sound; otherwise a dialog not opened by the user
        // plays the dialog sound, and one the user opened plays the OK sound.
        if ( m_NeedsPlayOpenSE )
        {
            if ( m_DialogType == TYPE_ERROR )
            {
                SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_ERROR );
            }
            else if ( ! m_IsOpenedByUser )
            {
                SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_COMMON_DIALOG );
            }
            else
            {
                SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_OK );
            }
        }
		m_Animator.SetTrigger("Open");
	}

	/*
	 * 閉じる要求
	 */
	public void CloseRq()
    {
		// Pairs with the push in OpenRq; calling CloseRq without a matching open would pop another
		// screen's back-key handler.
		SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
		// Clearing the open request hands control to Update's close branch on the next frame.
		m_OpenRq = false;
		m_CloseRq = true;
	}

	/*
	 * 完全に閉じたかどうかのチェック
	 */
	public bool IsClose()
    {
		// Mirrors IsOpen. The animator must settle in CloseLoop before Update fires an Open
		// trigger, so the first open also waits for that state.
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}

		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
        {
			return true;
		}

		return false;
	}

	/*
	 * Close開始
	 */
	private void Close()
    {
		m_Animator.SetTrigger("Close");

	    // The large dialog's scroll rect is disabled as soon as closing starts, so it stops
	    // scrolling while hidden; OpenRq enables it again.
	    if (m_LScrollRect != null && m_DialogType == TYPE_LARGE)
	    {
	        m_LScrollRect.enabled = false;
	    }
    }

    public void AddDialogObject ( Transform obj )
    {
        // 入れ込みたいUIを共通ダイアログの親(CloseのときにSetActive(false)するやつ) に入れ込む
        obj.SetParent( m_CommonDialog.parent.transform, false );
    }

    public void EnableMessageRichText(bool enable)
    {
        m_Message.supportRichText = enable;
    }

    /// <summary>
    /// The outline colour is always set. When the outline is disabled, its radius goes back to 2
    /// whatever value is passed, and a message without the outline component is left untouched.
    /// </summary>
    public void EnableOutLine(bool flg, Color32 color, float outLineRadius = 2f)
    {
        UiOutline2D mainMessageOutline = m_Message.GetComponent<UiOutline2D>();
        if (mainMessageOutline == null)
        {
            return;
        }
        mainMessageOutline.Color = color;
        if (flg)
        {
            mainMessageOutline.SetRadius(outLineRadius);
        }
        else
        {
            mainMessageOutline.SetRadius(2);
        }
        mainMessageOutline.enabled = flg;
    }

    /// <summary>
    /// Opens a small error dialog with only a centre Close button. Tapping it requests the close,
    /// plays the close sound and then runs the optional callback, all from the queued callback in
    /// Update.
    /// </summary>
    public void OpenShopOBTError(System.Action callbackClose = null)
    {
        OpenRq(CommonDialogCtrl.TYPE_SMALL,
               text_mast_Proxy.Get_string("TEXT_ERROR"),
               text_mast_Proxy.Get_string("SHOP_OBT_ERROR"),
               false, string.Empty, null,
               true, text_mast_Proxy.Get_string("TEXT_CLOSE"), () =>
               {
                   SA.m_CommonDialogCtrl.CloseRq();
                   SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);

                   if (callbackClose != null) callbackClose();
               }, false, string.Empty, null);
    }
}
