/*
 * Drives the shared screen header: it binds the menu, return and gold-coin buttons and shows the
 * user name, rank, experience gauge, three currencies, action points and their recovery timer from
 * SVO.user_data. Opening and closing go through an Animator. OpenRq and CloseRq only set request
 * flags, and Update carries them out once the animator has settled in the opposite loop state, so
 * a request made during a transition waits instead of being lost. Init must run before use,
 * because it fetches the Animator, binds the buttons and refreshes every displayed value once.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// ヘッダーのアニメーション・パラメータの変更を担当するクラス
/// </summary>
public class HeaderCtrl : MonoBehaviour
{
    #region SerializeFields

    [SerializeField] Animator m_Animator;                   // アニメータ
    [SerializeField] GameObject m_BGObject;                 // BGのオブジェクト
    [SerializeField] GameObject m_UiObject;                 // Uiのオブジェクト
    [SerializeField] GameObject m_CommonObject;             // 共通のオブジェクト
    [SerializeField] GameObject m_SQObject;                 // SQのオブジェクト
    [SerializeField] ButtonCtrl m_MenuButton;               // メニューボタンのオブジェクト
	[SerializeField] ButtonCtrl m_ReturnButton;             // 戻るボタンのオブジェクト
    [SerializeField] ButtonCtrl m_AddGoldCoinButton;        // ゴールドコイン追加ボタン
    [SerializeField] Text m_TitleName;                      // タイトル名

    // ユーザ情報
    [SerializeField] Text m_UserName;                   // ユーザー名
    [SerializeField] Text m_GoldCoin;                   // ゴールド通貨
    [SerializeField] Text m_SilverCoin;                 // シルバー通貨
    [SerializeField] Text m_CopperCoin;                 // 銅通貨

    [SerializeField] Text m_ActPoint;                   // 残りAP(quest_key)
    [SerializeField] Text m_ActPointPrefix;             // AP プレフィックス
    [SerializeField] RectMaskGaugeCtrl m_ActPointGauge;  // AP ゲージ
    [SerializeField] RectMaskGaugeCtrl m_ActPointOverGauge;  // AP ゲージ

    [SerializeField] Text m_ActPointRecoverTime;        // APが回復するまでの時間
    [SerializeField] Text m_PlayerLvText;               // EXPレベル用テキスト

    [SerializeField] RectMaskGaugeCtrl m_PlayerLvExpGage;// 経験値ゲージ
    [SerializeField] Canvas m_Canvas;
    #endregion

    // 購入サーバーリクエスト用
    ShopIapListDialogCtrl m_ShopIapListDialogCtrl;

    #region Private
    /// <summary>
    /// Pending open and close requests. Setting one clears the other, so only the latest request is
    /// carried out.
    /// </summary>
    bool m_OpenRq;
    bool m_CloseRq;
    BaseDebug m_BaseDebug = new BaseDebug();
    #endregion


    #region MonoBehaviour

    /// <summary>
    /// Awakeをオーバライド
    /// </summary>
    void Awake()
    {
        // Registered on Awake, so other code can reach the header through SA.m_HeaderCtrl even
        // before Init runs.
        SA.m_HeaderCtrl = this;
    }

    #endregion

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init(bool isActiveSQObject = true, bool isActiveGoldButton = true)
    {
        enabled = true;
        // The serialized Animator is replaced with the one on this object, so the header's
        // Animator must sit on its own root.
        m_Animator = GetComponent<Animator>();
        m_Animator.enabled = true;

        if (isActiveSQObject)
        {
            m_SQObject.SetActive(true);
        }
        else
        {
            m_SQObject.SetActive(false);
        }

        //メニューボタンと紐づけ
        m_MenuButton.SetOnPointerClickCallback(SA.m_CommonMenuCtrl.OpenRq);

        if(isActiveGoldButton)
        {
            m_AddGoldCoinButton.gameObject.SetActive(true);
        }
        else
        {
            m_AddGoldCoinButton.gameObject.SetActive(false);
        }
        //ゴールド課金ボタンに課金紐づけ
        m_AddGoldCoinButton.SetOnPointerClickCallback(OnAddGoldCoinButtonCallback);

        m_ActPointPrefix.text = text_mast_Proxy.Get_string("ACT_POINT_PREFIX_TEXT");

        UpdateParameter();
        m_ActPointRecoverTime.gameObject.SetActive((SVO.user_data.quest_key.curr <= SVO.user_data.quest_key.max));

        m_BaseDebug.on = true;
    }


	/// <summary>
	/// Menuボタン
	/// </summary>
	public void SetCallbackMenuButton(Action callback){
		m_MenuButton.SetOnPointerClickCallback (callback);
	}

	/// <summary>
	/// 戻るボタン
	/// </summary>
	public void SetCallbackReturnButton (Action callback) {
		m_ReturnButton.SetOnPointerClickCallback (callback);
	}

    /// <summary>
    /// ゴールドコイン追加ボタン
    /// </summary>
    public void SetCallbackAddGoidCoinButton (Action callback) {
        m_AddGoldCoinButton.SetOnPointerClickCallback(callback);
    }

	/// <summary>
	/// 親の設定
	/// </summary>
	public void SetParent(Transform parent)
	{
		// Passing false keeps the local layout values rather than the world position.
		// UpdateChangedParent then zeroes the offsets so the rect's edges sit on its anchors
		// inside the new parent.
		transform.SetParent (parent, false);
		UpdateChangedParent ();
	}

	/// <summary>
	/// Common_Canvasに戻す。
	/// </summary>
	public void ResetParent()
	{
		// Besides moving the header back, this restores the default bindings: the menu opens the
		// common menu, the gold button opens the shop and the return button is cleared. This
		// undoes callbacks set while the header belonged to another screen.
		SetParent (SA.m_CommonCanvasCtrl.GetHeaderParent());
		UpdateChangedParent ();
		SetInteractiveHeaderButtons (true);
		m_MenuButton.SetOnPointerClickCallback(SA.m_CommonMenuCtrl.OpenRq);
		m_AddGoldCoinButton.SetOnPointerClickCallback(OnAddGoldCoinButtonCallback);
		m_ReturnButton.SetOnPointerClickCallback(null); 
	}

	/// <summary>
	/// headerを変更した際は呼ぶように
	/// </summary>
	public void UpdateChangedParent()
	{
		var _rect = GetComponent<RectTransform> ();
		// With both offsets at zero, the rect's edges coincide with its anchors. Scale is reset so
		// a scaled former parent leaves no trace.
		_rect.offsetMin = Vector2.zero;
		_rect.offsetMax = Vector2.zero;
		_rect.anchoredPosition = Vector2.zero;
		_rect.localScale = Vector3.one;
	}

	/// <summary>
	/// ヘッダー自体のデプスを設定
	/// </summary>
	public void SetDepthUI(int depth){

	}

	/// <summary>
	/// ヘッダーのボタン(メニュー,戻る、課金)の有効化/無効化
	/// </summary>
	/// <param name="enable">どっち</param>
	public void SetInteractiveHeaderButtons (bool enable) {
		// This variant leaves the button colors alone. The color-changing variant below uses
		// SetInteractiveExceptColor for the gold button only.
		m_MenuButton.SetInteractiveNoChangeColor (enable);
		m_ReturnButton.SetInteractiveNoChangeColor (enable);
		m_AddGoldCoinButton.SetInteractiveNoChangeColor (enable);
	}

	/// <summary>
	/// ヘッダーのボタン(メニュー,戻る、課金)の有効化/無効化　色付きが変わるよ
	/// </summary>
	/// <param name="enable">どっち</param>
	public void SetInteractiveHeaderButtonsWithColorChange(bool enable){
		m_MenuButton.SetInteractive (enable);
		m_ReturnButton.SetInteractive (enable);
		m_AddGoldCoinButton.SetInteractiveExceptColor (enable);
	}

    /// <summary>
    /// 画面更新のUpdate代わりの更新処理
    /// </summary>
    public void UpdateParameter()
    {
        UpdateUserName();
        UpdateUserRank();
        UpdateExpGauge();
        UpdateGoldCoin();
        UpdateSilverCoin();
        UpdateCopperCoin();
        // The action points are drawn before the recovery timer, whose callback can redraw them
        // again.
        UpdateActPoint();
        UpdateActRecoverTime();
    }

    /// <summary>
    /// Update関数
    /// </summary>
    void Update()
    {
        // アニメーション情報
        if (this.m_OpenRq && this.IsClose())
        {
            this.Open();
            this.m_OpenRq = false;
        }
        if (this.m_CloseRq && this.IsOpen())
        {
            this.Close();
            this.m_CloseRq = false;
        }

        // The recovery countdown is refreshed every frame, but only while the header is fully
        // open.
        if (IsOpen())
        {
            UpdateActRecoverTime();
        }
    }

    /// <summary>
    /// 開く要求
    /// </summary>
    public void OpenRq()
    {
        this.m_OpenRq = true;
        this.m_CloseRq = false;
    }

    /// <summary>
    /// 開いているか
    /// </summary>
    /// <returns>開いているか</returns>
    public bool IsOpen()
    {
        // During a transition neither IsOpen nor IsClose returns true, which is what holds pending
        // requests until the animation settles.
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 開く
    /// </summary>
    public void Open()
    {
        // The object is activated before the trigger, because an inactive object's Animator does
        // not run and could not play the Open state.
        gameObject.SetActive(true);
        m_Animator.SetTrigger("Open");

        //表示する際にパラメータ更新
        UpdateParameter();
    }

    /// <summary>
    /// 閉じる要求
    /// </summary>
    public void CloseRq()
    {
        this.m_OpenRq = false;
        this.m_CloseRq = true;
    }

    /// <summary>
    /// 閉じているか
    /// </summary>
    /// <returns>閉じているかどうか</returns>
    public bool IsClose()
    {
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

    /// <summary>
    /// 閉じる
    /// </summary>
    public void Close()
    {
        // The object is not deactivated here; it stays active in the closed loop state, which is
        // what IsClose checks.
        m_Animator.SetTrigger("Close");
    }

    /// <summary>
    /// パネル名を変更する
    /// </summary>
    public void SetTitleName(string TitleName, bool isLongWidth = false)
    {
        // Only the width is replaced, with one of two constant widths. The height of the title
        // rect is kept.
        Vector2 rectTransform = m_TitleName.rectTransform.sizeDelta;

        if (isLongWidth)
        {
            rectTransform.x = OutGameConst.headerTitleLongWidth;
        }
        else
        {
            rectTransform.x = OutGameConst.headerTitleDefaultWidth;
        }

        m_TitleName.rectTransform.sizeDelta = rectTransform;

        m_TitleName.text = TitleName;
    }

    /// <summary>
    /// ゴールドマネータップしたとき
    /// </summary>
    public void OnAddGoldCoinButtonCallback()
    {
        // While this server flag is set, an error dialog opens instead of the shop.
        if (SVO.common_defines.is_obt_progress)
        {
            SA.m_CommonDialogCtrl.OpenShopOBTError(null);
            return;
        }

        //Touchマスク
        SA.m_CommonCanvasCtrl.SetActiveTouchMask(true);
        SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.SHOP_DIALOG, null);

        // Records the coin-button tap under this key in the log manager.
        SA.m_HadoopLogManager.Add("HEADER_CLICK_COIN");
    }


    /// <summary>
    /// UserDataの名前を表示
    /// </summary>
    public void UpdateUserName()
    {
        m_UserName.text = SVO.user_data.user_name;
    }

    /// <summary>
    /// UserDataのランクを表示
    /// </summary>
    public void UpdateUserRank()
    {
        m_PlayerLvText.text = "" + SVO.user_data.rank;
    }

    /// <summary>
    /// UserDataから経験値を計算して表示
    /// </summary>
    public void UpdateExpGauge()
    {
        float fillRate = 0;
        long now, next;
        // Only the fill rate drives the gauge; the current and next experience values are
        // discarded.
        SVO.user_data.GetUserNowExpAndNextExp(out now, out next, out fillRate);
        m_PlayerLvExpGage.SetGaugeRate(fillRate);
    }

    /// <summary>
    /// ゴールドコイン情報表示
    /// </summary>
    public void UpdateGoldCoin()
    {
        m_GoldCoin.text = NumberExtension.ToStringNumberDigit(SVO.user_data.gold_coin,6);
    }

    /// <summary>
    /// シルバーコイン情報表示
    /// </summary>
    public void UpdateSilverCoin()
    {
        m_SilverCoin.text = NumberExtension.ToStringNumberDigit(SVO.user_data.silver_coin,6);
    }

    /// <summary>
    /// 銅通貨情報表示
    /// </summary>
    public void UpdateCopperCoin()
    {
        m_CopperCoin.text = NumberExtension.ToStringNumberDigit (OutGameUtility.GetDispCopperCoin (SVO.user_data.copper_coin),OutGameConst.CopperStringLength);
    }

    /// <summary>
    /// スタミナ情報表示
    /// </summary>
    public void UpdateActPoint()
    {
        // If there is no action-point data, the text and gauges keep their previous values.
        if (SVO.user_data.quest_key != null)
        {
            int current = SVO.user_data.quest_key.curr;
            int max = SVO.user_data.quest_key.max;
            // Over the maximum, the number turns yellow, the main gauge is full and the overflow
            // gauge shows the excess relative to max. Example: 150/100 gives an overflow rate of
            // 0.5. At 40/100 the main gauge is 0.4 and the overflow gauge is 0.
            if (current > max)
            {
                m_ActPoint.text = "<color=yellow>" + current + "</color><size=20>/" + max + "</size>";
                m_ActPointGauge.SetGaugeRate(1f);
                m_ActPointOverGauge.SetGaugeRate((float)(current - max) / (float)max);
            }
            else
            {
                m_ActPoint.text = current + "<size=20>/" + max + "</size>";
                m_ActPointOverGauge.SetGaugeRate(0);
                m_ActPointGauge.SetGaugeRate((float)current / (float)max);
            }
        }
    }

    /// <summary>
    /// スタミナ情報表示
    /// </summary>
    public void UpdateActRecoverTime()
    {
        if (SVO.user_data.quest_key == null)
        {
            return;
        }
        int current = SVO.user_data.quest_key.curr;
        int max = SVO.user_data.quest_key.max;
        // At or above the maximum there is nothing to recover, so the timer is hidden.
        if (current >= max)
        {
            //最大値以上なら表示させない
            m_ActPointRecoverTime.gameObject.SetActive(false);
            return;
        }
        // The callback passed in redraws the action-point text and gauges; when it runs is decided
        // by UpdateNextRecoverTime.
        TimeSpan timeSpan = SVO.user_data.quest_key.UpdateNextRecoverTime(
            () =>
            {
                this.UpdateActPoint();
            }
        );
        m_ActPointRecoverTime.gameObject.SetActive(true);
        // Shown as two-digit minutes and seconds. Example: 4 minutes 7 seconds becomes "04:07".
        m_ActPointRecoverTime.text = string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
    }

    /// <summary>
    /// UIの表示,非表示切り替え
    /// </summary>
    /// <param name="isActive">表示するかどうか</param>
    public void SetActiveUiObject(bool isActive)
    {
        m_UiObject.SetActive(isActive);
    }

    /// <summary>
    /// SQオブジェクトの表示,非表示切り替え
    /// </summary>
    /// <param name="isActive">表示するかどうか</param>
    public void SetActiveSQObject(bool isActive)
    {
        m_SQObject.SetActive(isActive);
    }

    /// <summary>
    /// 共通オブジェクトの表示,非表示切り替え
    /// </summary>
    /// <param name="isActive">表示するかどうか</param>
    public void SetActiveCommonObject(bool isActive)
    {
        m_CommonObject.SetActive(isActive);
    }

    /// <summary>
    /// BGオブジェクトの表示,非表示切り替え
    /// </summary>
    /// <param name="isActive">表示するかどうか</param>
    public void SetActiveBgObject(bool isActive)
    {
        m_BGObject.SetActive(isActive);
    }

    public void SetActiveMenuButton(bool isActive)
    {
        m_MenuButton.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// EngineHowToPlayの最終表示座標用を吐く。
    /// </summary>
    public Vector3 GetMenuButtonPosition()
    {
        // This is a world-space position, not one local to the header.
        return m_MenuButton.transform.position;
    }

    /// <summary>
    /// EngineHowToPlayの最終表示座標用を吐く。
    /// </summary>
    public GameObject GetObjectWithMenuButton()
    {
        return m_MenuButton.gameObject;
    }
}
