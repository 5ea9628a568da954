/*
 * Runs the character revise screen as a state machine that advances one step per frame. The
 * character state calls OnUpdate with the current CharacterInfo_Common.MODE, and each case does
 * one step and writes the next mode back to m_CharacterInfo_Common.mode. Button, icon and dialog
 * callbacks do no work themselves: they take the shared clickLock, store the selection in fields
 * such as m_SelectSoulRelease, m_ReviseSheetID or m_SelectRankupType, and switch the mode so the
 * next OnUpdate picks it up. Server requests go through CharaProxy and DropProxy, and each API
 * loop mode polls m_callback_task_finish before it reads the status code. m_SoulSheetList, filled
 * by ReviseCheckCallback, is the local copy of sheets that the revise, rank-up and completion
 * steps patch and pass to the carousel, the counter and the lower-left info panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// 巫剣強化画面 -Revise-
public class SQ_CharacterInfo_Revise : SQ_CharacterInfo_Base
{


	/// <summary>
	/// Soul choice made in the SR rank-up dialog. The rank-up request sends
	/// OutGameConst.charaSoulID only for SR; any other value, including the initial CLOSE left in
	/// place when that dialog is skipped, sends charaSpecialSoulID and builds the sheet dialog with
	/// CharaSoulType.UR. CLOSE also makes the SR dialog close step return to input without opening
	/// the sheet dialog.
	/// </summary>
	private enum SelectRankup
	{
		SR,
		UR,
		CLOSE
	}

	/// <summary>
	/// Carousel of soul sheets, one page per sheet in m_SoulSheetList order. Its scrollRect is
	/// disabled at the start of each dialog, API or effect sequence, and each branch that returns
	/// to input re-enables it.
	/// </summary>
	[SerializeField]
	private CharacterReviseCarouselScroll m_CharacterReviseCarouselScroll;

	/// <summary>
	/// Counter panel. Make builds it from m_SoulSheetList and UpdateInfo refreshes it. It is the
	/// only panel the fade-out step waits on before the first revise check.
	/// </summary>
	[SerializeField]
	private CharacterReviseNumCtrl m_CharacterReviseNumCtrl;


	/// <summary>
	/// Effect created on the tapped icon after a revise succeeds on a normal (non-special) sheet.
	/// The wait loop polls its isCompleteAnimation, and the whiteout time measured from its start
	/// decides when the icon is switched to released.
	/// </summary>
	[SerializeField]
	private CharacterReviseEffectCtrl m_CharacterReviseEffectCtrl;

	/// <summary>
	/// Effect played when a normal sheet has every soul released. After it, the completion reward
	/// dialog opens.
	/// </summary>
	[SerializeField]
	private CharacterReviseEffectCtrl m_CharacterReviseCompleteSheetEffectCtrl;

	// シート解放直後の演出
	[SerializeField]
	private CharacterReviseEffectCtrl m_CharacterReviseOpenSpecialSheetEffectCtrl;

	// 極強化演出：パネル1段階目バック
	[SerializeField]
	private CharacterReviseEffectCtrl m_CharacterRevisePanel1EffectCtrl;

	// 極強化演出：パネル2段階目バック
	[SerializeField]
	private CharacterReviseEffectCtrl m_CharacterRevisePanel2EffectCtrl;

	// 極強化演出：パネル2段階目フロント
	[SerializeField]
	private CharacterReviseEffectCtrl m_CharacterRevisePanel2FrontEffectCtrl;

	// 極強化演出：パネル3段階目バック
	[SerializeField]
	private CharacterReviseEffectCtrl m_CharacterRevisePanel3EffectCtrl;

	// 極強化演出：パネル3段階目フロント
	[SerializeField]
	private CharacterReviseEffectCtrl m_CharacterRevisePanel3FrontEffectCtrl;

	// 極強化演出：パネル3段階目後
	[SerializeField]
	private CharacterReviseEffectCtrl m_CharacterRevisePanel3BackEffectCtrl;

	// 極強化コンプリート演出：シート
	[SerializeField]
	private CharacterReviseEffectCtrl m_CompleteSpecialSheetBackEffectCtrl;

	// 極強化コンプリート演出：シートフロント
	[SerializeField]
	private CharacterReviseEffectCtrl m_CompleteSpecialSheetFrontEffectCtrl;

	// 極強化コンプリート済み：花弁エフェクト
	[SerializeField]
	private GameObject m_CharacterReviseCompleteSpecialSheetPetalEffect;

	// 極強化コンプリート光エフェクト
	[SerializeField]
	private ParticleSystem m_CharacterReviseCompleteSpecialSheetLightEffect;

	// 極強化コンプリート演出：ボタン
	[SerializeField]
	private ButtonCtrl m_CompleteSpecialSheetButton;


	/// <summary>
	/// Result dialog shared by three outcomes: revise result (SetupRevise), rank-up result
	/// (SetupRankup) and sheet completion reward (SetupCompleteItem). Each setup also replaces its
	/// button callback, so the setup made last decides which close mode the button leads to.
	/// </summary>
	[SerializeField]
	private CharacterInfoProductionDialogCtrl m_CharacterInfoProductionDialogCtrl;

	/// <summary>
	/// Tap prompt. It is shown only while the special sheet completion effect loops, and
	/// OnClickCompleteSpecialSheetButton hides it again.
	/// </summary>
	[SerializeField]
	private GameObject m_NextTapButton;

	/// <summary>
	/// Overlay that is active while the special sheet page is added and its opening effect plays.
	/// The open effect loop turns it off when the animation ends.
	/// </summary>
	[SerializeField]
	private GameObject m_ScrollFilter;

	// ドロップ獲得場所ダイアログ
	private DropLocationListDialog m_DropLocationDialog;

	// 強化素材取得ダイアログ.
	private ItemBoxDialog m_ReviseMaterialDialog;

	// 解放するシートID
	private int m_ReviseSheetID = 0;

	// 選択した強化ソウル
	private SoulSheetVO.SoulRelease m_SelectSoulRelease;

	// 選択したアイコン情報
	private CharacterReviseIconCtrl m_SelectReviseIconCtrl;

	// シートリストが更新されたら随時更新される
	private List<SoulSheetVO> m_SoulSheetList;

	// 強化成功保持フラグ
	private bool m_IsSuccessRevise = false;

	// ランクアップ成功保持フラグ
	private bool m_IsSuccessSheet = false;

	// 演出中の更新処理を実行済みか
	private bool m_IsReviseIconUpdate = false;

	// 演出開始からの経過時間
	private float m_ReviseFrameCount = 0.0f;

	// 再生するボイスのキー
	private string voiceKey;

	// ボイス遅延再生するコルーチン
	private IEnumerator m_DelayMethod;

	/// <summary>
	/// Soul item id sent with the last rank-up request. It is kept so the success log can report
	/// which soul was spent.
	/// </summary>
	private string m_SoulID;

	// 極シート開放後～コンプリート演出までの各演出の開始時間
	private float m_SpecialSheetOpenStartTime = 0.15f;
	/// <summary>
	/// Seconds after the special completion effects start before the light particles are started.
	/// </summary>
	private float m_SpecialCompleteLightEffectStartTime = 1.0f;

	public string m_TitleCharacterRevise = string.Empty;

	/// <summary>
	/// -1 means the normal icon effect is playing. 0, 1 and 2 select the special panel effect set
	/// (release stages 1–2, 3–4 and 5) that the wait loop polls. The loop sets it back to -1 once
	/// that set finishes.
	/// </summary>
	private int m_SpecialEffectReviseIndex = -1;
	
	// 選択させたランクアップ種類
	private SelectRankup m_SelectRankupType = SelectRankup.CLOSE;

	// ダイアログボタンのコールバック
	private System.Action[] m_ButtonCallbacks = new System.Action[3];
	// ダイアログボタンのテキスト
	private string[] m_ButtonTitles = new string[3];

	// 表示されているキャラID
	private string m_ViewCharaId = string.Empty;

	// ドロップ獲得場所取得用DropId
	private string m_SearchDropId = string.Empty;

	// 全ゲームオブジェクトの削除とコントローラーの削除処理
	public override void AllDestroyGameObjectAndCtrl()
	{
		// Each reference is destroyed only when it is still set, and is then nulled. Running this
		// again, for example from OnDestroy after an explicit call, therefore finds nothing left
		// to destroy.
		if (m_CharacterReviseCarouselScroll != null)
		{
			Destroy(m_CharacterReviseCarouselScroll.gameObject);
			m_CharacterReviseCarouselScroll = null;
		}

		MemUtil.SafeDestroy(ref m_CharacterReviseNumCtrl);

		if (m_CharacterReviseEffectCtrl != null)
		{
			Destroy(m_CharacterReviseEffectCtrl.gameObject);
			m_CharacterReviseEffectCtrl = null;
		}

		if (m_CharacterReviseCompleteSheetEffectCtrl != null)
		{
			Destroy(m_CharacterReviseCompleteSheetEffectCtrl.gameObject);
			m_CharacterReviseCompleteSheetEffectCtrl = null;
		}

		if (m_CharacterReviseOpenSpecialSheetEffectCtrl != null)
		{
			Destroy(m_CharacterReviseOpenSpecialSheetEffectCtrl.gameObject);
			m_CharacterReviseOpenSpecialSheetEffectCtrl = null;
		}

		if (m_CharacterRevisePanel1EffectCtrl != null)
		{
			Destroy(m_CharacterRevisePanel1EffectCtrl.gameObject);
			m_CharacterRevisePanel1EffectCtrl = null;
		}

		if (m_CharacterRevisePanel2EffectCtrl != null)
		{
			Destroy(m_CharacterRevisePanel2EffectCtrl.gameObject);
			m_CharacterRevisePanel2EffectCtrl = null;
		}
		if (m_CharacterRevisePanel2FrontEffectCtrl != null)
		{
			Destroy(m_CharacterRevisePanel2FrontEffectCtrl.gameObject);
			m_CharacterRevisePanel2FrontEffectCtrl = null;
		}

		if (m_CharacterRevisePanel3EffectCtrl != null)
		{
			Destroy(m_CharacterRevisePanel3EffectCtrl.gameObject);
			m_CharacterRevisePanel3EffectCtrl = null;
		}
		if (m_CharacterRevisePanel3FrontEffectCtrl != null)
		{
			Destroy(m_CharacterRevisePanel3FrontEffectCtrl.gameObject);
			m_CharacterRevisePanel3FrontEffectCtrl = null;
		}
		if (m_CharacterRevisePanel3BackEffectCtrl != null)
		{
			Destroy(m_CharacterRevisePanel3BackEffectCtrl.gameObject);
			m_CharacterRevisePanel3BackEffectCtrl = null;
		}

		if (m_CompleteSpecialSheetBackEffectCtrl != null)
		{
			Destroy(m_CompleteSpecialSheetBackEffectCtrl.gameObject);
			m_CompleteSpecialSheetBackEffectCtrl = null;
		}
		if (m_CompleteSpecialSheetFrontEffectCtrl != null)
		{
			Destroy(m_CompleteSpecialSheetFrontEffectCtrl.gameObject);
			m_CompleteSpecialSheetFrontEffectCtrl = null;
		}
		if (m_CharacterReviseCompleteSpecialSheetPetalEffect != null)
		{
			Destroy(m_CharacterReviseCompleteSpecialSheetPetalEffect.gameObject);
			m_CharacterReviseCompleteSpecialSheetPetalEffect = null;
		}
		if (m_CharacterReviseCompleteSpecialSheetLightEffect != null)
		{
			Destroy(m_CharacterReviseCompleteSpecialSheetLightEffect.gameObject);
			m_CharacterReviseCompleteSpecialSheetLightEffect = null;
		}
		if (m_CompleteSpecialSheetButton != null)
		{
			Destroy(m_CompleteSpecialSheetButton.gameObject);
			m_CompleteSpecialSheetButton = null;
		}
		
		if (m_CharacterInfoProductionDialogCtrl != null)
		{
			Destroy(m_CharacterInfoProductionDialogCtrl.gameObject);
			m_CharacterInfoProductionDialogCtrl = null;
		}

		// The material and drop location dialogs are created at runtime in UI_CREATE_INIT rather
		// than assigned in the inspector. They are torn down here together with the serialized
		// controllers.
		if (m_ReviseMaterialDialog != null)
		{
			Destroy(m_ReviseMaterialDialog.gameObject);
			m_ReviseMaterialDialog = null;
		}

		if (m_DropLocationDialog != null)
		{
			Destroy(m_DropLocationDialog.gameObject);
			m_DropLocationDialog = null;
		}

	}

	// コントローラのNULLチェック
	public override bool IsNullCheckController()
	{
		// Returns false at the first missing controller in the list. The two item dialogs are only
		// created in UI_CREATE_INIT, so before that step this always returns false.
		if (m_CharacterReviseCarouselScroll == null) return false;
		if (m_CharacterReviseNumCtrl == null) return false;
		if (m_CharacterReviseEffectCtrl == null) return false;
		if (m_CharacterReviseCompleteSheetEffectCtrl == null) return false;
		if (m_CharacterInfoProductionDialogCtrl == null) return false;
		if (m_ReviseMaterialDialog == null) return false;
		if (m_DropLocationDialog == null) return false;
		return true;
	}

	/// <summary>
	/// Runs the same teardown when Unity destroys the component, so the references are released
	/// even if the owner never calls AllDestroyGameObjectAndCtrl.
	/// </summary>
	private void OnDestroy()
	{
		this.AllDestroyGameObjectAndCtrl();
	}

	// 実処理　キャラステートから呼ばれます。
	public override void OnUpdate(CharacterInfo_Common.MODE mode)
	{
		// Each case is one step. An *_INIT case issues its request or animation once and moves to
		// the matching *_LOOP case, which breaks out early every frame until the request,
		// animation or dialog has finished. Modes that are not listed pass through the switch
		// untouched.
		switch (mode)
		{
			// Reached from the sheet dialog's Yes button. Scrolling is frozen for the request, and
			// only an SR choice sends the normal soul id; every other choice sends the special
			// one. The loading overlay stays open across the following list steps.
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_API_INIT:
				this.m_BaseDebug.Log("巫剣ランクアップAPI");
				m_CharacterReviseCarouselScroll.scrollRect.enabled = false;
				m_SoulID = m_SelectRankupType == SelectRankup.SR ? OutGameConst.charaSoulID : OutGameConst.charaSpecialSoulID;
				CharaProxy.RankUp(SVO.on_view_chara.chara_id,m_SoulID);
				SA.m_APILoadingCtrl.OpenRq();
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_API_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_API_LOOP:
				// Polled every frame until the proxy reports its callback finished. Status 1 is
				// treated as an error: the overlay closes, the common handler takes the error
				// code, and recovery returns to plain input.
				if (!CharaProxy.m_RankUp.m_callback_task_finish) break;
				if (CharaProxy.m_RankUp.GetStatusCode() == 1)
				{
					SA.m_APILoadingCtrl.CloseRq();
					m_CharacterInfo_Common.HandleError(CharaProxy.m_RankUp.GetErrorCode());
					m_CharacterInfo_Common.recoverMode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
				else
				{
					// On success the tap is logged with the rank and soul. The result dialog is
					// set up as the step from chara_rank - 1 to chara_rank; for example,
					// chara_rank 3 shows 2 → 3. m_IsSuccessSheet makes the coming revise check
					// close the sheet dialog instead of rebuilding the screen.
					SA.m_HadoopLogManager.Add("CHARACTER_INFO_CLICK_REVISE_LIMIT_OVER", "chara_id", SVO.on_view_chara.chara_id, "limit_over_count", SVO.on_view_chara.chara_rank.ToString(), "soul_id", m_SoulID);
					m_IsSuccessSheet = true;
					m_CharacterInfoProductionDialogCtrl.SetupRankup(SVO.on_view_chara.chara_rank - 1, SVO.on_view_chara.chara_rank);
					m_CharacterInfoProductionDialogCtrl.SetButtonCallBack(OnClickRankupDialog);

					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_LIST_API_INIT;
				}
				break;
			// The list modes send no request here. They only close the loading overlay and pass on
			// to the revise check, which refreshes m_SoulSheetList before any result is shown.
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_LIST_API_INIT:
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_LIST_API_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_LIST_API_LOOP:
				SA.m_APILoadingCtrl.CloseRq();
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_CHECK_API_INIT;
				break;
			// Reached from the revise dialog's Yes button, with m_SelectSoulRelease and
			// m_SelectReviseIconCtrl set by the tapped icon. The success flag is cleared before
			// the request, so a failed request leaves the later check on its rebuild branch.
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_STRENGTH_API_INIT:
				this.m_BaseDebug.Log("巫剣強化実行API");

				m_IsSuccessRevise = false;
				CharaProxy.Revise(SVO.on_view_chara.chara_id, m_SelectSoulRelease.soul_id);
				m_CharacterReviseCarouselScroll.scrollRect.enabled = false;
				SA.m_APILoadingCtrl.OpenRq();

				// 演出中にクリックしてダイアログを表示させる仕様のためこの順番
				m_CharacterInfoProductionDialogCtrl.SetupRevise(m_SelectSoulRelease);
				m_CharacterInfoProductionDialogCtrl.SetButtonCallBack(OnClickStrengthDialog);

				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_STRENGTH_API_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_STRENGTH_API_LOOP:
				// Unlike the rank-up loop, the overlay closes before the status is read, so it
				// closes on both outcomes. On error, recovery returns to input.
				if (!CharaProxy.m_Revise.m_callback_task_finish) break;
				SA.m_APILoadingCtrl.CloseRq();
				if (CharaProxy.m_Revise.GetStatusCode() == 1)
				{
					m_CharacterInfo_Common.HandleError(CharaProxy.m_Revise.GetErrorCode());
					m_CharacterInfo_Common.recoverMode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
				else
				{
					// On success the effects are only created on the tapped icon's transform and
					// the icon color changes; nothing plays yet. The flow first reruns the revise
					// check, closes the revise dialog, and only then plays the effect in
					// STRENGTH_DIALOG_BEFORE_INIT.
					m_IsSuccessRevise = true;
					m_CharacterReviseEffectCtrl.Make(m_SelectReviseIconCtrl.gameObject.transform);
					m_SelectReviseIconCtrl.ChangeColorIcon();

					// All three special panel effects are created whatever kind of sheet the icon
					// sits on. Which of them plays is chosen later from release_order.
					m_CharacterRevisePanel1EffectCtrl.Make(m_SelectReviseIconCtrl.gameObject.transform);
					m_CharacterRevisePanel2EffectCtrl.Make(m_SelectReviseIconCtrl.gameObject.transform);
					m_CharacterRevisePanel3EffectCtrl.Make(m_SelectReviseIconCtrl.gameObject.transform);

					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_CHECK_API_INIT;
				}
				break;

			// One-time setup. It initialises every effect controller, hides the ones that only
			// appear partway through a sequence, wires the complete button, fills both
			// confirmation dialogs and creates the two item dialogs. No next mode is set here, so
			// the caller decides what follows.
			case CharacterInfo_Common.MODE.UI_CREATE_INIT:
				this.m_BaseDebug.Log("強化画面ロード");
				m_CharacterReviseEffectCtrl.Init();
				m_CharacterReviseCompleteSheetEffectCtrl.Init();
				m_CharacterReviseOpenSpecialSheetEffectCtrl.Init();
				m_CharacterReviseOpenSpecialSheetEffectCtrl.gameObject.SetActive(false);
				m_CharacterRevisePanel1EffectCtrl.Init();
				m_CharacterRevisePanel2EffectCtrl.Init();
				m_CharacterRevisePanel2FrontEffectCtrl.Init();
				m_CharacterRevisePanel3EffectCtrl.Init();
				m_CharacterRevisePanel3FrontEffectCtrl.Init();
				m_CharacterRevisePanel3BackEffectCtrl.Init();
				// A sort order of -1 in the default layer draws the stage-5 back effect one step
				// lower than objects at order 0 there.
				m_CharacterRevisePanel3BackEffectCtrl.SetRenderOrderInLayer("default", -1);
				m_CompleteSpecialSheetBackEffectCtrl.Init();
				m_CompleteSpecialSheetFrontEffectCtrl.Init();
				m_CompleteSpecialSheetBackEffectCtrl.SetRenderOrderInLayer("FrontUI", -1);
				m_CompleteSpecialSheetFrontEffectCtrl.SetRenderOrderInLayer("FrontUI", -1); // FrontUIと同じ層にするが、buffer分奥に表示する
				this.m_CompleteSpecialSheetBackEffectCtrl.gameObject.SetActive(false);
				this.m_CompleteSpecialSheetFrontEffectCtrl.gameObject.SetActive(false);
				m_NextTapButton.SetActive(false);
				m_ScrollFilter.SetActive(false);
				m_CompleteSpecialSheetButton.gameObject.SetActive(false);
				m_CompleteSpecialSheetButton.SetOnPointerClickCallback(OnClickCompleteSpecialSheetButton);
				
				// ボタンテキストとボタンコールバックの設定
				// 巫剣強化ダイアログ
				m_ButtonCallbacks[0] = OnReviseDialogYesCallback;
				// Index 0 is the Yes button, 1 is No and 2 is Close. No and Close share one
				// handler, so closing the dialog behaves the same as declining.
				m_ButtonCallbacks[1] = OnReviseDialogNoCallback;
				m_ButtonCallbacks[2] = OnReviseDialogNoCallback;

				m_ButtonTitles[0] = text_mast_Proxy.Get_string("TEXT_YES");
				m_ButtonTitles[1] = text_mast_Proxy.Get_string("TEXT_NO");
				m_ButtonTitles[2] = text_mast_Proxy.Get_string("TEXT_CLOSE");
				m_characterInfoDialogParent.characterReviseReviseDialogCtrl.SetButtonCallback(m_ButtonCallbacks, m_ButtonTitles);

				// シート解放ダイアログ
				m_ButtonCallbacks[0] = OnSheetDialogYesCallback;
				// The same two arrays are refilled for the sheet unlock dialog. Cancelling it goes
				// to the sheet dialog close step, and Yes starts the rank-up request.
				m_ButtonCallbacks[1] = OnSheetDialogNoCallback;
				m_ButtonCallbacks[2] = OnSheetDialogNoCallback;

				m_ButtonTitles[0] = text_mast_Proxy.Get_string("TEXT_YES");
				m_ButtonTitles[1] = text_mast_Proxy.Get_string("TEXT_NO");
				m_ButtonTitles[2] = text_mast_Proxy.Get_string("TEXT_CLOSE");
				m_characterInfoDialogParent.characterReviseSheetDialogCtrl.SetButtonCallback(m_ButtonCallbacks, m_ButtonTitles);

				// ダイアログの生成・初期化・表示
				m_ReviseMaterialDialog = PrefabHolder.InstantiatePrefabTo<ItemBoxDialog>("itembox/ItemBoxDialogPrefab", m_CharacterInfoLayerCtrl.m_MainDialogRectTransform);
				m_ReviseMaterialDialog.Init();

				// 各ドロップ場所ダイアログ
				m_DropLocationDialog = PrefabHolder.InstantiatePrefabTo<DropLocationListDialog>("itembox/DropLocationListDialogPrefab", m_CharacterInfoLayerCtrl.m_MainDialogRectTransform);
				// The quest and request buttons leave the screen through CLOSE_INIT after setting
				// a scene move mode. The close button returns to input.
				m_DropLocationDialog.Init(OnClickGoToQuestPageButton, OnClickGoToRequestPageButton);
				m_DropLocationDialog.SetCloseButtonCallback(OnClickCloseDropLocationDialogButton);
				break;

			// The load modes do no work and chain straight on. UI_LOAD_LOOP moves directly to
			// UI_OPEN_LOOP, so the UI_OPEN_INIT log step only runs when another caller sets that
			// mode.
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_UI_LOAD_INIT:
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_UI_LOAD_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_UI_LOAD_LOOP:
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_UI_OPEN_LOOP;
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_UI_OPEN_INIT:
				this.m_BaseDebug.Log("UIオープン");
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_UI_OPEN_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_UI_OPEN_LOOP:
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_FADE_OUT_INIT;
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_FADE_OUT_INIT:
				this.m_BaseDebug.Log("フェードアウト");
				// Moves the character image to the equip position, switches the lower-left panel
				// to the revise information and opens it together with the counter. The header
				// title comes from the text master.
				m_EmoteRenderImageCtrl.TweenPosition(EmoteRenderImageCtrl.AT_CHARA_EQUIP_POSITION);
				m_CharacterInfoUnderLeftObjects.ChangeInformation(CharacterInfoUnderLeftObjects.DisplayType.GiftAndStoryAndRevise);
				m_CharacterInfoUnderLeftObjects.MakeCharacterInformationRevise();
				m_CharacterInfoUnderLeftObjects.OpenRq();
				m_CharacterReviseNumCtrl.OpenRq();
				m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("CHARACTER_REVISE_TITLE"), false);
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_FADE_OUT_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_FADE_OUT_LOOP:
				// Only the counter's open state is awaited. The carousel opens later, in the make
				// UI steps.
				if (!m_CharacterReviseNumCtrl.IsOpen()) break;
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_CHECK_API_INIT;
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_CHECK_API_INIT:
				this.m_BaseDebug.Log("巫剣強化チェックAPI");
				// This step is entered on first display and again after every successful revise or
				// rank-up. ReviseCheckCallback replaces m_SoulSheetList with the returned sheets.
				CharaProxy.ReviseCheck(SVO.on_view_chara.chara_id, this.ReviseCheckCallback);
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_CHECK_API_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_CHECK_API_LOOP:
				if (!CharaProxy.m_ReviseCheck.m_callback_task_finish) break;
				// On error, recovery retries this check itself rather than returning to input,
				// because the screen cannot be built without the sheet list.
				if (CharaProxy.m_ReviseCheck.GetStatusCode() == 1)
				{
					m_CharacterInfo_Common.HandleError(CharaProxy.m_ReviseCheck.GetErrorCode());
					m_CharacterInfo_Common.recoverMode = CharacterInfo_Common.MODE.CHARACTER_REVISE_CHECK_API_INIT;
				}
				else
				{
					// After a rank-up the flow continues to close the sheet dialog, and after a
					// revise it closes the revise dialog; rank-up takes priority if both flags are
					// set. With neither flag set, the screen is built or refreshed.
					if (m_IsSuccessSheet)
						m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_SHEET_DIALOG_CLOSE_INIT;
					else if (m_IsSuccessRevise)
						m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_DIALOG_CLOSE_INIT;
					else
					{
						// If the carousel was built for a different character than the one now
						// shown, it is marked uninitialised so the next step rebuilds it instead
						// of updating it.
						if (m_CharacterReviseCarouselScroll.isInitialize && m_ViewCharaId != SVO.on_view_chara.chara_id)
							m_CharacterReviseCarouselScroll.isInitialize = false;
						m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_CHECK_MAKE_UI_INIT;
					}
				}
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_CHECK_MAKE_UI_INIT:
				// A fresh build passes the list and the arrow callbacks and records the character
				// id. An already built carousel only refreshes the info panel, counter and page
				// contents from the new list.
				if (!m_CharacterReviseCarouselScroll.isInitialize)
				{
					m_CharacterReviseCarouselScroll.Init(m_SoulSheetList, OnLeftButtonCallback, OnRightButtonCallback);
					m_CharacterReviseNumCtrl.Make(m_SoulSheetList);
					m_ViewCharaId = SVO.on_view_chara.chara_id;
				}
				else
				{
					UpdateInfo();
				}

				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_CHECK_MAKE_UI_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_CHECK_MAKE_UI_LOOP:
				// Waits for the carousel content to load. The icon and unlock callbacks are
				// re-registered on every pass, and the scroll position is set with false here,
				// while the special sheet creation path passes true.
				if (!m_CharacterReviseCarouselScroll.m_IsLoadCompleted) break;
				if(IsSpecialSheetOpenedEffect())
				{
					// 極シート開放後の演出中は強化アイコンを非表示にしておく
					m_CharacterReviseCarouselScroll.SpecialSheetReviseIconsSetActive(false);
				}
				m_CharacterReviseCarouselScroll.SetOnReviseIconClickCallback(OnCharacterReviseIconClickCallback);
				m_CharacterReviseCarouselScroll.SetOnUnlockButtonClickCallback(OnReviseSheetUnlockClickCallback);
				m_CharacterReviseCarouselScroll.SetSpecialSheetScrollPos(false);
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_CHECK_MAKE_UI_OPEN_INIT;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_CHECK_MAKE_UI_OPEN_INIT:
				m_CharacterReviseCarouselScroll.OpenRq();
				// The petals show only when every soul sheet is complete and the special sheet is
				// open.
				m_CharacterReviseCompleteSpecialSheetPetalEffect.SetActive(SVO.on_view_chara.IsSoulSheetsAllComplete() && SVO.on_view_chara.IsSpecialSheetOpen());
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_CHECK_MAKE_UI_OPEN_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_CHECK_MAKE_UI_OPEN_LOOP:
				if (!m_CharacterReviseCarouselScroll.IsOpen()) break;
				// While the special sheet opening effect is still due, the filter covers the
				// carousel and a coroutine starts the effect after m_SpecialSheetOpenStartTime
				// (0.15 s as initialised). Until then, SPECIAL_SHEET_SCROLL_LOOP does nothing.
				if(IsSpecialSheetOpenedEffect())
				{
					m_ScrollFilter.SetActive(true);
					// 極シート開放後
					StartCoroutine(OutGameUtility.CoWaitTime(m_SpecialSheetOpenStartTime, () => {
						m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_OPEN_EFFECT_INIT;
					}));
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_SCROLL_LOOP;
				}
				else
				{
					// 極シート開放後じゃない通常遷移時
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_UI_CLOSE_INIT:
				this.m_BaseDebug.Log("クローズ");
				// Closes the lower-left panel, the carousel and the counter, hides the petals and
				// slides the character image to the left. The loop waits only for the carousel and
				// the counter before handing back to the character info screen.
				m_CharacterInfoUnderLeftObjects.CloseRq();
				m_CharacterReviseCarouselScroll.CloseRq();
				m_CharacterReviseNumCtrl.CloseRq();
				m_CharacterReviseCompleteSpecialSheetPetalEffect.SetActive(false);
				m_EmoteRenderImageCtrl.TweenPosition(EmoteRenderImageCtrl.AT_LEFT_POSITION);
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_UI_CLOSE_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_UI_CLOSE_LOOP:
				if (!m_CharacterReviseCarouselScroll.IsClose()) break;
				if (!m_CharacterReviseNumCtrl.IsClose()) break;
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_INFO_OPEN_INIT;
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_DIALOG_LOAD_INIT:
				this.m_BaseDebug.Log("強化ダイアログロード");
				// Builds the revise confirmation dialog for the tapped soul. A material tap inside
				// it opens the material dialog. The loop waits while the dialog is still making
				// its content.
				m_CharacterReviseCarouselScroll.scrollRect.enabled = false;
				m_characterInfoDialogParent.characterReviseReviseDialogCtrl.Make(m_SelectSoulRelease, OnClickMaterialItem);
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_DIALOG_LOAD_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_DIALOG_LOAD_LOOP:
				if (m_characterInfoDialogParent.characterReviseReviseDialogCtrl.IsMakingContent()) break;
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_DIALOG_OPEN_INIT;
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_DIALOG_OPEN_INIT:
				this.m_BaseDebug.Log("強化ダイアログオープン");
				// Scales and enables the revise dialog, then routes the Android back key to the
				// same handler as No before opening.
				m_characterInfoDialogParent.SetDialogScale(CharacterInfoDialogParent.DialogType.ReviseRevise);
				m_characterInfoDialogParent.EnabledDialog(CharacterInfoDialogParent.DialogType.ReviseRevise);
				SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnReviseDialogNoCallback);
				m_characterInfoDialogParent.OpenRq(true);
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_DIALOG_OPEN_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_DIALOG_OPEN_LOOP:
				if (!m_characterInfoDialogParent.IsOpen()) break;
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_DIALOG_CLOSE_INIT:
				this.m_BaseDebug.Log("強化ダイアログクローズ");
				// Also stops the delayed voice coroutine started by an earlier result dialog, if
				// there is one, so that voice cannot start after this point.
				m_characterInfoDialogParent.CloseRq();
				if (m_DelayMethod != null)
				{
					StopCoroutine(m_DelayMethod);
				}
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_DIALOG_CLOSE_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_DIALOG_CLOSE_LOOP:
				if (!m_characterInfoDialogParent.IsClose()) break;
				// After a successful revise the effects play next. After a cancel, scrolling is
				// re-enabled and input resumes.
				if (m_IsSuccessRevise)
				{
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_STRENGTH_DIALOG_BEFORE_INIT;
				}
				else
				{
					m_CharacterReviseCarouselScroll.scrollRect.enabled = true;
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_STRENGTH_DIALOG_BEFORE_INIT:
				// The sheet kind is read from the carousel's current page, so that page is
				// expected to be the one holding the tapped icon.
				if (m_IsSuccessRevise)
				{
					// 解放したソウルがあったらアイコン変化と解放したソウルの演出を再生する
					var psvo = m_SoulSheetList[m_CharacterReviseCarouselScroll.GetCurrentPageIndex()];
					if (psvo != null && psvo.IsSpecialSheet())
					{
						// 極シートの強化演出
						if (m_SelectSoulRelease.release_order <= OutGameConst.reviseSpecialReleaseOrder1) // 1～2段階目
						{
							this.m_BaseDebug.Log("極シート能力開花1～2段階目強化演出");
							// パネル演出１
							this.m_SpecialEffectReviseIndex = 0;
							this.m_CharacterRevisePanel1EffectCtrl.Play(OutGameConst.mitsurugiPulsPanel2Key, false);
							SA.m_SoundManagerCtrl.PlaySE(OutGameConst.revisePanelFirstEffectSEKey, 1f, 1f);
						}
						else if (m_SelectSoulRelease.release_order <= OutGameConst.reviseSpecialReleaseOrder2) // 3～4段階目
						{
							this.m_BaseDebug.Log("極シート能力開花3～4段階目強化演出");
							// パネル演出２
							this.m_SpecialEffectReviseIndex = 1;
							this.m_CharacterRevisePanel2EffectCtrl.Play(OutGameConst.mitsurugiPulsPanel3Key, false);
							this.m_CharacterRevisePanel2FrontEffectCtrl.Play(OutGameConst.mitsurugiPulsPanel3FrontKey, false);
							SA.m_SoundManagerCtrl.PlaySE(OutGameConst.revisePanelSecondEffectSEKey, 1f, 1f);
						}
						else // 5段階
						{
							this.m_BaseDebug.Log("極シート能力開花5段階目強化演出");
							// パネル演出３
							this.m_SpecialEffectReviseIndex = 2;
							this.m_CharacterRevisePanel3EffectCtrl.Play(OutGameConst.mitsurugiPulsPanel4Key, false);
							this.m_CharacterRevisePanel3FrontEffectCtrl.Play(OutGameConst.mitsurugiPulsPanel4FrontKey, false);
							this.m_CharacterRevisePanel3BackEffectCtrl.Play(OutGameConst.mitsurugiPulsPanel4BackKey, false);
							SA.m_SoundManagerCtrl.PlaySE(OutGameConst.revisePanelFinalEffectSEKey, 1f, 1f);
						}
					}
					else
					{
						this.m_CharacterReviseEffectCtrl.Play(OutGameConst.reviseIconEffectKey, false);
						SA.m_SoundManagerCtrl.PlaySE(OutGameConst.reviseEffectSEKey, 1f, 1f);
					}

					// The success flag is consumed here, and the timer and update flag are reset
					// so the wait loop updates the icon exactly once at the right moment. Without
					// a success, the step passes straight through.
					this.m_IsReviseIconUpdate = false;
					this.m_IsSuccessRevise = false;
					this.m_ReviseFrameCount = 0.0f;
				}
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_STRENGTH_DAILOG_BEFORE_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_STRENGTH_DAILOG_BEFORE_LOOP:
				// Counts seconds since playback began. The first frame past the effect's whiteout
				// or flash time calls CharaReviseCallback, which marks the soul released locally
				// so the icon changes under the flash. m_IsReviseIconUpdate blocks repeat calls.
				this.m_ReviseFrameCount += Time.deltaTime;
				if (this.m_SpecialEffectReviseIndex < 0)
				{
					if (!m_CharacterReviseEffectCtrl.isCompleteAnimation)
					{
						if (m_ReviseFrameCount > OutGameConst.reviseEffectWhiteoutTime && !this.m_IsReviseIconUpdate)
						{
							CharaReviseCallback(SVO.on_view_chara.chara_id, this.m_SelectSoulRelease.soul_id);
							this.m_IsReviseIconUpdate = true;
						}
						// This break leaves the outer switch, so the mode stays unchanged until
						// the icon effect completes.
						break;
					}
					else
					{
						this.m_CharacterReviseEffectCtrl.Reset();
					}
				}
				else
				{
					switch (m_SpecialEffectReviseIndex)
					{
						case 0:
							if (!m_CharacterRevisePanel1EffectCtrl.isCompleteAnimation)
							{
								if (m_ReviseFrameCount > OutGameConst.reviseEffectPanel2FlashTime && !this.m_IsReviseIconUpdate)
								{
									CharaReviseCallback(SVO.on_view_chara.chara_id, this.m_SelectSoulRelease.soul_id);
									this.m_IsReviseIconUpdate = true;
								}
								// This uses return rather than break. A break would only leave the
								// inner switch and fall through to the transition below before the
								// panel has finished.
								return;
							}
							else
							{
								this.m_CharacterRevisePanel1EffectCtrl.Reset();
							}
							break;
						case 1:
							// Stage 3–4 waits for both the back and the front effect; either one
							// still running keeps the step waiting.
							if (!m_CharacterRevisePanel2EffectCtrl.isCompleteAnimation
								|| !m_CharacterRevisePanel2FrontEffectCtrl.isCompleteAnimation)
							{
								if (m_ReviseFrameCount > OutGameConst.reviseEffectPanel3FlashTime && !this.m_IsReviseIconUpdate)
								{
									CharaReviseCallback(SVO.on_view_chara.chara_id, this.m_SelectSoulRelease.soul_id);
									this.m_IsReviseIconUpdate = true;
								}
								return;
							}
							else
							{
								this.m_CharacterRevisePanel2EffectCtrl.Reset();
								this.m_CharacterRevisePanel2FrontEffectCtrl.Reset();
							}
							break;
						case 2:
							// Stage 5 waits for all three layers: back, front and rear.
							if (!m_CharacterRevisePanel3EffectCtrl.isCompleteAnimation
								|| !m_CharacterRevisePanel3FrontEffectCtrl.isCompleteAnimation
								|| !m_CharacterRevisePanel3BackEffectCtrl.isCompleteAnimation)
							{
								if (m_ReviseFrameCount > OutGameConst.reviseEffectPanel4FlashTime && !this.m_IsReviseIconUpdate)
								{
									CharaReviseCallback(SVO.on_view_chara.chara_id, this.m_SelectSoulRelease.soul_id);
									this.m_IsReviseIconUpdate = true;
								}
								return;
							}
							else
							{
								this.m_CharacterRevisePanel3EffectCtrl.Reset();
								this.m_CharacterRevisePanel3FrontEffectCtrl.Reset();
								this.m_CharacterRevisePanel3BackEffectCtrl.Reset();
							}
							break;
					}

					// Set back to -1 so that a later normal sheet revise polls the icon effect
					// again.
					this.m_SpecialEffectReviseIndex = -1;
				}
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_STRENGTH_DIALOG_OPEN_INIT;
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_STRENGTH_DIALOG_OPEN_INIT:
				// Opens the revise result dialog and picks one of the two strength voices. The
				// timer and flag are reset for the sound cue in the loop.
				m_CharacterInfoProductionDialogCtrl.OpenRq();
				this.voiceKey = GetVoiceKeyRandom(false);
				m_ReviseFrameCount = 0.0f;
				m_IsReviseIconUpdate = false;
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_STRENGTH_DAILOG_OPEN_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_STRENGTH_DAILOG_OPEN_LOOP:
				m_ReviseFrameCount += Time.deltaTime;
				// While the dialog is still opening and productionDialogMessageTime has passed,
				// the jingle plays once and the voice is queued 1.5 s later. The coroutine is kept
				// so the revise dialog close step can stop it. If the dialog finishes opening
				// before that time, the cue is skipped.
				if (!m_CharacterInfoProductionDialogCtrl.IsOpen())
				{
					if (m_ReviseFrameCount > OutGameConst.productionDialogMessageTime && !m_IsReviseIconUpdate)
					{
						SA.m_SoundManagerCtrl.PlaySE(OutGameConst.CharaGetDialogSE, 1f, 1f);

						m_DelayMethod = SA.m_SoundManagerCtrl.PlayVoiceDelay(1.5f, voiceKey);
						StartCoroutine(m_DelayMethod);
						m_IsReviseIconUpdate = true;
					}
				}
				else
				{
					// Once the dialog is fully open, scrolling resumes and input waits for the
					// dialog's button, which leads to the close step below.
					m_CharacterReviseCarouselScroll.scrollRect.enabled = true;
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_STRENGTH_DIALOG_CLOSE_INIT:
				// Reached from OnClickStrengthDialog, the button set up for the revise result.
				m_CharacterInfoProductionDialogCtrl.CloseRq();
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_STRENGTH_DAILOG_CLOSE_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_STRENGTH_DAILOG_CLOSE_LOOP:
				if (!m_CharacterInfoProductionDialogCtrl.IsClose()) break;
				// Chooses the follow-up from the current page. A fully released normal sheet plays
				// the completion effect. A fully released special sheet is refreshed and plays the
				// special completion. Anything else refreshes the page and returns to input with
				// scrolling on.
				int pageIndex = m_CharacterReviseCarouselScroll.GetCurrentPageIndex();
				bool isSpecialSheet = m_SoulSheetList[pageIndex].IsSpecialSheet();

				if (IsCurrentCompleteSheet() && !isSpecialSheet)
				{
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_SHEET_COMPLETE_EFFECT_INIT;
				}
				else if (IsCurrentCompleteSheet() && isSpecialSheet)
				{
					m_CharacterReviseCarouselScroll.UpdateContentSheet(m_SoulSheetList);
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_COMPLETE_EFFECT_INIT;
				}
				else
				{
					m_CharacterReviseCarouselScroll.scrollRect.enabled = true;
					m_CharacterReviseCarouselScroll.UpdateContentSheet(m_SoulSheetList);
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_SR_DIALOG_LOAD:
				// The SR soul choice dialog receives both soul counts from the item box. A missing
				// item is shown as 0 rather than failing.
				m_CharacterReviseCarouselScroll.scrollRect.enabled = false;
				var srSoulData = ItemBoxProxy.GetItemVoInfo(OutGameConst.charaSoulID);
				var urSoulData = ItemBoxProxy.GetItemVoInfo(OutGameConst.charaSpecialSoulID);
				var srSoulCount = srSoulData != null ? srSoulData.cnt : 0;
				var urSoulCount = urSoulData != null ? urSoulData.cnt : 0;
				m_characterInfoDialogParent.characterReviseRankupSRDialogCtrl.Init(OnClickRankupSRSoul, OnClickRankupURSoul, OnClickRankupClose, srSoulCount, urSoulCount);
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_SR_DIALOG_OPEN_INIT;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_SR_DIALOG_OPEN_INIT:
				// Scales and enables the SR rank-up dialog. The back key acts like its close
				// button.
				m_characterInfoDialogParent.SetDialogScale(CharacterInfoDialogParent.DialogType.ReviseSRRankup);
				m_characterInfoDialogParent.EnabledDialog(CharacterInfoDialogParent.DialogType.ReviseSRRankup);
				SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnClickRankupClose);
				m_characterInfoDialogParent.OpenRq(true);
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_SR_DIALOG_OPEN_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_SR_DIALOG_OPEN_LOOP:
				if (!m_characterInfoDialogParent.IsOpen()) break;
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_SR_DIALOG_CLOSE_INIT:
				m_characterInfoDialogParent.CloseRq();
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_SR_DIALOG_CLOSE_LOOP;
				break;
			// Once the dialog has closed, an SR or UR choice continues to the sheet unlock dialog
			// with that soul. CLOSE restores scrolling and waits for input.
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_SR_DIALOG_CLOSE_LOOP:
				if (!m_characterInfoDialogParent.IsClose()) break;
				switch (m_SelectRankupType)
				{
					case SelectRankup.SR:
					case SelectRankup.UR:
						m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_SHEET_DIALOG_LOAD_INIT;
						break;
					case SelectRankup.CLOSE:
						m_CharacterReviseCarouselScroll.scrollRect.enabled = true;
						m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
						break;
				}
				break;

			case CharacterInfo_Common.MODE.CHARACTER_SHEET_DIALOG_LOAD_INIT:
				this.m_BaseDebug.Log("シート解放ダイアログロード");
				m_CharacterReviseCarouselScroll.scrollRect.enabled = false;

				// Builds the sheet unlock dialog for m_ReviseSheetID. Only an SR choice gives
				// CharaSoulType.SR; every other value gives UR.
				CharaSoulType selectSoulType = m_SelectRankupType == SelectRankup.SR
					? CharaSoulType.SR : CharaSoulType.UR;
				m_characterInfoDialogParent.characterReviseSheetDialogCtrl.Make(m_SoulSheetList, m_ReviseSheetID, selectSoulType);

				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_SHEET_DIALOG_LOAD_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_SHEET_DIALOG_LOAD_LOOP:
				if (m_characterInfoDialogParent.characterReviseSheetDialogCtrl.IsMakingContent()) break;
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_SHEET_DIALOG_OPEN_INIT;
				break;

			case CharacterInfo_Common.MODE.CHARACTER_SHEET_DIALOG_OPEN_INIT:
				this.m_BaseDebug.Log("シート解放ダイアログオープン");
				// The back key acts like the sheet dialog's No button.
				m_characterInfoDialogParent.SetDialogScale(CharacterInfoDialogParent.DialogType.ReviseSheet);
				m_characterInfoDialogParent.EnabledDialog(CharacterInfoDialogParent.DialogType.ReviseSheet);
				SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnSheetDialogNoCallback);
				m_characterInfoDialogParent.OpenRq(true);
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_SHEET_DIALOG_OPEN_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_SHEET_DIALOG_OPEN_LOOP:
				if (!m_characterInfoDialogParent.IsOpen()) break;
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				break;

			case CharacterInfo_Common.MODE.CHARACTER_SHEET_DIALOG_CLOSE_INIT:
				this.m_BaseDebug.Log("シート解放ダイアロクローズ");
				m_characterInfoDialogParent.CloseRq();
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_SHEET_DIALOG_CLOSE_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_SHEET_DIALOG_CLOSE_LOOP:
				if (!m_characterInfoDialogParent.IsClose()) break;
				// After a successful rank-up the rank-up result dialog opens next. After a cancel,
				// scrolling is re-enabled.
				if (m_IsSuccessSheet)
				{
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_DIALOG_OPEN_INIT;
				}
				else
				{
					m_CharacterReviseCarouselScroll.scrollRect.enabled = true;
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_DIALOG_OPEN_INIT:
				// The flag is cleared here, so later revise checks no longer route to the sheet
				// dialog close. A rank-up always uses the sheet voice key.
				m_IsSuccessSheet = false;
				m_CharacterInfoProductionDialogCtrl.OpenRq();
				m_ReviseFrameCount = 0.0f;
				m_IsReviseIconUpdate = false;
				this.voiceKey = GetVoiceKeyRandom(true);
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_DIALOG_OPEN_LOOP;
				break;
			// Same sound timing as the revise result, but scrolling stays disabled until the after
			// steps below.
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_DIALOG_OPEN_LOOP:
				m_ReviseFrameCount += Time.deltaTime;
				if (!m_CharacterInfoProductionDialogCtrl.IsOpen())
				{
					if (m_ReviseFrameCount > OutGameConst.productionDialogMessageTime && !m_IsReviseIconUpdate)
					{
						SA.m_SoundManagerCtrl.PlaySE(OutGameConst.CharaGetDialogSE, 1f, 1f);

						m_DelayMethod = SA.m_SoundManagerCtrl.PlayVoiceDelay(1.5f, voiceKey);
						StartCoroutine(m_DelayMethod);

						m_IsReviseIconUpdate = true;
					}
				}
				else
				{
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_DIALOG_CLOSE_INIT:
				// Marks the sheet open in the local list and on the character entry before the
				// dialog closes, then refreshes the info views. OnClickRankupDialog leads here.
				ReviseSheet(this.m_ReviseSheetID);
				m_CharacterInfoProductionDialogCtrl.CloseRq();
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_DIALOG_CLOSE_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_DIALOG_CLOSE_LOOP:
				if (!m_CharacterInfoProductionDialogCtrl.IsClose()) break;
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_DIALOG_AFTER_INIT;
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_DIALOG_AFTER_INIT:
				// These after steps only log, re-enable scrolling and return to input.
				this.m_BaseDebug.Log("ダイアログ表示後に追加の演出が入ります");
				this.m_BaseDebug.Log("追加演出は素材待ちです");
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_DIALOG_AFTER_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_DIALOG_AFTER_LOOP:
				m_CharacterReviseCarouselScroll.scrollRect.enabled = true;
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_SHEET_COMPLETE_EFFECT_INIT:
				// Plays the completion effect and sets up the reward dialog for the current page's
				// sheet. The dialog button leads to the completion close step.
				this.m_IsReviseIconUpdate = false;
				this.m_ReviseFrameCount = 0.0f;
				this.m_CharacterReviseCompleteSheetEffectCtrl.Play(OutGameConst.reviseCompleteEffectKey, false);
				SA.m_SoundManagerCtrl.PlaySE(OutGameConst.reviseEffectSEKey, 1f, 1f);
				m_CharacterInfoProductionDialogCtrl.SetupCompleteItem(m_SoulSheetList[m_CharacterReviseCarouselScroll.GetCurrentPageIndex()]);
				m_CharacterInfoProductionDialogCtrl.SetButtonCallBack(OnClickCompleteItemDialog);
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_SHEET_COMPLETE_EFFECT_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_SHEET_COMPLETE_EFFECT_LOOP:
				// The carousel sheet is refreshed once after reviseEffectWhiteoutTime. When the
				// animation ends, the effect is reset and the reward dialog opens.
				this.m_ReviseFrameCount += Time.deltaTime;
				if (!m_CharacterReviseCompleteSheetEffectCtrl.isCompleteAnimation)
				{
					if (m_ReviseFrameCount > OutGameConst.reviseEffectWhiteoutTime && !this.m_IsReviseIconUpdate)
					{
						m_CharacterReviseCarouselScroll.UpdateContentSheet(m_SoulSheetList);
						this.m_IsReviseIconUpdate = true;
					}
				}
				else
				{
					this.m_CharacterReviseCompleteSheetEffectCtrl.Reset();
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_SHEET_COMPLETE_DIALOG_OPEN_INIT;
				}
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_SHEET_COMPLETE_DIALOG_OPEN_INIT:
				m_CharacterInfoProductionDialogCtrl.OpenRq();
				m_ReviseFrameCount = 0.0f;
				m_IsReviseIconUpdate = false;
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_SHEET_COMPLETE_DIALOG_OPEN_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_SHEET_COMPLETE_DIALOG_OPEN_LOOP:
				m_ReviseFrameCount += Time.deltaTime;
				// The same open timing as the other result dialogs, but only the jingle plays; no
				// voice is queued.
				if (!m_CharacterInfoProductionDialogCtrl.IsOpen())
				{
					if (m_ReviseFrameCount > OutGameConst.productionDialogMessageTime && !m_IsReviseIconUpdate)
					{
						SA.m_SoundManagerCtrl.PlaySE(OutGameConst.CharaGetDialogSE, 1f, 1f);
						m_IsReviseIconUpdate = true;
					}
				}
				else
				{
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_SHEET_COMPLETE_DIALOG_CLOSE_INIT:
				m_CharacterInfoProductionDialogCtrl.CloseRq();
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_SHEET_COMPLETE_DIALOG_CLOSE_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_SHEET_COMPLETE_DIALOG_CLOSE_LOOP:
				if (!m_CharacterInfoProductionDialogCtrl.IsClose()) break;
				// If every normal sheet is open and complete and the list contains a special
				// sheet, the special sheet page is created next. Otherwise input resumes.
				if (IsAllCompleteNormalSheet() && IsExistSpecialSheet())
				{
					// 極シート開放演出
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_CREATE_INIT;
				}
				else
				{
					// 通常のシートコンプリート演出
					m_CharacterReviseCarouselScroll.scrollRect.enabled = true;
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_CREATE_INIT:
				// Adds the special sheet page with its icons hidden and re-registers the icon tap
				// callback. It sets an end-of-scroll callback that starts the opening effect, then
				// refreshes the info views.
				this.m_ScrollFilter.SetActive(true);
				m_CharacterReviseCarouselScroll.AddReviseCarouselScroll(m_SoulSheetList);
				m_CharacterReviseCarouselScroll.SpecialSheetReviseIconsSetActive(false);
				m_CharacterReviseCarouselScroll.SetOnReviseIconClickCallback(OnCharacterReviseIconClickCallback);
				m_CharacterReviseCarouselScroll.scrollSelector.SetCallbackEndMove(OnScrollEndMove);
				UpdateInfo();
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_CREATE_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_CREATE_LOOP:
				if (!m_CharacterReviseCarouselScroll.m_IsLoadCompleted) break;

				// After loading, the carousel is moved to the special sheet with true. When that
				// scroll ends, OnScrollEndMove starts the opening effect after
				// m_SpecialSheetOpenStartTime.
				m_CharacterReviseCarouselScroll.SetSpecialSheetScrollPos(true);
				m_CharacterReviseCarouselScroll.scrollRect.enabled = true;
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_SCROLL_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_SCROLL_LOOP:
				// 極シート開放演出の開始待ち
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_OPEN_EFFECT_INIT:
				m_BaseDebug.Log("極シート開放演出");
				m_ReviseFrameCount = 0.0f;
				// The character is saved to the opened list first, so IsSpecialSheetOpenedEffect
				// returns false afterwards and the effect plays once per character.
				CharaProxy.SaveSpecialSheetOpendCharaIds(SVO.on_view_chara.chara_id);
				m_CharacterReviseOpenSpecialSheetEffectCtrl.Play(OutGameConst.mitsurugiPulsPanel1Key, false);
				m_CharacterReviseOpenSpecialSheetEffectCtrl.gameObject.SetActive(true);
				
				SA.m_SoundManagerCtrl.PlaySE(OutGameConst.reviseSpecialSheetOpenEffectSEKey, 1f, 1f);
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_OPEN_EFFECT_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_OPEN_EFFECT_LOOP:
				this.m_ReviseFrameCount += Time.deltaTime;
				if (!m_CharacterReviseOpenSpecialSheetEffectCtrl.isCompleteAnimation)
				{
					// The special sheet icons are shown once reviseIconOpenTime has passed; the
					// call repeats every frame until the animation ends.
					if (m_ReviseFrameCount > OutGameConst.reviseIconOpenTime)
					{
						// アイコン表示
						m_CharacterReviseCarouselScroll.SpecialSheetReviseIconsSetActive(true);
					}
				}
				else
				{
					// At the end, the scroll-end callback is removed so ordinary scrolling cannot
					// restart the effect, and the filter is lifted.
					this.m_CharacterReviseOpenSpecialSheetEffectCtrl.gameObject.SetActive(false);
					m_CharacterReviseCarouselScroll.scrollSelector.SetCallbackEndMove(null);
					this.m_CharacterReviseOpenSpecialSheetEffectCtrl.Reset();
					m_ScrollFilter.SetActive(false);
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_COMPLETE_EFFECT_INIT:
				m_BaseDebug.Log("極シートコンプリート演出");
				m_ReviseFrameCount = 0.0f;
				// Both halves of the completion effect are activated and started together with
				// their sound.
				this.m_CompleteSpecialSheetBackEffectCtrl.gameObject.SetActive(true);
				this.m_CompleteSpecialSheetFrontEffectCtrl.gameObject.SetActive(true);
				m_CompleteSpecialSheetBackEffectCtrl.Play(OutGameConst.mitsurugiPulsPanel5SeatKey, false);
				m_CompleteSpecialSheetFrontEffectCtrl.Play(OutGameConst.mitsurugiPulsPanel5frontstartKey, false);
				SA.m_SoundManagerCtrl.PlaySE(OutGameConst.reviseSpecialSheetCompleteEffectSEKey, 1f, 1f);
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_COMPLETE_EFFECT_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_COMPLETE_EFFECT_LOOP:
				this.m_ReviseFrameCount += Time.deltaTime;
				// The step waits while either half is still running. The light particles start
				// once m_SpecialCompleteLightEffectStartTime (1.0 s as initialised) has passed,
				// and the isPlaying check keeps them from restarting every frame.
				if (!m_CompleteSpecialSheetBackEffectCtrl.isCompleteAnimation || !m_CompleteSpecialSheetFrontEffectCtrl.isCompleteAnimation)
				{
					// 光パーティクル
					if (m_ReviseFrameCount > m_SpecialCompleteLightEffectStartTime && !m_CharacterReviseCompleteSpecialSheetLightEffect.isPlaying)
					{
						m_BaseDebug.Log("極シートコンプリート光エフェクト演出");
						this.m_CharacterReviseCompleteSpecialSheetLightEffect.gameObject.SetActive(true);
						m_CharacterReviseCompleteSpecialSheetLightEffect.Play();
					}
				}
				else
				{
					// Once both halves finish, the particles are stopped and hidden before the
					// looping stage begins.
					m_CharacterReviseCompleteSpecialSheetLightEffect.Stop();
					this.m_CharacterReviseCompleteSpecialSheetLightEffect.gameObject.SetActive(false);
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_COMPLETE_DIALOG_OPEN_INIT;
				}
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_COMPLETE_DIALOG_OPEN_INIT:
				// The back half is reset and hidden, and the front half switches to its looping
				// clip. The next step shows the tap prompt and button and waits for input.
				m_CompleteSpecialSheetBackEffectCtrl.Reset();
				this.m_CompleteSpecialSheetBackEffectCtrl.gameObject.SetActive(false);
				m_CompleteSpecialSheetFrontEffectCtrl.Reset();
				m_CompleteSpecialSheetFrontEffectCtrl.Play(OutGameConst.mitsurugiPulsPanel5frontLoopKey, true);
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_COMPLETE_DIALOG_OPEN_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_COMPLETE_DIALOG_OPEN_LOOP:
				m_NextTapButton.SetActive(true);
				m_CompleteSpecialSheetButton.gameObject.SetActive(true);
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_COMPLETE_DIALOG_CLOSE_INIT:
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_COMPLETE_DIALOG_CLOSE_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_COMPLETE_DIALOG_CLOSE_LOOP:
				// Waits for the end clip started by OnClickCompleteSpecialSheetButton. Then the
				// front half is hidden, the petals stay on, and scrolling is restored.
				if (!m_CompleteSpecialSheetFrontEffectCtrl.isCompleteAnimation) break;
				
				m_CompleteSpecialSheetFrontEffectCtrl.Reset();
				m_CompleteSpecialSheetFrontEffectCtrl.gameObject.SetActive(false);
				m_CharacterReviseCompleteSpecialSheetPetalEffect.SetActive(true);
				m_CharacterReviseCarouselScroll.scrollRect.enabled = true;
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				break;
				
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_MATERIAL_DIALOG_OPEN_INIT:
				// 強化素材情報ダイアログを表示
				m_ReviseMaterialDialog.OpenRq();
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_MATERIAL_DIALOG_OPEN_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_MATERIAL_DIALOG_OPEN_LOOP:
				if (!m_ReviseMaterialDialog.IsOpen()) break;
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				break;

			case CharacterInfo_Common.MODE.CHARACTER_REVISE_MATERIAL_DIALOG_CLOSE_INIT:
				m_ReviseMaterialDialog.CloseRq();
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_MATERIAL_DIALOG_CLOSE_LOOP;
				break;
			case CharacterInfo_Common.MODE.CHARACTER_REVISE_MATERIAL_DIALOG_CLOSE_LOOP:
				if (!m_ReviseMaterialDialog.IsClose()) break;
				// Closing the material dialog also re-enables scrolling, although the revise
				// dialog it was opened from may still be showing.
				m_CharacterReviseCarouselScroll.scrollRect.enabled = true;
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				break;

			case CharacterInfo_Common.MODE.GET_DROP_LOCATION_INIT:
				SA.m_APILoadingCtrl.OpenRq();
				// The callback fills the dialog list with the returned locations. The loop opens
				// the dialog on success, and on error recovery repeats the lookup.
				DropProxy.DropLocation(m_SearchDropId, locationVO => {
					m_DropLocationDialog.UpdateScrollList(locationVO);
				});
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.GET_DROP_LOCATION_LOOP;
				break;

			case CharacterInfo_Common.MODE.GET_DROP_LOCATION_LOOP:
				if (!DropProxy.m_DropLocation.m_callback_task_finish) break;

				if (DropProxy.m_DropLocation.GetStatusCode() == 1)
				{
					m_CharacterInfo_Common.HandleError(DropProxy.m_DropLocation.GetErrorCode());
					m_CharacterInfo_Common.recoverMode = CharacterInfo_Common.MODE.GET_DROP_LOCATION_INIT;
				}
				else
				{
					SA.m_APILoadingCtrl.CloseRq();
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.DROP_LOCATION_DIALOG_OPEN_INIT;
				}
				break;

			case CharacterInfo_Common.MODE.DROP_LOCATION_DIALOG_OPEN_INIT:
				// Opening and closing finish through the dialog's own callbacks, which set
				// INPUT_WAIT_INIT. The matching LOOP modes only idle until then.
				m_DropLocationDialog.OpenRq(() => {
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				});
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.DROP_LOCATION_DIALOG_OPEN_LOOP;
				break;

			case CharacterInfo_Common.MODE.DROP_LOCATION_DIALOG_OPEN_LOOP:
				break;

			case CharacterInfo_Common.MODE.DROP_LOCATION_DIALOG_CLOSE_INIT:
				m_DropLocationDialog.CloseRq(() => {
					m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				});
				m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.DROP_LOCATION_DIALOG_CLOSE_LOOP;
				break;

			case CharacterInfo_Common.MODE.DROP_LOCATION_DIALOG_CLOSE_LOOP:
				break;
		}
	}

	/// <summary>
	/// For a rank-up, always returns reviseSheetVoiceKey. Otherwise Random.Range(0, 2) returns 0 or
	/// 1 (the upper bound is exclusive), choosing between the two strength voices with equal odds.
	/// </summary>
	public string GetVoiceKeyRandom(bool isSheet)
	{
		int ramdomCall = Random.Range(0, 2);
		string voiceKey = string.Empty;

		if (isSheet) { return OutGameConst.reviseSheetVoiceKey; }

		if (ramdomCall == 0)
		{
			voiceKey = OutGameConst.reviseStrengthVoiceKey1;
		}
		if (ramdomCall == 1)
		{
			voiceKey = OutGameConst.reviseStrengthVoiceKey2;
		}

		return voiceKey;
	}

	// 巫剣強化チェックAPIのコールバック
	public void ReviseCheckCallback(List<SoulSheetVO> soulSheet)
	{
		// シートリストを更新
		m_SoulSheetList = soulSheet;
	}

	/// <summary>
	/// An icon tap is ignored while clickLock is held; otherwise the lock is taken so further taps
	/// are ignored. The soul release and icon are kept for the revise dialog, the API call and the
	/// effects, and the tap is logged with the sheet, soul and soul type.
	/// </summary>
	public void OnCharacterReviseIconClickCallback(CharacterReviseIconCtrl a_CharacterReviseIconCtrl)
	{
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterInfo_Common.clickLock = true;

		m_SelectSoulRelease = a_CharacterReviseIconCtrl.m_SoulRelease;
		m_SelectReviseIconCtrl = a_CharacterReviseIconCtrl;
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_DIALOG_LOAD_INIT;

		// Hadoopログ追加
		// ボタンタップのタイミングでログを送る
		var sheetId = a_CharacterReviseIconCtrl.sheetId;
		var soulID = a_CharacterReviseIconCtrl.m_SoulRelease.soul_id;
		var iconId = a_CharacterReviseIconCtrl.charaSoulMastVO.soul_type;
		SA.m_HadoopLogManager.Add("CHARACTER_INFO_CLICK_REVISE_INFO", "sheet_id", sheetId, "soul_id", soulID, "effect_id", iconId);
	}

	/// <summary>
	/// An unlock tap takes the lock, plays the touch sound and hands off to OpenReviseSheetDialog.
	/// </summary>
	public void OnReviseSheetUnlockClickCallback(int sheetId)
	{
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterInfo_Common.clickLock = true;

		OpenReviseSheetDialog(sheetId);
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.SE_common_touch);
	}

	/// <summary>
	/// SR characters whose earlier sheets are all open go through the soul choice dialog first.
	/// Other rarities, or SR characters with a closed earlier sheet, go straight to the sheet
	/// dialog. The id must exist in m_SoulSheetList, because the found sheet's sheet_id is read.
	/// </summary>
	public void OpenReviseSheetDialog(int sheetId)
	{
		m_ReviseSheetID = sheetId;
		var sVO = GetSoulSheet(this.m_ReviseSheetID);
		if (SVO.on_view_chara.m_chara_mast_VO.rarity == (uint)OutGameConst.CharaRarity.SR
			&& IsAllOpenPreSheet(sVO.sheet_id)) // sheet_idでもういちどサーチしているだけなのでm_ReviseSheetIDでよい
		{
			m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_SR_DIALOG_LOAD;
		}
		else
		{
			m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_SHEET_DIALOG_LOAD_INIT;
		}
	}

	/// <summary>
	/// Revise dialog Yes: starts the revise request for m_SelectSoulRelease.
	/// </summary>
	public void OnReviseDialogYesCallback()
	{
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterInfo_Common.clickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.SE_common_touch_ok);
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_STRENGTH_API_INIT;
	}

	/// <summary>
	/// Revise dialog No, Close and back key: closes the dialog. The success flag is false here, so
	/// the close step returns to input.
	/// </summary>
	public void OnReviseDialogNoCallback()
	{
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterInfo_Common.clickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.SE_common_touch_back);
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_DIALOG_CLOSE_INIT;
	}

	/// <summary>
	/// Sheet dialog Yes: starts the rank-up request using the soul chosen earlier.
	/// </summary>
	public void OnSheetDialogYesCallback()
	{
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterInfo_Common.clickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.SE_common_touch_ok);
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_API_INIT;
	}

	/// <summary>
	/// Sheet dialog No, Close and back key: closes the dialog without a rank-up.
	/// </summary>
	public void OnSheetDialogNoCallback()
	{
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterInfo_Common.clickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.SE_common_touch_back);
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_SHEET_DIALOG_CLOSE_INIT;
	}

	public void ReviseSheet(int sheet_id)
	{
		// Finds the first sheet with this id and marks it open. The whole list is then assigned to
		// the character's entry in SVO.chara_list, if that entry exists, and the views are
		// refreshed. An unknown id changes nothing.
		for (int index = 0; index < m_SoulSheetList.Count; index++)
		{
			if (m_SoulSheetList[index].sheet_id == sheet_id)
			{
				// リストを更新
				m_SoulSheetList[index].open = true;
				var charaVO = SVO.chara_list.GetCharaVOByCharaId(SVO.on_view_chara.chara_id);
				if (charaVO != null)
				{
					//強制的にシートを変更
					charaVO.soulSheet = m_SoulSheetList;
				}
				UpdateInfo();
				return;
			}
		}
	}

	public void UpdateInfo()
	{
		// Refreshes the info panel, the counter and the page displays from m_SoulSheetList.
		m_CharacterInfoUnderLeftObjects.MakeCharacterInformationRevise();
		m_CharacterReviseNumCtrl.UpdateInfo(m_SoulSheetList);
		m_CharacterReviseCarouselScroll.UpdateContentDisplays(m_SoulSheetList);
	}

	public void CharaReviseCallback(string a_chara_id,string a_soul_id)
	{
		// シートリストを更新
		for (int SheetIndex = 0; SheetIndex < m_SoulSheetList.Count; SheetIndex++)
		{
			// Searches every sheet for the first release with this soul id, marks it released and
			// refreshes the icons, info panel and counter, then stops. No match leaves everything
			// unchanged.
			for (int SoulIndex = 0; SoulIndex < m_SoulSheetList[SheetIndex].soul_release.Count; SoulIndex++)
			{
				if (m_SoulSheetList[SheetIndex].soul_release[SoulIndex].soul_id == a_soul_id)
				{
					// リストを更新
					m_SoulSheetList[SheetIndex].soul_release[SoulIndex].release = true;
					m_CharacterReviseCarouselScroll.UpdateContentIcon(m_SoulSheetList);
					m_CharacterInfoUnderLeftObjects.MakeCharacterInformationRevise();
					m_CharacterReviseNumCtrl.UpdateInfo(m_SoulSheetList);
					return;
				}
			}
		}
	}

	private bool IsCurrentCompleteSheet()
	{
		// True when every release on the current page is released. A page with no releases counts
		// as complete.
		int pageIndex = m_CharacterReviseCarouselScroll.GetCurrentPageIndex();
		for (int SoulIndex = 0; SoulIndex < m_SoulSheetList[pageIndex].soul_release.Count; SoulIndex++)
		{
			if (!m_SoulSheetList[pageIndex].soul_release[SoulIndex].release)
			{
				return false;
			}
		}
		return true;
	}

	private bool IsAllCompleteNormalSheet()
	{
		// Special sheets are skipped. Any normal sheet that is closed or incomplete gives false,
		// and a list with no normal sheets gives true.
		for (int SheetIndex = 0; SheetIndex < m_SoulSheetList.Count; SheetIndex++)
		{
			if (m_SoulSheetList[SheetIndex].IsSpecialSheet()) continue;

			if (!m_SoulSheetList[SheetIndex].open || !m_SoulSheetList[SheetIndex].IsSheetComplete())
			{
				return false;
			}
		}
		return true;
	}

	private bool IsExistSpecialSheet()
	{
		return m_SoulSheetList.Exists(x => x.IsSpecialSheet());
	}

	/// <summary>
	/// Completion reward button: leads to the completion close step.
	/// </summary>
	private void OnClickCompleteItemDialog()
	{
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterInfo_Common.clickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.SE_common_touch);

		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_SHEET_COMPLETE_DIALOG_CLOSE_INIT;
	}

	/// <summary>
	/// Revise result button: leads to the result close step.
	/// </summary>
	private void OnClickStrengthDialog()
	{
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterInfo_Common.clickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.SE_common_touch);

		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_STRENGTH_DIALOG_CLOSE_INIT;
	}

	/// <summary>
	/// Rank-up result button: also sets the type to UR before leading to the rank-up close step,
	/// where the sheet is marked open.
	/// </summary>
	private void OnClickRankupDialog()
	{
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterInfo_Common.clickLock = true;
		m_SelectRankupType = SelectRankup.UR;
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.SE_common_touch);

		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_DIALOG_CLOSE_INIT;
	}

	/// <summary>
	/// SR soul chosen: this soul id is what the rank-up request will send.
	/// </summary>
	private void OnClickRankupSRSoul()
	{
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterInfo_Common.clickLock = true;
		m_SelectRankupType = SelectRankup.SR;
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.SE_common_touch);

		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_SR_DIALOG_CLOSE_INIT;
	}

	/// <summary>
	/// UR soul chosen: the special soul id will be sent.
	/// </summary>
	private void OnClickRankupURSoul()
	{
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterInfo_Common.clickLock = true;
		m_SelectRankupType = SelectRankup.UR;
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.SE_common_touch);

		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_SR_DIALOG_CLOSE_INIT;
	}

	private void OnClickRankupClose()
	{
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterInfo_Common.clickLock = true;
		m_SelectRankupType = SelectRankup.CLOSE;
		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.SE_common_touch_close);

		// シート開放ダイアログに移動するモードを移譲
		// SR,URのダイアログ幅が等しいため幅を変えず使い回しています
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_SR_DIALOG_CLOSE_INIT;
	}

	/*!
	 * @brief 指定のシートより前の配合シートを全て解放しているかのチェック
	 * @param sheetId 進行確認するシート
	 * @return true:配合シートを進めていい
	 */
	public bool IsAllOpenPreSheet(int sheetId)
	{
		// Walks the list in order. It returns true on reaching the sheet if no sheet before it was
		// closed; the target's own open flag is not checked. An id missing from the list gives
		// false. For example, with [A open, B closed, C], C gives false at B and B gives true.
		for (int SheetIndex = 0; SheetIndex < m_SoulSheetList.Count; SheetIndex++)
		{
			if (m_SoulSheetList[SheetIndex].sheet_id == sheetId) { return true; }
			if (m_SoulSheetList[SheetIndex].open == false) { return false; }
		}
		return false;
	}

	private SoulSheetVO GetSoulSheet(int sheetID)
	{
		// Returns the first sheet with this id, or null when none matches.
		for (int SheetIndex = 0; SheetIndex < m_SoulSheetList.Count; SheetIndex++)
		{
			if (m_SoulSheetList[SheetIndex].sheet_id == sheetID)
				return m_SoulSheetList[SheetIndex];
		}
		return null;
	}

	/// <summary>
	/// The arrow buttons respect the lock but do not take it, so they can be used repeatedly.
	/// </summary>
	private void OnLeftButtonCallback()
	{
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterReviseCarouselScroll.scrollSelector.OnHorizontalPrev(false);
	}

	private void OnRightButtonCallback()
	{
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterReviseCarouselScroll.scrollSelector.OnHorizontalNext(false);
	}

	/// <summary>
	/// Fills the material dialog with this item before switching mode. Its drop location button
	/// leads to OnClickDropLocationButton.
	/// </summary>
	private void OnClickMaterialItem(ItemVO itemVo)
	{
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterInfo_Common.clickLock = true;

		m_ReviseMaterialDialog.Make(itemVo, false, OnCloseMaterialDialogButton, OnClickDropLocationButton);

		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.SE_common_touch_2);
		this.m_BaseDebug.Log("OnClickMaterialItem");
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_MATERIAL_DIALOG_OPEN_INIT;
	}

	private void OnCloseMaterialDialogButton()
	{
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterInfo_Common.clickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.SE_common_touch_close);
		this.m_BaseDebug.Log("OnCloseMaterialDialogButton");
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_MATERIAL_DIALOG_CLOSE_INIT;
	}

	// 素材獲得場所ボタンを押したときのコールバック
	private void OnClickDropLocationButton(string dropId)
	{
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterInfo_Common.clickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.SE_common_touch_2);
		m_SearchDropId = dropId;

		this.m_BaseDebug.Log("OnOpenDropLocationDialogButton");
		// If the dialog already holds the list for this drop id, the request is skipped and the
		// dialog simply reopens.
		if (m_DropLocationDialog.DropID.Equals(dropId))
		{
			m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.DROP_LOCATION_DIALOG_OPEN_INIT;
		}
		else
		{
			// 選択したアイテム情報のドロップ情報取得
			m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.GET_DROP_LOCATION_INIT;
		}
	}

	// 素材獲得場所ダイアログ下部閉じるボタン
	private void OnClickCloseDropLocationDialogButton()
	{
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterInfo_Common.clickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.SE_common_touch_close);
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.DROP_LOCATION_DIALOG_CLOSE_INIT;
	}

	// 素材獲得場所ダイアログ任務選択時の遷移
	private void OnClickGoToQuestPageButton()
	{
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterInfo_Common.clickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.SE_common_touch);

		this.m_BaseDebug.Log("任務遷移開始");
		m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_QUEST;
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CLOSE_INIT;
	}

	// 素材獲得場所ダイアログ依頼選択時の遷移
	private void OnClickGoToRequestPageButton()
	{
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterInfo_Common.clickLock = true;

		SA.m_SoundManagerCtrl.PlayCommonSE(OutGameConst.SE_common_touch);

		this.m_BaseDebug.Log("依頼遷移開始");
		m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_REQUEST;
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CLOSE_INIT;
	}

	// 極シートのスクロール終了時コールバック
	private void OnScrollEndMove()
	{
		// Registered only while the special sheet page is being added. After
		// m_SpecialSheetOpenStartTime it starts the opening effect; the open effect loop clears
		// the registration afterwards.
		this.m_BaseDebug.Log("スクロール終了");
		StartCoroutine(OutGameUtility.CoWaitTime(m_SpecialSheetOpenStartTime, () =>
		{
			m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_OPEN_EFFECT_INIT;
		}));
	}

	// 極シートコンプリート演出の終了
	private void OnClickCompleteSpecialSheetButton()
	{
		// Resets the looping front clip and plays its end clip, then hides the prompt and button.
		// The close loop waits for that clip to finish.
		if (m_CharacterInfo_Common.clickLock) return;
		m_CharacterInfo_Common.clickLock = true;

		m_CompleteSpecialSheetFrontEffectCtrl.Reset();
		m_CompleteSpecialSheetFrontEffectCtrl.Play(OutGameConst.mitsurugiPulsPanel5frontEndKey, false);
		m_NextTapButton.SetActive(false);
		m_CompleteSpecialSheetButton.gameObject.SetActive(false);
		m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_REVISE_SPECIAL_SHEET_COMPLETE_DIALOG_CLOSE_INIT;
	}

	/// <summary>
	/// True only when the special sheet is open, this character is not yet in the saved opened
	/// list, and IsSpecialSheetSoulReleaseNonRevise holds.
	/// </summary>
	private bool IsSpecialSheetOpenedEffect()
	{
		var opendIds = CharaProxy.LoadSpecialSheetOpendCharaIds();
		return SVO.on_view_chara.IsSpecialSheetOpen() && !opendIds.Contains(SVO.on_view_chara.chara_id) && SVO.on_view_chara.IsSpecialSheetSoulReleaseNonRevise();
	}

	public override bool AndroidBackKeyLock()
	{
		// The back key is locked while the result dialog is open or while any of the revise or
		// rank-up result open modes is active.
		bool isDialogAnim = this.m_CharacterInfo_Common.mode == CharacterInfo_Common.MODE.CHARACTER_REVISE_STRENGTH_DIALOG_OPEN_INIT ||
							this.m_CharacterInfo_Common.mode == CharacterInfo_Common.MODE.CHARACTER_REVISE_STRENGTH_DAILOG_OPEN_LOOP ||
							this.m_CharacterInfo_Common.mode == CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_DIALOG_OPEN_INIT ||
							this.m_CharacterInfo_Common.mode == CharacterInfo_Common.MODE.CHARACTER_REVISE_RANK_UP_DIALOG_OPEN_LOOP;

		return this.m_CharacterInfoProductionDialogCtrl.IsOpen() || isDialogAnim;
	}

}
