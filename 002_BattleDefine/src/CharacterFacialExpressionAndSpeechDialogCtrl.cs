/*
 * Lets the player choose which trust tier (low, middle or high) drives the viewed character's
 * expression and lines. Awake loads the fixed texts and the four message strings. Init derives the
 * unlocked tier from trust_level with thresholds 20 and 35, redraws the buttons and icons for the
 * caller's current choice, picks the preview message, and wires the callbacks. Each tier button
 * reports its tier number (1 to 3) to the caller, which can then call
 * ChangeOfFacialExpressionIconAndIntimacyButton to redraw and later read GetTrustState.
 * TrustStateCalculation must run before the redraw, because the redraw reads the
 * m_ForTrustStateSave value it sets.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// キャラクターの表情とセリフダイアログコントローラクラス
/// </summary>
public class CharacterFacialExpressionAndSpeechDialogCtrl : BaseDialogCtrl
{
	#region PrivateConst

	/// <summary>
	/// ユーザーの編成信頼度Stateの中級モードの発生条件
	/// </summary>
	private readonly int FACIAL_EXPRESSION_AND_SPEECH_STATE_MIDDLE = 20;

	/// <summary>
	/// 中モードのメッセージ切り替え条件
	/// </summary>
	private readonly int FACIAL_EXPRESSION_AND_SPEECH_STATE_1 = 28;

	/// <summary>
	/// ユーザーの編成信頼度Stateの高レベルモードの発生条件
	/// </summary>
	private readonly int FACIAL_EXPRESSION_AND_SPEECH_STATE_HIGH = 35;

	/// <summary>
	/// 高モードのメッセージ切り替え条件
	/// </summary>
	private readonly int FACIAL_EXPRESSION_AND_SPEECH_STATE_2 = 44;

	/// <summary>
	/// 同レベルのモニクロ変化(Color)※ボタン
	/// </summary>
	private readonly Color TRUST_STATE_ICON_MONOCHROME = new Color32(100, 100, 100, 255);

	#endregion

	#region Enum

	/// <summary>
	/// キャラのStateのEnum
	/// </summary>
	public enum TrustState
	{
		/// <summary>
		/// 低モード
		/// </summary>
		LOW = 1,

		/// <summary>
		/// 中モード
		/// </summary>
		MIDDLE = 2,

		/// <summary>
		/// 高モード
		/// </summary>
		HIGH = 3
	}

	#endregion

	#region SerializeFieldValues

	/// <summary>
	/// Title
	/// </summary>
	[SerializeField]
	private Text m_TitleText;

	/// <summary>
	/// Titleの結合処理　※仕様上、キャラの名前を先に記載＋定型文
	/// </summary>
	private string m_TextForTitleJoin;

	/// <summary>
	/// 本機能の説明Text
	/// </summary>
	[SerializeField]
	private Text m_FunctionDescriptionText;

	/// <summary>
	/// キャラの信頼Stateの任意Text
	/// </summary>
	[SerializeField]
	private Text m_TrustStateSettingText;

	/// <summary>
	/// 動的に変化するMessage(説明Text)
	/// </summary>
	[SerializeField]
	private Text m_DynamicMessageDescriptionText;

	/// <summary>
	/// 動的Messageの本文※上記が説明Text、こっちが実際に画面上に表示されるキャラセリフ
	/// </summary>
	[SerializeField]
	private Text m_DynamicMessageText;

	/// <summary>
	/// ダイアログ本文
	/// </summary>
	private List<string> m_DynamicMessageDescriptionTextList = new List<string>();

	/// <summary>
	/// 表情Button(低・中・高)
	/// </summary>
	[SerializeField]
	private List<ButtonCtrl> m_FacialExpressionAndSpeechButtonControllerList = new List<ButtonCtrl>();
 
	/// <summary>
	/// 本ダイアログを閉じるボタン
	/// </summary>
	[SerializeField]
	private ButtonCtrl m_ClosingButton;

	/// <summary>
	/// 表情レベル再設定ボタン
	/// </summary>
	[SerializeField]
	private ButtonCtrl m_ResetButton;

	/// <summary>
	/// 確認ボタン
	/// </summary>
	[SerializeField]
	private ButtonCtrl m_ConfirmButton;

	/// <summary>
	/// 該当表情レベルのIconImage
	/// </summary>
	[SerializeField]
	private List<Image> m_TrustStateImageList = new List<Image>();

	/// <summary>
	/// 選択時の背景
	/// </summary>
	[SerializeField]
	private RectTransform m_SelectionBackgroundRctTransform;

	/// <summary>
	/// 背景移動用
	/// </summary>
	[SerializeField]
	private List<RectTransform> m_ChangeBackgroundRectTransformList = new List<RectTransform>();

	/// <summary>
	/// 各ステータス設定ボタン(低・中・高)
	/// </summary>
	[SerializeField]
	private List<Sprite> m_ButtonBackgroundSpriteList = new List<Sprite>();

	/// <summary>
	/// モノクロ用
	/// </summary>
	[SerializeField]
	private Material m_MonoMaterial;

	#endregion

	#region PrivateFieldValues

	/// <summary>
	/// ユーザーの選択した信頼度の値を保存しておく
	/// </summary>
	private int m_UserTrustState;

	/// <summary>
	/// 可否判定用に、キャラの信頼値に応じた信頼度の値を保存しておく
	/// </summary>
	private int m_ForTrustStateSave;

	/// <summary>
	/// 現在アプリで使われいてる信頼度の値を保存しておく
	/// </summary>
	private CharacterFacialExpressionAndSpeechDialogCtrl.TrustState m_TrustState;

	#endregion

	#region PrivateMethods

	/// <summary>
	/// initialization　※isinit
	/// </summary>
	protected override void Awake()
	{
		// The base Awake runs first, before any of this dialog's own setup.
		base.Awake();
		//本処理はAwake()で行う(活性化せずに処理を回せる為)

		// text
		this.m_TextForTitleJoin = text_mast_Proxy.Get_string("FACIAL_EXPRESSION_AND_SPEECH_DIALOG_TITLE_TEXT");
		this.m_FunctionDescriptionText.text = text_mast_Proxy.Get_string("FACIAL_EXPRESSION_AND_SPEECH_FUNCTION_DESCRIPTION_TEXT");
		this.m_TrustStateSettingText.text = text_mast_Proxy.Get_string("FACIAL_EXPRESSION_AND_SPEECH_TRUST_STATE_SETTING_TEXT");

		// Stateは固定だからここでやっとくか
		this.m_DynamicMessageDescriptionText.text = text_mast_Proxy.Get_string("FACIAL_EXPRESSION_AND_SPEECH_MESSAGE_DESCRIPTION");
		// The list order is fixed: index 0 is used for low, indices 1 and 2 for middle below or
		// from 28, and index 3 for high below 44. SetDynamicMessage depends on this order.
		this.m_DynamicMessageDescriptionTextList.Add(text_mast_Proxy.Get_string("FACIAL_EXPRESSION_AND_SPEECH_MESSAGE_STATE_1"));
		this.m_DynamicMessageDescriptionTextList.Add(text_mast_Proxy.Get_string("FACIAL_EXPRESSION_AND_SPEECH_MESSAGE_STATE_2"));
		this.m_DynamicMessageDescriptionTextList.Add(text_mast_Proxy.Get_string("FACIAL_EXPRESSION_AND_SPEECH_MESSAGE_STATE_3"));
		this.m_DynamicMessageDescriptionTextList.Add(text_mast_Proxy.Get_string("FACIAL_EXPRESSION_AND_SPEECH_MESSAGE_STATE_4"));
		// Buttons 0, 1 and 2 stand for low, middle and high. Init and the redraw loop rely on this
		// order, so the serialized list needs at least three entries.
		this.m_FacialExpressionAndSpeechButtonControllerList[0].SetTitle(text_mast_Proxy.Get_string("TRUST_STATE_LOW_TEXT"));
		this.m_FacialExpressionAndSpeechButtonControllerList[1].SetTitle(text_mast_Proxy.Get_string("TRUST_STATE_MIDDLE_TEXT"));
		this.m_FacialExpressionAndSpeechButtonControllerList[2].SetTitle(text_mast_Proxy.Get_string("TRUST_STATE_HIGH_TEXT"));
		this.m_ClosingButton.SetTitle(text_mast_Proxy.Get_string("FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CLOSING_BUTTON_TEXT"));
		this.m_ResetButton.SetTitle(text_mast_Proxy.Get_string("FACIAL_EXPRESSION_AND_SPEECH_DIALOG_SETTING_CANCELLATION_BUTTON_TEXT"));
		this.m_ConfirmButton.SetTitle(text_mast_Proxy.Get_string("FACIAL_EXPRESSION_AND_SPEECH_DIALOG_DETERMINING_BUTTON_TEXT"));
	}

	/// <summary>
	/// 動的メッセージUITextの設定
	/// </summary>
	private void SetDynamicMessage()
	{
		// This switches on the tier derived from trust_level, not on the tier the player selected.
		switch (this.m_TrustState)
		{
			case CharacterFacialExpressionAndSpeechDialogCtrl.TrustState.LOW:

				this.m_DynamicMessageText.text = this.m_DynamicMessageDescriptionTextList[0];
				break;

			case CharacterFacialExpressionAndSpeechDialogCtrl.TrustState.MIDDLE:

				// 上限下限で振り分ける
				if (SVO.on_view_chara.trust_level < this.FACIAL_EXPRESSION_AND_SPEECH_STATE_1)
				{
					// The middle tier is split at trust_level 28. For example, 25 shows message
					// index 1 and 30 shows index 2.
					this.m_DynamicMessageText.text = this.m_DynamicMessageDescriptionTextList[1];
				}
				else
				{
					this.m_DynamicMessageText.text = this.m_DynamicMessageDescriptionTextList[2];
				}
				break;

			case CharacterFacialExpressionAndSpeechDialogCtrl.TrustState.HIGH:

				// 上限下限で振り分ける
				if (SVO.on_view_chara.trust_level < this.FACIAL_EXPRESSION_AND_SPEECH_STATE_2)
				{
					// In the high tier, trust below 44 shows message index 3, while 44 or more
					// clears the text.
					this.m_DynamicMessageText.text = this.m_DynamicMessageDescriptionTextList[3];
				}
				else
				{
					this.m_DynamicMessageText.text = string.Empty;
				}
				break;
		}
	}
	#endregion

	#region PublicMethods

	/// <summary>
	/// Get信頼度タイプ
	/// </summary>
	public int GetTrustState
	{
		get
		{
			// Returns the value most recently passed to
			// ChangeOfFacialExpressionIconAndIntimacyButton; 0 means no tier is selected.
			return this.m_UserTrustState;
		}
	}

	/// <summary>
	/// 本ダイアログを起動した時に行われる処理
	/// </summary>
	/// <param name="confirmButtonCallback">確認ボタンを押した時の処理</param>
	/// <param name="closingButtonCallback">閉じるボタンを押した時の処理</param>
	/// <param name="trustStateSettingButtonCallback">各表情を選択したか時の処理</param>
	/// <param name="ResetButtonCallback">表情レベルをリセットするか時の処理</param>
	/// <param name="userTrustState">ロード時のユーザーの要求信頼度Stateの値</param>
	public void Init(System.Action confirmButtonCallback,
		System.Action closingButtonCallback,
		System.Action<int> trustStateSettingButtonCallback,
		System.Action ResetButtonCallback,
		int userTrustState)
	{
		// Titleの設定→※仕様上、キャラの名前を先に記載＋定型文
		this.m_TitleText.text = string.Format("{0}{1}", SVO.on_view_chara.m_chara_mast_VO.chara_name, this.m_TextForTitleJoin);
		
		// それぞれの発生条件をしていするLevelから信頼度Trustの更新
		this.TrustStateCalculation();

		// 信頼度により編成したキャラの表情UIとButtonを更新
		this.ChangeOfFacialExpressionIconAndIntimacyButton(userTrustState);

		// 動的メッセージの設定
		this.SetDynamicMessage();

		///////////////
		// Button系　　
		///////////////

		// 確定ボタン
		this.m_ConfirmButton.SetOnPointerClickCallback(confirmButtonCallback, null);

		// 閉じるボタン
		this.m_ClosingButton.SetOnPointerClickCallback(closingButtonCallback, null);

		// リセットボタン
		this.m_ResetButton.SetOnPointerClickCallback(ResetButtonCallback, null);

		// Stateを設定するRadioButton
		for (int i = 0; i < this.m_FacialExpressionAndSpeechButtonControllerList.Count; ++i)
		{
			// +1して、処理番号を決める(0なし1低2中3高)
			int processNum = i + 1;

			// processNum is declared inside the loop, so each lambda captures its own copy. Button
			// index 1 therefore always reports 2, not the value the loop ended on.
			this.m_FacialExpressionAndSpeechButtonControllerList[i].SetOnPointerClickCallback(() =>
				{
					trustStateSettingButtonCallback(processNum);
				}, null);
		}
	}

	/// <summary>
	/// 信頼度モード全てのコールバックを削除
	/// </summary>
	public void ResetAllButtonCallbackProcessing()
	{
		// Passing null detaches the callbacks from the three fixed buttons.
		this.m_ConfirmButton.SetOnPointerClickCallback(null, null);
		this.m_ClosingButton.SetOnPointerClickCallback(null, null);
		this.m_ResetButton.SetOnPointerClickCallback(null, null);

		for (int i = 0; i < this.m_FacialExpressionAndSpeechButtonControllerList.Count; ++i)
		{
			// The tier buttons are detached as well, so the closures set up in Init no longer run.
			this.m_FacialExpressionAndSpeechButtonControllerList[i].SetOnPointerClickCallback(null, null);
		}
	}

	/// <summary>
	/// それぞれの発生条件をしていするLevelからキャラクターの信頼度Stateの更新
	/// </summary>
	private void TrustStateCalculation()
	{
		// 上下限　最大・最少限度じゃない場合、
		if (SVO.on_view_chara.trust_level < this.FACIAL_EXPRESSION_AND_SPEECH_STATE_MIDDLE)
		{
			// 低
			this.m_ForTrustStateSave = 1;

			// Below 20, the tier is low and the stored tier number is 1, the same as
			// TrustState.LOW's value.
			this.m_TrustState = CharacterFacialExpressionAndSpeechDialogCtrl.TrustState.LOW;
		}
		else if (SVO.on_view_chara.trust_level >= this.FACIAL_EXPRESSION_AND_SPEECH_STATE_MIDDLE)
		{
			// 中
			this.m_ForTrustStateSave = 2;

			// From 20 upward, the tier is first set to middle (2) and may be raised just below.
			this.m_TrustState = CharacterFacialExpressionAndSpeechDialogCtrl.TrustState.MIDDLE;

			// 高
			if (SVO.on_view_chara.trust_level >= this.FACIAL_EXPRESSION_AND_SPEECH_STATE_HIGH)
			{
				this.m_ForTrustStateSave = 3;

				// From 35, the middle result is overwritten with high (3). For example, trust 36
				// ends as HIGH with a saved value of 3.
				this.m_TrustState = CharacterFacialExpressionAndSpeechDialogCtrl.TrustState.HIGH;
			}
		}
	}

	/// <summary>
	/// 選択された表情により、キャラクター表情Iconと信頼度任意Buttonの変化
	/// </summary>
	/// <param name="trustState">ユーザーが選んだ信頼度Stateのそれぞれの値</param>
	public void ChangeOfFacialExpressionIconAndIntimacyButton(int trustState)
	{
		// The selection highlight is shown only for a positive trustState; 0 hides it.
		this.m_SelectionBackgroundRctTransform.gameObject.SetActive(trustState > 0);

		// ユーザー信頼度Stateの値を更新
		this.m_UserTrustState = trustState;

		// Button i stands for tier i + 1. m_TrustStateImageList and
		// m_ChangeBackgroundRectTransformList are read with the same index, so all three lists
		// must line up.
		for (int i = 0; i < this.m_FacialExpressionAndSpeechButtonControllerList.Count; ++i)
		{
			///////////////
			// 表情IconとButton背景系の操作
			///////////////
			
			// ここの数値はTrustStateのEnumの順の値だからいじるとどこかでめちゃくちゃになります
			// +1しない場合は番号が0からはじまる
			if (i + 1 <= this.m_ForTrustStateSave)
			{
				//////////////////////////////////////////
				// Maxのレベルに満たない表示された信頼度の部分 
				//////////////////////////////////////////
				
				// それぞれ満たされてたら色を戻し \ Color指定してあるから戻しが必須です
				this.m_FacialExpressionAndSpeechButtonControllerList[i].SetInteractiveExceptColor(true);
				// Unlocked tiers reset the icon's material and tint. A previous redraw may have
				// greyed the same objects, so this reset is needed.
				this.m_TrustStateImageList[i].material = null;
				this.m_TrustStateImageList[i].color = Color.white;

				// 満たされてる部分の信頼表情Buttonの部分だけtextとそれぞれのIconの色を変えたりしたいからこの部分でif条件分岐
				if (i + 1 == trustState)
				{
					// 独立したか。満たされてるか
					this.m_FacialExpressionAndSpeechButtonControllerList[i].SetInteractiveWithText(2, true);
					// The chosen tier gets background sprite 2, and the highlight moves to that
					// tier's anchor position.
					this.m_FacialExpressionAndSpeechButtonControllerList[i].SetInteractiveExceptColor(false);

					this.m_FacialExpressionAndSpeechButtonControllerList[i].SetImageSprite(this.m_ButtonBackgroundSpriteList[2]);
					this.m_SelectionBackgroundRctTransform.localPosition = this.m_ChangeBackgroundRectTransformList[i].localPosition;
				}
				else
				{
					// 独立してないがgetは出来るState(ここも高LvもButtonColorが暗くなるバグはあったらを考えて残しといた方が良い)
					this.m_FacialExpressionAndSpeechButtonControllerList[i].SetInteractiveWithText(1, true);
					// A tier that is unlocked but not chosen gets background sprite 0.
					this.m_FacialExpressionAndSpeechButtonControllerList[i].SetImageSprite(this.m_ButtonBackgroundSpriteList[0]);
				}
			}
			else
			{
				//////////////////////////////////////////
				// Maxのレベルに達した表示されてない信頼度の部分 
				//////////////////////////////////////////
				
				// ここはひとつ比較して値に満たなく無理やり数値分けしたからモニクロとButtonTextの色の変更のみ
				this.m_FacialExpressionAndSpeechButtonControllerList[i].SetInteractiveExceptColor(false);
				// Tiers above the unlocked one get sprite 1 and the invalid text colours. For
				// example, with 2 unlocked and 1 chosen, button 0 is selected, button 1 is plain
				// and button 2 is locked.
				this.m_FacialExpressionAndSpeechButtonControllerList[i].SetImageSprite(this.m_ButtonBackgroundSpriteList[1]);

				this.m_FacialExpressionAndSpeechButtonControllerList[i].SetTextOutlineColor(OutGameConst.InvalidCollectivelyReceiveColorOutline);
				this.m_FacialExpressionAndSpeechButtonControllerList[i].SetTextColor(OutGameConst.InvalidCollectivelyReceiveColorText);

				// 下のIconはモニクロで表示
				this.m_TrustStateImageList[i].material = this.m_MonoMaterial;
				// The locked tier's icon is drawn with the mono material and a grey tint; the next
				// unlocked redraw clears both.
				this.m_TrustStateImageList[i].color = this.TRUST_STATE_ICON_MONOCHROME;
			}
		}
	}
	#endregion
}
