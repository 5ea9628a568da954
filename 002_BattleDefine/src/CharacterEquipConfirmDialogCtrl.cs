/*
 * Shows a confirmation panel for the character in SVO.on_view_chara: name, limit-over markers,
 * level and exp gauge, a pooled character icon, the six current stats, how each stat would change
 * with the equipment change, and the protection texts of the slotted accessories. Awake fills the
 * fixed labels once. Either Init, which takes a pair of AccessoryVO, or InitAutoEquip, which takes
 * a pair of unique-ID lists, then wires the close button and runs SetCharacterInfo. It then takes
 * an icon from the shared pool, writes numbers and diffs, and finishes with SetPassive. The pooled
 * icon is kept across repeated Init calls and handed back to the pool in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アクセサリ装備確認ダイアログ.
/// </summary>
public class CharacterEquipConfirmDialogCtrl : BaseDialogCtrl
{
	/// <summary>
	/// キャラステータス番号.
	/// </summary>
	private enum CharaParams
	{
		/// <summary>
		/// Hp.
		/// </summary>
		Hp = 0,
		/// <summary>
		/// 攻撃力.
		/// </summary>
		Attack,
		/// <summary>
		/// 防御力.
		/// </summary>
		Defense,
		/// <summary>
		/// 技.
		/// </summary>
		Tech,
		/// <summary>
		/// 運.
		/// </summary>
		Luck,
		/// <summary>
		/// 素早さ.
		/// </summary>
		Speed,
	}

	/// <summary>
	/// タイトル.
	/// </summary>
	[SerializeField]
	private Text m_Title;

	/// <summary>
	/// キャラ名.
	/// </summary>
	[SerializeField]
	private Text m_CharaName;

	/// <summary>
	/// LimitOver.
	/// </summary>
	[SerializeField]
	private GameObject[] m_LimitOvers;

	/// <summary>
	/// レベル.
	/// </summary>
	[SerializeField]
	private Text m_CharaLv;

	/// <summary>
	/// 経験値 ゲージ.
	/// </summary>
	[SerializeField]
	private Image m_CharaExpGaugeMask;

	/// <summary>
	/// 経験値 残.
	/// </summary>
	[SerializeField]
	private Text m_CharaExpText;

	/// <summary>
	/// キャラアイコン親.
	/// </summary>
	[SerializeField]
	private Transform m_IconParent;

	/// <summary>
	/// アビリティ数値.
	/// </summary>
	[SerializeField]
	private Text[] m_ParamNumbers;

	/// <summary>
	/// アビリティ差分.
	/// </summary>
	[SerializeField]
	private Text[] m_ParamDiffs;

	/// <summary>
	/// アビリティタイトル
	/// </summary>
	[SerializeField]
	private Text[] m_ParamTitles;

	/// <summary>
	/// 閉じるボタン.
	/// </summary>
	[SerializeField]
	private ButtonCtrl m_CloseButton;

	/// <summary>
	/// Passive説明タイトル.
	/// </summary>
	[SerializeField]
	private Text m_PassiveLabel;

	/// <summary>
	/// Passive説明リスト.
	/// </summary>
	[SerializeField]
	private List<Text> m_PassiveList;

	/// <summary>
	/// Passive説明背景.
	/// </summary>
	[SerializeField]
	private Image m_ScrollBackground;

	/// <summary>
	/// Scroll表示部.
	/// </summary>
	[SerializeField]
	private ScrollRect m_ScrollRect;

	/// <summary>
	/// Passive親.
	/// </summary>
	[SerializeField]
	private Transform m_PassiveParent;

	/// <summary>
	/// 装備していないPassive親.
	/// </summary>
	[SerializeField]
	private Transform m_InactivePassiveParent;

	/// <summary>
	/// Icon.
	/// </summary>
	private cItemIconController m_CharaPoolIconCtrl;

	/// <summary>
	/// 表示なし表示用文字列.
	/// </summary>
	private string m_NoDisp = string.Empty;

	/// <summary>
	/// スロット未開放メッセージ用StringBilder．メモリ負荷軽減のため使い回す
	/// </summary>
	private System.Text.StringBuilder m_StringBuilder = new System.Text.StringBuilder();

	/// <summary>
	/// Awake.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// m_ParamTitles is indexed 0 to 5 in the same order as CharaParams, so the serialized
		// array needs at least six entries in that order.
		this.m_Title.text = text_mast_Proxy.Get_string("CHARACTER_EQUIP_CONFIRM_DIALOG_TITLE");
		this.m_ParamTitles[0].text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_HP");
		this.m_ParamTitles[1].text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_ATTACK");
		this.m_ParamTitles[2].text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_DEFENSE");
		this.m_ParamTitles[3].text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_TECH");
		this.m_ParamTitles[4].text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_LUCK");
		this.m_ParamTitles[5].text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_SPEED");
		// Kept in a field because Init writes this same text into all six diff labels when
		// isAlreadyEquip is true.
		this.m_NoDisp = text_mast_Proxy.Get_string("ACCESSORY_VALUE_UP_ZERO");
		this.m_PassiveLabel.text = text_mast_Proxy.Get_string("PROTECTION_CAPTION");
	}

	/// <summary>
	/// OnDestroy.
	/// </summary>
	private void OnDestroy()
	{
		// The icon goes back to the pool only while the pool itself still exists; the field is
		// then cleared so it is never returned twice.
		if (this.m_CharaPoolIconCtrl != null
		&& SA.m_ItemIconPoolCtrl != null)
		{
			SA.m_ItemIconPoolCtrl.Return(this.m_CharaPoolIconCtrl);
			this.m_CharaPoolIconCtrl = null;
		}

		// Only the list's references are dropped; the Text components themselves are left to
		// Unity's own object teardown.
		for (int i = 0; i < this.m_PassiveList.Count; ++i)
		{
			this.m_PassiveList[i] = null;
		}

		this.m_PassiveList.Clear();
	}

	/// <summary>
	/// 編成時Init処理.
	/// </summary>
	/// <param name="slotUqIDs">スロットにセットされている装備のユニークIDリスト.</param>
	/// <param name="selectUqIDs">現在選択されている装備のユニークIDリスト.</param>
	/// <param name="closeCallback">閉じるコールバック.</param>
	public void InitAutoEquip(List<long?> slotUqIDs, List<long?> selectUqIDs, System.Action closeCallback)
	{
		// The close callback is set with a null second argument; the same pattern is used in Init.
		this.m_CloseButton.SetOnPointerClickCallback(closeCallback, null);
		this.SetCharacterInfo();
		// An icon is requested only when none is held, so calling an Init method again on the same
		// dialog reuses one pooled icon instead of taking another.
		if (this.m_CharaPoolIconCtrl == null)
		{
			this.m_CharaPoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(this.m_IconParent);
		}

		var chara_id = SVO.on_view_chara.m_chara_mast_VO.chara_id;
		// The master rarity value is cast to int and then to RarityType.
		var rarity = (RarityType)(int)SVO.on_view_chara.m_chara_mast_VO.rarity;
		var element = SVO.on_view_chara.element;
		var charaType = SVO.on_view_chara.m_CharacterType;
		// The icon is drawn with CharacterStatusType.None, so no party or request badge is shown
		// here.
		this.m_CharaPoolIconCtrl.Initialize(
			0,
			chara_id,
			null,
			rarity,
			element,
			charaType,
			CharacterStatusType.None,
			string.Empty,
			"normal",
			false);

		// 装備前のパラメータをセット.
		this.m_ParamNumbers[(int)CharaParams.Hp].text = SVO.on_view_chara.current_hp.ToString();
		this.m_ParamNumbers[(int)CharaParams.Attack].text = SVO.on_view_chara.current_attack.ToString();
		this.m_ParamNumbers[(int)CharaParams.Defense].text = SVO.on_view_chara.current_defense.ToString();
		// Tech and luck use their own formatting extensions, while the other stats are printed
		// with plain ToString.
		this.m_ParamNumbers[(int)CharaParams.Tech].text = SVO.on_view_chara.current_tech.ToStringCharTech(false, true);
		this.m_ParamNumbers[(int)CharaParams.Luck].text = SVO.on_view_chara.current_luck.ToStringLuck(false, true);
		this.m_ParamNumbers[(int)CharaParams.Speed].text = SVO.on_view_chara.current_speed.ToString();

		// 差分.
		var hpBefore = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Hp, -1, selectUqIDs, slotUqIDs);
		// Each diff calls CalculateCurrentParamEquipDelta twice with the two ID lists swapped and
		// subtracts the results. For example, if the "after" order yields 150 and the "before"
		// order yields 120, the label shows the formatted +30.
		var hpAfter = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Hp, -1, slotUqIDs, selectUqIDs);
		this.m_ParamDiffs[(int)CharaParams.Hp].text = this.SetColorToParameterText(hpAfter - hpBefore);

		var attackBefore = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Attack, -1, selectUqIDs, slotUqIDs);
		var attackAfter = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Attack, -1, slotUqIDs, selectUqIDs);
		this.m_ParamDiffs[(int)CharaParams.Attack].text = this.SetColorToParameterText(attackAfter - attackBefore);

		var defenseBefore = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Defence, -1, selectUqIDs, slotUqIDs);
		var defenseAfter = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Defence, -1, slotUqIDs, selectUqIDs);
		this.m_ParamDiffs[(int)CharaParams.Defense].text = this.SetColorToParameterText(defenseAfter - defenseBefore);

		var techBefore = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Tech, -1, selectUqIDs, slotUqIDs);
		var techAfter = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Tech, -1, slotUqIDs, selectUqIDs);
		// Tech and luck diffs go through dedicated Dst formatters rather than
		// SetColorToParameterText, matching how their base values are formatted above.
		this.m_ParamDiffs[(int)CharaParams.Tech].text = StringExtension.ToStringCharTechDst(techAfter - techBefore);

		var luckBefore = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Luck, -1, selectUqIDs, slotUqIDs);
		var luckAfter = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Luck, -1, slotUqIDs, selectUqIDs);
		this.m_ParamDiffs[(int)CharaParams.Luck].text = StringExtension.ToStringLuckDst(luckAfter - luckBefore);

		var speedBefore = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Speed, -1, selectUqIDs, slotUqIDs);
		var speedAfter = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Speed, -1, slotUqIDs, selectUqIDs);
		this.m_ParamDiffs[(int)CharaParams.Speed].text = this.SetColorToParameterText(speedAfter - speedBefore);
		// The passive list is built from the character's current slots, not from the ID lists
		// passed in.
		this.SetPassive();
	}

	/// <summary>
	/// Init.
	/// </summary>
	/// <param name="slotAccessoryVo">スロットにセットされているAccessoryVO.</param>
	/// <param name="selectAccessoryVo">現在選択されているAccessoryVO.</param>
	/// <param name="closeCallback">閉じるコールバック.</param>
	/// <param name="isAlreadyEquip">計算を変更する必要があるかどうか.</param>
	public void Init(
		AccessoryVO slotAccessoryVo,
		AccessoryVO selectAccessoryVo,
		System.Action closeCallback,
		bool isAlreadyEquip)
	{
		// Same flow as InitAutoEquip, except the deltas are computed from AccessoryVO objects and
		// can be skipped entirely.
		this.m_CloseButton.SetOnPointerClickCallback(closeCallback, null);
		this.SetCharacterInfo();
		if (this.m_CharaPoolIconCtrl == null)
		{
			this.m_CharaPoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(this.m_IconParent);
		}

		var chara_id = SVO.on_view_chara.m_chara_mast_VO.chara_id;
		var rarity = (RarityType)(int)SVO.on_view_chara.m_chara_mast_VO.rarity;
		var element = SVO.on_view_chara.element;
		var charaType = SVO.on_view_chara.m_CharacterType;
		this.m_CharaPoolIconCtrl.Initialize(
			0,
			chara_id,
			null,
			rarity,
			element,
			charaType,
			CharacterStatusType.None,
			string.Empty,
			"normal",
			false);

		// 装備前のパラメータをセット.
		this.m_ParamNumbers[(int)CharaParams.Hp].text = SVO.on_view_chara.current_hp.ToString();
		this.m_ParamNumbers[(int)CharaParams.Attack].text = SVO.on_view_chara.current_attack.ToString();
		this.m_ParamNumbers[(int)CharaParams.Defense].text = SVO.on_view_chara.current_defense.ToString();
		this.m_ParamNumbers[(int)CharaParams.Tech].text = SVO.on_view_chara.current_tech.ToStringCharTech(false, true);
		this.m_ParamNumbers[(int)CharaParams.Luck].text = SVO.on_view_chara.current_luck.ToStringLuck(false, true);
		this.m_ParamNumbers[(int)CharaParams.Speed].text = SVO.on_view_chara.current_speed.ToString();
		// When isAlreadyEquip is true, no delta is calculated and every diff label shows the
		// m_NoDisp text loaded in Awake.
		if (isAlreadyEquip == true)
		{
			this.m_ParamDiffs[(int)CharaParams.Hp].text = this.m_NoDisp;
			this.m_ParamDiffs[(int)CharaParams.Attack].text = this.m_NoDisp;
			this.m_ParamDiffs[(int)CharaParams.Defense].text = this.m_NoDisp;
			this.m_ParamDiffs[(int)CharaParams.Tech].text = this.m_NoDisp;
			this.m_ParamDiffs[(int)CharaParams.Luck].text = this.m_NoDisp;
			this.m_ParamDiffs[(int)CharaParams.Speed].text = this.m_NoDisp;
		}
		else
		{
			// 差分.
			var hpBefore = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Hp, -1, selectAccessoryVo, slotAccessoryVo);
			// Same swap-and-subtract scheme as InitAutoEquip. The first call passes select then
			// slot and the second passes slot then select; the label gets second minus first.
			var hpAfter = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Hp, -1, slotAccessoryVo, selectAccessoryVo);
			this.m_ParamDiffs[(int)CharaParams.Hp].text = this.SetColorToParameterText(hpAfter - hpBefore);

			var attackBefore = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Attack, -1, selectAccessoryVo, slotAccessoryVo);
			var attackAfter = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Attack, -1, slotAccessoryVo, selectAccessoryVo);
			this.m_ParamDiffs[(int)CharaParams.Attack].text = this.SetColorToParameterText(attackAfter - attackBefore);

			var defenseBefore = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Defence, -1, selectAccessoryVo, slotAccessoryVo);
			var defenseAfter = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Defence, -1, slotAccessoryVo, selectAccessoryVo);
			this.m_ParamDiffs[(int)CharaParams.Defense].text = this.SetColorToParameterText(defenseAfter - defenseBefore);

			var techBefore = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Tech, -1, selectAccessoryVo, slotAccessoryVo);
			var techAfter = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Tech, -1, slotAccessoryVo, selectAccessoryVo);
			this.m_ParamDiffs[(int)CharaParams.Tech].text = StringExtension.ToStringCharTechDst(techAfter - techBefore);

			var luckBefore = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Luck, -1, selectAccessoryVo, slotAccessoryVo);
			var luckAfter = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Luck, -1, slotAccessoryVo, selectAccessoryVo);
			this.m_ParamDiffs[(int)CharaParams.Luck].text = StringExtension.ToStringLuckDst(luckAfter - luckBefore);

			var speedBefore = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Speed, -1, selectAccessoryVo, slotAccessoryVo);
			var speedAfter = SVO.on_view_chara.CalculateCurrentParamEquipDelta(ParamType.Speed, -1, slotAccessoryVo, selectAccessoryVo);
			this.m_ParamDiffs[(int)CharaParams.Speed].text = this.SetColorToParameterText(speedAfter - speedBefore);
		}

		// This runs in both branches, so the passive area is refreshed even when the diffs are
		// suppressed.
		this.SetPassive();
	}

	/// <summary>
	/// Passive設定.
	/// </summary>
	private void SetPassive()
	{
		// The scroll background is switched on every time, even when only the fallback message
		// ends up shown.
		this.m_ScrollBackground.enabled = true;
		bool isEmptyPassive = true;
		// m_PassiveList is indexed by slot position, so it needs at least as many entries as the
		// character has slots.
		for (int i = 0; i < SVO.on_view_chara.slot.Count; ++i)
		{
			// マスタが取得できない場合は何もセットされていない.
			accessory_mast_VO _accessoryVo = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(SVO.on_view_chara.slot[i].accessory_id);
			// A slot whose accessory_id has no master entry is treated as empty, and its line is
			// hidden.
			if (_accessoryVo == null)
			{
				this.m_PassiveList[i].gameObject.SetActive(false);
			}
			else if (_accessoryVo.accessory_type != "equ")
			{
				// Only accessories whose type string is "equ" can show a protection text; every
				// other type hides its line.
				this.m_PassiveList[i].gameObject.SetActive(false);
			}
			else
			{
				string protectionDescStr = _accessoryVo.protection_desc;

				// 効果がセットされていなかったら何も表示しない.
				if (StringExtension.IsNullOrNullStringOrEmpty(protectionDescStr) == true)
				{
					// A description that IsNullOrNullStringOrEmpty rejects hides the line instead
					// of showing a blank entry.
					this.m_PassiveList[i].gameObject.SetActive(false);
				}
				else
				{
					this.m_PassiveList[i].gameObject.SetActive(true);
					// The description is passed through ToCorrectLine before display. Any shown
					// line clears the empty flag.
					this.m_PassiveList[i].text = protectionDescStr.ToCorrectLine();
					isEmptyPassive = false;
				}
			}
		}

		// If no slot produced a line, including when there are no slots at all, entry 0 is reused
		// for the "no passive" message, so the list needs at least one element.
		if (isEmptyPassive)
		{
			this.m_PassiveList[0].gameObject.SetActive(true);
			this.m_PassiveList[0].text = text_mast_Proxy.Get_string("CHARACTER_EQUIP_NO_PASSIVE");
		}
	}

	/// <summary>
	/// パラメータテキストの色を決める.
	/// </summary>
	/// <param name="_parameter">設定値.</param>
	/// <returns>整形後の文字列.</returns>
	private string SetColorToParameterText(int _parameter)
	{
		// All of the formatting comes from the ToStringParamDst extension; this wrapper adds
		// nothing of its own.
		return _parameter.ToStringParamDst();
	}

	/// <summary>
	/// キャラ情報のセットアップ.
	/// </summary>
	private void SetCharacterInfo()
	{
		// 名前.
		this.m_CharaName.text = SVO.on_view_chara.m_chara_mast_VO.chara_name;

		// リミットオーバー.
		for (int i = 0; i < this.m_LimitOvers.Length; ++i)
		{
			// The first limit_over_count markers are shown and the rest hidden. For example, a
			// count of 2 with 5 markers shows indices 0 and 1 and hides 2 to 4.
			if (i < SVO.on_view_chara.limit_over_count)
			{
				this.m_LimitOvers[i].SetActive(true);
			}
			else
			{
				this.m_LimitOvers[i].SetActive(false);
			}
		}

		// レベル.
		this.m_CharaLv.text = string.Format("{0}<size=20>/{1}</size>",
			SVO.on_view_chara.level.ToString(),
			SVO.on_view_chara.max_level);

		// exp
		// exp_tableの要素が1つの場合はレベル最大として扱う.
		if (SVO.on_view_chara.exp_table.Count <= 1)
		{
			// An exp table of one entry (or none) means max level: the remaining-exp text is
			// hidden and the gauge is full.
			this.m_CharaExpText.gameObject.SetActive(false);
			this.m_CharaExpGaugeMask.fillAmount = (float)1;
		}
		else
		{
			// This reduces to exp_table[1] - exp. For example, with table [100, 250] and exp 180:
			// (250 - 100) - (180 - 100) = 70.
			long expDiffValue = (SVO.on_view_chara.exp_table[1]
				- SVO.on_view_chara.exp_table[0])
				- (SVO.on_view_chara.exp - SVO.on_view_chara.exp_table[0]);
			// The text-master string is used as a format pattern, with the remaining exp as {0}.
			this.m_CharaExpText.text = string.Format(text_mast_Proxy.Get_string("CHARACTER_INFO_BOARD_NEXT_LEVEL_LABEL"), expDiffValue);

			this.m_CharaExpText.gameObject.SetActive(true);
			// The gauge shows progress between the two table entries. With the same numbers, (180
			// - 100) / (250 - 100) ≈ 0.53.
			this.m_CharaExpGaugeMask.fillAmount = (float)(SVO.on_view_chara.exp - SVO.on_view_chara.exp_table[0])
			/ (float)(SVO.on_view_chara.exp_table[1]
			- SVO.on_view_chara.exp_table[0]);
		}
	}
}
