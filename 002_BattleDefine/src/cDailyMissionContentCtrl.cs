/*
 * Shows one row of the mission list. Set fills the row from a DailyMissionVO or an AchievementVO,
 * reads master data for the text and reward, then sets the reward icon, type icon, gauge and clear
 * or received state. Reset captures the normal and dimmed colors once, and SetDisabledColor
 * depends on them, so Reset runs first. One pooled item icon is requested on first use, reused on
 * later Sets and returned in OnDestroy. If IsNeedUpdate is set before a received row is shown, an
 * animated indicator is loaded and Update later swaps it for the static image. Clicks on a
 * received row are ignored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class cDailyMissionContentCtrl : MonoBehaviour
{
	/// <summary>
	/// Position passed to Set; ForceUpdateContent passes it back unchanged, and Init leaves it as
	/// it was.
	/// </summary>
	public int ThisIndex { get; private set; }
	public cDailyMissionUICtrl ThisUIController { get; private set; }
	/// <summary>
	/// At most one of ThisMissionVO and ThisAchievementVO is set at a time; each Set clears the
	/// other, and ForceUpdateContent uses this to pick the overload.
	/// </summary>
	public DailyMissionVO ThisMissionVO { get; private set; }
	public AchievementVO ThisAchievementVO { get; private set; }
	/// <summary>
	/// Set this to true before Set when a reward has just been received. That row then plays the
	/// animated indicator instead of showing the static image at once. Update clears it when the
	/// animation reaches its loop.
	/// </summary>
	public bool IsNeedUpdate { get; set; } = false;

	public SlideContentCtrl SlideContentCtrl { get { return m_SlideContentCtrl; } }

	[SerializeField] private Transform m_PoolIconParentTransform = null;
	/// <summary>
	/// Icon taken from the shared pool under m_PoolIconParentTransform; it stays null until the
	/// first reward display and goes back to the pool in OnDestroy.
	/// </summary>
	private cItemIconController m_PoolIconCtrl = null;
	[SerializeField] private Image m_MissionTypeIconImage = null;
	[SerializeField] private Text m_ExplainText = null;
	[SerializeField] private Image m_CompletionGaugeImage = null;
	[SerializeField] private Text m_CompletionGaugeValueText = null;
	[SerializeField] private Image m_ClearIndicatorImage = null;
	[SerializeField] private Image m_ReceivedIndicatorImage = null;
	/// <summary>
	/// Factor applied to RGB only, not alpha, to make the dimmed colors for a received row: 0.5
	/// turns (0.8, 0.6, 0.4, 1) into (0.4, 0.3, 0.2, 1).
	/// </summary>
	[SerializeField] private float m_DisableColorRate = 0.5f;
	/// <summary>
	/// These three lists are matched by index with the color lists that Reset builds, so their
	/// order and count must not change after the first Set.
	/// </summary>
	[SerializeField] private List<Image> m_ImageList = new List<Image>();
	[SerializeField] private List<Text> m_TextList = new List<Text>();
	[SerializeField] private List<UiGradation2D> m_TextGradationList = new List<UiGradation2D>();
	[SerializeField] private cDailyMissionContentButtonCtrl m_ButtonCtrl = null;
	/// <summary>
	/// Last value given to SetMainButtonInteractive, kept so that SetButtonInteractivity(true) can
	/// restore the row's own state rather than forcing the button on.
	/// </summary>
	private bool m_ButtonInteractivity;
	[SerializeField] private cDailyMissionContentButtonCtrl m_InfoButtonCtrl = null;
	[SerializeField] private SlideContentCtrl m_SlideContentCtrl = null;
	[SerializeField] private CanvasGroup m_CanvasGroup = null;
	private ContentVOType m_ContentVOType = ContentVOType.Daily;
	/// <summary>
	/// ID of the shown VO, copied in by Set or Init; an empty value makes
	/// CheckEmptyVOAndSwitchEnableContent hide the row.
	/// </summary>
	public string m_ID;

	/// <summary>
	/// Color caches filled once by Reset from the components' colors at that moment; they stay
	/// non-null afterwards, so later dimming never overwrites the originals.
	/// </summary>
	private List<Color> m_OriginalImageColors = null;
	private List<Color> m_DisabledImageColors = null;
	private List<Color> m_OriginalTextColors = null;
	private List<Color> m_DisabledTextColors = null;
	private List<Color> m_OriginalGradationLeftColors = null;
	private List<Color> m_DisabledGradationLeftColors = null;
	private List<Color> m_OriginalGradationRightColors = null;
	private List<Color> m_DisabledGradationRightColors = null;
	/// <summary>
	/// Instance of the animated received prefab, non-null only between its async load and the
	/// moment Update destroys it.
	/// </summary>
	private cDailyMissionReceivedIndicatorCtrl m_ReceivedIndicatorCtrl = null;
	private readonly Color BUTTON_TRANSPARENT_COLOR = new Color(0f, 0f, 0f, 0f);
	/// <summary>
	/// Down color used for an active button; SetButtonStatus and SetViewInfoButton both return the
	/// buttons to it.
	/// </summary>
	private readonly Color BUTTON_DEFAULT_DOWN_COLOR = new Color(0.8627451f, 0.8627451f, 0.8627451f, 1f);

	/// <summary>
	/// Chosen by the Set overload in use. IsReceivedCompensation checks it, and Event is never
	/// marked received there.
	/// </summary>
	enum ContentVOType
	{
		Daily,
		Achievement,
		Event,
	}

	private void Awake()
	{
		// Starts cleared so a freshly created row shows a received reward statically unless a
		// caller asks for the animation.
		IsNeedUpdate = false;
		// グラデーションテキストに文言を設定
		foreach(var textGradation in m_TextGradationList)
		{
			// Writes the fixed label into the first Text on each gradation object; this assumes at
			// least one Text sits on the same GameObject.
			Text[] textArray = textGradation.GetComponents<Text>();
			textArray[0].text = "달성률";
		}
	}

	// 毎フレーム
	private void Update()
	{
		// Polls only while an animation was requested. The indicator is loaded asynchronously, so
		// it may still be null for a few frames and is checked again each frame.
		if (IsNeedUpdate)
		{
			if (m_ReceivedIndicatorCtrl != null)
			{
				// 報酬GET表示アクティブなら表示
				if (m_ReceivedIndicatorCtrl.IsOpen())
				{
					// The animated instance is removed once it reaches its loop, and the static
					// image takes its place. After that, IsReceivedAnimeEnd returns true.
					Destroy(m_ReceivedIndicatorCtrl.gameObject);
					m_ReceivedIndicatorCtrl = null;
					// 読み込みが終わっていればIsOpen()はtrueを返すが内包物のactiveがfalseになっていないのでactiveを書き換える
					m_ReceivedIndicatorImage.enabled = true;
					IsNeedUpdate = false;
				}
			}
		}
	}
	/// <summary>
	/// 報酬GET表示アニメーションがおわったか
	/// </summary>
	/// <returns></returns>
	public bool IsReceivedAnimeEnd()
	{
		// m_ReceivedIndicatorCtrlガ空でm_ReceivedIndicatorImageがactiveだったらアニメーション終了
		return m_ReceivedIndicatorCtrl == null && m_ReceivedIndicatorImage.enabled == true;
	}

	/// <summary>
	/// Lets the list controller lock all rows with false and unlock them with true. True restores
	/// m_ButtonInteractivity instead of enabling, so a COOP row that is not yet cleared stays
	/// locked.
	/// </summary>
	public void SetButtonInteractivity(bool _flag)
	{
		// falseならInteractiveを直接falseにする
		if(_flag == false)
		{
			// 引数以外Interactiveを操作しない
			m_ButtonCtrl.SetInteractiveExceptColor(false);
			return;
		}

		// このコンテントが操作できる状態かの判定(期間と回数)
		m_ButtonCtrl.SetInteractiveExceptColor(m_ButtonInteractivity);
	}

	/// <summary>
	/// Builds each color cache only when both its lists are still null, so only the first call
	/// reads the components. This must run before SetDisabledColor, which indexes these lists.
	/// </summary>
	private void Reset()
	{
		if (m_OriginalImageColors == null && m_DisabledImageColors == null)
		{
			m_OriginalImageColors = new List<Color>();
			m_DisabledImageColors = new List<Color>();
			foreach (Image image in m_ImageList)
			{
				m_OriginalImageColors.Add(CreateColorFade(image.color, 1.0f));
				m_DisabledImageColors.Add(CreateColorFade(image.color, m_DisableColorRate));
			}
		}
		if (m_OriginalTextColors == null && m_DisabledTextColors == null)
		{
			m_OriginalTextColors = new List<Color>();
			m_DisabledTextColors = new List<Color>();
			foreach (Text text in m_TextList)
			{
				m_OriginalTextColors.Add(CreateColorFade(text.color, 1.0f));
				m_DisabledTextColors.Add(CreateColorFade(text.color, m_DisableColorRate));
			}
		}
		if (m_OriginalGradationLeftColors == null && m_DisabledGradationLeftColors == null &&
			m_OriginalGradationRightColors == null && m_DisabledGradationRightColors == null)
		{
			m_OriginalGradationLeftColors = new List<Color>();
			m_DisabledGradationLeftColors = new List<Color>();
			m_OriginalGradationRightColors = new List<Color>();
			m_DisabledGradationRightColors = new List<Color>();
			foreach (UiGradation2D uiGradation in m_TextGradationList)
			{
				m_OriginalGradationLeftColors.Add(CreateColorFade(uiGradation.ColorLeft, 1.0f));
				m_DisabledGradationLeftColors.Add(CreateColorFade(uiGradation.ColorLeft, m_DisableColorRate));
				m_OriginalGradationRightColors.Add(CreateColorFade(uiGradation.ColorRight, 1.0f));
				m_DisabledGradationRightColors.Add(CreateColorFade(uiGradation.ColorRight, m_DisableColorRate));
			}
		}
	}

	// データ更新がないときにこの関数を呼ぶことで再表示できるようにしておく
	public void ForceUpdateContent()
	{
		// Re-runs the matching Set with the stored data so the row redraws without new data; it
		// does nothing if no VO has been stored.
		if (ThisMissionVO != null)
		{
			Set(ThisIndex, ThisMissionVO, ThisUIController);
		}
		// 実績
		else if (ThisAchievementVO != null)
		{
			Set(ThisIndex, ThisAchievementVO, ThisUIController);
		}
	}

	/// <summary>
	/// Order matters here: Reset before any color change, the empty check before any master lookup,
	/// and the clear-state display before SetViewInfoButton, because that method reads the info
	/// button's interactivity which SetButtonStatus sets.
	/// </summary>
	public void Set(int _index, DailyMissionVO _missionVO, cDailyMissionUICtrl _UIController)
	{
		// A null VO returns before anything is stored, so the row keeps its previous content.
		if (_missionVO == null)
		{
			return;
		}

		m_ContentVOType = ContentVOType.Daily;
		m_ID = _missionVO.daily_mission_id;
		ThisIndex = _index;
		ThisAchievementVO = null;
		ThisMissionVO = _missionVO;
		ThisUIController = _UIController;

		Reset();

		// VOが空ならコンテント無効状態にして処理中断
		if (CheckEmptyVOAndSwitchEnableContent())
		{
			return;
		}

		// マスタから説明文の取得
		daily_mission_mast_VO missionMastVO = daily_mission_mast_proxy.Get_Daily_Mission_VO_From_ID(ThisMissionVO.daily_mission_id);

		// 表示内容セット
		SetMissionRewardItem(ThisMissionVO.daily_mission_reward);
		SetDailyMissionTypeIcon((int)ThisMissionVO.DailyMissionType);
		SetMissionExplanationText(missionMastVO.complete_cinditon);
		SetMissionGauge(ThisMissionVO.clear_times, ThisMissionVO.target_times);
		SetDailyMissionClearStateDisplay();

		SetViewInfoButton(missionMastVO.clear_item_info);
	}

	/// <summary>
	/// Achievement version of Set. It counts as cleared when achievement_dt is nonzero and as
	/// received when incentive_receive_dt is nonzero; a received row gets the same gray, dimmed
	/// look as a received daily mission.
	/// </summary>
	public void Set(int _index, AchievementVO _achievementVO, cDailyMissionUICtrl _UIController)
	{
		if (_achievementVO == null)
		{
			return;
		}

		m_ContentVOType = ContentVOType.Achievement;
		m_ID = _achievementVO.achievement_id;
		ThisIndex = _index;
		ThisMissionVO = null;
		ThisAchievementVO = _achievementVO;
		ThisUIController = _UIController;

		Reset();

		// VOが空ならコンテント無効状態にして処理中断
		if (CheckEmptyVOAndSwitchEnableContent())
		{
			return;
		}
		SetAchievementRewardItem();
		SetAchievementTypeIcon((int)ThisAchievementVO.AchievementType);
		SetMissionExplanationText(achievement_mast_proxy.GetById(ThisAchievementVO.achievement_id).desc);
		SetMissionGauge(ThisAchievementVO.current_times, ThisAchievementVO.times);
		// 達成判定
		var is_clear = ThisAchievementVO.achievement_dt != 0;
		// The button is enabled only for a cleared achievement. The colors are reset to normal
		// first because a reused row may still be dimmed from earlier data.
		SetMainButtonInteractive(is_clear);
		SetDisabledColor(false);
		m_ClearIndicatorImage.gameObject.SetActive(is_clear);
		m_ReceivedIndicatorImage.enabled = false;
		if (ThisAchievementVO.incentive_receive_dt != 0)
		{
			// A received row keeps its button interactive but gray; the click callbacks drop the
			// click through IsReceivedCompensation.
			SetMainButtonInteractive(true);
			SetButtonStatus(false);
			SetDisabledColor(true);
			m_ClearIndicatorImage.gameObject.SetActive(false);
			if(IsNeedUpdate == false)
			{
				m_ReceivedIndicatorImage.enabled = true;
			}
			else
			{
				// The prefab loads asynchronously. Until the callback runs,
				// m_ReceivedIndicatorCtrl stays null and the static image stays disabled.
				ResourceUtil.LoadUIPrefab("DailyMission/DailyMissionReceivedIndicatorPrefab", (GameObject prefab) => {
					m_ReceivedIndicatorCtrl = Instantiate(prefab).GetComponent<cDailyMissionReceivedIndicatorCtrl>();
					m_ReceivedIndicatorCtrl.transform.SetParent( transform, false );
				});
			}
		}
		else
		{
			SetButtonStatus(true);
		}
		// 報酬内容はここだけ取る
		SetViewInfoButton(ThisAchievementVO.incentive);
	}

	/// <summary>
	/// Lighter setup for an achievement. It skips the index, the content type, the empty-ID check,
	/// the received-state handling and the info button; it only draws the reward, icon, text, gauge
	/// and clear mark.
	/// </summary>
	public void Init(AchievementVO _achievementVO, cDailyMissionUICtrl _UIController)
	{
		if (_achievementVO == null)
		{
			return;
		}

		m_ID = _achievementVO.achievement_id;
		ThisMissionVO = null;
		ThisAchievementVO = _achievementVO;
		ThisUIController = _UIController;
		
		Reset();

		SetAchievementRewardItem();
		SetAchievementTypeIcon((int)ThisAchievementVO.AchievementType);
		SetMissionExplanationText(achievement_mast_proxy.GetById(ThisAchievementVO.achievement_id).desc);
		SetMissionGauge(ThisAchievementVO.current_times, ThisAchievementVO.times);
		//達成判定
        var is_clear = ThisAchievementVO.achievement_dt != 0;
        SetMainButtonInteractive(is_clear);
		SetDisabledColor(false);
		m_ClearIndicatorImage.gameObject.SetActive(is_clear);
		m_ReceivedIndicatorImage.enabled = false;
	}

	/// <summary>
	/// Returns true when m_ID is empty. The row is then kept in the layout but made invisible with
	/// alpha 0, and both buttons are disabled; otherwise it is made visible and both buttons are
	/// enabled again.
	/// </summary>
	private bool CheckEmptyVOAndSwitchEnableContent()
	{
		if (StringExtension.IsNullOrNullStringOrEmpty(m_ID))
		{
			m_CanvasGroup.alpha = 0f;
			m_ButtonCtrl.SetInteractive(false);
			m_InfoButtonCtrl.SetInteractive(false);
			return (true);
		}
		else
		{
			m_CanvasGroup.alpha = 1f;
			m_ButtonCtrl.SetInteractive(true);
			m_InfoButtonCtrl.SetInteractive(true);
			return (false);
		}
	}

	/// <summary>
	/// Reads only the first entry of the incentive string, which entries separated by ';' and
	/// fields by ':'. Coin letters carry the count in field 1, as in "G:100" giving 100 gold. Other
	/// letters carry the ID in field 1 and the count in field 2, as in "I:x:3" giving item x times
	/// 3.
	/// </summary>
	private void SetAchievementRewardItem()
	{
		var incentive = ThisAchievementVO.incentive;
		string[] incentives = incentive.Split(';');
		string[] incentives_info = incentives[0].Split(':');
		string reward_type = incentives_info[0];

		int reward_count = 0;
		int reward_id_type = 0;
		string reward_id = string.Empty;
		// Defaults kept for any letter not matched below: an empty ID, type 0 and count 0, which
		// hides the count display.
		uint reward_badge_raruty = 10u;
		uint reward_badge_element = 0u;
		CharacterType reward_chara_group_type = CharacterType.UNDEFINED;	// userAbility.chara_type_group_yobiに対応　受け取りにだけつかう
		switch (reward_type)
		{
			// G
			case "G":
				reward_id = OutGameConst.gold_coin;
				reward_count = int.Parse(incentives_info[1]);
				reward_id_type = 8;
				break;
			// S
			case "S":
				reward_id = OutGameConst.silver_coin;
				reward_count = int.Parse(incentives_info[1]);
				reward_id_type = 8;
				break;
			// C
			case "C":
				reward_id = OutGameConst.copper_coin;
				reward_count = int.Parse(incentives_info[1]);
				reward_id_type = 8;
				break;
			// H
			case "H":
				reward_id = incentives_info[1];
				reward_count = int.Parse(incentives_info[2]);
				chara_mast_VO chara_VO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(reward_id);
				reward_badge_raruty = chara_VO.rarity;
				reward_badge_element = chara_VO.element_type;
				reward_chara_group_type = chara_sort_mast_Proxy.GetMainTypeFromCharaType(chara_VO.chara_type);
				reward_id_type = 0;
				break;
			// A
			case "A":
				reward_id = incentives_info[1];
				reward_count = int.Parse(incentives_info[2]);
				accessory_mast_VO aac_VO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(reward_id);
				reward_badge_raruty = aac_VO.rarity;
				reward_badge_element = aac_VO.element_type;
				// "skl" accessories get type 1 and keep no character group; all other accessories
				// get type 2 with the accessory's group.
				if (aac_VO.accessory_type == "skl")
				{
					reward_id_type = 1;
				}
				else
				{
					reward_id_type = 2;
					reward_chara_group_type = (CharacterType)aac_VO.chara_type_group;
				}
				break;
			// I
			case "I":
				reward_id = incentives_info[1];
				reward_count = int.Parse(incentives_info[2]);
				item_mast_VO item_VO = item_mast_Proxy.GetItemMasterFromID(reward_id);
				reward_badge_raruty = item_VO.rarity;
				reward_badge_element = item_VO.element_type;
				if (item_VO.icon_type == OutGameConst.item_icon_costume)
				{
					reward_id_type = 5;
				}
				else if (item_VO.icon_type == OutGameConst.item_icon_bg)
				{
					reward_id_type = 6;
				}
				else if (item_VO.icon_type == OutGameConst.item_icon_gift)
				{
					reward_id_type = 4;
				}
				else if (item_VO.icon_type == OutGameConst.item_icon_consume) {
					reward_id_type = 7;
				}
				else
				{
					reward_id_type = 3;
				}
				break;
			//W
			case "W":
				reward_id = incentives_info[1];
				reward_count = int.Parse(incentives_info[2]);
				reward_id_type = 9;
				break;
		}

		// The first call takes an icon from the pool. If Request returns null, nothing is drawn
		// and the next Set tries again.
		if (m_PoolIconCtrl == null)
		{
			m_PoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(m_PoolIconParentTransform);
			if (m_PoolIconCtrl != null)
			{
				m_PoolIconCtrl.Initialize(
				  reward_id_type
				  , reward_id
				  , null
				  , (RarityType)reward_badge_raruty
				  , (Element)reward_badge_element
				  , reward_chara_group_type
				);
				//reward_countが0の時はなにも表示しない
				if (0 == reward_count)
				{
					m_PoolIconCtrl.SetActiveItemCountObject(false);
				}
				else
				{
					m_PoolIconCtrl.SetItemCount(reward_count, false);
				}
			}
		}
		else
		{
			m_PoolIconCtrl.Initialize(
			  reward_id_type
			  , reward_id
			  , null
			  , (RarityType)reward_badge_raruty
			  , (Element)reward_badge_element
			  , reward_chara_group_type
			);
			//reward_countが0の時はなにも表示しない
			if (0 == reward_count)
			{
				m_PoolIconCtrl.SetActiveItemCountObject(false);
			}
			else
			{
				m_PoolIconCtrl.SetItemCount(reward_count, false);
			}
		}
	}

	/// <summary>
	/// Builds the icon from a RewardBase: the type picks the master table, and that table supplies
	/// rarity, element and icon type. A reward type not handled below keeps the ITEM icon type with
	/// default rarity and element.
	/// </summary>
	private void SetMissionRewardItem(RewardBase _dailyMissionRewardBase)
	{
		string iconId = _dailyMissionRewardBase.m_RewardId;
		int iconTypeNum = (int)cGetRewardUtil.RewardType.ITEM;	// 未設定の場合はアイテム扱い
		uint badgeRarity = 10u;
		uint badgeElementType = 0u;
		CharacterType charaGroupType = CharacterType.UNDEFINED;

		if (_dailyMissionRewardBase.m_RewardType == RewardType.CHARA)
		{
			chara_mast_VO chara_VO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(iconId);
			badgeRarity = chara_VO.rarity;
			badgeElementType = chara_VO.element_type;
			charaGroupType = chara_sort_mast_Proxy.GetMainTypeFromCharaType(chara_VO.chara_type);
			iconTypeNum = (int)cGetRewardUtil.RewardType.CHARA;
		}
		else if (_dailyMissionRewardBase.m_RewardType == RewardType.ACCESSORY)
		{
			accessory_mast_VO aac_VO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(iconId);
			badgeRarity = aac_VO.rarity;
			badgeElementType = aac_VO.element_type;
			if (aac_VO.accessory_type == "skl")
			{
				iconTypeNum = (int)cGetRewardUtil.RewardType.SKILL;
			}
			else
			{
				iconTypeNum = (int)cGetRewardUtil.RewardType.ACCESSORY;
				charaGroupType = (CharacterType)aac_VO.chara_type_group;
			}
		}
		else if (_dailyMissionRewardBase.m_RewardType == RewardType.ITEM)
		{
			item_mast_VO item_VO = item_mast_Proxy.GetItemMasterFromID(iconId);
			badgeRarity = item_VO.rarity;
			badgeElementType = item_VO.element_type;
			if (item_VO.icon_type == OutGameConst.item_icon_costume)
			{
				iconTypeNum = (int)cGetRewardUtil.RewardType.COSTUME;
			}
			else if (item_VO.icon_type == OutGameConst.item_icon_bg)
			{
				iconTypeNum = (int)cGetRewardUtil.RewardType.BG;
			}
			else if (item_VO.icon_type == OutGameConst.item_icon_gift)
			{
				iconTypeNum = (int)cGetRewardUtil.RewardType.GIFT;
			}
			else if (item_VO.icon_type == OutGameConst.item_icon_consume)
			{
				iconTypeNum = (int)cGetRewardUtil.RewardType.RECOVERY;
			}
			else
			{
				iconTypeNum = (int)cGetRewardUtil.RewardType.ITEM;
			}
		}
		else if(_dailyMissionRewardBase.m_RewardType == RewardType.GOLD_COIN ||
			_dailyMissionRewardBase.m_RewardType == RewardType.SILVER_COIN ||
			_dailyMissionRewardBase.m_RewardType == RewardType.COPPER_COIN)
		{
			// RewardType.GOLD_COINはString型で"GOLD_COIN"として保存しているので、マスターから取得したreward_typeを入れる
			// GOLD_COIN --> G, SILVER_COIN --> S, COPPER_COIN --> C
			iconId = _dailyMissionRewardBase.reward_type;
			iconTypeNum = (int)cGetRewardUtil.RewardType.COIN;
		}

		if (m_PoolIconCtrl == null)
		{
			m_PoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(m_PoolIconParentTransform);
			if (m_PoolIconCtrl != null)
			{
				m_PoolIconCtrl.Initialize(
					iconTypeNum
					, iconId
					, null
					, (RarityType)badgeRarity
					, (Element)badgeElementType
					, charaGroupType
				);
				// m_RewardCount is nullable. Null leaves the count display as a previous Set left
				// it, 0 hides it, and any other value shows that number.
				if (_dailyMissionRewardBase.m_RewardCount != null)
				{
					if (_dailyMissionRewardBase.m_RewardCount == 0)
					{
						m_PoolIconCtrl.SetActiveItemCountObject(false);
					}
					else
					{
						m_PoolIconCtrl.SetItemCount((int)_dailyMissionRewardBase.m_RewardCount, false);
					}
				}
			}
		}
		else
		{
			m_PoolIconCtrl.Initialize(
				iconTypeNum
				, iconId
				, null
				, (RarityType)badgeRarity
				, (Element)badgeElementType
				, charaGroupType
			);
			if (_dailyMissionRewardBase.m_RewardCount != null)
			{
				if (_dailyMissionRewardBase.m_RewardCount == 0)
				{
					m_PoolIconCtrl.SetActiveItemCountObject(false);
				}
				else
				{
					m_PoolIconCtrl.SetItemCount((int)_dailyMissionRewardBase.m_RewardCount, false);
				}
			}
		}
	}

	private void SetDailyMissionTypeIcon(int _missionTypeIndex)
	{
		if (m_MissionTypeIconImage == null)
		{
			return;
		}

		// The type value indexes the sprite list directly, so the list needs an entry at every
		// type value that can occur.
		m_MissionTypeIconImage.sprite = ThisUIController.ResourceManager.DailyMissionIconSprites[_missionTypeIndex];
	}

	private void SetAchievementTypeIcon(int _missionTypeIndex)
	{
		if (m_MissionTypeIconImage == null)
		{
			return;
		}

		m_MissionTypeIconImage.sprite = ThisUIController.ResourceManager.AchievementIconSprites[_missionTypeIndex];
	}

	private void SetMissionExplanationText(string _completeCondition)
	{
		if (m_ExplainText == null)
		{
			return;
		}

		m_ExplainText.text = _completeCondition;
	}

	private void SetMissionGauge(int _clearTimes, int _targetTimes)
	{
		if (m_CompletionGaugeImage == null || m_CompletionGaugeValueText == null)
		{
			return;
		}

		// Example: 3 of 5 fills 0.6 and shows "3/5" in white. 7 of 5 counts as full, shows "5/5"
		// in yellow, and never shows more than the target.
		m_CompletionGaugeImage.fillAmount = (float)_clearTimes / (float)_targetTimes;

		// 進捗がMAXの場合黄色文字にする
		bool max = m_CompletionGaugeImage.fillAmount >= 1.0f;
		m_CompletionGaugeValueText.text = string.Format("{0}/{1}",max?_targetTimes:_clearTimes, _targetTimes);
		m_CompletionGaugeValueText.color = max ? new Color(1,1,0) : new Color(1,1,1);
	}

	/// <summary>
	/// Applies one of three clear states. Any other value changes nothing, so the row keeps its
	/// earlier look.
	/// </summary>
	private void SetDailyMissionClearStateDisplay()
	{
		switch (ThisMissionVO.clear_state)
		{
			case eDailyMissionContentClearState.NOATTAIN:
				SetMainButtonInteractive(true);
				// A COOP mission that is not yet cleared cannot be started from this row, but it
				// still has normal colors.
				if (ThisMissionVO.DailyMissionType == eDailyMissionType.COOP)
				{
					SetMainButtonInteractive(false);
				}
				SetButtonStatus(true);
				SetDisabledColor(false);
				m_ClearIndicatorImage.gameObject.SetActive(false);
				m_ReceivedIndicatorImage.enabled = false;
				break;

			case eDailyMissionContentClearState.ATTAINED:
				SetMainButtonInteractive(true);
				SetButtonStatus(true);
				SetDisabledColor(false);
				m_ClearIndicatorImage.gameObject.SetActive(true);
				m_ReceivedIndicatorImage.enabled = false;
				break;

			case eDailyMissionContentClearState.RECEIVED:
				SetMainButtonInteractive(true);
				SetButtonStatus(false);
				SetDisabledColor(true);
				m_ClearIndicatorImage.gameObject.SetActive(false);
				// Same rule as for achievements: the static image is shown at once, or the
				// animated prefab is loaded when IsNeedUpdate was set beforehand.
				if (IsNeedUpdate == false)
				{
					m_ReceivedIndicatorImage.enabled = true;
				}
				else
				{
					ResourceUtil.LoadUIPrefab("DailyMission/DailyMissionReceivedIndicatorPrefab", (GameObject prefab) => {
						m_ReceivedIndicatorCtrl = Instantiate(prefab).GetComponent<cDailyMissionReceivedIndicatorCtrl>();
						m_ReceivedIndicatorCtrl.transform.SetParent(transform, false);
					});
				}
				break;
		}
	}

	// デイリーミッション開始ボタン操作できるかどうか
	private void SetMainButtonInteractive(bool enable)
	{
		// Stores the value as well, for SetButtonInteractivity.
		m_ButtonCtrl.SetInteractive(enable);
		m_ButtonInteractivity = enable;
	}

	/// <summary>
	/// Sets the look of the main button: white with the default down color, or gray in both states
	/// when disabled. The info button's interactivity follows the same flag.
	/// </summary>
	private void SetButtonStatus(bool enable)
	{
		Color color;
		Color downColor;

		if(enable)
		{
			color = Color.white;
			downColor = BUTTON_DEFAULT_DOWN_COLOR;
		}
		else
		{
            color = Color.gray;
            downColor = Color.gray;
        }

		// 受取済みで無効化したボタンは通常時の色にする
		m_ButtonCtrl.SetColor(color);
		m_ButtonCtrl.SetOriginColor(color);
		m_ButtonCtrl.SetDownColor(downColor);
		m_InfoButtonCtrl.SetInteractive(enable);
	}

	/// <summary>
	/// Swaps every listed component between its cached normal and dimmed color by position, then
	/// passes the same flag to the pooled reward icon if one exists.
	/// </summary>
	private void SetDisabledColor(bool _isDisabled)
	{
		// 画像コンポーネントカラーセット
		int count = 0;
		foreach (Image image in m_ImageList)
		{
			image.color = _isDisabled ? m_DisabledImageColors[count] : m_OriginalImageColors[count];
			++count;
		}
		// テキストコンポーネントカラーセット
		count = 0;
		foreach (Text text in m_TextList)
		{
			text.color = _isDisabled ? m_DisabledTextColors[count] : m_OriginalTextColors[count];
			++count;
		}
		// グラデーションテキストコンポーネントカラーセット
		count = 0;
		foreach (UiGradation2D uiGradation in m_TextGradationList)
		{
			uiGradation.ColorLeft = _isDisabled ? m_DisabledGradationLeftColors[count] : m_OriginalGradationLeftColors[count];
			uiGradation.ColorRight = _isDisabled ? m_DisabledGradationRightColors[count] : m_OriginalGradationRightColors[count];
			++count;
		}
		// 報酬コンテンツの無効化
		if (m_PoolIconCtrl != null)
		{
			m_PoolIconCtrl.SetDisabledColor(_isDisabled);
		}
	}

	/// <summary>
	/// Scales only RGB by rate and keeps alpha, so dimming darkens a color without making it more
	/// transparent.
	/// </summary>
	private Color CreateColorFade(Color color, float rate)
	{
		return (new Color(color.r * rate, color.g * rate, color.b * rate, color.a));
	}

	// デイリーミッション報酬を受け取り済みか
	private bool IsReceivedCompensation()
	{
		switch (m_ContentVOType)
		{
			case ContentVOType.Daily:
				if (ThisMissionVO != null)
				{
					if (ThisMissionVO.clear_state == eDailyMissionContentClearState.RECEIVED)
					{
						return true;
					}
				}
				break;
			case ContentVOType.Achievement:
				if (ThisAchievementVO != null)
				{
					if (ThisAchievementVO.incentive_receive_dt != 0)
					{
						return true;
					}
				}
				break;
			case ContentVOType.Event:

				break;
		}

		return false;
	}

	private void SetViewInfoButton(string incentive)
	{
		// ひとつの報酬だけなら表示しない
		// 報酬がひとつだけの時はincentiveが'I:iid:value'の形で入ってくるので';'で区切った数が1以下で判定
		string[] incentives_info = incentive.Split(';');
		if (incentives_info.Length <= 1) {
			m_InfoButtonCtrl.SetDownColor(BUTTON_TRANSPARENT_COLOR);
			m_InfoButtonCtrl.SetOriginColor(BUTTON_TRANSPARENT_COLOR);
			m_InfoButtonCtrl.SetColor(BUTTON_TRANSPARENT_COLOR);
		}
		else
		{
			//ボタン未使用のものは色設定しない
			if(!m_InfoButtonCtrl.Interactive)
			{
				return;
			}
			// 色をデフォルトに戻す
			m_InfoButtonCtrl.SetDownColor(BUTTON_DEFAULT_DOWN_COLOR);
			m_InfoButtonCtrl.SetOriginColor(Color.white);
			m_InfoButtonCtrl.SetColor(Color.white);
		}
	}

	public void SetOnStartButtonClickCallback(Action<cDailyMissionContentCtrl> a_OnStartButtonClickCallback)
	{
		// Replaces any earlier click handler; the wrapper drops clicks on a received row before
		// calling the caller's callback.
		m_ButtonCtrl.SetOnPointerClickCallback(() =>
		{
			if (IsReceivedCompensation())
			{
				return;
			}
			a_OnStartButtonClickCallback(this);
		}, null);

	}
	public void SetOnInfoButtonClickCallback(Action<cDailyMissionContentCtrl> a_OnInfoButtonClickCallback)
	{
		m_InfoButtonCtrl.SetOnPointerClickCallback(() =>
		{
			if (IsReceivedCompensation())
			{
				return;
			}
			a_OnInfoButtonClickCallback(this);
		}, null);
	}

	private void OnDestroy()
	{
		// 基本に忠実に返してみる
		if (m_PoolIconCtrl != null)
		{
			// Resets the scale before the icon goes back to the pool so the next user gets it at
			// unit scale; if the pool no longer exists, only the reference is cleared.
			m_PoolIconCtrl.transform.SetLocalScale(1.0f, 1.0f, 1.0f);
			if (SA.m_ItemIconPoolCtrl != null)
			{
				SA.m_ItemIconPoolCtrl.Return(m_PoolIconCtrl);
			}
		}
		m_PoolIconCtrl = null;
	}
}
