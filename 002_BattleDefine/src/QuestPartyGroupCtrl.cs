/*
 * Drives the pre-sortie party screen: QuestPartyRootCtrl draws the party itself, and this class
 * adds the marks, labels, arrows, sortie button, exp booster and quest info on top. One of two
 * Make overloads sets the screen up. The normal/continual-battle one stores the event type, quest
 * and callbacks so SetSlide can rebuild another party with the same settings. The co-op one is
 * rebuilt later from the shared room in SVO through UpdateCoopPartyUI. Awake records the party
 * root's resting position, and SetSlide and ResetCoopParam restore it after SetPartyRootPosition
 * has moved the root during a flick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエスト出撃前のパーティ画面
/// パーティの表示（QuestPartyRootCtrl）、パーティ切り替えの矢印とフリック、出撃ボタン、
/// 経験値ブースター、選んだクエストの情報をまとめる。
/// </summary>
public class QuestPartyGroupCtrl : BaseUI
{
	/// <summary>表示モード：経験値ブースター無し</summary>
	public const int DISP_MODE_WITHOUT_EXP_BOOSTER = 0;
	/// <summary>表示モード：通常（経験値ブースター有り）</summary>
	public const int DISP_MODE_NORMAL = 2;

	/// <summary>
	/// パーティ切り替えのスライド方向
	/// </summary>
	public enum SLIDE_MODE
	{
		LEFT_OUT,	// 左へ出して次のパーティ
		RIGHT_OUT,	// 右へ出して前のパーティ
	}

	public ButtonCtrl		m_ArrowLeftButton;		// 前のパーティへ
	public ButtonCtrl		m_ArrowRightButton;		// 次のパーティへ
	public ButtonCtrl		m_SortieButton;			// 出撃
	public FlickInputCtrl	m_FlickInputCtrl;		// パーティ切り替えのフリック

	[SerializeField] private QuestPartyRootCtrl	m_PartyRoot = null;				// パーティの表示
	[SerializeField] private GameObject			m_ExpBoosterObject = null;		// 経験値ブースターの表示
	[SerializeField] private Toggle				m_ExpBoosterToggle = null;		// 経験値ブースターを使うか
	[SerializeField] private ButtonCtrl			m_BuyBoostButton = null;		// 経験値ブースターを買う
	[SerializeField] private Text				m_QuestNameText = null;			// 選んだクエストの名前
	[SerializeField] private ButtonCtrl			m_QuestInfoButton = null;		// 選んだクエストの情報
	[SerializeField] private GameObject			m_AllClearMark = null;			// 全てクリアした印
	[SerializeField] private GameObject			m_SortieExclamationMark = null;	// 出撃できない時の出撃ボタンの印

	// パーティを作り直す時に使う
	private string			m_EventType = string.Empty;
	private QuestVO			m_QuestVO = null;
	private Action			m_CallbackOrganization = null;
	private Action<int>		m_CallbackChangeEquip = null;
	private Vector3			m_PartyRootPosition = Vector3.zero;
	/// <summary>
	/// Defaults to showing the booster. Only DISP_MODE_NORMAL counts as showing it, so any other
	/// value hides the booster and makes IsUseExpBooster false.
	/// </summary>
	private int				m_DispMode = DISP_MODE_NORMAL;

	protected override void Awake()
	{
		base.Awake();
		// Captured before any flick can move the root, so this is the position every rebuilt party
		// returns to.
		m_PartyRootPosition = m_PartyRoot.transform.localPosition;
	}

	/// <summary>
	/// 通常・連戦のパーティを作る
	/// </summary>
	public void Make(PartyVO a_PartyVO, HelperVO a_HelperVO, string a_EventType, QuestVO a_QuestVO, bool a_IsAllClear, Action a_CallbackOrganization, Action<int> a_CallbackChangeEquip)
	{
		m_EventType = a_EventType;
		m_QuestVO = a_QuestVO;
		m_CallbackOrganization = a_CallbackOrganization;
		m_CallbackChangeEquip = a_CallbackChangeEquip;
		m_AllClearMark.SetActive(a_IsAllClear);
		m_PartyRoot.Make(a_PartyVO, a_HelperVO, a_EventType, a_QuestVO, a_CallbackOrganization, a_CallbackChangeEquip);
		SetLockedAccessoryMark(a_PartyVO);
		// The second argument is true only when the quest is in the prologue chapter; a null quest
		// counts as not prologue.
		m_PartyRoot.SetInteractiveOrganizationButtonWithColorChange(a_EventType, a_QuestVO != null && a_QuestVO.IsPrologueChapter(), true);
	}

	/// <summary>
	/// 連戦で使えなくなった装備を付けたキャラと出撃ボタンに印を出す(全てクリアした後は出さない)
	/// </summary>
	private void SetLockedAccessoryMark(PartyVO a_PartyVO)
	{
		// The loop index is passed as the slot index for each mark, so this array order decides
		// which character gets which mark: leader first, then sub1, then sub2.
		CharaVO[] charas = { a_PartyVO.leader_chara, a_PartyVO.sub1_chara, a_PartyVO.sub2_chara };
		bool isLocked = false;
		for (int i = 0; i < charas.Length; i++)
		{
			// A character is marked only while a continual battle is in progress, not every quest
			// is cleared yet, room data exists, the character is present, and one of its slots
			// holds an accessory the room reports as locked.
			bool locked = SVO.IsPlayingContinualBattle && !SVO.IsPlayingContinualBattleAllQuestClear && SVO.continual_battle_room != null && charas[i] != null
				&& charas[i].slot.Exists(x => SVO.continual_battle_room.IsLockedAccessory(x.accessory_uqid));
			m_PartyRoot.SetActiveFromExclamationMark(i, locked);
			// ORs across all three characters, so the sortie button shows its mark if any one is
			// marked. For example, only sub2 locked still gives true.
			isLocked |= locked;
		}
		m_SortieExclamationMark.SetActive(isLocked);
	}

	/// <summary>
	/// 共闘任務の同行者に「出撃準備完了」「準備中」「編成中」のラベルを付ける
	/// </summary>
	private void SetCoopLabel(CoopPartyVO a_CoopPartyVO)
	{
		// Labels go to display slot i + 1, so the first sub player labels slot 1, the second
		// labels slot 2, and slot 0 is never labelled here.
		for (int i = 0; i < a_CoopPartyVO.sub_players.Count; i++)
		{
			int phase = a_CoopPartyVO.sub_players[i].phase;
			if (phase == CoopPlayerVO.PHASE_MATCHING_READY)
			{
				m_PartyRoot.SetReadyToSortieLabel(i + 1);
			}
			else
			{
				// Any phase other than ready gets the wait-or-organizing label, and the flag is
				// true only for the organizing phase.
				m_PartyRoot.SetWaitOrOrganazingLabel(i + 1, phase == CoopPlayerVO.PHASE_MATCHING_ORGANAZING);
			}
		}
	}

	/// <summary>
	/// 共闘任務のパーティを作る
	/// </summary>
	public void Make(CoopPartyVO a_CoopPartyVO, QuestVO a_QuestVO, Action a_CallbackOrganization, bool a_IsForceSortieCountDownRunning)
	{
		// Only the quest and the organization callback are kept, because UpdateCoopPartyUI
		// rebuilds from exactly these plus the room in SVO.
		m_QuestVO = a_QuestVO;
		m_CallbackOrganization = a_CallbackOrganization;
		// In co-op the all-clear mark and every exclamation mark, both on the sortie button and on
		// the characters, are always hidden.
		m_AllClearMark.SetActive(false);
		m_SortieExclamationMark.SetActive(false);
		m_PartyRoot.Make(a_CoopPartyVO, a_QuestVO, a_CallbackOrganization, a_IsForceSortieCountDownRunning);
		m_PartyRoot.SetActiveFromAllExclamationMark(false);
		SetCoopLabel(a_CoopPartyVO);
		// The third argument is false while the forced sortie countdown runs. UpdateCoopPartyUI
		// repeats this same call after each rebuild.
		m_PartyRoot.SetInteractiveOrganizationButtonWithColorChange("U", false, !a_IsForceSortieCountDownRunning);
	}

	/// <summary>
	/// パーティを切り替える（表示を作り直して元の位置に戻す）
	/// </summary>
	public void SetSlide(PartyVO a_PartyVO, HelperVO a_HelperVO, SLIDE_MODE a_SlideMode)
	{
		// Reuses the event type, quest and callbacks saved by the normal Make, re-applies the
		// locked-accessory marks for the new party, then snaps the root back to the position
		// recorded in Awake.
		m_PartyRoot.Make(a_PartyVO, a_HelperVO, m_EventType, m_QuestVO, m_CallbackOrganization, m_CallbackChangeEquip);
		SetLockedAccessoryMark(a_PartyVO);
		m_PartyRoot.transform.localPosition = m_PartyRootPosition;
	}

	/// <summary>
	/// パーティの表示の読み込みが終わったか
	/// </summary>
	public bool IsLoaded()
	{
		return m_PartyRoot.IsLoaded();
	}

	/// <summary>
	/// 選んだクエストの情報
	/// </summary>
	public void Set(QuestVO a_QuestVO, QuestListVO a_QuestListVO, Action<QuestVO> a_QuestInfoButtonCallback)
	{
		m_QuestVO = a_QuestVO;
		// A quest without master data shows an empty name instead of failing on the missing
		// object.
		m_QuestNameText.text = (a_QuestVO.m_battle_quest_mast_VO != null) ? a_QuestVO.m_battle_quest_mast_VO.quest_name : string.Empty;
		// The lambda captures a_QuestVO from this call, so the info button keeps reporting this
		// quest even if a later Make changes m_QuestVO.
		m_QuestInfoButton.SetOnPointerClickCallback(() =>
		{
			if (a_QuestInfoButtonCallback != null)
			{
				a_QuestInfoButtonCallback(a_QuestVO);
			}
		});
	}

	/// <summary>
	/// 表示モード（経験値ブースターを出すか）
	/// </summary>
	public void SetDispMode(int a_DispMode)
	{
		m_DispMode = a_DispMode;
		m_ExpBoosterObject.SetActive(a_DispMode == DISP_MODE_NORMAL);
	}

	/// <summary>
	/// 経験値ブースターを使うか
	/// </summary>
	public bool IsUseExpBooster()
	{
		// Both conditions are needed: when the display mode hides the booster, a toggle left on is
		// ignored.
		return m_DispMode == DISP_MODE_NORMAL && m_ExpBoosterToggle.isOn;
	}

	public void SetCallbackBuyBoost(Action a_Callback)
	{
		m_BuyBoostButton.SetOnPointerClickCallback(a_Callback);
	}

	/// <summary>
	/// パーティ切り替えの矢印を出すか
	/// </summary>
	public void SetArrow(bool a_IsActive)
	{
		m_ArrowLeftButton.gameObject.SetActive(a_IsActive);
		m_ArrowRightButton.gameObject.SetActive(a_IsActive);
	}

	/// <summary>
	/// ボタンを押せるか（押せない時は暗くする）
	/// </summary>
	public void SetInteractiveButtonsWithColorChange(bool a_Enable)
	{
		m_ArrowLeftButton.SetInteractive(a_Enable);
		m_ArrowRightButton.SetInteractive(a_Enable);
		m_SortieButton.SetInteractive(a_Enable);
	}

	public void SetOnCharaSelectButtonClickCallback(Action<int> a_Callback)
	{
		m_PartyRoot.SetOnCharaSelectButtonClickCallback(a_Callback);
	}

	/// <summary>
	/// パーティの表示の位置（フリック中）
	/// </summary>
	public void SetPartyRootPosition(Vector3 a_Position)
	{
		m_PartyRoot.transform.localPosition = a_Position;
	}

	/// <summary>
	/// 出撃ボタンに出撃できない印が出ているか
	/// </summary>
	public bool IsVisibleExclamationMarkOnSortieButton()
	{
		// Reflects the last SetLockedAccessoryMark or co-op Make, so it answers for the party most
		// recently built.
		return m_SortieExclamationMark.activeSelf;
	}

	#region 共闘任務
	public void PlayBalloonPopup(string a_Text, int a_CharacterIndex, bool a_IsSelf)
	{
		m_PartyRoot.PlayBalloonPopup(a_Text, a_CharacterIndex, a_IsSelf);
	}

	public void SetForcedSortieTime(int a_Time)
	{
		m_PartyRoot.SetForcedSortieTime(a_Time);
	}

	public void SetForcedSortieTimeTextActive()
	{
		m_PartyRoot.SetForcedSortieTimeTextActive();
	}

	/// <summary>
	/// 共闘任務のパーティの表示を今の部屋の状態で作り直す
	/// （前の表示を読み込み中なら作り直さずfalseを返す）
	/// </summary>
	public bool UpdateCoopPartyUI(bool a_IsForceSortieCountDownRunning)
	{
		// Skips the rebuild while the previous build is still loading and returns false so the
		// caller can try again. True means the display now matches SVO.battle_coop_party.
		if (!m_PartyRoot.IsLoaded())
		{
			return false;
		}
		// Reads the room straight from SVO.battle_coop_party and reuses the quest and callback
		// stored by the co-op Make, then re-applies labels and button state on the rebuilt
		// display.
		m_PartyRoot.Make(SVO.battle_coop_party, m_QuestVO, m_CallbackOrganization, a_IsForceSortieCountDownRunning);
		SetCoopLabel(SVO.battle_coop_party);
		m_PartyRoot.SetInteractiveOrganizationButtonWithColorChange("U", false, !a_IsForceSortieCountDownRunning);
		return true;
	}

	/// <summary>
	/// 共闘任務の状態を消す
	/// </summary>
	public void ResetCoopParam()
	{
		// Drops the co-op organization callback and restores the resting position; the quest and
		// event type are kept as they were.
		m_CallbackOrganization = null;
		m_PartyRoot.transform.localPosition = m_PartyRootPosition;
	}
	#endregion
}
