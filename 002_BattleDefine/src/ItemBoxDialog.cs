/*
 * Shows a detail dialog for one item or accessory. Init caches localized texts and the two
 * controllers, and must run before Make, which reads them. Make fills in the icon, name,
 * description and expiry, then picks a button layout by item type and wires each button's click
 * action. OpenRq and CloseRq only set request flags. Update turns those flags into Animator
 * triggers once the animator rests in CloseLoop or OpenLoop, so a trigger never fires
 * mid-transition. For quest keys, the right button sends a recovery request through ItemBoxProxy
 * and reports the result on the common dialog, while a click lock keeps all three buttons disabled
 * until that message is dismissed.
 */
using System;
using UnityEngine;

using UnityEngine.UI;

// アイテム詳細ダイアログ
public class ItemBoxDialog : BaseDialogCtrl
{
    // Animatorコンポーネント
    [SerializeField]
    private Animator m_Animator;

    // アイテムアイコンコントローラ
    [SerializeField]
    [Header("アイテムアイコン")]
    private cItemBoxIconCtrl m_ItemBoxIconCtrl;

    // タイトルテキスト
    [SerializeField]
    [Header("タイトル")]
    private Text m_TitleText;

    // アイテム名テキスト
    [SerializeField]
    [Header("アイテム名")]
    private Text m_NameText;

    // アイテムの説明文テキスト
    [SerializeField]
    [Header("アイテムの説明文")]
    private Text m_InfoText;

    // 有効期限テキスト
    [SerializeField]
    [Header("有効期限")]
    private Text m_LimitTimeText;

    // 左のボタンテキスト
    [SerializeField]
    [Header("左のボタンのテキスト")]
    private Text m_LeftButtonText;

    // 真ん中のボタンテキスト
    [SerializeField]
    [Header("真ん中のボタンのテキスト")]
    private Text m_CenterButtonText;

    // 右のボタンテキスト
    [SerializeField]
    [Header("右のボタンのテキスト")]
    private Text m_RightButtonText;

    // 左のボタンコントローラ
    [SerializeField]
    [Header("左のボタン")]
    private ButtonCtrl m_LeftButton;

    // 真ん中のボタンコントローラ
    [SerializeField]
    [Header("真ん中のボタン")]
    private ButtonCtrl m_CenterButton;

    // 右のボタンコントローラ
    [SerializeField]
    [Header("右のボタン")]
    private ButtonCtrl m_RightButton;

    // 閉じるボタン画像
    [SerializeField]
    [Header("閉じるボタン画像")]
    private Sprite m_CloseSprite;

    // 贈り物をするボタン画像
    [SerializeField]
    [Header("贈り物をするボタン画像")]
    private Sprite m_GiftSprite;

    // 回復ボタン画像
    [SerializeField]
    [Header("回復するボタン画像")]
    private Sprite m_RecoverySprite;

    // ガチャを引くボタン画像
    [SerializeField]
    [Header("ガチャを引くボタン画像")]
    private Sprite m_GachaSprite;

    // 回復するか確認するダイアログの閉じるボタン画像
    [SerializeField]
    [Header("回復するか確認するダイアログの閉じるボタン画像")]
    private Sprite m_RecoveryCloseSprite;

    // 白の閉じるボタン背景
    [SerializeField]
    [Header("白の閉じるボタン背景")]
    private Sprite m_CloseWhiteSprite;

    // ドロップ場所表示ボタン背景
    [SerializeField]
    [Header("ドロップ場所表示ボタン背景")]
    private Sprite m_OpenDropLocationSprite;

    // spriteを参照しているImageコンポーネント一覧
    [SerializeField]
    [Header("spriteを参照しているImageコンポーネント一覧")]
    private Image[] m_OtherImages;

    // ボタン種類
    private enum ButtonType
    {
        /// <summary>
        /// A single center button that always uses the close sprite, with the left and right
        /// buttons hidden.
        /// </summary>
        OnlyCenter,     // 真ん中のボタンのみ
        /// <summary>
        /// Left and right buttons using sprites supplied by the caller, with the center button
        /// hidden.
        /// </summary>
        MultiButton     // 複数ボタン
    }

