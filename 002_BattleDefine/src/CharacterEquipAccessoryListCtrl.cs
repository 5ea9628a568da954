/*
 * Builds and shows the accessory list for a character equip screen from global `SVO` data, with
 * one list per tab. `Make` stores the environment, `MakeAccessory` rebuilds every tab's
 * `AccessoryData` list, `AccessorySet` sorts and filters the active tab into scroll content, and
 * `SetActiveScrollRect` switches the visible scroll and stock-count text. Click and long-press
 * events from each item control go through this object to callbacks set by its owner. Opening and
 * closing use animator triggers. `OpenRq` and `CloseRq` queue a request that `Update` carries out
 * only once the animator rests in the opposite loop state. `Init` must run first, because it
 * fetches the `Animator` and creates the filtered icon.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class CharacterEquipAccessoryListCtrl : MonoBehaviour
{
	[SerializeField]
	private RectTransform m_AccessoryStashRect;

	[SerializeField]
	private GameObject m_SkillAccessoryScroll;

    [SerializeField]
	private AccessoryScrollCtrl m_SkillAccessoryScrollCtrl;

	[SerializeField]
	private GameObject m_EquipAccessoryScroll;

    [SerializeField]
	private AccessoryScrollCtrl m_EquipAccessoryScrollCtrl;

	[SerializeField]
	private ButtonCtrl m_SortButton;

    [SerializeField]
	private ButtonCtrl m_AscendingOrderButton;

    [SerializeField]
	private ButtonCtrl m_DescendingOrderButton;

	[SerializeField]
	private Text m_SortTypeText;

	[SerializeField]
	private Text m_StockNumText;

	[SerializeField]
	private GameObject m_NoDispText;

	[SerializeField]
	private GameObject m_FilteredIconPrefab;

	/// <summary>
	/// One inner list per entry of `m_TabMode`, at the same index as the tab; it is null after
	/// `ClearAccesssoryCtrl` until `MakeAccessory` runs again.
	/// </summary>
	private List<List<AccessoryData>> m_AccessoryDataList;

	private Action<AccessoryData> m_OnAccessoryClickCallback;

	private Action<AccessoryData> m_OnAccessoryLongPressCallback;

	private GameObject m_FilteredIcon;

	/// <summary>
	/// An item whose `uqid` matches this one is placed first in the list and gets a remove button;
	/// setting it to null turns off both.
	/// </summary>
	public AccessoryVO m_SelectedSlotAccessoryVO = new AccessoryVO();

	private AccessoryEnvironmentVO m_AccessoryEnvironmentVO = new AccessoryEnvironmentVO();

	private BaseDebug m_baseDebug = new BaseDebug();

	private int m_SkillNum;

	private int m_EquipmentNum;

	/// <summary>
	/// These stay at 999 only until `AccessorySet` reads the user's real limits.
	/// </summary>
	private int m_SkillNumMax = 999;

	private int m_EquipmentNumMax = 999;

	private Animator m_Animator;

	/// <summary>
	/// Pending requests; `OpenRq` and `CloseRq` each clear the other, so at most one is pending.
	/// </summary>
	private bool m_OpenRq;

	private bool m_CloseRq;

	public ButtonCtrl sortButton
	{
		get
		{
			return this.m_SortButton;
		}
		set
		{
			this.m_SortButton = value;
		}
	}

	public ButtonCtrl ascendingOrderButton
	{
		get
		{
			return this.m_AscendingOrderButton;
		}
		set
		{
			this.m_AscendingOrderButton = value;
		}
	}

	public ButtonCtrl descendingOrderButton
	{
		get
		{
			return this.m_DescendingOrderButton;
		}
		set
		{
			this.m_DescendingOrderButton = value;
		}
	}

	public void Init()
	{
		m_Animator = GetComponent<Animator>();

		// This instance is handed to every `SetList` call in `AccessorySet` and hidden right
		// after, so it must exist before the first `Make`.
		m_FilteredIcon = UnityEngine.Object.Instantiate<GameObject>(m_FilteredIconPrefab);
		m_FilteredIcon.transform.SetParent(base.transform, false);
		m_FilteredIcon.name = "FilteredIcon";
		m_baseDebug.on = true;
	}

	private void AllDestroyGameObjectAndCtrl()
	{
		ClearAccesssoryCtrl();
		MemUtil.SafeDestroyGameObject(ref this.m_FilteredIcon);
	}

    public void ClearAccesssoryCtrl()
	{
		// Once this runs, `AccessorySet` and `UpdateAccessoryVo` index a null list until
		// `MakeAccessory` rebuilds it.
		if (this.m_AccessoryDataList != null)
		{
			for (int i = 0; i < this.m_AccessoryDataList.Count; i++)
			{
				for (int j = 0; j < this.m_AccessoryDataList[i].Count; j++)
				{
					this.m_AccessoryDataList[i][j] =  null;
				}
				this.m_AccessoryDataList[i].Clear();
				this.m_AccessoryDataList[i] = null;
			}
			this.m_AccessoryDataList.Clear();
			this.m_AccessoryDataList = null;
		}
	}

	private void OnDestroy()
	{
		AllDestroyGameObjectAndCtrl();
		m_SkillAccessoryScroll = null;
		m_FilteredIconPrefab   = null;
	}

	private void Update()
	{
		// A request can wait across many frames; for example, `OpenRq` during a transition does
		// nothing until the animator rests in `CloseLoop`, then `Open` fires once and the flag
		// clears.
		if(m_OpenRq){
			if(IsClose()){
				Open();
				m_OpenRq = false;
			}
		}

		if(m_CloseRq){
			if(IsOpen()){
				Close();
				m_CloseRq = false;
			}
		}
	}

	public void Make(AccessoryEnvironmentVO accessoryEnvironmentVo)
	{
		m_AccessoryEnvironmentVO = accessoryEnvironmentVo;
		// The first call activates the right scroll object before items are set into it; the
		// second call shows the stock counts that `AccessorySet` has just computed.
		SetActiveScrollRect(m_AccessoryEnvironmentVO.m_TabIndex);
		MakeAccessory();
		AccessorySet();
		SetActiveScrollRect(m_AccessoryEnvironmentVO.m_TabIndex);
	}

	public void MakeAccessory()
	{
        ClearAccesssoryCtrl();
		m_AccessoryDataList = new List<List<AccessoryData>>();
		// Read once and used for every item below.
		bool isPlayingContinualBattleAllQuestClear = SVO.IsPlayingContinualBattleAllQuestClear;
		for (int i = 0; i < m_AccessoryEnvironmentVO.m_TabMode.Count; i++)
		{
            m_AccessoryDataList.Add(new List<AccessoryData>());
			for (int j = 0; j < SVO.accessory_list.accessory.Count; j++)
			{
				// The "exp" and "rnk" sub-types are left out of every tab. Tab mode 0 then drops
				// the "equ" type and mode 1 drops "skl"; any other mode value keeps both.
				if (SVO.accessory_list.accessory[j].m_accessory_mast_VO.accessory_sub_type == "exp" || SVO.accessory_list.accessory[j].m_accessory_mast_VO.accessory_sub_type == "rnk") {
					continue;
				}
				if (m_AccessoryEnvironmentVO.m_TabMode[i] == 0 && (SVO.accessory_list.accessory[j].m_accessory_mast_VO.accessory_type == "equ")) {
					continue;
				}
				if (m_AccessoryEnvironmentVO.m_TabMode[i] == 1 && (SVO.accessory_list.accessory[j].m_accessory_mast_VO.accessory_type == "skl")) {
					continue;
				}
				AccessoryData data = new AccessoryData();
				data.Setup(SVO.accessory_list.accessory[j]);
				// The new mark shows only when this `uqid`, as a string, is not yet in the known
				// set.
				if (SVO.m_KnownAccessoryUniqueIDs.Contains(SVO.accessory_list.accessory[j].accessory_uqid.ToString()))
				{
				    data.SetActiveNewMark(false);
				}
				else{
				    data.SetActiveNewMark(true);
				}

				// In a continual battle, accessories the room has locked get the use mark unless
				// all quests are cleared, and a marked item can no longer be touched; items that
				// were already untouchable stay so.
				if(SVO.IsPlayingContinualBattle){
				    data.SetActiveUseMark(isPlayingContinualBattleAllQuestClear == false && SVO.continual_battle_room.IsLockedAccessory(SVO.accessory_list.accessory[j].accessory_uqid));
					data.SetEnableTouch(data.IsEnableTouch && !data.IsUseMark);
				}
				m_AccessoryDataList[i].Add(data);
			}
		}
		return;
	}

	public void AccessorySet()
	{
		AccessoryScrollCtrl accessoryScrollCtrl = null;
		// Only the active tab's slot is filled below; the others stay 0.
		int[] itemCounts = new int[this.m_AccessoryEnvironmentVO.m_TabMode.Count];

		// Only the active tab is built. Mode 0 fills the skill scroll and mode 1 the equip scroll.
		for (int i = 0; i < this.m_AccessoryEnvironmentVO.m_TabMode.Count; i++)
		{
			if (i != this.m_AccessoryEnvironmentVO.m_TabIndex)
			{
				continue;
			}
			List<AccessoryScrollCtrl.ContentData> contents = new List<AccessoryScrollCtrl.ContentData>();
			if (this.m_AccessoryEnvironmentVO.m_TabMode[i] == 0)
			{
				accessoryScrollCtrl = this.m_SkillAccessoryScrollCtrl;
			}
			if (this.m_AccessoryEnvironmentVO.m_TabMode[i] == 1)
			{
				accessoryScrollCtrl = this.m_EquipAccessoryScrollCtrl;
			}
			// Sorts the stored list in place, so its new order is kept for later passes.
			AccessorySortMethods.Sort(this.m_AccessoryDataList[i], this.m_AccessoryEnvironmentVO.m_SortKind[i], this.m_AccessoryEnvironmentVO.m_SortOrderMode[i], false);
			List<bool> filterKind = this.m_AccessoryEnvironmentVO.m_FilterKind[i];
			// isNoFilter stays true when no filter option is checked, so nothing is filtered out.
			// Example: filters {false, false} keep every item; {false, true} turns filtering on.
			bool isNoFilter = true;
			for (int j = 0; j < filterKind.Count; j++)
			{
				if (filterKind[j])
				{
					isNoFilter = false;
				}
			}
			bool isAnyFiltered = false;
            accessory_mast_VO accessoryMastVO = null;
			for (int k = 0; k < this.m_AccessoryDataList[i].Count; k++)
			{

                // The selected slot's accessory is always put at index 0, ahead of every other
                // item and past any filter. For example, a match found at k=5 still ends up first.
                if (m_SelectedSlotAccessoryVO != null
					&& m_AccessoryDataList[i][k].AccessoryVo.accessory_uqid == m_SelectedSlotAccessoryVO.accessory_uqid)

				{
					contents.Insert(0, new AccessoryScrollCtrl.ContentData
					{
						AccessoryData = this.m_AccessoryDataList[i][k],
						NoDispIcon = false
					});
				}
				else if (!isNoFilter && AccessorySortMethods.IsFilterTarget(this.m_AccessoryDataList[i][k], filterKind, false))
				{
					// Items the filter catches are left out; the flag records that a placeholder
					// is needed.
					isAnyFiltered = true;
				}
				else
				{
					// The master record is looked up again by `accessory_id`; an "exp" sub-type
					// item is shown but cannot be touched.
					accessoryMastVO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(this.m_AccessoryDataList[i][k].AccessoryVo.accessory_id);
					if(accessoryMastVO.accessory_sub_type == "exp")
					{
						this.m_AccessoryDataList[i][k].SetEnableTouch(false);
					}

					contents.Add(new AccessoryScrollCtrl.ContentData
					{
						AccessoryData = this.m_AccessoryDataList[i][k],
						NoDispIcon = false
					});
				}
			}
			// A single placeholder is appended at the end when anything was filtered out. It
			// counts in `contents`, so if 3 items are all filtered, the count is 1 and the "no
			// items" text stays hidden.
			if (isAnyFiltered)
			{
				contents.Add(new AccessoryScrollCtrl.ContentData
				{
					AccessoryData = null,
					NoDispIcon = true
				});
			}
			// `OnUpdateItemIcon` runs on each item control the scroll sets up.
			accessoryScrollCtrl.SetList(contents, this.m_FilteredIcon, new Action<AccessoryCtrl>(this.OnUpdateItemIcon));
			this.m_FilteredIcon.gameObject.SetActive(false);
			itemCounts[i] = contents.Count;
		}
		// Shown only when the active tab's `contents`, placeholder included, is empty.
		this.m_NoDispText.SetActive(itemCounts[this.m_AccessoryEnvironmentVO.m_TabIndex] == 0);
		this.SetSortTypeText(this.m_AccessoryEnvironmentVO.m_TabIndex);
		// Stock counts come from lists 0 and 1, so at least two tabs must exist. They count every
		// built item, filters ignored, and are only shown on the next SetActiveScrollRect call,
		// which Make makes after this method.
		this.m_SkillNum = this.m_AccessoryDataList[0].Count;
		this.m_EquipmentNum = this.m_AccessoryDataList[1].Count;
		this.m_SkillNumMax = SVO.user_data.max_skl_accessory_cnt;
		this.m_EquipmentNumMax = SVO.user_data.max_equ_accessory_cnt;
	}

	/// <summary>
	/// Refreshes the data of every item in the active tab only, swapping in the current VO found by
	/// `uqid`; the list must already be built.
	/// </summary>
	public void UpdateAccessoryVo(int tabMode)
	{
		foreach (AccessoryData data in m_AccessoryDataList[m_AccessoryEnvironmentVO.m_TabIndex])
		{
			data.SetAccessoryVO(SVO.accessory_list.GetAccessoryVOByUqid(data.AccessoryVo.accessory_uqid));
		}
	}

	/// <summary>
	/// Wires each icon's click and long press through this object, shows the active tab's sort
	/// value, and shows the remove button only on the selected slot's accessory.
	/// </summary>
	private void OnUpdateItemIcon(AccessoryCtrl ctrl)
	{
		ctrl.SetOnAccessoryClickCallback(new Action<AccessoryData>(this.OnAccessoryClickCallback));
		ctrl.SetOnAccessoryLongPressCallback(new Action<AccessoryData>(this.OnAccessoryLongPressCallback));
		ctrl.DispSortRule(true, this.m_AccessoryEnvironmentVO.m_SortKind[this.m_AccessoryEnvironmentVO.m_TabIndex]);
		if (m_SelectedSlotAccessoryVO != null && ctrl.Data.AccessoryVo.accessory_uqid == m_SelectedSlotAccessoryVO.accessory_uqid) {
			ctrl.SetActiveRemoveButton(true);
		} else {
			ctrl.SetActiveRemoveButton(false);
		}
		ctrl.SetActiveName(true);
	}

	private void SetSortTypeText(int tabMode)
	{
		this.m_SortTypeText.text = string.Empty;
		// Maps the sort kind of the given tab index to a text key. Any kind not listed here, such
		// as 7, leaves the text empty.
		if (this.m_AccessoryEnvironmentVO.m_SortKind[tabMode] == 0)
		{
			this.m_SortTypeText.text += text_mast_Proxy.Get_string("ACCESSORY_SORT_SKILL_LV");
			return;
		}
		if (this.m_AccessoryEnvironmentVO.m_SortKind[tabMode] == 1)
		{
			this.m_SortTypeText.text += text_mast_Proxy.Get_string("ACCESSORY_SORT_LIMIT_OVER");
			return;
		}
		if (this.m_AccessoryEnvironmentVO.m_SortKind[tabMode] == 2)
		{
			this.m_SortTypeText.text += text_mast_Proxy.Get_string("ACCESSORY_SORT_RARITY");
			return;
		}
		if (this.m_AccessoryEnvironmentVO.m_SortKind[tabMode] == 3)
		{
			this.m_SortTypeText.text += text_mast_Proxy.Get_string("ACCESSORY_SORT_POW");
			return;
		}
		if (this.m_AccessoryEnvironmentVO.m_SortKind[tabMode] == 4)
		{
			this.m_SortTypeText.text += text_mast_Proxy.Get_string("ACCESSORY_SORT_HP");
			return;
		}
		if (this.m_AccessoryEnvironmentVO.m_SortKind[tabMode] == 5)
		{
			this.m_SortTypeText.text += text_mast_Proxy.Get_string("ACCESSORY_SORT_ATK");
			return;
		}
		if (this.m_AccessoryEnvironmentVO.m_SortKind[tabMode] == 6)
		{
			this.m_SortTypeText.text += text_mast_Proxy.Get_string("ACCESSORY_SORT_DEF");
			return;
		}
		if (this.m_AccessoryEnvironmentVO.m_SortKind[tabMode] == 10)
		{
			this.m_SortTypeText.text += text_mast_Proxy.Get_string("ACCESSORY_SORT_TOTAL_POWER");
			return;
		}
		if (this.m_AccessoryEnvironmentVO.m_SortKind[tabMode] == 8)
		{
			this.m_SortTypeText.text += text_mast_Proxy.Get_string("ACCESSORY_SORT_COOL_TIME");
			return;
		}
		if (this.m_AccessoryEnvironmentVO.m_SortKind[tabMode] == 9)
		{
			this.m_SortTypeText.text += text_mast_Proxy.Get_string("ACCESSORY_SORT_GET_ORDER");
		}
	}

	public void SetActiveScrollRect(int tabIndex)
	{
		// Any other value returns at once, leaving the tab, scrolls and text as they were.
		if (tabIndex != 0 && tabIndex != 1)
		{
			return;
		}
		this.m_AccessoryEnvironmentVO.m_TabIndex = tabIndex;
		StringBuilder stringBuilder = new StringBuilder();
		if (this.m_AccessoryEnvironmentVO.m_TabIndex == 0)
		{
			this.m_SkillAccessoryScroll.SetActive(true);
			this.m_EquipAccessoryScroll.SetActive(false);

            stringBuilder.Append("<size=26>");
			stringBuilder.Append(this.m_SkillNum.ToString());
			stringBuilder.Append("</size>");

            // The count in a size-26 tag, then the slash text and the max right-aligned to width
            // 3. For example, count 12 and max 50 give "<size=26>12</size>" + slash + " 50".
            stringBuilder.Append(String.Format("{0}{1,3}", text_mast_Proxy.Get_string("ACCESSORY_SLASH"), this.m_SkillNumMax));
			this.m_StockNumText.text = stringBuilder.ToString();
		}
		if (this.m_AccessoryEnvironmentVO.m_TabIndex == 1)
		{
			this.m_SkillAccessoryScroll.SetActive(false);
			this.m_EquipAccessoryScroll.SetActive(true);
			stringBuilder.Append("<size=26>");
			stringBuilder.Append(this.m_EquipmentNum.ToString());
			stringBuilder.Append("</size>");
			
            stringBuilder.Append(String.Format("{0}{1,3}", text_mast_Proxy.Get_string("ACCESSORY_SLASH"), this.m_EquipmentNumMax));
			this.m_StockNumText.text = stringBuilder.ToString();
		}
		this.SetSortTypeText(this.m_AccessoryEnvironmentVO.m_TabIndex);
	}

	public void SetOnAccessoryClickCallback(Action<AccessoryData> a_OnAccessoryClickCallback)
	{
		m_OnAccessoryClickCallback = a_OnAccessoryClickCallback;
	}

	public void OnAccessoryClickCallback(AccessoryData a_AccessoryData)
	{
		// Forwards to the owner's callback, which must be set before any item is clicked.
		m_OnAccessoryClickCallback(a_AccessoryData);
	}

	public void SetOnAccessoryLongPressCallback(Action<AccessoryData> a_OnAccessoryLongPressCallback)
	{
		m_OnAccessoryLongPressCallback = a_OnAccessoryLongPressCallback;
	}

	public void OnAccessoryLongPressCallback(AccessoryData a_AccessoryData)
	{
		m_OnAccessoryLongPressCallback(a_AccessoryData);
	}

	public void OpenRq() {
		m_OpenRq = true;
		m_CloseRq = false;
	}

	public bool IsOpen() {
		// True only when layer 0 is not in a transition and its current state is `OpenLoop`;
		// `IsClose` does the same check for `CloseLoop`.
		if (m_Animator.IsInTransition(0)) {
			return false;
		} else if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop")) {
			return true;
		}

		return false;
	}

	public void Open() {
		// Activates the object before firing the trigger; `Close` fires only its trigger and
		// leaves the object active.
		gameObject.SetActive(true);
		m_Animator.SetTrigger("Open");
	}

	public void CloseRq() {
		m_OpenRq = false;
		m_CloseRq = true;
	}

	public bool IsClose() {
		if (m_Animator.IsInTransition(0)) {
			return false;
		} else if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop")) {
			return true;
		}

		return false;
	}

	public void Close() {
		m_Animator.SetTrigger("Close");
	}
}
