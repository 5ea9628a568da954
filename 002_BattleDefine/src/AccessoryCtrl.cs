/*
 * Shows one accessory as a UI tile and keeps the tile in step with that accessory's data.
 * AccessoryData holds the accessory's VO, its UI flags and a link back to one AccessoryCtrl; each
 * of its redrawing setters stores a flag, then calls the matching Sync method on the linked
 * controller. Make links the pair and calls SyncAccessoryData, which borrows an icon from the
 * shared pool SA.m_ItemIconPoolCtrl and redraws every mark. ReturnPoolIcon, run from OnDestroy or
 * AllDestroyGameObjectAndCtrl, gives that icon back. Clicks and long presses from the
 * LongPressButtonCtrl go to callbacks registered by the owner, which receive Data.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AccessoryCtrl : MonoBehaviour
{
	[SerializeField]
	private RectTransform m_IconDisplaysRoot = null;

	[SerializeField]
	private GameObject m_ObjectsParentTransform = null;
	
	[SerializeField]
	private Transform m_PoolIconParentTransform = null;

	/// <summary>
	/// Icon borrowed from the shared pool, or null when none is held. SyncAccessoryData requests it
	/// only when null, so repeated syncs reuse one icon until ReturnPoolIcon hands it back.
	/// </summary>
	private cItemIconController m_PoolIconCtrl = null;

	[SerializeField]
	private LongPressButtonCtrl m_LongPressButtonCtrl = null;

	[SerializeField]
	private ButtonCtrl m_RemoveButton;

	[SerializeField]
	private Image m_Equipment;

	[SerializeField]
	private Image m_Lock;

	[SerializeField]
	private Image m_StarBlank0;

	[SerializeField]
	private Image m_StarBlank1;

	[SerializeField]
	private Image m_StarBlank2;

	[SerializeField]
	private Image m_Star0;

	[SerializeField]
	private Image m_Star1;

	[SerializeField]
	private Image m_Star2;

	[SerializeField]
	private Text m_TitleText;

	[SerializeField]
	private UiGradation2D m_TitleTextGradation;

	[SerializeField]
	private UiOutline2D m_TitleTextOutline;

	[SerializeField]
	private Text m_ValueText;

	[SerializeField]
	private GameObject m_IconFrameShadow;

	[SerializeField]
	private GameObject m_IconFrameSelect;

	[SerializeField]
	private Text m_SelectNum;

	[SerializeField]
	private Image m_NewMark;

	[SerializeField]
	private Image m_NoPowerUpMark;

	[SerializeField]
	private Image m_NoLimitOverMark;

	[SerializeField]
	private Image m_ExclamationMark;

	[SerializeField]
	private Image m_UseMark;

	[SerializeField]
	private GameObject m_NameRoot;

	[SerializeField]
	private Text m_NameText;

	/// <summary>
	/// Set only by the icon's load-complete delegate and never cleared in this class, so once one
	/// load finishes IsLoadCompleted keeps returning true.
	/// </summary>
	private bool m_IsLoadComplete;

	private Action<AccessoryData> m_OnAccessoryClickCallback;

	private Action<AccessoryData> m_OnAccessoryLongPressCallback;

	private BaseDebug m_BaseDebug = new BaseDebug();

	public AccessoryData Data { get; private set; }

	/// <summary>
	/// Hands the pooled icon back first, then destroys the child objects held by these references.
	/// </summary>
	private void OnDestroy()
	{
		AllDestroyGameObjectAndCtrl();
		MemUtil.SafeDestroyGameObject(ref m_IconFrameShadow);
		MemUtil.SafeDestroyImage(ref m_Equipment);
		MemUtil.SafeDestroyImage(ref m_Lock);
		MemUtil.SafeDestroyImage(ref m_StarBlank0);
		MemUtil.SafeDestroyImage(ref m_StarBlank1);
		MemUtil.SafeDestroyImage(ref m_StarBlank2);
		MemUtil.SafeDestroyImage(ref m_Star0);
		MemUtil.SafeDestroyImage(ref m_Star1);
		MemUtil.SafeDestroyImage(ref m_Star2);
		MemUtil.SafeDestroyGameObject(ref m_IconFrameSelect);
		MemUtil.SafeDestroyImage(ref m_NewMark);
		MemUtil.SafeDestroyImage(ref m_ExclamationMark);
		MemUtil.SafeDestroyImage(ref m_UseMark);
	}

	public void AllDestroyGameObjectAndCtrl()
	{
		// Drops this tile's reference to the data; the link stored inside the data is cleared
		// separately by Unlink.
		Data = null;
		ReturnPoolIcon();
	}

	public void ReturnPoolIcon()
	{
		// Needs both a held icon and a live pool; if the pool is gone the reference is kept.
		// Nulling it after Return makes a second call do nothing.
		if (m_PoolIconCtrl != null && SA.m_ItemIconPoolCtrl != null)
		{
			SA.m_ItemIconPoolCtrl.Return(m_PoolIconCtrl);
			m_PoolIconCtrl = null;
		}
	}

	public void Unlink()
	{
		// Only the data's back-reference is cleared and Data stays assigned, so later setter calls
		// on that AccessoryData no longer redraw this tile.
		if (Data != null)
		{
			Data.LinkAccessoryCtrl(null);
		}
	}

	/// <summary>
	/// Reuses the caller's AccessoryData with its current flags (selection, touch, marks),
	/// overwrites whatever controller it was linked to, and leaves long-press interactivity
	/// unchanged.
	/// </summary>
	public void Make(AccessoryData a_AccessoryData)
	{
		Data = a_AccessoryData;
		Data.LinkAccessoryCtrl(this);
		SyncAccessoryData();
	}

	/// <summary>
	/// Builds fresh data through Setup, so the tile starts unselected with touch enabled;
	/// long-press interactivity is set from the argument.
	/// </summary>
	public void Make(AccessoryVO a_AccessoryVO, bool isInteractivedLongPressButton = true)
	{
		Data = new AccessoryData();
		Data.Setup(a_AccessoryVO);
		Data.LinkAccessoryCtrl(this);
		m_LongPressButtonCtrl.SetInteractive(isInteractivedLongPressButton);
		SyncAccessoryData();
	}

	/// <summary>
	/// Full redraw from Data, run by Make and by AccessoryData.SetAccessoryVO. It needs Data, its
	/// VO and the master VO to be non-null, and it re-registers the button callbacks each time.
	/// </summary>
	public void SyncAccessoryData()
	{
		m_LongPressButtonCtrl.SetOnPointerClickCallback(OnAccessoryClickCallback);
		m_LongPressButtonCtrl.SetOnPointerLongPressCallback(OnAccessoryLongPressCallback);
		m_LongPressButtonCtrl.SetOnPointerUpCallback(OnAccessoryUpCallback);
		m_RemoveButton.SetOnPointerClickCallback(OnAccessoryClickCallback);
		if (m_PoolIconCtrl == null)
		{
			m_PoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(m_PoolIconParentTransform);
		}
		// Kind and character type feed the icon. If accessory_type matches the literal tested
		// here, kind is 2 and chara_type_group is cast to CharacterType; any other type gives kind
		// 1 with UNDEFINED.
		CharacterType characterType = CharacterType.UNDEFINED;
		int kind = 0;
		if (Data.AccessoryVo.m_accessory_mast_VO.accessory_type == "equ")
		{
			kind = 2;
			characterType = (CharacterType)Data.AccessoryVo.m_accessory_mast_VO.chara_type_group;
		}
		else
		{
			kind = 1;
		}
		// The delegate runs when the icon finishes loading and only raises m_IsLoadComplete.
		m_PoolIconCtrl.Initialize(kind, Data.AccessoryVo.accessory_id, delegate
		{
			m_IsLoadComplete = true;
		}, (RarityType)Data.AccessoryVo.m_accessory_mast_VO.rarity, (Element)Data.AccessoryVo.m_accessory_mast_VO.element_type, characterType);
		SyncActiveNewMark();
		UpdateProtect();
		if (Data.AccessoryVo.is_busy)
		{
			m_Equipment.gameObject.SetActive(true);
		}
		else
		{
			m_Equipment.gameObject.SetActive(false);
		}
		SyncNumberSprite();
		SyncActiveNoPowerUpMark();
		SyncActiveNoLimitOverMark();
		// Runs after the icon is acquired, so the disabled colour reaches the icon as well as the
		// button.
		SyncEnableTouch();
		SyncNameText();
		SyncActiveUseMark();
	}

	public void SetAccessoryVO(AccessoryVO vo)
	{
		// When this tile is linked, Data.SetAccessoryVO already runs SyncAccessoryData; UpdateInfo
		// then re-applies the equipment and lock marks from the new VO.
		Data.SetAccessoryVO(vo);
		UpdateInfo();
	}

	private void UpdateInfo()
	{
		if (Data.AccessoryVo.is_busy)
		{
			m_Equipment.gameObject.SetActive(true);
		}
		else
		{
			m_Equipment.gameObject.SetActive(false);
		}
		UpdateProtect();
	}

	private void UpdateProtect()
	{
		if (Data.AccessoryVo.is_protect)
		{
			m_Lock.gameObject.SetActive(true);
		}
		else
		{
			m_Lock.gameObject.SetActive(false);
		}
	}

	public void SetActiveLock(bool active)
	{
		m_Lock.gameObject.SetActive(active);
	}

	public void SetActiveEquipment(bool active)
	{
		m_Equipment.gameObject.SetActive(active);
	}

	public void SetActiveIconFrameShadow(bool active)
	{
		m_IconFrameShadow.SetActive(active);
	}

	public void SyncActiveNewMark()
	{
		m_NewMark.gameObject.SetActive(Data.IsDispNewMark);
	}

	public void SyncActiveNoPowerUpMark()
	{
		// The button is disabled if either flag is set. SyncActiveNoLimitOverMark uses the same
		// rule, so the result does not depend on which runs last. Example: NoPowerUp false with
		// NoLimitOver true gives disabled.
		m_NoPowerUpMark.gameObject.SetActive(Data.IsNoPowerUp);
		if (Data.IsNoPowerUp || Data.IsNoLimitOver)
		{
			m_LongPressButtonCtrl.enabled = false;
		}
		else
		{
			m_LongPressButtonCtrl.enabled = true;
		}
	}

	public void SyncActiveNoLimitOverMark()
	{
		m_NoLimitOverMark.gameObject.SetActive(Data.IsNoLimitOver);
		if (Data.IsNoPowerUp || Data.IsNoLimitOver)
		{
			m_LongPressButtonCtrl.enabled = false;
		}
		else
		{
			m_LongPressButtonCtrl.enabled = true;
		}
	}

	public void SyncActiveUseMark()
	{
		m_UseMark.gameObject.SetActive(Data.IsUseMark);
	}

	public void SetActiveUnderWindow(bool active)
	{
	}

	public void SetActiveRemoveButton(bool active)
	{
		// The remove button and the normal overlay objects are shown one at a time: turning the
		// button on hides the overlay.
		m_ObjectsParentTransform.SetActive(!active);
		m_RemoveButton.gameObject.SetActive(active);
	}

	public void SetActiveName(bool active)
	{
		m_NameRoot.SetActive(active);
		if (active)
		{
			// With the name shown, the icon group moves up by ICON_OFFSET_WITH_NAME, which is (0,
			// 4).
			m_IconDisplaysRoot.anchoredPosition = ICON_OFFSET_WITH_NAME;
		}
		else
		{
			m_IconDisplaysRoot.anchoredPosition = Vector2.zero;
		}
	}

	public void SetActiveExclamationMark(bool active)
	{
		m_ExclamationMark.gameObject.SetActive(active);
	}

	public void SetActiveUseMark(bool active)
	{
		m_UseMark.gameObject.SetActive(active);
	}

	public bool IsLoadCompleted()
	{
		return m_IsLoadComplete;
	}

	public void DispSortRule(bool flg, int sortRule = 0)
	{
		// Every star and both texts are cleared first, so flg false leaves the area blank. A
		// sortRule with no case, such as 7, also leaves both texts empty but still applies the
		// default parameter colours below.
		m_StarBlank0.gameObject.SetActive(false);
		m_StarBlank1.gameObject.SetActive(false);
		m_StarBlank2.gameObject.SetActive(false);
		m_Star0.gameObject.SetActive(false);
		m_Star1.gameObject.SetActive(false);
		m_Star2.gameObject.SetActive(false);
		m_TitleText.text = string.Empty;
		m_ValueText.text = string.Empty;
		if (!flg)
		{
			return;
		}
		Color32 color = OutGameConst.ParamTitleTextColorTop;
		Color32 color2 = OutGameConst.ParamTitleTextColorBottom;
		Color32 color3 = OutGameConst.ParamTitleTextColorOutline;
		switch (sortRule)
		{
		case 0:
		case 2:
		case 9:
			m_TitleText.text = text_mast_Proxy.Get_string("ACCESSORY_SORT_LV");
			color = OutGameConst.LevelTitleTextColorTop;
			color2 = OutGameConst.LevelTitleTextColorBottom;
			color3 = OutGameConst.LevelTitleTextColorOutline;
			// Rich text with the maximum in a smaller size: level 12 of 40 gives
			// "12<size=20>/40</size>".
			m_ValueText.text = string.Format("{0}<size=20>/{1}</size>", Data.AccessoryVo.level, Data.AccessoryVo.max_level);
			break;
		case 1:
			// Blank stars mark the reachable limit and filled stars replace them for the current
			// count. Example: max_limit_over 3 and limit_over 1 shows three blanks, then swaps the
			// first for a filled star, leaving one filled and two blank.
			if (Data.AccessoryVo.max_limit_over == 1)
			{
				m_StarBlank0.gameObject.SetActive(true);
			}
			else if (Data.AccessoryVo.max_limit_over == 2)
			{
				m_StarBlank0.gameObject.SetActive(true);
				m_StarBlank1.gameObject.SetActive(true);
			}
			else if (Data.AccessoryVo.max_limit_over >= 3)
			{
				m_StarBlank0.gameObject.SetActive(true);
				m_StarBlank1.gameObject.SetActive(true);
				m_StarBlank2.gameObject.SetActive(true);
			}
			if (Data.AccessoryVo.limit_over == 1)
			{
				m_StarBlank0.gameObject.SetActive(false);
				m_Star0.gameObject.SetActive(true);
			}
			else if (Data.AccessoryVo.limit_over == 2)
			{
				m_StarBlank0.gameObject.SetActive(false);
				m_StarBlank1.gameObject.SetActive(false);
				m_Star0.gameObject.SetActive(true);
				m_Star1.gameObject.SetActive(true);
			}
			else if (Data.AccessoryVo.limit_over == 3)
			{
				m_StarBlank0.gameObject.SetActive(false);
				m_StarBlank1.gameObject.SetActive(false);
				m_StarBlank2.gameObject.SetActive(false);
				m_Star0.gameObject.SetActive(true);
				m_Star1.gameObject.SetActive(true);
				m_Star2.gameObject.SetActive(true);
			}
			break;
		case 3:
			m_TitleText.text = text_mast_Proxy.Get_string("ACCESSORY_SORT_POW");
			if (Data.AccessoryVo.is_no_display_effect_value)
			{
				m_ValueText.text = " " + text_mast_Proxy.Get_string("PARAM_NOTHING");
			}
			else
			{
				m_ValueText.text = Data.AccessoryVo.current_power.ToString();
			}
			break;
		case 8:
			// Only the value is set here, so the title stays empty from the clear above.
			m_ValueText.text = Data.AccessoryVo.current_cooltime + text_mast_Proxy.Get_string("ACCESSORY_SECOND");
			break;
		case 4:
			m_TitleText.text = text_mast_Proxy.Get_string("ACCESSORY_SORT_HP");
			m_ValueText.text = Data.AccessoryVo.current_hp.ToStringParam();
			break;
		case 5:
			m_TitleText.text = text_mast_Proxy.Get_string("ACCESSORY_SORT_ATK");
			m_ValueText.text = Data.AccessoryVo.current_attack.ToStringParam();
			break;
		case 6:
			m_TitleText.text = text_mast_Proxy.Get_string("ACCESSORY_SORT_DEF");
			m_ValueText.text = Data.AccessoryVo.current_defense.ToStringParam();
			break;
		case 10:
			m_TitleText.text = text_mast_Proxy.Get_string("ACCESSORY_SORT_TOTAL_POWER");
			m_ValueText.text = Data.AccessoryVo.current_total.ToStringParam();
			break;
		}
		// The outline colour is dimmed when the button uses its disable colour: t 0.5 gives the
		// midpoint between black and color3, t 1 gives color3 itself.
		float t = (m_LongPressButtonCtrl.IsUseDisableColor ? 0.5f : 1f);
		m_LongPressButtonCtrl.SetOriginalTextGradationColor(0, color, color2);
		m_TitleTextOutline.Color = Color.Lerp(Color.black, color3, t);
		SyncEnableTouchForce();
	}

	/// <summary>
	/// Shows "1/lv_default" from the master data, not the current level. It logs and returns at the
	/// first missing link in Data, the VO or the master VO.
	/// </summary>
	public void SetDefaultLevel()
	{
		if (Data == null)
		{
			m_BaseDebug.LogError("Dataがありません");
			return;
		}
		if (Data.AccessoryVo == null)
		{
			m_BaseDebug.LogError("AccessoryVoがありません");
			return;
		}
		if (Data.AccessoryVo.m_accessory_mast_VO == null)
		{
			m_BaseDebug.LogError("accessory_mast_VOがありません");
			return;
		}
		m_ValueText.text = string.Format("{0}<size=20>/{1}</size>", 1, Data.AccessoryVo.m_accessory_mast_VO.lv_default);
	}

	public void SetOnAccessoryClickCallback(Action<AccessoryData> a_OnAccessoryClickCallback)
	{
		m_OnAccessoryClickCallback = a_OnAccessoryClickCallback;
	}

	public void SetOnAccessoryLongPressCallback(Action<AccessoryData> a_OnAccessoryLongPressCallback)
	{
		m_OnAccessoryLongPressCallback = a_OnAccessoryLongPressCallback;
	}

	public void OnAccessoryClickCallback()
	{
		// With no callback registered the click does nothing, not even a sound.
		if (m_OnAccessoryClickCallback == null)
		{
			return;
		}
		// When touch is disabled and the remove button is hidden, only a common sound plays. While
		// the remove button is active, clicks reach the callback even with touch disabled.
		if (!Data.IsEnableTouch && !m_RemoveButton.gameObject.GetActive())
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(3);
		}
		else
		{
			m_OnAccessoryClickCallback(Data);
		}
	}

	public void OnAccessoryLongPressCallback()
	{
		if (m_OnAccessoryLongPressCallback != null)
		{
			m_OnAccessoryLongPressCallback(Data);
		}
	}

	public void OnAccessoryUpCallback()
	{
	}

	public void SyncNumberSprite()
	{
		// The frame shows only for a SelectNumber from 1 to 50. When it is hidden the number text
		// is not cleared.
		if (!Data.IsSelected())
		{
			m_IconFrameSelect.SetActive(false);
			return;
		}
		m_SelectNum.text = Data.SelectNumber.ToString();
		m_IconFrameSelect.SetActive(true);
	}

	public void SyncEnableTouch()
	{
		bool isEnableTouch = Data.IsEnableTouch;
		m_LongPressButtonCtrl.SetDisableColor(!isEnableTouch);
		if (m_PoolIconCtrl != null)
		{
			m_PoolIconCtrl.SetDisabledColor(!isEnableTouch);
		}
	}

	public void SyncEnableTouchForce()
	{
		bool isEnableTouch = Data.IsEnableTouch;
		// Differs from SyncEnableTouch only in passing true as the second argument to
		// SetDisableColor; DispSortRule uses this version.
		m_LongPressButtonCtrl.SetDisableColor(!isEnableTouch, true);
		if (m_PoolIconCtrl != null)
		{
			m_PoolIconCtrl.SetDisabledColor(!isEnableTouch);
		}
	}

	public void SyncNameText()
	{
		OutGameUtility.AdjustNameText(m_NameText, Data.AccessoryVo.accessory_name);
	}

	private static readonly Vector2 ICON_OFFSET_WITH_NAME = new Vector2(0f, 4f);
	private enum LongPressButtonTextColorIndex{
	    Title = 0,
	    Value = 1
	}
}
/// <summary>
/// Per-accessory state shared with at most one linked AccessoryCtrl. Setters for touch, selection
/// number, marks and the VO redraw that tile at once; multi-select and filter flags are only
/// stored.
/// </summary>
public class AccessoryData
{
	private AccessoryCtrl m_LinkingAccessoryCtrl;

	public AccessoryVO AccessoryVo { get; private set; }

	public bool IsEnableTouch { get; private set; }

	public bool IsEnableMultiSelect { get; private set; }

	public int SelectNumber { get; private set; }

	public bool IsFilterTarget { get; private set; }

	public bool IsNoPowerUp { get; private set; }

	public bool IsNoLimitOver { get; private set; }

	public bool IsUseMark { get; private set; }

	public bool IsDispNewMark { get; private set; }

	public long PresentId { get; private set; }

	public bool HasExpireTime { get; private set; }

	private void OnDestroy()
	{
		AccessoryVo = null;
		m_LinkingAccessoryCtrl = null;
	}

	public void Setup(AccessoryVO a_AccessoryVO)
	{
		// PresentId and HasExpireTime are copied only when the VO is non-null. Selection, touch,
		// multi-select and filter are reset, while the no-power-up, no-limit-over, use and
		// new-mark flags keep their values.
		AccessoryVo = a_AccessoryVO;
		if (AccessoryVo != null)
		{
			PresentId = a_AccessoryVO.present_id;
			HasExpireTime = a_AccessoryVO.has_expire_time;
		}
		SelectNumber = 0;
		IsEnableTouch = true;
		IsEnableMultiSelect = false;
		IsFilterTarget = false;
	}

	public void SetAccessoryVO(AccessoryVO a_AccessoryVO)
	{
		// Unlike Setup, this leaves PresentId and HasExpireTime as they were; the linked tile does
		// a full redraw.
		AccessoryVo = a_AccessoryVO;
		if (m_LinkingAccessoryCtrl != null)
		{
			m_LinkingAccessoryCtrl.SyncAccessoryData();
		}
	}

	public void LinkAccessoryCtrl(AccessoryCtrl ctrl)
	{
		m_LinkingAccessoryCtrl = ctrl;
	}

	public void SetEnableTouch(bool isEnable)
	{
		IsEnableTouch = isEnable;
		if (m_LinkingAccessoryCtrl != null)
		{
			m_LinkingAccessoryCtrl.SyncEnableTouch();
		}
	}

	public void SetEnableMultiSelect(bool isEnable)
	{
		IsEnableMultiSelect = isEnable;
	}

	public void SetSelectNumber(int number)
	{
		SelectNumber = number;
		if (m_LinkingAccessoryCtrl != null)
		{
			m_LinkingAccessoryCtrl.SyncNumberSprite();
		}
	}

	public void SetFilterTarget(bool isFilter)
	{
		IsFilterTarget = isFilter;
	}

	public void SetNoPowerUp(bool isNoPowerUp)
	{
		IsNoPowerUp = isNoPowerUp;
		if (m_LinkingAccessoryCtrl != null)
		{
			m_LinkingAccessoryCtrl.SyncActiveNoPowerUpMark();
		}
	}

	public void SetNoLimitOver(bool isNoLimitOver)
	{
		IsNoLimitOver = isNoLimitOver;
		if (m_LinkingAccessoryCtrl != null)
		{
			m_LinkingAccessoryCtrl.SyncActiveNoLimitOverMark();
		}
	}

	public void SetActiveUseMark(bool isDisp)
	{
		IsUseMark = isDisp;
		if (m_LinkingAccessoryCtrl != null)
		{
			m_LinkingAccessoryCtrl.SyncActiveUseMark();
		}
	}

	public void SetActiveNewMark(bool isDisp)
	{
		IsDispNewMark = isDisp;
		if (m_LinkingAccessoryCtrl != null)
		{
			m_LinkingAccessoryCtrl.SyncActiveNewMark();
		}
	}

	public bool IsSelected()
	{
		// Valid numbers run from 1 to SELECTABLE_NUMBER_MAX. Examples: 0 gives false, 50 gives
		// true, 51 gives false.
		if (0 >= SelectNumber || SelectNumber > SELECTABLE_NUMBER_MAX)
		{
			return false;
		}
		return true;
	}

	private static readonly int SELECTABLE_NUMBER_MAX = 50;
}