    // アニメーションを開くリクエスト
    private bool m_OpenRq = false;

    // アニメーションを閉じるリクエスト
    private bool m_CloseRq = false;

    // ドロップ場所一覧テキスト
    private string m_DropLocationListText;

    // 閉じるテキスト
    private string m_CloseText;

    // OKテキスト
    private string m_OkText;

    // アイテムボックスメニューコントローラ
    private SQ_ItemBoxCtrl m_Sq_ItemBoxCtrl;

    // アイテムボックスコントローラ
    private ItemBoxCtrl m_ItemBoxCtrl;

    // ボタン多重クリック防止
    [SerializeField]
    private bool m_ClickLock;

    /// <summary>
    /// 初期化処理.
    /// </summary>
    /// <param name="sq_ItemBoxCtrl">アイテムボックスメニュー コントローラ</param>
    public void Init(SQ_ItemBoxCtrl sq_ItemBoxCtrl = null, ItemBoxCtrl itemBoxCtrl = null)
    {
        // Either controller may be null. m_Sq_ItemBoxCtrl is also passed to the icon controller in
        // every Make, so Init has to be called first.
        m_Sq_ItemBoxCtrl = sq_ItemBoxCtrl;
        m_ItemBoxCtrl = itemBoxCtrl;
        // These texts are cached once so that SetButtonImage can restore the right label and set
        // the OK title without another master lookup.
        m_DropLocationListText = text_mast_Proxy.Get_string("DROP_LOCATION_LIST");
        m_CloseText = text_mast_Proxy.Get_string("TEXT_CLOSE");
        m_OkText = text_mast_Proxy.Get_string("TEXT_OK");
        m_TitleText.text = text_mast_Proxy.Get_string("ITEM_BOX_DIALOG_TITLE");
        // These are defaults for the multi-button layout. SetButtonImage later rewrites the right
        // label to suit the item type.
        m_LeftButtonText.text = m_CloseText;
        m_CenterButtonText.text = string.Empty;
        m_RightButtonText.text = m_DropLocationListText;
        // Clears any lock left over from an earlier use of this dialog instance.
        SetClickLock(false);
    }

    /// <summary>
    /// Memoryリソース解放.
    /// </summary>
    public void AllSpriteRelease()
    {
        // Releases the close, gift, recovery and gacha sprites through MemUtil, then the sprites
        // held by the listed Image components.
        MemUtil.SafeReleaseSprite(m_CloseSprite);
        MemUtil.SafeReleaseSprite(m_GiftSprite);
        MemUtil.SafeReleaseSprite(m_RecoverySprite);
        MemUtil.SafeReleaseSprite(m_GachaSprite);
        MemUtil.SafeReleaseSprite(m_OtherImages);
    }

