/*
 * Fills one party panel for a quest: a row of character slots, the leader and helper skill texts,
 * the total strength, the party name and the organization button. There are two Make overloads,
 * one for a normal party with an optional helper and one for a coop party. Each clears the coop
 * skill list, sets the window layout, builds a per-slot list and writes the skill texts. It then
 * hands each slot to UpdatePartyCharacterInfo, which uses SetCommonCharacterInfo to resolve the
 * mini character image and icons. Start must run before Make, because Make reads the prefix
 * strings that Start loads. In coop, the helper skill area alternates between two sub players'
 * skills. A blink callback drives this through m_CurrentSubPlayerSkillIndex and
 * m_CoopSubPlayerSkillList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestPartyRootCtrl : MonoBehaviour
{
	/// <summary>
	/// Loops cast the slot array index to this enum, so m_QuestPartyCharaCtrl must be ordered
	/// leader, sub1, sub2, helper.
	/// </summary>
	private enum CharaIndex : int
	{
		LEADER = 0, // リーダー
		SUB1,       // サブ1
		SUB2,       // サブ2
		HELPER,     // 自由枠(助っ人)
	}

	// windowFootの画像のenum
	private enum WINDOW_FOOT_SPRITE_TYPE : int
	{
		NORMAL = 0,
		CONTINUAL_BATTLE_ROOM,

		MAX,
	}

	// windowFootの画像
	[SerializeField]
	private Sprite[] m_WindowFootSprites = new Sprite[(int)WINDOW_FOOT_SPRITE_TYPE.MAX];

	/// <summary>
	/// ローカルプレイヤーのスキルと
	/// コープパーティのサブプレイヤーのスキルとをまとめて管理するクラス.
	/// </summary>
	private class PlayerSkillTextPare
	{
		public string name = String.Empty;
		public string desc = String.Empty;

		public PlayerSkillTextPare()
		{
		}

		public PlayerSkillTextPare(string a_Name, string a_Desc)
		{
			this.name = a_Name;
			this.desc = a_Desc;
		}
	}

	[SerializeField] // キャラクター情報部
	private QuestPartyCharaCtrl[] m_QuestPartyCharaCtrl;
	public RectTransform m_RectTransform; // 自身のRectTransformコンポーネント
	[SerializeField]
	private Text m_PartyName;             // パーティー名テキスト
	[SerializeField]
	private Text m_TotalStrength;         // 合計戦闘力テキスト
	[SerializeField]
	private Text m_TotalStrengthPrefix;	  // 合計戦闘力Prefixテキスト

	[SerializeField]
	private Text m_LeaderSkillPrefixText; // リーダースキルの表記テキスト
	[SerializeField]
	private Text m_LeaderSkillName;  // リーダースキル名テキスト
	[SerializeField]
	private Text m_LeaderSkillDesc;  // リーダースキル説明テキスト

	[SerializeField]
	private CanvasGroupBlinkCtrl m_HelperCanvasGroupBlinkCtrl; // 助っ人スキルの切り替えブリンク
	[SerializeField]
	private Text m_HelperSkillPrefixText;// 助っ人スキルの表記テキスト
	[SerializeField]
	private Text m_HelperSkillName;  // 助っ人スキル名テキスト
	[SerializeField]
	private Text m_HelperSkillDesc;  // 助っ人スキル説明テキスト

	[SerializeField]
	private Transform m_HelperPrefix; // 助っ人スキルPrefix

	[SerializeField]
	private ButtonCtrl m_OrganizationButton;            // 編成ボタン
	[SerializeField]
	private HorizontalLayoutGroup m_RootLayout;         // 自身のLayoutGroup
	[SerializeField]
	private Sprite m_OrganizationButtonSprite;          // 編成ボタン用スプライト
	[SerializeField]
	private Sprite m_NonTapOrganizationButtonSprite;    // タップ不可な編成ボタン用スプライト
	[SerializeField]
	private RectTransform m_WindowBackGroundRectTransform;    // 背景用のRectTransform
	[SerializeField]
	private RectTransform m_WindowHeadRectTransform;    // 背景のヘッダー用のRectTransform
	[SerializeField]
	private RectTransform m_WindowFootRectTransform;    // 背景のフッター用のRectTransform
	[SerializeField]
	private Image m_WindowFootImage;    // 背景のフッター用のImage

	/// <summary>
	/// SetHelperText resets this to 0, and SwitchSubPlayerSkillTextCallback flips it between 0 and
	/// 1.
	/// </summary>
	private int m_CurrentSubPlayerSkillIndex; /**< 助っ人スキルの切り替えインデックス. */

	/// <summary>
	/// Only the normal Make sets this, so MakeInfo and the coop path keep whatever the last normal
	/// Make stored.
	/// </summary>
	private string m_EventType = String.Empty; // イベントの種類を指すevent_type

	// パーティ表示設定
	private string m_LeaderPrefixStr = String.Empty;
	private string m_CoopPlayerPrefixStr = String.Empty;
	private string m_HelperPrefixStr = String.Empty;
	private string m_CoopSubPlayerSkillPrefixStr = String.Empty; /**< コープクエストのサブプレイヤーのスキル表記文字列. */
	private string m_ChangeEquipButtonStr = String.Empty;
	/// <summary>
	/// Cleared at the start of both Make overloads; only SetCoopSubPlayer adds to it, so it holds
	/// at most two entries.
	/// </summary>
	private List<PlayerSkillTextPare> m_CoopSubPlayerSkillList = new List<PlayerSkillTextPare>(); // コープクエストのサブプレイヤーのスキル文字列一覧.

	/// <summary>
	/// SetLayout applies these to m_RootLayout: the normal layout pads 72 on the left with spacing
	/// 65, while coop and E6 use no padding and spacing 100.
	/// </summary>
	private const int NORMAL_PADING_LEFT = 72; // 左側のPadding
	private const float NORMAL_LAYOUT_SPACING = 65; // 間隔
	private const float COOP_LAYOUT_SPACING = 100; // コープクエスト間隔

	private const float CONTINUAL_BATTLE_ROOM_LAYOUT_SPACING = 100; // 連戦ルーム間隔

	/// <summary>
	/// The E6 variants make the background and header 10 units taller and the foot 7 units
	/// narrower.
	/// </summary>
	private readonly Vector2 NORMAL_WINDOW_BACK_GROUND_SIZE_DELTA = new Vector2(1172, 424);
	private readonly Vector2 CONTINUAL_BATTLE_ROOM_WINDOW_BACK_GROUND_SIZE_DELTA = new Vector2(1172, 434);

	private readonly Vector2 NORMAL_WINDOW_HEAD_SIZE_DELTA = new Vector2(1162.2f, 60.8f);
	private readonly Vector2 CONTINUAL_BATTLE_ROOM_WINDOW_HEAD_SIZE_DELTA = new Vector2(1162.2f, 70.8f);

	private readonly Vector2 NORMAL_WINDOW_FOOT_SIZE_DELTA = new Vector2(1172, 56);
	private readonly Vector2 CONTINUAL_BATTLE_ROOM_WINDOW_FOOT_SIZE_DELTA = new Vector2(1165, 56);

	/// <summary>
	/// Applied to the organization button text and outline whenever it is shown as not tappable.
	/// </summary>
	private readonly Color GRAY_COLOR = new Color32(80, 80, 80, 255);
	private readonly Color GRAY_OUTLINE_COLOR = new Color32(130, 130, 130, 255);

	private BaseDebug m_BaseDebug = new BaseDebug();

	/**
	 * 読み込みが完了しているかを返します.
	 * @return 読み込みが完了している場合にtrue.
	 */
	public bool IsLoaded()
	{
		// Returns true only when every slot reports loaded; an empty slot array yields true.
		for (int i = 0; i < this.m_QuestPartyCharaCtrl.Length; ++i)
		{
			// 一つでも読み込みができていなければfalseを返す.
			if (this.m_QuestPartyCharaCtrl[i].IsLoaded() == false)
			{
				return false;
			}
		}
		// ここを通った時点で全て読み込み完了
		return true;
	}

	void OnDestroy()
	{
		MemUtil.SafeReleaseSprite(ref m_OrganizationButtonSprite);
		MemUtil.SafeReleaseSprite(ref m_NonTapOrganizationButtonSprite);
	}

	/// <summary>
	/// Every prefix string used by Make and SetHelperText comes from here, so they stay empty until
	/// Start has run.
	/// </summary>
	void Start()
	{
		// パーティ表示設定
		m_LeaderPrefixStr = text_mast_Proxy.Get_string("QUEST_LEADER_EFFECT");	// リーダーPrefix
		m_CoopPlayerPrefixStr = text_mast_Proxy.Get_string("COOP_PLAYER_EFFECT"); // コープクエストのリーダーPrefix
		m_HelperPrefixStr = text_mast_Proxy.Get_string("QUEST_COMPANION_EFFECT");	// 助っ人Prefix
		m_CoopSubPlayerSkillPrefixStr = text_mast_Proxy.Get_string("COOP_COMPANION_EFFECT"); // コープクエストのサブプレイヤーのPrefix
		m_ChangeEquipButtonStr = text_mast_Proxy.Get_string("CHANGE_EQUIP_BUTTON_TEXT");

		m_TotalStrengthPrefix.text = text_mast_Proxy.Get_string("TOTAL_STRENGTH_TEXT");

		// 助っ人スキルの切り替えブリンクの初期化
		this.m_HelperCanvasGroupBlinkCtrl.Reset();
		// Keeps the helper skill area from cycling until a coop Make enables the blink.
		this.m_HelperCanvasGroupBlinkCtrl.enabled = false;
	}

	/**
	 * 表示レイアウトを設定します.
	 * @param isCoop		コープかどうか.
	 * @param event_type	イベント種別
	 */
	private void SetLayout(bool isCoop, string event_type)
	{
		// Resets the window sizes, the foot sprite and the button visibility to normal first, so a
		// previous E6 layout does not carry over into the branches below.
		this.m_WindowBackGroundRectTransform.sizeDelta = NORMAL_WINDOW_BACK_GROUND_SIZE_DELTA;
		this.m_WindowHeadRectTransform.sizeDelta = NORMAL_WINDOW_HEAD_SIZE_DELTA;
		this.m_WindowFootRectTransform.sizeDelta = NORMAL_WINDOW_FOOT_SIZE_DELTA;
		this.m_WindowFootImage.sprite = this.m_WindowFootSprites[(int)WINDOW_FOOT_SPRITE_TYPE.NORMAL];
		this.m_OrganizationButton.gameObject.SetActive(true);
		
		// A new RectOffset is all zeros, so the coop and E6 branches get zero left padding without
		// setting it.
		RectOffset padding = new RectOffset();	// 枠のPadding

		if (isCoop)
		{
			// コープクエスト
			this.m_LeaderSkillPrefixText.text = this.m_CoopPlayerPrefixStr; // コープクエストでは、「キャラクタースキル」ではなく「プレイヤースキル」と表示する

			// UI_QuestPartyCharacterInfo_13を非表示にする
			this.m_QuestPartyCharaCtrl[m_QuestPartyCharaCtrl.Length - 1].gameObject.SetActive(false);

			// 横の間隔をコープクエスト用にする
			this.m_RootLayout.spacing = COOP_LAYOUT_SPACING;

			// In coop, centering places the three remaining slots in the middle, with the helper
			// slot hidden.
			this.m_RootLayout.childAlignment = TextAnchor.MiddleCenter;

		}
		else
		{
			// ノーマルクエスト
			this.m_LeaderSkillPrefixText.text = this.m_LeaderPrefixStr;

			// event_typeによって表示を切り替える
			if (event_type == "E6")
			{
				// 左側のPadding
				padding.left = 0;

				// window背景
				this.m_WindowBackGroundRectTransform.sizeDelta = this.CONTINUAL_BATTLE_ROOM_WINDOW_BACK_GROUND_SIZE_DELTA;
				this.m_WindowHeadRectTransform.sizeDelta = this.CONTINUAL_BATTLE_ROOM_WINDOW_HEAD_SIZE_DELTA;
				this.m_WindowFootRectTransform.sizeDelta = this.CONTINUAL_BATTLE_ROOM_WINDOW_FOOT_SIZE_DELTA;
				this.m_WindowFootImage.sprite = this.m_WindowFootSprites[(int)WINDOW_FOOT_SPRITE_TYPE.CONTINUAL_BATTLE_ROOM];

				// UI_QuestPartyCharacterInfo_13を非表示にする
				this.m_QuestPartyCharaCtrl[m_QuestPartyCharaCtrl.Length - 1].gameObject.SetActive(false);


				// 横の間隔
				this.m_RootLayout.spacing = CONTINUAL_BATTLE_ROOM_LAYOUT_SPACING;

				this.m_RootLayout.childAlignment = TextAnchor.MiddleCenter;

				// 編成ボタンを非表示にする
				this.m_OrganizationButton.gameObject.SetActive(false);
			}
			else
			{
				// UI_QuestPartyCharacterInfo_13を表示する
				this.m_QuestPartyCharaCtrl[m_QuestPartyCharaCtrl.Length - 1].gameObject.SetActive(true);

				// 左側のPadding
				padding.left = NORMAL_PADING_LEFT;

				// 横の間隔
				this.m_RootLayout.spacing = NORMAL_LAYOUT_SPACING;

				this.m_RootLayout.childAlignment = TextAnchor.MiddleLeft;
			}
		}

		// Assigning through the padding property, rather than editing the existing RectOffset, is
		// what makes the layout group rebuild.
		this.m_RootLayout.padding = padding; // 左側のPadding
	}

	/**
	 * 助っ人スキルの表記を設定します
	 * @param isCoop
	 * @param animationEnable.アニメーションが有効かどうか.
	 * @param callback アニメーション完了時のコールバック.
	 */
	private void SetHelperText(bool isCoop, bool animationEnable = false, Action callback = null)
	{
		// Every call restarts the cycle at the first sub player; the callback runs at the end of
		// each blink cycle, and blinking only runs when animationEnable is true.
		this.m_CurrentSubPlayerSkillIndex = 0;

		this.m_HelperCanvasGroupBlinkCtrl.Reset();
		this.m_HelperCanvasGroupBlinkCtrl.SetEndOneCycleCallback(callback);
		// The normal Make passes false and no callback, which stops any cycling left over from a
		// coop display on the same panel.
		this.m_HelperCanvasGroupBlinkCtrl.enabled = animationEnable;

		if (isCoop)
		{
			// コープクエスト
			this.m_HelperSkillPrefixText.text = string.Format(this.m_CoopSubPlayerSkillPrefixStr, this.m_CurrentSubPlayerSkillIndex + 1);
		}
		else
		{
			this.m_HelperSkillPrefixText.text = this.m_HelperPrefixStr;
		}
	}

	public void SetInteractiveOrganizationButtonWithColorChange(string eventType, bool isPrologue, bool enable)
	{
		switch (eventType)
		{
			case "U":
				this.m_OrganizationButton.SetImageSprite(this.m_OrganizationButtonSprite);
				this.m_OrganizationButton.SetInteractiveWithText(2, enable);
				break;

			case "G":
			default:
				if (enable)
				{
					this.m_OrganizationButton.SetImageSprite(this.m_OrganizationButtonSprite);
					this.m_OrganizationButton.SetInteractiveWithText(2, enable);
				}
				else
				{
					this.m_OrganizationButton.SetImageSprite(this.m_NonTapOrganizationButtonSprite);
					this.m_OrganizationButton.SetInteractiveNoChangeColor(enable);
					this.m_OrganizationButton.SetTextColor(this.GRAY_COLOR);
					this.m_OrganizationButton.SetTextOutlineColor(this.GRAY_OUTLINE_COLOR);
				}
				break;
		}

		// プロローグの場合は常に編成画面へ遷移するようにする
		if (isPrologue)
		{
			this.m_OrganizationButton.SetImageSprite(this.m_NonTapOrganizationButtonSprite);
			this.m_OrganizationButton.SetInteractiveNoChangeColor(enable);
			this.m_OrganizationButton.SetTextColor(this.GRAY_COLOR);
			this.m_OrganizationButton.SetTextOutlineColor(this.GRAY_OUTLINE_COLOR);
		}

		// 挙動が違うためそれを制御するための変数を入れる。
		this.m_OrganizationButton.enabledDownScale = enable;
		this.m_OrganizationButton.enableDownUpChangeColor = enable;
	}


	/**
	* パーティ情報に「出撃準備完了」ラベルを付ける.
	* @param partyIndex
	*/
	public void SetReadyToSortieLabel(int partyIndex)
	{
		// partyIndex is not range checked and must be a valid slot index.
		this.m_QuestPartyCharaCtrl[partyIndex].SetReadyToSortieLabel();
	}

	/**
	* パーティ情報に「準備中」「編成中」ラベルを付ける.
	* @param partyIndex 
	* @param isOrganazing 編成中である場合に真.
	*/
	public void SetWaitOrOrganazingLabel(int partyIndex, bool isOrganazing)
	{
		this.m_QuestPartyCharaCtrl[partyIndex].SetWaitOrOrganazingLabel(isOrganazing);
	}

	/**
	 * 強制出撃までの残り時間を表示する.
	 */
	public void SetForcedSortieTimeTextActive()
	{
		// Only slots 1 and 2, the coop sub player slots, are touched; the leader slot and the
		// helper slot are skipped.
		for (int i = 1; i <= 2; ++i)
		{
			this.m_QuestPartyCharaCtrl[i].SwitchActiveForcedSortieLimitTime();
		}
	}

	/**
	 * パーティ情報に強制出撃までの残り時間を付ける.
	 * @param time 残り時間
	 */
	public void SetForcedSortieTime(int time)
	{
		for (int i = 1; i <= 2; ++i)
		{
			this.m_QuestPartyCharaCtrl[i].UpdateCoopForcedSortieTimeText(time);
		}
	}

	/// <summary>
	/// Refreshes the texts and slots from party data without changing the layout, the event type or
	/// the callbacks. a_PartyVO and a_QuestVO must be non-null, because their members are read
	/// unconditionally.
	/// </summary>
	public void MakeInfo(PartyVO a_PartyVO, HelperVO a_HelperVO, QuestVO a_QuestVO)
	{
		// リーダー情報にフラグを立てる
		if (a_PartyVO.leader_chara != null)
		{
			a_PartyVO.leader_chara.IsLeader = true;
		}
		if (a_PartyVO.sub1_chara != null)
		{
			a_PartyVO.sub1_chara.IsLeader = false;
		}
		if (a_PartyVO.sub2_chara != null)
		{
			a_PartyVO.sub2_chara.IsLeader = false;
		}

		// リーダースキルを表示
		if (a_PartyVO.leader_chara != null)
		{
			this.m_LeaderSkillName.text = a_PartyVO.leader_chara.GetLeaderSkillByCharacterRank().leader_skill_name;
			this.m_LeaderSkillDesc.text = a_PartyVO.leader_chara.GetLeaderSkillByCharacterRank().leader_skill_desc;
		}
		else
		{
			this.m_LeaderSkillName.text = string.Empty;
			this.m_LeaderSkillDesc.text = string.Empty;
		}

		// 助っ人スキルを表示
		this.m_HelperSkillPrefixText.text = this.m_HelperPrefixStr;
		// A non-null a_HelperVO must carry a non-null m_HelperChara, since its skill is read
		// directly.
		if (a_HelperVO != null)
		{
			this.m_HelperSkillName.text = a_HelperVO.m_HelperChara.GetLeaderSkillByCharacterRank().leader_skill_name;
			this.m_HelperSkillDesc.text = a_HelperVO.m_HelperChara.GetLeaderSkillByCharacterRank().leader_skill_desc;
			this.m_HelperPrefix.gameObject.SetActive(true);
		}
		else
		{
			this.m_HelperSkillName.text = string.Empty;
			this.m_HelperSkillDesc.text = string.Empty;
			this.m_HelperPrefix.gameObject.SetActive(false);
		}

		this.SetHelperText(false);

		// 合計戦闘力表示
		m_TotalStrength.text = "" + a_PartyVO.TotalStrength;

		// パーティ名表示
		m_PartyName.text = GetPartyName(a_PartyVO.party_no);

		// Each case below reassigns vo for slots 0 to 3, so an empty role passes null to the slot.
		CharaVO vo = null;

		for (int i = 0; i < this.m_QuestPartyCharaCtrl.Length; i++)
		{

			switch ((CharaIndex)i)
			{
				case CharaIndex.LEADER:
					vo = a_PartyVO.leader_chara;
					break;

				case CharaIndex.SUB1:
					vo = a_PartyVO.sub1_chara;
					break;

				case CharaIndex.SUB2:
					vo = a_PartyVO.sub2_chara;
					break;

				case CharaIndex.HELPER:
					vo = (a_HelperVO != null) ? a_HelperVO.m_HelperChara : null;
					break;
			}
			this.m_QuestPartyCharaCtrl[i].MakeInfo(i, vo, this.m_EventType, a_QuestVO.IsPrologueChapter());
		}
	}

	/**
	* ミニキャラ画像を紐づける
	* @param a_PartyVO 通常のパーティVO
	* @param a_HelperVO 助っ人VO
	* @param a_QuestVO クエストVO
	*/
	public void MakeMiniChara(PartyVO a_PartyVO, HelperVO a_HelperVO, QuestVO a_QuestVO)
	{
		// Applies the same per-slot rules as SetCommonCharacterInfo. Empty roles are skipped, so
		// their slots keep their previous mini character and icons.
		CharaVO vo = null;
		for (int i = 0; i < this.m_QuestPartyCharaCtrl.Length; i++)
		{
			switch ((CharaIndex)i)
			{
				case CharaIndex.LEADER:
					vo = a_PartyVO.leader_chara;
					break;

				case CharaIndex.SUB1:
					vo = a_PartyVO.sub1_chara;
					break;

				case CharaIndex.SUB2:
					vo = a_PartyVO.sub2_chara;
					break;

				case CharaIndex.HELPER:
					vo = (a_HelperVO != null) ? a_HelperVO.m_HelperChara : null;
					break;
			}


			if (vo == null)
			{
				continue;
			}

			bool is_disp_event_special_effect = false;	// イベント合同キャラかどうか
			bool is_limit_chara = false;				// リミテッドイベント制限クエスト出撃制限キャラかどうか

			// イベント合同技制御
			string chara_id = vo.chara_id;
			if (a_QuestVO != null)
			{
				// The quest may swap the character id. The swapped id is then used for the event
				// lookup, the master lookup and the slot, e.g. for a chapter where the master maps
				// the party character to another id.
				chara_id = battle_quest_chara_set_mast_Proxy.GetChangeCharaId(a_QuestVO.chapter_id, a_QuestVO.quest_id, chara_id);
				// The helper slot never shows the event icon or the limit icon.
				if ((CharaIndex)i != CharaIndex.HELPER)
				{
					event_control_mast_VO event_mast_vo = event_control_mast_Proxy.GetEventControlMastFromChapterId(a_QuestVO.chapter_id);
					if (event_mast_vo != null)
					{
						is_disp_event_special_effect = event_special_effect_mast_Proxy.IsEventSpecialEffectMastExist(event_mast_vo.event_id, chara_id);
					}
					// フレンド枠の場合はリミテッドの制限があるかもしれないので確認
					if (a_QuestVO.IsLimitQuest())
					{
						// A character is marked when its type differs from the quest's
						// limit_chara_type_group.
						is_limit_chara = (vo.m_CharacterType != (CharacterType)a_QuestVO.m_battle_quest_mast_VO.limit_chara_type_group);
					}
				}
			}

			// ミニキャラ画像ファイル名
			string mini_chara_file = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(chara_id).minichara_filename_normal;
			// ミニキャラ画像を代入
			this.m_QuestPartyCharaCtrl[i].MakeMiniCharaByIdAndFileName(i, chara_id, mini_chara_file);
			// イベント合同技アイコンの表示非表示切り替え
			this.m_QuestPartyCharaCtrl[i].SpecialEffectDisp(is_disp_event_special_effect);
			// リミテッド出撃限定アイコンの表示非表示切り替え
			this.m_QuestPartyCharaCtrl[i].LimitQuestIconDisp(is_limit_chara);

		}
	}

	/// <summary>
	/// The event type is stored before the slots are filled, because UpdatePartyCharacterInfo
	/// passes m_EventType on to each slot's MakeInfo.
	/// </summary>
	public void Make(PartyVO a_PartyVO, HelperVO a_HelperVO, string a_EventType, QuestVO a_QuestVO, Action callbackOrganization, Action<int> callbackChangeEquip)
	{
		this.m_CoopSubPlayerSkillList.Clear();

		this.m_EventType = a_EventType;

		// ノーマルクエストに設定する
		SetLayout(false, a_EventType);

		// Always ends with four entries, nulls included, so list index i lines up with slot i and
		// CharaIndex.
		List<CharaVO> l_Chara = new List<CharaVO>();
		this.AddCharaList(l_Chara, a_PartyVO.leader_chara, true);
		this.AddCharaList(l_Chara, a_PartyVO.sub1_chara, false);
		this.AddCharaList(l_Chara, a_PartyVO.sub2_chara, false);
		if (a_HelperVO != null)
		{
			l_Chara.Add(a_HelperVO.m_HelperChara);
		}
		else
		{
			l_Chara.Add(null);
		}

		// リーダースキルを表示
		if (a_PartyVO.leader_chara != null)
		{
			m_LeaderSkillName.text = a_PartyVO.leader_chara.GetLeaderSkillByCharacterRank().leader_skill_name;
			m_LeaderSkillDesc.text = a_PartyVO.leader_chara.GetLeaderSkillByCharacterRank().leader_skill_desc;
		}
		else
		{
			m_LeaderSkillName.text = string.Empty;
			m_LeaderSkillDesc.text = string.Empty;
		}

		// 助っ人スキルを表示
		m_HelperSkillPrefixText.text = m_HelperPrefixStr;
		if (a_HelperVO != null)
		{
			m_HelperSkillName.text = a_HelperVO.m_HelperChara.GetLeaderSkillByCharacterRank().leader_skill_name;
			m_HelperSkillDesc.text = a_HelperVO.m_HelperChara.GetLeaderSkillByCharacterRank().leader_skill_desc;
			m_HelperPrefix.gameObject.SetActive(true);
		}
		else
		{
			m_HelperSkillName.text = string.Empty;
			m_HelperSkillDesc.text = string.Empty;
			m_HelperPrefix.gameObject.SetActive(false);
		}

		this.SetHelperText(false);

		// 合計戦闘力表示
		m_TotalStrength.text = "" + a_PartyVO.TotalStrength;


		// Cleared first, so the party name stays empty when the quest has a guest character id.
		this.m_PartyName.text = string.Empty;

		// ブロックがない時
		// パーティー名表示
		if (StringExtension.IsNullOrNullStringOrEmpty(a_QuestVO.GetGuestCharaId()))
		{
			// Non-E6 events show the numbered party name. E6 shows party 0's name in the prologue
			// and the continual battle room name otherwise.
			if (a_EventType != "E6")
			{
				// 表示をノーマルパーティに設定
				m_PartyName.text = GetPartyName(a_PartyVO.party_no);
			}
			else
			{
				// 初回チュートリアル時はノーマルクエストのパーティ名を表示する。
				if (a_QuestVO.IsPrologueChapter())
				{
					// 表示をノーマルパーティに設定
					m_PartyName.text = GetPartyName(0);
				}
				else
				{
					// 表示を連戦ルームに設定
					m_PartyName.text = text_mast_Proxy.Get_string("CONTINUAL_BATTLE_ROOM_PARTY_NAME");
				}
			}
		}

		// パーティ内のキャラクター3体と助っ人1体の情報を表示
		UpdatePartyCharacterInfo(l_Chara, a_QuestVO);

		if (this.m_OrganizationButton != null)
		{
			m_OrganizationButton.SetOnPointerClickCallback(callbackOrganization);
		}

		// The equip callback goes to every slot, including the helper slot; with a null callback,
		// the slots are not touched.
		if (callbackChangeEquip != null)
		{
			for (int i = 0; i < this.m_QuestPartyCharaCtrl.Length; ++i)
			{
				m_QuestPartyCharaCtrl[i].SetOnChangeEquipButtonClickCallback(callbackChangeEquip, m_ChangeEquipButtonStr);
			}
		}
	}

	/// <summary>
	/// The "U" argument does not affect SetLayout here, because the coop branch never reads the
	/// event type. a_CoopPartyVO.player and its chara must be non-null.
	/// </summary>
	public void Make(CoopPartyVO a_CoopPartyVO, QuestVO a_QuestVO, Action callbackOrganization, bool isForceSortieCountDownRunning)
	{
		this.m_CoopSubPlayerSkillList.Clear();

		this.SetLayout(true /*コープかどうか*/, "U");

		List<CharaVO> l_chara = new List<CharaVO>();
		l_chara.Add(a_CoopPartyVO.player.chara);

		// サブプレイヤー情報を設定
		this.SetCoopSubPlayer(l_chara, a_CoopPartyVO.sub_players, 0);
		this.SetCoopSubPlayer(l_chara, a_CoopPartyVO.sub_players, 1);

		// リーダースキルを表示
		this.m_LeaderSkillName.text = a_CoopPartyVO.player.chara.GetLeaderSkillByCharacterRank().leader_skill_name;
		this.m_LeaderSkillDesc.text = a_CoopPartyVO.player.chara.GetLeaderSkillByCharacterRank().leader_skill_desc;

		// 助っ人スキルを表示
		this.SetCoopSubPlayerSkill(a_CoopPartyVO.sub_players.Count > 0);

		// Cycling is enabled only with two or more sub players, so entry 1 of the skill list is
		// read only when it exists.
		this.SetHelperText(isCoop: true, animationEnable: (a_CoopPartyVO.sub_players.Count > 1), callback: this.SwitchSubPlayerSkillTextCallback);

		// 合計戦闘力表示
		this.m_TotalStrength.text = string.Empty + a_CoopPartyVO.TotalStrength;

		// パーティー名表示
		this.m_PartyName.text = text_mast_Proxy.Get_string("COOP_START_TITLE");

		// Fixed at three entries, so sub_players must hold at most two; a third would index past
		// the list. The helper slot is not updated in coop.
		List<CoopPlayerVO> playerList = new List<CoopPlayerVO>() { a_CoopPartyVO.player, null, null };
		for (int i = 0; i < a_CoopPartyVO.sub_players.Count; ++i)
		{
			playerList[i + 1] = a_CoopPartyVO.sub_players[i];
		}

		// パーティ内のキャラクター3体の情報を表示
		UpdatePartyCharacterInfo(playerList, a_QuestVO, isForceSortieCountDownRunning);

		if (this.m_OrganizationButton != null)
		{
			this.m_OrganizationButton.SetOnPointerClickCallback(callbackOrganization);
		}
	}

	/**
	 * キャラクター情報を追加する
	 * @param a_CharaList	キャラクター情報を格納するリスト
	 * @param a_CharaVO		追加するキャラクター情報
	 * @param isLeader		そのキャラクターがリーダーかどうか
	 */
	private void AddCharaList(List<CharaVO> a_CharaList, CharaVO a_CharaVO, bool isLeader)
	{
		// A null list is logged and ignored. A null character is still appended as a placeholder,
		// just without a leader flag.
		if (a_CharaList == null)
		{
			m_BaseDebug.LogError("引数のcharaListがnullです");
			return;
		}

		if (a_CharaVO != null)
		{
			a_CharaVO.IsLeader = isLeader;
		}
		a_CharaList.Add(a_CharaVO);
	}

	/**
	 * コープクエストのサブプレイヤー情報を表示に紐づける.
	 * 今回接続しているユーザーが参加しているかどうか,
	 * 参加している人数によって見た目を変えているため,
	 * サブプレイヤーが一人しかいない場合でも表示に紐づけるようにする.
	 */
	private void SetCoopSubPlayer(List<CharaVO> a_CharaList, List<CoopPlayerVO> a_CoopParty, int a_Index)
	{
		// With one sub player, index 0 adds its chara and skill, and index 1 adds a null chara and
		// no skill. That gives a character list of player, sub0, null and a one-entry skill list.
		if (a_CharaList == null)
		{
			m_BaseDebug.LogError("引数のcharaListがnullです");
			return;
		}

		if(a_CoopParty == null)
		{
			m_BaseDebug.LogError("引数のcoopPartyの値が異常値です");
			return;
		}

		if(a_Index < 0)
		{
			m_BaseDebug.LogError("引数のindex値が異常値です");
			return;
		}

		if (a_CoopParty.Count > a_Index)
		{
			a_CharaList.Add(a_CoopParty[a_Index].chara);
			var icon = a_CoopParty[a_Index].leader_skill_mast_vo;
			// The sub player's shown skill comes from its leader_skill_mast_vo, not from its
			// chara's rank-based leader skill.
			this.m_CoopSubPlayerSkillList.Add(new PlayerSkillTextPare(icon.leader_skill_name, icon.leader_skill_desc));
		}
		else
		{
			a_CharaList.Add(null);
		}
	}

	/**
	 * コープクエストのサブプレイヤーのスキルを表示に紐づける.
	 */
	private void SetCoopSubPlayerSkill(bool joinedSubPlayers)
	{
		// Callers pass true only when sub_players is non-empty, and SetCoopSubPlayer has already
		// run, so entry 0 exists.
		if (joinedSubPlayers)
		{
			// 2人目以降のスキルへの切り替えはここで行わない.
			// QuestPartyRootCtrl::SetHelperText のコールバックを利用する
			this.m_HelperSkillName.text = this.m_CoopSubPlayerSkillList[0].name;
			this.m_HelperSkillDesc.text = this.m_CoopSubPlayerSkillList[0].desc;
			this.m_HelperPrefix.gameObject.SetActive(true);
		}
		else
		{
			this.m_HelperSkillName.text = string.Empty;
			this.m_HelperSkillDesc.text = string.Empty;
			this.m_HelperPrefix.gameObject.SetActive(false);
		}
	}

	/**
	 * パーティ情報を更新する
	 * @param l_chara
	 * @param a_QuestVO クエスト情報
	 */
	private void UpdatePartyCharacterInfo(List<CharaVO> l_chara, QuestVO a_QuestVO)
	{
		// Every entry goes to the slot's MakeInfo, null included, so empty slots are refreshed
		// too; only non-null characters get a mini character and icons. l_chara must not be longer
		// than the slot array.
		for (int i = 0; i < l_chara.Count; ++i)
		{
			this.m_QuestPartyCharaCtrl[i].MakeInfo(i, l_chara[i], this.m_EventType, a_QuestVO.IsPrologueChapter());

			if(l_chara[i] == null)
			{
				continue;
			}
			this.SetCommonCharacterInfo(i, l_chara[i], a_QuestVO);
		}
	}

	private void UpdatePartyCharacterInfo(List<CoopPlayerVO> a_PlayerList, QuestVO a_QuestVO, bool isForceSortieCountDownRunning)
	{
		for (int i = 0; i < a_PlayerList.Count; ++i)
		{
			// The coop slot overload receives the whole CoopPlayerVO and the countdown flag
			// instead of the event type and prologue flag.
			this.m_QuestPartyCharaCtrl[i].MakeInfo(i, a_PlayerList[i], isForceSortieCountDownRunning);

			if (a_PlayerList[i] == null)
			{
				continue;
			}
			this.SetCommonCharacterInfo(i, a_PlayerList[i].chara, a_QuestVO);
		}
	}

	/// <summary>
	/// a_CharaVO must be non-null. The chara master entry for the possibly swapped id must exist,
	/// because its file name is read directly.
	/// </summary>
	private void SetCommonCharacterInfo(int i, CharaVO a_CharaVO, QuestVO a_QuestVO)
	{
		bool is_disp_event_special_effect = false;  // イベント合同キャラかどうか
		bool is_limit_chara = false;                // リミテッドイベント制限クエスト出撃制限キャラかどうか
		// イベント合同技制御
		string chara_id = a_CharaVO.chara_id;
		if (a_QuestVO != null)
		{
			chara_id = battle_quest_chara_set_mast_Proxy.GetChangeCharaId(a_QuestVO.chapter_id, a_QuestVO.quest_id, chara_id);
			// The coop overload only reaches indexes 0 to 2, so every coop slot gets the event and
			// limit checks.
			if ((CharaIndex)i != CharaIndex.HELPER)
			{
				event_control_mast_VO event_mast_vo = event_control_mast_Proxy.GetEventControlMastFromChapterId(a_QuestVO.chapter_id);
				if (event_mast_vo != null)
				{
					is_disp_event_special_effect = event_special_effect_mast_Proxy.IsEventSpecialEffectMastExist(event_mast_vo.event_id, chara_id);
				}
				// フレンド枠の場合はリミテッドの制限があるかもしれないので確認
				if (a_QuestVO.IsLimitQuest())
				{
					is_limit_chara = (a_CharaVO.m_CharacterType != (CharacterType)a_QuestVO.m_battle_quest_mast_VO.limit_chara_type_group);
				}
			}
		}

		// ミニキャラ画像ファイル名
		string mini_chara_file = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(chara_id).minichara_filename_normal;
		// ミニキャラ画像を代入
		this.m_QuestPartyCharaCtrl[i].MakeMiniCharaByIdAndFileName(i, chara_id, mini_chara_file);
		// イベント合同技アイコンの表示非表示切り替え
		this.m_QuestPartyCharaCtrl[i].SpecialEffectDisp(is_disp_event_special_effect);
		// リミテッド出撃限定アイコンの表示非表示切り替え
		this.m_QuestPartyCharaCtrl[i].LimitQuestIconDisp(is_limit_chara);
	}

	private string GetPartyName(int a_Index)
	{
		// The index is zero-padded to two digits, e.g. party_no 3 gives the key
		// PARTY_SELECT_PARTY_NAME_03; the team suffix string is then appended.
		string number = text_mast_Proxy.Get_string("PARTY_SELECT_PARTY_NAME_" + a_Index.ToString("D2"));
		return number + text_mast_Proxy.Get_string("PARTY_SELECT_PARTY_NAME_TEAM");
	}

	/**
	 * コールバック関数.
	 * サブプレイヤーのスキル情報のテキストを, 次の1枚に切り替えて表示する.
	 */
	private void SwitchSubPlayerSkillTextCallback()
	{
		// Alternates 0 to 1 to 0, which assumes exactly two entries; the blink only runs when
		// there are at least two sub players.
		this.m_CurrentSubPlayerSkillIndex = (this.m_CurrentSubPlayerSkillIndex + 1) % 2;
		this.m_HelperSkillPrefixText.text = string.Format(this.m_CoopSubPlayerSkillPrefixStr, this.m_CurrentSubPlayerSkillIndex + 1);
		this.m_HelperSkillName.text = this.m_CoopSubPlayerSkillList[this.m_CurrentSubPlayerSkillIndex].name;
		this.m_HelperSkillDesc.text = this.m_CoopSubPlayerSkillList[this.m_CurrentSubPlayerSkillIndex].desc;
	}

	/**
	 * ジオラマのセリフバルーンを再生する
	 */
	public void PlayBalloonPopup(string text, int characterIndex, bool isSelf)
	{
		// characterIndex is not range checked.
		this.m_QuestPartyCharaCtrl[characterIndex].PlayBalloonPopup(text, isSelf);
	}

	public void SetOnCharaSelectButtonClickCallback(Action<int> callback)
	{
		// Stops one short of the end, so the helper slot gets no select callback.
		for (int i = 0; i < this.m_QuestPartyCharaCtrl.Length - 1; ++i)
		{
			this.m_QuestPartyCharaCtrl[i].SetOnCharaSelectButtonClickCallback(callback);
		}
	}

	public void SetActiveFromExclamationMark(int index, bool isActive)
	{
		// Only indexes at or above the slot count are ignored here.
		if(index >= m_QuestPartyCharaCtrl.Length)
		{
			return;
		}

		m_QuestPartyCharaCtrl[index].SetActiveFromExclamationMark(isActive);
	}

	public void SetActiveFromAllExclamationMark(bool isActive)
	{
		for (int i = 0; i < m_QuestPartyCharaCtrl.Length; ++i)
		{
			m_QuestPartyCharaCtrl[i].SetActiveFromExclamationMark(isActive);
		}
	}

}
