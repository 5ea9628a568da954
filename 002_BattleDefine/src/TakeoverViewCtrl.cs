/*
 * Drives the account takeover dialog. The dialog has a list page and a caution page, and it turns
 * clicks on the Twitter, Line and passphrase buttons into integer type codes for the caller. Init
 * resets paging and hides the window. InitWithLogin or InitWithLink then fills texts, labels and
 * status sprites and stores the click and close callbacks. OpenRq shows the window and CloseRq
 * hides it. The m_IsLink flag, set by whichever InitWith call ran last, decides whether clicks
 * report login, link or unlink codes. The back and forward buttons only switch between the two
 * pages.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 引き継ぎのロジック.
/// </summary>
public class TakeoverViewCtrl : MonoBehaviour
{
    /// <summary>
    /// Codes handed to the click callback. 11 to 13 are sent in login mode, 1 to 3 in link mode for
    /// a service not yet linked, and 21 and 22 in link mode once linked. Passphrase has no unlink
    /// code.
    /// </summary>
    public const int TYPE_TWITTER_LOGIN = 11;
    public const int TYPE_LINE_LOGIN = 12;
    public const int TYPE_PASSPHRASE_LOGIN = 13;
    public const int TYPE_TWITTER_LINK = 1;
    public const int TYPE_LINE_LINK = 2;
    public const int TYPE_PASSPHRASE_LINK = 3;
    public const int TYPE_TWITTER_UNLINK = 21;
    public const int TYPE_LINE_UNLINK = 22;

    /// <summary>
    /// Indices into m_SpriteList, so the inspector array needs at least six entries in this order.
    /// 0 and 1 are the off and on states for the back and forward images, and 2 to 5 are the
    /// Twitter and Line link status icons.
    /// </summary>
    private const int SPRITE_OFF = 0;
    private const int SPRITE_ON  = 1;
    private const int SPRITE_TWITTER_OFF  = 2;
    private const int SPRITE_TWITTER_ON   = 3;
    private const int SPRITE_LINE_OFF     = 4;
    private const int SPRITE_LINE_ON      = 5;

    [SerializeField]
    private Sprite[] m_SpriteList;

    /// <summary>
    /// タイトルテキスト.
    /// </summary>
    [SerializeField]
    private Text m_TitleText;

    /// <summary>
    /// リストページのメッセージテキスト.
    /// </summary>
    [SerializeField]
    private Text m_TextListMessage;

    /// <summary>
    /// 注意ページのサブタイトルテキスト.
    /// </summary>
    [SerializeField]
    private Text m_TextCautionSubTitle;

    /// <summary>
    /// 注意ページのメッセージテキスト.
    /// </summary>
    [SerializeField]
    private Text m_TextCautionMessage;

    /// <summary>
    /// 注意ボタン.
    /// </summary>
    [SerializeField]
    private ButtonCtrl m_ButtonCaution;

    /// <summary>
    /// Twitterボタン.
    /// </summary>
    [SerializeField]
    private ButtonCtrl m_ButtonTwitter;

    /// <summary>
    /// Lineボタン.
    /// </summary>
    [SerializeField]
    private ButtonCtrl m_ButtonLine;

    /// <summary>
    /// パスフレーズボタン.
    /// </summary>
    [SerializeField]
    private ButtonCtrl m_ButtonPassphrase;

    /// <summary>
    /// 戻るボタン.
    /// </summary>
    [SerializeField]
    private ButtonCtrl m_ButtonBack;

    /// <summary>
    /// 戻るボタンのImage.
    /// </summary>
    [SerializeField]
    private Image m_ImageBack;

    /// <summary>
    /// 進むボタン.
    /// </summary>
    [SerializeField]
    private ButtonCtrl m_ButtonForward;

    /// <summary>
    /// 進むボタンのImage.
    /// </summary>
    [SerializeField]
    private Image m_ImageForward;

    /// <summary>
    /// 閉じるボタン.
    /// </summary>
    [SerializeField]
    private ButtonCtrl m_ButtonClose;

    /// <summary>
    /// ウィンドウ.
    /// </summary>
    [SerializeField]
    private GameObject m_Root;

    /// <summary>
    /// リストページ.
    /// </summary>
    [SerializeField]
    private GameObject m_RootList;

    /// <summary>
    /// 注意ページ.
    /// </summary>
    [SerializeField]
    private GameObject m_RootCaution;

    /// <summary>
    /// Status icon next to the Twitter button. It is made visible only by InitWithLink and hidden
    /// by InitWithLogin.
    /// </summary>
    [SerializeField]
    private Image m_ImageTwitterLinkStatus;

    [SerializeField]
    private Image m_ImageLineLinkStatus;

    /// <summary>
    /// ボタンクリックのコールバック.
    /// </summary>
    private System.Action<int> m_CallbackClickButton = null;

    /// <summary>
    /// 閉じるボタンのコールバック.
    /// </summary>
    private System.Action m_CallbackCloseButton = null;

    /// <summary>
    /// 引き継ぎメニューを表示しているか？.
    /// </summary>
    private bool m_IsLink = false;

    /// <summary>
    /// 戻れるか.
    /// </summary>
    private bool m_IsCanGoBack = false;

    /// <summary>
    /// 進めるか.
    /// </summary>
    private bool m_IsCanGoForward = false;

    /// <summary>
    /// 効果音を鳴らすか？.
    /// </summary>
    private bool m_IsPlaySe = true;

    /// <summary>
    /// Copy of the Twitter linkage argument from InitWithLink, read by OnClickTwitterButton to
    /// choose between the link and unlink codes. InitWithLogin forces it to false.
    /// </summary>
    private bool m_IsFinishedTwitterLinkage = false;

    private bool m_IsFinishedLineLinkage = false;

    /// <summary>
    /// 破棄されたときに呼ばれる.
    /// </summary>
    private void OnDestroy()
    {
        // Drops the sprite references held in the serialized array when the component is
        // destroyed. The array itself keeps its length.
        for (var i = 0; i < m_SpriteList.Length; i++)
        {
            m_SpriteList[i] = null;
        }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Init()
    {
        m_IsLink = false;
        m_IsPlaySe = true;

        // Starts on the list page with both moves disabled, so forward only becomes possible after
        // visiting the caution page and pressing back.
        m_IsCanGoBack = false;
        m_IsCanGoForward = false;

        m_RootList.SetActive(true);
        m_RootCaution.SetActive(false);

        // The arrow buttons are wired only here, with no label text, and the InitWith methods do
        // not touch them.
        m_ButtonBack.SetOnPointerClickCallback(OnCallbackBack, null);
        m_ButtonForward.SetOnPointerClickCallback(OnCallbackForward, null);

        // The window starts hidden, and only OpenRq shows it.
        m_Root.gameObject.SetActive(false);

        // Both flags were just cleared, so both arrow images get the SPRITE_OFF sprite.
        UpdateButtons();
    }

    /// <summary>
    /// ログイン引き継ぎ情報の初期化.
    /// </summary>
    public void InitWithLogin(bool isFinishedTwitterLinkage, bool isFinishedLineLinkage, System.Action<int> callbackClickButton, System.Action callbackClose)
    {
        // Every InitWith call replaces both callbacks. The click handlers call
        // m_CallbackClickButton directly, so it has to be set before any service button is
        // pressed.
        m_CallbackClickButton = callbackClickButton;
        m_CallbackCloseButton = callbackClose;

        m_TitleText.text = internal_text_mast_Proxy.Get_string("TAKEOVER_LIST_DIALOG_LOGIN_TITLE");
        m_TextListMessage.text = internal_text_mast_Proxy.Get_string("TAKEOVER_LIST_DIALOG_LOGIN_MESSAGE");
        m_TextCautionSubTitle.text = internal_text_mast_Proxy.Get_string("TAKEOVER_CAUTION_DIALOG_SUB_TITLE");
        m_TextCautionMessage.text = internal_text_mast_Proxy.Get_string("TAKEOVER_CAUTION_DIALOG_MESSAGE");

        // The status sprites are still chosen from the arguments even though both icons are hidden
        // a few steps later in login mode.
        if (!isFinishedTwitterLinkage)
        {
            m_ImageTwitterLinkStatus.sprite = m_SpriteList[SPRITE_TWITTER_OFF];
        }
        else
        {
            m_ImageTwitterLinkStatus.sprite = m_SpriteList[SPRITE_TWITTER_ON];
        }
        if (!isFinishedLineLinkage)
        {
            m_ImageLineLinkStatus.sprite = m_SpriteList[SPRITE_LINE_OFF];
        }
        else
        {
            m_ImageLineLinkStatus.sprite = m_SpriteList[SPRITE_LINE_ON];
        }

        m_ImageTwitterLinkStatus.gameObject.SetActive(false);
        m_ImageLineLinkStatus.gameObject.SetActive(false);

        // Labels come from text master keys. In login mode each service button gets its LOGIN
        // label whatever its link state.
        m_ButtonCaution.SetOnPointerClickCallback(OnClickCautionButton, internal_text_mast_Proxy.Get_string("TAKEOVER_BUTTON_SHOW_CAUTION"));
        m_ButtonTwitter.SetOnPointerClickCallback(OnClickTwitterButton, internal_text_mast_Proxy.Get_string("TAKEOVER_BUTTON_LOGIN_TWITTER"));
        m_ButtonLine.SetOnPointerClickCallback(OnClickLineButton, internal_text_mast_Proxy.Get_string("TAKEOVER_BUTTON_LOGIN_LINE"));
        m_ButtonPassphrase.SetOnPointerClickCallback(OnClickPassphraseButtion, internal_text_mast_Proxy.Get_string("TAKEOVER_BUTTON_LOGIN_PASSPHRASE"));
        // Sound effects are re-enabled before closing, so a close by the user plays the close SE
        // even after an earlier SetPlaySe(false).
        m_ButtonClose.SetOnPointerClickCallback(() =>
        {
            SetPlaySe(true);
            CloseRq();
        }, null);

        // The linkage flags are cleared here. Because m_IsLink is false, the click handlers only
        // report login codes.
        m_IsLink = false;
        m_IsFinishedTwitterLinkage = false;
        m_IsFinishedLineLinkage = false;
    }

    /// <summary>
    /// 引き継ぎ情報の初期化.
    /// </summary>
    public void InitWithLink(bool isFinishedTwitterLinkage, bool isFinishedLineLinkage, System.Action<int> callbackClickButton, System.Action callbackClose)
    {
        m_CallbackClickButton = callbackClickButton;
        m_CallbackCloseButton = callbackClose;

        m_TitleText.text = internal_text_mast_Proxy.Get_string("TAKEOVER_LIST_DIALOG_LINK_TITLE");
        m_TextListMessage.text = internal_text_mast_Proxy.Get_string("TAKEOVER_LIST_DIALOG_LINK_MESSAGE");
        m_TextCautionSubTitle.text = internal_text_mast_Proxy.Get_string("TAKEOVER_CAUTION_DIALOG_SUB_TITLE");
        m_TextCautionMessage.text = internal_text_mast_Proxy.Get_string("TAKEOVER_CAUTION_DIALOG_MESSAGE");

        m_ButtonCaution.SetOnPointerClickCallback(OnClickCautionButton, internal_text_mast_Proxy.Get_string("TAKEOVER_BUTTON_SHOW_CAUTION"));

        // A linked service gets its UNLINK label and the on icon, and an unlinked one its LINK
        // label and the off icon. The same argument is stored in m_IsFinished... at the end, so
        // the code sent on click matches the label shown.
        if (!isFinishedTwitterLinkage)
        {
            m_ButtonTwitter.SetOnPointerClickCallback(OnClickTwitterButton, internal_text_mast_Proxy.Get_string("TAKEOVER_BUTTON_LINK_TWITTER"));
            m_ImageTwitterLinkStatus.sprite = m_SpriteList[SPRITE_TWITTER_OFF];
        }
        else
        {
            m_ButtonTwitter.SetOnPointerClickCallback(OnClickTwitterButton, internal_text_mast_Proxy.Get_string("TAKEOVER_BUTTON_UNLINK_TWITTER"));
            m_ImageTwitterLinkStatus.sprite = m_SpriteList[SPRITE_TWITTER_ON];
        }

        if (!isFinishedLineLinkage)
        {
            m_ButtonLine.SetOnPointerClickCallback(OnClickLineButton, internal_text_mast_Proxy.Get_string("TAKEOVER_BUTTON_LINK_LINE"));
            m_ImageLineLinkStatus.sprite = m_SpriteList[SPRITE_LINE_OFF];
        }
        else
        {
            m_ButtonLine.SetOnPointerClickCallback(OnClickLineButton, internal_text_mast_Proxy.Get_string("TAKEOVER_BUTTON_UNLINK_LINE"));
            m_ImageLineLinkStatus.sprite = m_SpriteList[SPRITE_LINE_ON];
        }

        // Link mode shows both status icons. The passphrase button has a single LINK label because
        // it has no unlink code.
        m_ImageTwitterLinkStatus.gameObject.SetActive(true);
        m_ImageLineLinkStatus.gameObject.SetActive(true);

        m_ButtonPassphrase.SetOnPointerClickCallback(OnClickPassphraseButtion, internal_text_mast_Proxy.Get_string("TAKEOVER_BUTTON_LINK_PASSPHRASE"));
        m_ButtonClose.SetOnPointerClickCallback(() =>
        {
            SetPlaySe(true);
            CloseRq();
        }, null);

        m_IsLink = true;
        m_IsFinishedTwitterLinkage = isFinishedTwitterLinkage;
        m_IsFinishedLineLinkage = isFinishedLineLinkage;
    }

    /// <summary>
    /// ボタンの更新.
    /// </summary>
    private void UpdateButtons()
    {
        // Each arrow shows SPRITE_ON when its move is allowed and SPRITE_OFF otherwise. The
        // buttons stay clickable, and the callbacks check the flags themselves.
        if (m_IsCanGoBack)
        {
            m_ImageBack.sprite = m_SpriteList[SPRITE_ON];
        }
        else
        {
            m_ImageBack.sprite = m_SpriteList[SPRITE_OFF];
        }
        if (m_IsCanGoForward)
        {
            m_ImageForward.sprite = m_SpriteList[SPRITE_ON];
        }
        else
        {
            m_ImageForward.sprite = m_SpriteList[SPRITE_OFF];
        }
    }

    /// <summary>
    /// 効果音を鳴らすかの設定.
    /// </summary>
    public void SetPlaySe(bool isPlaySe)
    {
        m_IsPlaySe = isPlaySe;
    }

    /// <summary>
    /// ウィンドウを開く.
    /// </summary>
    public void OpenRq()
    {
        // m_IsPlaySe only gates the open and close sounds. The page navigation handlers always
        // play their OK sound.
        if (m_IsPlaySe)
        {
            SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN);  // SE.
        }

        // Pushes a back-key handler that behaves like the close button. CloseRq pops one handler,
        // so each OpenRq is paired with one CloseRq to keep the back-key stack in step.
        SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(() =>
        {
            SetPlaySe(true);
            CloseRq();
        });

        // The list page is shown first, whichever page was showing when the window last closed.
        m_RootList.SetActive(true);
        m_RootCaution.SetActive(false);
        m_Root.gameObject.SetActive(true);
    }

    /// <summary>
    /// ウィンドウを閉じる.
    /// </summary>
    public void CloseRq()
    {
        if (m_IsPlaySe)
        {
            SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);  // SE.
        }

        SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();

        m_Root.gameObject.SetActive(false);

        // The close callback runs after the window is hidden. A null callback is skipped.
        if (m_CallbackCloseButton != null)
        {
            m_CallbackCloseButton.Invoke();
        }
    }

    /// <summary>
    /// 戻るボタンのコールバック.
    /// </summary>
    private void OnCallbackBack()
    {
        // Back is allowed only while the caution page is showing. Going back then enables forward,
        // so the user can return to the caution page.
        if (!m_IsCanGoBack)
        {
            return;
        }

        m_RootList.SetActive(true);
        m_RootCaution.SetActive(false);

        m_IsCanGoBack = false;
        m_IsCanGoForward = true;

        UpdateButtons();

        // SE.
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
    }

    /// <summary>
    /// 進むボタンのコールバック.
    /// </summary>
    private void OnCallbackForward()
    {
        // Forward is allowed only after a back from the caution page. It swaps the flags the other
        // way, so back and forward alternate.
        if (!m_IsCanGoForward)
        {
            return;
        }

        m_RootList.SetActive(false);
        m_RootCaution.SetActive(true);

        m_IsCanGoBack = true;
        m_IsCanGoForward = false;

        UpdateButtons();

        // SE.
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
    }

    /// <summary>
    /// 注意ボタンのクリック.
    /// </summary>
    private void OnClickCautionButton()
    {
        // Same page switch as OnCallbackForward but with no flag check, so the caution page can
        // always be reached from the list page.
        m_RootList.SetActive(false);
        m_RootCaution.SetActive(true);

        m_IsCanGoBack = true;
        m_IsCanGoForward = false;

        UpdateButtons();

        // SE.
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
    }

    /// <summary>
    /// Twitterボタンのクリック.
    /// </summary>
    private void OnClickTwitterButton()
    {
        // Example: after InitWithLink(true, ...), a tap sends TYPE_TWITTER_UNLINK (21). After
        // InitWithLogin, the same tap sends TYPE_TWITTER_LOGIN (11).
        if (m_IsLink)
        {
            if (!m_IsFinishedTwitterLinkage)
            {
                m_CallbackClickButton(TYPE_TWITTER_LINK);
            }
            else
            {
                m_CallbackClickButton(TYPE_TWITTER_UNLINK);
            }
        }
        else
        {
            m_CallbackClickButton(TYPE_TWITTER_LOGIN);
        }
    }

    /// <summary>
    /// Lineボタンのクリック.
    /// </summary>
    private void OnClickLineButton()
    {
        // Same choice as the Twitter handler, driven by m_IsFinishedLineLinkage. It sends 2 or 22
        // in link mode and 12 in login mode.
        if (m_IsLink)
        {
            if (!m_IsFinishedLineLinkage)
            {
                m_CallbackClickButton(TYPE_LINE_LINK);
            }
            else
            {
                m_CallbackClickButton(TYPE_LINE_UNLINK);
            }
        }
        else
        {
            m_CallbackClickButton(TYPE_LINE_LOGIN);
        }
    }

    /// <summary>
    /// パスフレーズボタンのクリック.
    /// </summary>
    private void OnClickPassphraseButtion()
    {
        // Only the mode matters here. It sends 3 in link mode and 13 in login mode.
        if (m_IsLink)
        {
            m_CallbackClickButton(TYPE_PASSPHRASE_LINK);
        }
        else
        {
            m_CallbackClickButton(TYPE_PASSPHRASE_LOGIN);
        }
    }
}