    /// <summary>
    /// 作成
    /// </summary>
    /// <param name="itemVO">アイテムVO</param>
    /// <param name="okCallback">OKボタンが押されたタイミングで呼ばれるコールバック</param>
    /// <param name="dropLocationCallback">ドロップ場所ボタンが押されたタイミングで呼ばれるコールバック</param>
    public void Make(ItemVO itemVO, bool isItemBox = true, Action okCallback = null, Action<string> dropLocationCallback = null, Sprite sprite = null)
    {
        // Each Make starts unlocked, because a quest-key tap on an earlier item may have left the
        // lock set.
        SetClickLock(false);

        // アイコン
        m_ItemBoxIconCtrl.Make(m_Sq_ItemBoxCtrl, itemVO);
        // Make resets the icon controller's initialized flag, so this SetIcon builds the icon once
        // for the new item.
        m_ItemBoxIconCtrl.SetIcon();

        // 名前
        m_NameText.text = itemVO.m_item_mast_VO.name;

        // 説明文変換
        m_InfoText.text = StringExtension.ToCorrectLine(itemVO.m_item_mast_VO.description);

        // 有効期限
        if (itemVO.validation_to_time > 0)
        {
            // validation_to_time is a Unix time and is shown in local time. A value of zero or
            // less takes the else branch and hides the expiry text.
            DateTime validationDate = TimeUtil.ConvertUnixtimeToLocalDateTime(itemVO.validation_to_time);
            // The master template receives five values in this order: year, month, day, hour and
            // minute.
            m_LimitTimeText.text = string.Format(text_mast_Proxy.Get_string("ITEM_BOX_EXPIRATION_DATE"), validationDate.Year, validationDate.Month, validationDate.Day, validationDate.Hour, validationDate.Minute);

            // 有効期限表示
            m_LimitTimeText.SetActive(true);
        }
        else
        {
            // 有効期限非表示
            m_LimitTimeText.SetActive(false);
        }

        // アイテムタイプ
        switch (itemVO.item_type)
        {
            // Material, gift and gacha ticket items share one branch in both their long and short
            // type codes. A drop-location button appears only when the caller passes
            // dropLocationCallback.
            case "material":
            case "mat":

            case "gift":
            case "gft":

            case "gacha_ticket":
            case "gch":

                {
                    // Without a drop-location callback the right button would have nothing to do,
                    // so the single close button is used instead.
                    if (dropLocationCallback == null)
                    {
                        // ボタンの画像
                        SetButtonImage(ButtonType.OnlyCenter);

                        // ボタンの設定
                        SetButtonActive(ButtonType.OnlyCenter, () =>
                        {
                            // OKコールバックが設定されていない場合はダイアログを閉じる
                            if (okCallback != null) okCallback.Invoke();
                            else
                            {
                                // When no okCallback is given, the dialog requests its close
                                // animation and plays common sound 6.
                                CloseRq();
                                SA.m_SoundManagerCtrl.PlayCommonSE(6);
                            }
                        });
                    }
                    else
                    {
                        // ボタンの画像
                        SetButtonImage(ButtonType.MultiButton, m_CloseWhiteSprite, m_OpenDropLocationSprite);

                        // ボタンの設定
                        SetButtonActive(ButtonType.MultiButton, () =>
                        {
                            // OKコールバックが設定されていない場合はダイアログを閉じる
                            if (okCallback != null) okCallback.Invoke();
                            else
                            {
                                CloseRq();
                                SA.m_SoundManagerCtrl.PlayCommonSE(6);
                            }
                        },
                        () =>
                        {
                            // Passes the item id so the caller can show where this item drops.
                            dropLocationCallback.Invoke(itemVO.item_id);
                        });
                    }

                    break;
                }

            // Backgrounds, costumes, souls and EXP boosts get only the center close button. Any
            // dropLocationCallback is ignored for them.
            case "bg":

            case "cos":

            case "soul":

            case "exp_boost":
                {
                    // ボタンの画像
                    SetButtonImage(ButtonType.OnlyCenter);

                    // ボタンの設定
                    SetButtonActive(ButtonType.OnlyCenter, () =>
                    {
                        // OKコールバックが設定されていない場合はダイアログを閉じる
                        if (okCallback != null) okCallback.Invoke();
                        else
                        {
                            CloseRq();
                            SA.m_SoundManagerCtrl.PlayCommonSE(6);
                        }
                    });
                }

                break;

            // Quest keys get an OK/close button on the left and a use button on the right. The
            // right button's label is cleared because isCheckRecovery is true.
            case "quest_key":
                {
                    // ボタンの画像
                    SetButtonImage(ButtonType.MultiButton, m_RecoveryCloseSprite, m_RecoverySprite, true);

                    // ボタンの設定
                    SetButtonActive(ButtonType.MultiButton, () =>
                    {
                        // The first tap on either button sets the lock, and every later tap
                        // returns here until something clears it.
                        if (m_ClickLock) return;
                        SetClickLock(true);
                        CloseRq();
                        SA.m_SoundManagerCtrl.PlayCommonSE(6);
                    },
                    () =>
                    {
                        // Locks before sending the request, so repeated taps cannot send a second
                        // recovery call while the first is in flight.
                        if (m_ClickLock) return;
                        SetClickLock(true);

                        // The use action is logged before the request goes out, whatever its
                        // result.
                        SA.m_HadoopLogManager.Add("ITEM_BOX_CLICK_ITEM_USE");

                        // クエストキー回復のAPIリクエスト
                        ItemBoxProxy.QuestKeyRecovery(
                            itemVO.item_id,
                            1,
                            () => // API成功時のアクション
                            {
                                // 回復複合処理
                                m_Sq_ItemBoxCtrl.ModeChange(SQ_ItemBoxCtrl.MODE.QUEST_KEY_SUCCESS_INIT);
                                // The menu has already switched to its success mode. This call
                                // closes the dialog and shows the completion message. The lock
                                // stays set until that message's OK is pressed.
                                QuestKeySuccess();
                                // The item box controller is optional because Init defaults it to
                                // null. When it is absent, the used-item refresh is skipped.
                                if (m_ItemBoxCtrl != null)
                                {
                                    m_ItemBoxCtrl.UsedItemUpdate(itemVO.item_id);
                                }
                                // Refreshes the header's action point display once the server
                                // reports a successful recovery.
                                SA.m_HeaderCtrl.UpdateActPoint();
                            },
                            () => // API失敗時のアクション
                            {
                                // Status code 1 closes the dialog and may show an error message.
                                // For any other code this dialog stays open and only the loading
                                // overlays are closed.
                                if (ItemBoxProxy.m_QuestKeyRecovery.GetStatusCode() == 1)
                                {
                                    // 回復エラー
                                    QuestKeyFailed();
                                }

                                // ローディングは全て閉じる
                                SA.m_APILoadingCtrl.CloseRq();
                            }
                        );

                        // Sound 2 plays as soon as the request is issued, without waiting for the
                        // response.
                        SA.m_SoundManagerCtrl.PlayCommonSE(2);
                    });

                    break;
                }

            // Any type not listed above falls back to the single center close button, the same as
            // the bg and cos group.
            default:
                {
                    // ボタンの画像
                    SetButtonImage(ButtonType.OnlyCenter);

                    // ボタンの設定
                    SetButtonActive(ButtonType.OnlyCenter, () =>
                    {
                        // OKコールバックが設定されていない場合はダイアログを閉じる
                        if (okCallback != null) okCallback.Invoke();
                        else
                        {
                            CloseRq();
                            SA.m_SoundManagerCtrl.PlayCommonSE(6);
                        }
                    });
                }
                break;
        }
    }

