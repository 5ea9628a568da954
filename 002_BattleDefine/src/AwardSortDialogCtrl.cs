/*
 * Holds the award list's sort choice and rarity filter in a dialog whose opening and closing are
 * driven by an Animator. The sort choice is a single SORT_KIND mirrored by three checkboxes,
 * exactly one of which is on. The filter is a bit set of four rarity flags, each toggled together
 * with its own checkbox. Open and close requests are stored and acted on in Update only once the
 * animator rests in the opposite loop state, so a request made mid-animation waits instead of
 * firing a trigger early. Callers attach decision and close handlers and read sortKind and
 * CheckBoxFlg to apply the choices.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 表彰ソートダイアログのCtrl.
/// </summary>
public class AwardSortDialogCtrl : BaseDialogCtrl
{

	/// <summary>
	/// Each rarity is its own bit, so any mix fits in one value; for example, bronze and gold give
	/// 1|4 = 5, and all four give 15.
	/// </summary>
	[Flags]
	public enum CHECKBOX_FLAG
	{
		NONE = 0,
		RARITY_BRONZE = (1 << 0),	// ブロンズ
		RARITY_SILVER = (1 << 1),	// シルバー
		RARITY_GOLD = (1 << 2),		// ゴールド
		RARITY_PLATINUM = (1 << 3), // プラチナ
	}

	[SerializeField]
	private ButtonCtrl m_DecisionButton;	// 決定ボタン.

	[SerializeField]
	private ButtonCtrl m_CloseButton;       // 閉じるボタン.

	[SerializeField]
	private ButtonCtrl m_ResetButton;       // リセットボタン.

	[SerializeField]
	private CheckBoxCtrl m_RarityOrderCheckBox;     // レアリティチェックボックス.

	[SerializeField]
	private Text m_RarityOrderCheckBoxText; // レアリティのテキスト.

	[SerializeField]
	private CheckBoxCtrl m_GetTimeOrderCheckBox;	// 取得時間チェックボックス.

	[SerializeField]
	private Text m_GetTimeOrderCheckBoxText; // 取得時間テキスト.

	[SerializeField]
	private CheckBoxCtrl m_NameOrderCheckBox;  // 名前チェックボックス.

	[SerializeField]
	private Text m_NameOrderCheckBoxText;  // 名前テキスト.

	[SerializeField]
	private CheckBoxCtrl m_PlatinumFilterCheckBox;  // プラチナチェックボックス.

	[SerializeField]
	private CheckBoxCtrl m_GoldFilterCheckBox;  // ゴールドチェックボックス.

	[SerializeField]
	private CheckBoxCtrl m_SilverFilterCheckBox;    // シルバーチェックボックス.

	[SerializeField]
	private CheckBoxCtrl m_BronzeFilterCheckBox; // ブロンズチェックボックス.

	[SerializeField]
	private Animator m_Animator;    // アニメータ.

	AwardConst.SORT_KIND m_SortKind;	 // ソート方法.

	CHECKBOX_FLAG m_CheckBoxFlg;	 // チェックフラグ.

	/// <summary>
	/// Set by OpenRq or CloseRq and cleared in Update only when the matching trigger fires; each
	/// request clears the other, so only the latest request is kept.
	/// </summary>
	bool m_OpenRq;	// 表示リクエスト.

	bool m_CloseRq;	// 非表示リクエスト.

	protected override void Awake()
	{
		base.Awake();

		// Sets the defaults the checkboxes and flags start from; the reset button calls Init again
		// later.
		Init();

		// ボタン関係の初期化.
		m_ResetButton.SetOnPointerClickCallback(OnResetButtonCallback);
		m_RarityOrderCheckBox.SetButtonClickCallback(OnRarityCheckBoxButtonCallback);
		m_GetTimeOrderCheckBox.SetButtonClickCallback(OnGetTimeCheckBoxButtonCallback);
		m_NameOrderCheckBox.SetButtonClickCallback(OnNameCheckBoxButtonCallback);
		m_PlatinumFilterCheckBox.SetButtonClickCallback(OnPlatinumCheckBoxButtonCallback);
		m_GoldFilterCheckBox.SetButtonClickCallback(OnGoldCheckBoxButtonCallback);
		m_SilverFilterCheckBox.SetButtonClickCallback(OnSilverCheckBoxButtonCallback);
		m_BronzeFilterCheckBox.SetButtonClickCallback(OnBronzeCheckBoxButtonCallback);

		// テキストの設定.
		m_RarityOrderCheckBoxText.text = text_mast_Proxy.Get_string("AWARD_SORT_RARITY");
		m_GetTimeOrderCheckBoxText.text = text_mast_Proxy.Get_string("AWARD_SORT_GET_TIME");
		m_NameOrderCheckBoxText.text = text_mast_Proxy.Get_string("AWARD_SORT_NAME");
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	void Init()
	{
		// Restores both the all-rarities filter (flags 15) and the rarity sort, and turns every
		// filter checkbox on so the UI matches the flags.
		m_CheckBoxFlg = CHECKBOX_FLAG.NONE;

		m_CheckBoxFlg |= CHECKBOX_FLAG.RARITY_BRONZE;
		m_CheckBoxFlg |= CHECKBOX_FLAG.RARITY_SILVER;
		m_CheckBoxFlg |= CHECKBOX_FLAG.RARITY_GOLD;
		m_CheckBoxFlg |= CHECKBOX_FLAG.RARITY_PLATINUM;

		// デフォルトソートを設定.
		m_SortKind = AwardConst.SORT_KIND.RARITY;
		SortCheckBoxUpdate();

		// 全部のチェックボックスをON.
		m_PlatinumFilterCheckBox.SetOn(true);
		m_GoldFilterCheckBox.SetOn(true);
		m_SilverFilterCheckBox.SetOn(true);
		m_BronzeFilterCheckBox.SetOn(true);

	}

	/// <summary>
	/// ソースフラグに比較フラグが含まれているかどうかを調べる.
	/// </summary>
	/// <returns>ソースフラグに比較フラグが全て含まれていればtrue、そうでなければfalse.</returns>
	/// <param name="sourceFlag">Source flag.</param>
	/// <param name="compareFlag">Compare flag.</param>
	public static bool IsHasFlag(CHECKBOX_FLAG sourceFlag, CHECKBOX_FLAG compareFlag)
	{
		// ビット演算は優先順位が低いために必ず括弧で囲む。
		return (sourceFlag & compareFlag) == compareFlag;
	}

	/// <summary>
	/// 現在のフラグにフラグを追加.
	/// </summary>
	/// <param name="flag">加えたいフラグ.</param>
	void AddFlag(CHECKBOX_FLAG flag)
	{
		// OR only adds bits; adding a bit that is already set changes nothing.
		m_CheckBoxFlg |= flag;
	}

	/// <summary>
	/// 現在のフラグからフラグを取り除く.
	/// </summary>
	/// <param name="flag">取り除くのフラグ.</param>
	void RemoveFlag(CHECKBOX_FLAG flag)
	{
		// AND with the complement clears only the given bits; for example, 15 & ~4 = 11 removes
		// gold and keeps the rest.
		m_CheckBoxFlg &= ~flag;
	}

	/// <summary>
	/// フラグがあるかどうかによって、有ったら削除して、なかったら追加して
	/// の様な、スイッチのセットを施す.
	/// </summary>
	/// <param name="flag">フラグ.</param>
	void SetFlag(CHECKBOX_FLAG flag)
	{
		// Acts as a toggle: with flags 15, SetFlag(RARITY_GOLD) gives 11, and a second call gives
		// 15 again. A multi-bit argument that is only partly present has its missing bits added
		// rather than removed.
		if (!IsHasFlag(m_CheckBoxFlg, flag))
		{
			AddFlag(flag);
		}
		else
		{
			RemoveFlag(flag);
		}
	}

	void Update()
	{
		// Open fires only from a settled "CloseLoop" state; otherwise the request stays pending
		// and is checked again next frame.
		if (m_OpenRq && IsClose( ))
		{
			Open();
			m_OpenRq = false;
		}

		// Close likewise waits until the animator rests in "OpenLoop".
		if(m_CloseRq && IsOpen( ))
		{
			Close( );
			m_CloseRq = false;
		}
	}

	/// <summary>
	/// 開く事をリクエスト.
	/// </summary>
	public void OpenRq()
	{
		// Activates the object so that Update runs and can service the request; CloseRq does not
		// deactivate it.
		gameObject.SetActive(true);
		m_OpenRq = true;
		m_CloseRq = false;
	}

	/// <summary>
	/// 開いているかどうか.
	/// </summary>
	/// <returns>開いていたらtrue.</returns>
	public bool IsOpen( )
	{
		// While layer 0 is blending between states, neither IsOpen nor IsClose is true, so Update
		// waits until the transition ends.
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}

		// Only the "OpenLoop" state on layer 0 counts as open.
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 開く.
	/// </summary>
	public void Open()
	{
		// SE再生.
		SA.m_SoundManagerCtrl.PlayCommonSE(5);

		// The animator reaches its open state later; IsOpen reports when it has arrived.
		m_Animator.SetTrigger("Open");
	}

	/// <summary>
	/// 閉じる事をリクエスト.
	/// </summary>
	public void CloseRq( )
	{
		// Cancels any pending open, so a quick open-then-close ends closed.
		m_OpenRq = false;
		m_CloseRq = true;
	}

	/// <summary>
	/// 閉じているかどうか.
	/// </summary>
	/// <returns>閉じていたらtrue.</returns>
	public bool IsClose( )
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
	/// 閉じる.
	/// </summary>
	public void Close()
	{
		m_Animator.SetTrigger("Close");
	}

	/// <summary>
	/// 決定ボタンのコールバック設定.
	/// </summary>
	/// <param name="callback">コールバック.</param>
	public void SetOnDecisionButtonCallback(Action callback)
	{
		// The dialog does not apply the choices itself; the caller's callback is expected to read
		// sortKind and CheckBoxFlg.
		m_DecisionButton.SetOnPointerClickCallback(callback);
	}

	/// <summary>
	/// リセットボタンのコールバック.
	/// </summary>
	void OnResetButtonCallback()
	{
		// SE再生.
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
		// Resetting restores the defaults but does not invoke the decision callback, so the caller
		// sees the new values only when it reads them.
		Init();
	}

	/// <summary>
	/// 閉じるボタンのコールバック設定.
	/// </summary>
	/// <param name="callback">コールバック.</param>
	public void SetOnCloseButtonCallback(Action callback)
	{
		m_CloseButton.SetOnPointerClickCallback(callback);
	}

	/// <summary>
	/// ソート用のチェックボックスの更新.
	/// </summary>
	void SortCheckBoxUpdate()
	{
		// All three are cleared first so that exactly one ends on; a SORT_KIND outside the three
		// cases leaves none on.
		m_RarityOrderCheckBox.SetOn(false);
		m_GetTimeOrderCheckBox.SetOn(false);
		m_NameOrderCheckBox.SetOn(false);

		switch (m_SortKind)
		{
			case AwardConst.SORT_KIND.RARITY:
				m_RarityOrderCheckBox.SetOn(true);
				break;
			case AwardConst.SORT_KIND.GET_TIME:
				m_GetTimeOrderCheckBox.SetOn(true);
				break;
			case AwardConst.SORT_KIND.NAME:
				m_NameOrderCheckBox.SetOn(true);
				break;
		}
	}

	/// <summary>
	/// レアリティチェックボックスが押されたらにコールバック時、.
	/// </summary>
	void OnRarityCheckBoxButtonCallback()
	{
		// SE再生.
		SA.m_SoundManagerCtrl.PlayCommonSE(4);

		// ソート方法の設定後、更新.
		m_SortKind = AwardConst.SORT_KIND.RARITY;
		// Selecting the current kind again keeps it, so at least one sort box stays on.
		SortCheckBoxUpdate();
	}

	/// <summary>
	/// 取得時間チェックボックスが押されたらにコールバック時、.
	/// </summary>
	void OnGetTimeCheckBoxButtonCallback()
	{
		// SE再生.
		SA.m_SoundManagerCtrl.PlayCommonSE(4);

		// ソート方法の設定後、更新.
		m_SortKind = AwardConst.SORT_KIND.GET_TIME;
		SortCheckBoxUpdate();
	}

	/// <summary>
	/// 名前チェックボックスが押されたらにコールバック時、.
	/// </summary>
	void OnNameCheckBoxButtonCallback()
	{
		// SE再生.
		SA.m_SoundManagerCtrl.PlayCommonSE(4);

		// ソート方法の設定後、更新.
		m_SortKind = AwardConst.SORT_KIND.NAME;
		SortCheckBoxUpdate();
	}

	/// <summary>
	/// プラチナチェックボックスが押されたらにコールバック時、.
	/// </summary>
	void OnPlatinumCheckBoxButtonCallback()
	{
		// SE再生.
		SA.m_SoundManagerCtrl.PlayCommonSE(4);

		//チェックボックスの切り替え.
		m_PlatinumFilterCheckBox.ToggleOnOff();

		//フラグをプラチナ状態で切り替え.
		SetFlag(CHECKBOX_FLAG.RARITY_PLATINUM);
	}

	/// <summary>
	/// ゴールドチェックボックスが押されたらにコールバック時、.
	/// </summary>
	void OnGoldCheckBoxButtonCallback()
	{
		// SE再生.
		SA.m_SoundManagerCtrl.PlayCommonSE(4);

		//チェックボックスの切り替え.
		m_GoldFilterCheckBox.ToggleOnOff();

		//フラグをゴールド状態で切り替え.
		SetFlag(CHECKBOX_FLAG.RARITY_GOLD);
	}

	/// <summary>
	/// シルバーチェックボックスが押されたらにコールバック時、.
	/// </summary>
	void OnSilverCheckBoxButtonCallback()
	{
		// SE再生.
		SA.m_SoundManagerCtrl.PlayCommonSE(4);

		//チェックボックスの切り替え.
		m_SilverFilterCheckBox.ToggleOnOff();

		//フラグをシルバー状態で切り替え.
		SetFlag(CHECKBOX_FLAG.RARITY_SILVER);
	}

	/// <summary>
	/// ブロンズチェックボックスが押されたらにコールバック時、.
	/// </summary>
	void OnBronzeCheckBoxButtonCallback()
	{
		// SE再生.
		SA.m_SoundManagerCtrl.PlayCommonSE(4);

		//チェックボックスの切り替え.
		m_BronzeFilterCheckBox.ToggleOnOff();

		//フラグをブロンズ状態で切り替え.
		SetFlag(CHECKBOX_FLAG.RARITY_BRONZE);
	}

	/// <summary>
	/// ソート方法.
	/// </summary>
	public AwardConst.SORT_KIND sortKind
	{
		// A value that can be passed straight to AwardSortMethods.Sort.
		get { return m_SortKind; }
	}

	/// <summary>
	/// フラグ取得.
	/// </summary>
	public CHECKBOX_FLAG CheckBoxFlg
	{
		// 15 means all four rarities are selected; 0 means none are.
		get { return m_CheckBoxFlg; }
	}

}