    /// <summary>
    /// Accessory version: the expiry is always hidden and only the center button is offered. That
    /// button runs closeCallback, or closes the dialog when none is given.
    /// </summary>
    public void Make(AccessoryVO accessoryVO, Action closeCallback = null)
    {
        // Starts unlocked, for the same reason as the item version of Make.
        SetClickLock(false);

        // アイコン
        m_ItemBoxIconCtrl.Make(m_Sq_ItemBoxCtrl, accessoryVO);
        m_ItemBoxIconCtrl.SetIcon();

        // 名前
        m_NameText.text = accessoryVO.accessory_name;

        // 説明文変換
        m_InfoText.text = accessoryVO.accessory_desc;

        // 有効期限非表示
        m_LimitTimeText.SetActive(false);

        // ボタンの画像
        SetButtonImage(ButtonType.OnlyCenter);

        // ボタンの設定
        SetButtonActive(ButtonType.OnlyCenter, () =>
        {
            // 閉じるコールバックが設定されていない場合はダイアログを閉じる
            if (closeCallback != null) closeCallback.Invoke();
            else
            {
                CloseRq();
                SA.m_SoundManagerCtrl.PlayCommonSE(6);
            }
        });
    }

    /// <summary>
    /// クエストキー回復成功.
    /// </summary>
    private void QuestKeySuccess()
    {
        // Closes the item dialog first and then opens the result on the shared common dialog. For
        // example, if quest_key.curr is 5 and max is 5 after recovery, the full-recovery text is
        // chosen. At 3 of 5, or when quest_key is null, the normal completion text is used.
        CloseRq();

        // 見出文の設定
        string messageText = string.Empty;

        // クエストキー
        if (SVO.user_data.quest_key != null)
        {
            // クエストキーが満タン
            if (SVO.user_data.quest_key.curr >= SVO.user_data.quest_key.max)
            {
                // 満タン文言
                messageText = text_mast_Proxy.Get_string("ITEM_BOX_RECOVERY_FULL_COMPLETE");
            }
            else
            {
                // その他
                messageText = text_mast_Proxy.Get_string("ITEM_BOX_RECOVERY_COMPLETE");
            }
        }
        else
        {
            // その他
            messageText = text_mast_Proxy.Get_string("ITEM_BOX_RECOVERY_COMPLETE");
        }

        // メッセージダイアログ表示
        SA.m_CommonDialogCtrl.OpenRq(
            1,
            text_mast_Proxy.Get_string("QUEST_ACT_POINT_RECOVER_TITLE"),
            messageText,
            false,
            string.Empty,
            null,
            true,
            m_OkText,
            () =>
            {
                // The lock is released here rather than when the request returns, so this dialog's
                // buttons stay disabled until the message is dismissed.
                SetClickLock(false);

                SA.m_CommonDialogCtrl.CloseRq();
                SA.m_SoundManagerCtrl.PlayCommonSE(6);
            }
        );
    }

    /// <summary>
    /// クエストキー回復失敗.
    /// </summary>
    private void QuestKeyFailed()
    {
        // アイテムボックスダイアログを閉じる
        CloseRq();

        // エラーメッセージ取得
        string _errorText = internal_app_error_text_Proxy.Get_string(ItemBoxProxy.m_QuestKeyRecovery.GetErrorCode());

        // エラーメッセージが存在するなら
        if (!_errorText.IsNullOrNullStringOrEmpty())
        {
            // メッセージダイアログ表示
            SA.m_CommonDialogCtrl.OpenRq(
                1,
                text_mast_Proxy.Get_string("TEXT_ERROR"),
                _errorText,
                false,
                string.Empty,
                null,
                true,
                m_OkText,
                () =>
                {
                    // This unlock runs only when the error code maps to a text and the message is
                    // dismissed. If there is no text, no message opens and this line does not run.
                    SetClickLock(false);

                    SA.m_CommonDialogCtrl.CloseRq();
                    SA.m_SoundManagerCtrl.PlayCommonSE(6);
                }
            );
        }
    }

    /// <summary>
    /// ボタン用アクション設定
    /// </summary>
    /// <param name="type"></param>
    /// <param name="leftCallBack"></param>
    /// <param name="rightCallBack"></param>
    private void SetButtonActive(ButtonType type, Action leftCallBack, Action rightCallBack = null)
    {
        // In the OnlyCenter layout, leftCallBack goes to the center button and rightCallBack is
        // ignored.
        if (type == ButtonType.OnlyCenter)
        {
            // 真ん中のボタン表示
            m_CenterButton.gameObject.SetActive(true);
            m_LeftButton.gameObject.SetActive(false);
            m_RightButton.gameObject.SetActive(false);

            // 真ん中のボタンのアクション設定
            m_CenterButton.SetOnPointerClickCallback(leftCallBack);
        }
        else if (type == ButtonType.MultiButton)
        {
            // 左右のボタン表示
            m_CenterButton.gameObject.SetActive(false);
            m_LeftButton.gameObject.SetActive(true);
            m_RightButton.gameObject.SetActive(true);

            // 左右のボタンのアクション設定
            m_LeftButton.SetOnPointerClickCallback(leftCallBack);
            // In the MultiButton layout, leftCallBack drives the left button and rightCallBack
            // drives the right button.
            m_RightButton.SetOnPointerClickCallback(rightCallBack);
        }
    }

    /// <summary>
    /// ボタン画像設定.
    /// </summary>
    /// <param name="type"></param>
    /// <param name="leftSprite"></param>
    /// <param name="rightSprite"></param>
    private void SetButtonImage(ButtonType type, Sprite leftSprite = null, Sprite rightSprite = null, bool isCheckRecovery = false)
    {
        // OnlyCenter always uses m_CloseSprite and ignores both sprite arguments.
        if (type == ButtonType.OnlyCenter)
        {
            // 真ん中のボタン閉じるにする
            m_CenterButton.SetImageSprite(m_CloseSprite);
        }
        else if (type == ButtonType.MultiButton)
        {
            // 左右のボタンは指定のボタンにする
            m_LeftButton.SetImageSprite(leftSprite);
            m_RightButton.SetImageSprite(rightSprite);

            // 左のボタンのテキストを「OK」にする
            m_LeftButton.SetTitle(m_OkText);

            // 右側のボタンのテキスト
            if (isCheckRecovery)
            {
                // The quest-key use button shows no text. Every other multi layout shows the
                // drop-location list text, and the left title becomes OK in both cases.
                m_RightButtonText.text = string.Empty;
            }
            else
            {
                m_RightButtonText.text = m_DropLocationListText;
            }
        }
    }

    /// <summary>
    /// 更新処理.
    /// </summary>
    void Update()
    {
        // An open request waits until IsClose is true, so the Open trigger is never set while a
        // close transition is running.
        if (m_OpenRq)
        {
            if (IsClose())
            {
                Open();
                // The flag is cleared right after the trigger is set, so each request fires Open
                // exactly once.
                m_OpenRq = false;
            }
        }

        // A close requested while the dialog is still opening is held until the animator reaches
        // OpenLoop.
        if (m_CloseRq)
        {
            if (IsOpen())
            {
                Close();
                m_CloseRq = false;
            }
        }
    }

    /// <summary>
    /// 開くリクエスト.
    /// </summary>
	public void OpenRq()
    {
        gameObject.SetActive(true);
        // Pushes a back-key handler that closes the dialog. Each CloseRq pops one entry, so open
        // and close calls should pair up to keep the back-key stack balanced.
        SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(() =>
        {
            CloseRq();
            SA.m_SoundManagerCtrl.PlayCommonSE(6);
        });
        // Setting the open flag cancels any pending close, just as CloseRq cancels a pending open,
        // so the latest request wins.
        m_OpenRq = true;
        m_CloseRq = false;
    }

    /// <summary>
    /// 開いているか.
    /// </summary>
    /// <returns></returns>
	public bool IsOpen()
    {
        // While layer 0 is in a transition, the dialog counts as neither open nor closed.
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }

        // Only the OpenLoop state counts as open. Every other state returns false.
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 開く.
    /// </summary>
    private void Open()
    {
        m_Animator.SetTrigger("Open");
    }

    /// <summary>
    /// 閉じるリクエスト.
    /// </summary>
    public void CloseRq()
    {
        // Removes the back-key handler that OpenRq pushed.
        SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
        m_OpenRq = false;
        m_CloseRq = true;
    }

    /// <summary>
    /// 閉じているか.
    /// </summary>
    /// <returns></returns>
	public bool IsClose()
    {
        // ダイアログのアクティブをさせた瞬間にアニメーター設定を実行すると
        // Start以下の初期化処理完了できずエラーが発生していまうため
        // ダイアログが無効な状態ならIsClose() の結果をとりあえずtrueにしておく
        // こうすることで開くリクエストのタイミングで処理開始できないので
        // ダイアログが有効化されOpen()が一回以上実行された後にこの処理が実行される
        if (gameObject.activeSelf == false)
        {
            return true;
        }

        if (m_Animator.IsInTransition(0))
        {
            return false;
        }

        // Only the CloseLoop state counts as closed once the object is active.
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    private void Close()
    {
        m_Animator.SetTrigger("Close");
    }

    /// <summary>
    /// ボタンの多重クリック設定.
    /// </summary>
    /// <param name="enable"></param>
    private void SetClickLock(bool enable)
    {
        // The quest-key handlers read this flag. The three buttons' interactive state is set to
        // the opposite of the flag.
        m_ClickLock = enable;
        m_CenterButton.SetInteractiveExceptColor(!enable);
        m_RightButton.SetInteractiveExceptColor(!enable);
        m_LeftButton.SetInteractiveExceptColor(!enable);
    }
}
