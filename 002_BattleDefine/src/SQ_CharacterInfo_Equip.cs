/*
 * Runs the character equipment screen as a step machine: OnUpdate handles one mode per call, with
 * INIT steps starting an action (prefab load, open or close request, API call, fade) and LOOP
 * steps breaking until that action finishes before assigning the next mode. UI callbacks wired at
 * creation take the shared clickLock and jump the mode into a flow. Tapping a slot leads to the
 * accessory list, tapping an accessory opens a change dialog, and confirming sends the slot uqids
 * through CharaProxy.SetSlot and then refetches the accessory list. m_CharacterEquipDecisionData
 * carries the chosen slot and accessory across these steps, and sceneMovemode records whether the
 * info board (EQUIP) or the accessory list (EQUIP_TOP) is on screen. m_IsInitialize separates the
 * first full build from later reopenings, and AllDestroyGameObjectAndCtrl tears down what the
 * loads created.
 */
using System;
using UnityEngine;
public class SQ_CharacterInfo_Equip : SQ_CharacterInfo_Base
{
	/// <summary>
	/// Shared selection state for every flow: selected slot and accessory, the slot's current
	/// accessory, the swap uqid, the uqid arrays sent to SetSlot, and equipChangeFlg, which is
	/// reset to NONE each time the board reopens.
	/// </summary>
	[SerializeField]
	private CharacterEquipDecisionData m_CharacterEquipDecisionData;

	/// <summary>
	/// Replaced by SVO.m_AccessoryEnvironmentVO_Equip in CHARACTER_EQUIP_INFO_OPEN_INIT_FIRST; tab
	/// index and sort order are read from and written to this field by the slot and sort callbacks.
	/// </summary>
	private AccessoryEnvironmentVO m_AccessoryEnvironmentVO = new AccessoryEnvironmentVO();

	private CharacterEquipAccessoryListCtrl m_CharacterEquipAccessoryListCtrl;

	private AccessorySortDialogCtrl m_AccessorySortDialogCtrl;

	private AccessoryDetailCtrl m_AccessoryDetailCtrl;

	private GameObject m_BGObject;

	/// <summary>
	/// Stays false until the first CHARACTER_EQUIP_ACCESSORY_LIST_MAKE_LOOP. While false,
	/// OPEN_INIT_FIRST builds the list and sort prefabs, LOAD_LOOP only calls Reset on the equip
	/// info ctrl, and LIST_MAKE_INIT does the full Init and list Make.
	/// </summary>
	private bool m_IsInitialize;

	/// <summary>
	/// Sent to CharaProxy.SetSlot. Set true on an auto-equip Yes, and false on release-all or on a
	/// change to an accessory that isn't already in the slot; the same-accessory branch leaves it
	/// unchanged.
	/// </summary>
	private bool m_IsCharaAutoEquip;

	private const string VOICE_KEY_NAME = "character_info";

	/// <summary>
	/// Passed to OutGameUtility.GetRandomKeys when the equip-change voice plays, after an
	/// auto-equip Yes or after returning from the list with a different accessory chosen.
	/// </summary>
	private string[] m_RandomVoiceKeys = new string[]
	{
		OutGameConst.equipChangeVoiceKey1,
		OutGameConst.equipChangeVoiceKey2
	};

	public CharacterEquipAccessoryListCtrl characterEquipAccessoryListCtrl
	{
		get
		{
			return this.m_CharacterEquipAccessoryListCtrl;
		}
		set
		{
			this.m_CharacterEquipAccessoryListCtrl = value;
		}
	}

	public AccessorySortDialogCtrl accessorySortDialogCtrl
	{
		get
		{
			return this.m_AccessorySortDialogCtrl;
		}
		set
		{
			this.m_AccessorySortDialogCtrl = value;
		}
	}

	/// <summary>
	/// Each of the four created objects is destroyed only if present, and its reference is nulled,
	/// so a second call skips them all. The known-accessory list loaded in the list API step is
	/// dropped too, so accessory clicks need that step to run again first.
	/// </summary>
	public override void AllDestroyGameObjectAndCtrl()
	{
		if (this.characterEquipAccessoryListCtrl != null)
		{
			UnityEngine.Object.Destroy(this.characterEquipAccessoryListCtrl.gameObject);
			this.characterEquipAccessoryListCtrl = null;
		}
		if (this.accessorySortDialogCtrl != null)
		{
			UnityEngine.Object.Destroy(this.accessorySortDialogCtrl.gameObject);
			this.accessorySortDialogCtrl = null;
		}
		if (this.m_BGObject != null)
		{
			UnityEngine.Object.Destroy(this.m_BGObject.gameObject);
			this.m_BGObject = null;
		}
		if (this.m_AccessoryDetailCtrl != null)
		{
			UnityEngine.Object.Destroy(this.m_AccessoryDetailCtrl.gameObject);
			this.m_AccessoryDetailCtrl = null;
		}
		SVO.m_KnownAccessoryUniqueIDs = null;
	}

	/// <summary>
	/// Returns true once the background prefab callback from UI_CREATE_INIT has run, and false
	/// again after teardown.
	/// </summary>
	public override bool IsNullCheckController()
	{
		return this.m_BGObject != null;
	}

	/// <summary>
	/// The caller passes the current mode in. A LOOP case that breaks without assigning a mode
	/// leaves it unchanged, so the next call checks the same condition again.
	/// </summary>
	public override void OnUpdate(CharacterInfo_Common.MODE mode)
	{
		switch (mode)
		{
		// Wires the under-left and change-dialog buttons and starts two async loads; this case
		// assigns no next mode.
		case CharacterInfo_Common.MODE.UI_CREATE_INIT:
			this.m_CharacterInfoUnderLeftObjects.SetButtonCallbackWithAutoEquip(new Action(this.OnAutoEquipButtonCallback));
			this.m_CharacterInfoUnderLeftObjects.SetButtonCallbackWithReleaseAll(new Action(this.OnReleaseAllEquipButtonCallback));
			this.m_characterInfoDialogParent.characterEquipChangeDialogCtrl.decisionButton.SetOnPointerClickCallback(new Action(this.OnChangeDialogDecisionButton), text_mast_Proxy.Get_string("TEXT_YES"));
			this.m_characterInfoDialogParent.characterEquipChangeDialogCtrl.cancelButton.SetOnPointerClickCallback(new Action(this.OnChangeDialogCancelButton), text_mast_Proxy.Get_string("TEXT_NO"));
			// The background is created inactive; LIST_OPEN_INIT shows it with the accessory list,
			// and the list close and list make steps hide it again.
			ResourceUtil.LoadUIPrefab("CommonUI/CommonBGPrefab", delegate(GameObject background)
			{
				this.m_BGObject = UnityEngine.Object.Instantiate<GameObject>(background);
				this.m_BGObject.transform.SetParent(this.m_CharacterInfoLayerCtrl.m_MainBGRectTransform, false);
				this.m_BGObject.SetActive(false);
			});
			ResourceUtil.LoadUIPrefab("Accessory/AccessoryDetailPrefab", delegate(GameObject obj)
			{
				// The detail panel is created under this object and then reparented under the main
				// dialog rect, keeping its local layout because the second argument is false.
				this.m_AccessoryDetailCtrl = PrefabHolder.InstantiatePrefabTo<AccessoryDetailCtrl>(obj, base.transform);
				this.m_AccessoryDetailCtrl.m_CloseButton.SetOnPointerClickCallback(new Action(this.OnDetailCloseButtonCallback), null);
				this.m_AccessoryDetailCtrl.gameObject.transform.SetParent(this.m_CharacterInfoLayerCtrl.m_MainDialogRectTransform, false);
			});
			break;
		// Entered each time the info board is (re)shown: after setup, after the list closes, and
		// after a change is made on the list screen. Only the first time does it go through
		// creating the list and sort prefabs.
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_OPEN_INIT_FIRST:
			this.m_CharacterEquipDecisionData.equipChangeFlg = CharacterEquipDecisionData.EquipChangeAction.NONE;
			this.m_EmoteRenderImageCtrl.gameObject.SetActive(true);
			this.m_EmoteRenderImageCtrl.OpenRq();
			if (this.m_CharacterInfoBoardCtrl.characterEquipInfoCtrl != null && !this.m_CharacterInfoBoardCtrl.characterEquipInfoCtrl.gameObject.activeSelf)
			{
				this.m_CharacterInfoBoardCtrl.characterEquipInfoCtrl.gameObject.SetActive(true);
			}
			this.m_AccessoryEnvironmentVO = SVO.m_AccessoryEnvironmentVO_Equip;
			this.m_EmoteRenderImageCtrl.TweenPosition(EmoteRenderImageCtrl.AT_CHARA_EQUIP_POSITION);
			if (!this.m_IsInitialize)
			{
				this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_DIALOG_CREATE_INIT;
			}
			else
			{
				this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_LOAD_INIT;
			}
			break;
		// Both loads are started together; CREATE_LOOP waits until both callbacks have assigned
		// their fields, whichever finishes last.
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_DIALOG_CREATE_INIT:
			ResourceUtil.LoadUIPrefab("CharacterEquip/CharacterEquipAccessoryListPrefab", delegate(GameObject obj)
			{
				this.m_CharacterEquipAccessoryListCtrl = PrefabHolder.InstantiatePrefabTo<CharacterEquipAccessoryListCtrl>(obj, this.m_CharacterInfoLayerCtrl.m_UIRectTransform);
				this.m_CharacterEquipAccessoryListCtrl.Init();
				this.m_CharacterEquipAccessoryListCtrl.SetOnAccessoryClickCallback(new Action<AccessoryData>(this.OnAccessoryClickCallback));
				this.m_CharacterEquipAccessoryListCtrl.SetOnAccessoryLongPressCallback(new Action<AccessoryData>(this.OnAccessoryLongPressCallback));
				this.m_CharacterEquipAccessoryListCtrl.sortButton.SetOnPointerClickCallback(new Action(this.OnSortButtonCallback), null);
				this.m_CharacterEquipAccessoryListCtrl.ascendingOrderButton.SetOnPointerClickCallback(new Action(this.OnAscendingButtonOrderClickCallback), null);
				this.m_CharacterEquipAccessoryListCtrl.descendingOrderButton.SetOnPointerClickCallback(new Action(this.OnDescendingButtonOrderClickCallback), null);
				// Created hidden; it becomes visible only in
				// CHARACTER_EQUIP_ACCESSORY_LIST_OPEN_INIT.
				this.m_CharacterEquipAccessoryListCtrl.gameObject.SetActive(false);
			});
			ResourceUtil.LoadUIPrefab("Accessory/AccessorySortDialogPrefab", delegate(GameObject obj)
			{
				this.m_AccessorySortDialogCtrl = PrefabHolder.InstantiatePrefabTo<AccessorySortDialogCtrl>(obj, base.transform);
				this.m_AccessorySortDialogCtrl.SetOnDecisionButtonCallback(new Action(this.SortDialog_OnDecisionButtonCallback));
				this.m_AccessorySortDialogCtrl.SetOnCloseButtonCallback(new Action(this.SortDialog_OnCloseButtonCallback));
				this.m_AccessorySortDialogCtrl.transform.SetParent(this.m_CharacterInfoLayerCtrl.m_MainDialogRectTransform, false);
			});
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_DIALOG_CREATE_LOOP;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_DIALOG_CREATE_LOOP:
			if (this.m_CharacterEquipAccessoryListCtrl == null)
			{
				break;
			}
			if (this.m_AccessorySortDialogCtrl == null)
			{
				break;
			}
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_LOAD_INIT;
			break;
		// The async load is requested only when the equip info ctrl doesn't exist yet; LOAD_LOOP
		// then waits for IsLoadCtrl to clear.
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_LOAD_INIT:
			if (this.m_CharacterInfoBoardCtrl.characterEquipInfoCtrl == null)
			{
				this.m_CharacterInfoBoardCtrl.LoadAsyncCtrl(CharacterInfoBoardCtrl.StatusType.Equip);
			}
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_LOAD_LOOP;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_LOAD_LOOP:
			if (this.m_CharacterInfoBoardCtrl.IsLoadCtrl)
			{
				break;
			}
			// On the first pass only Reset runs here, because Init with the slot callbacks happens
			// in LIST_MAKE_INIT after the accessory list API returns; later passes call Init
			// directly.
			if (!this.m_IsInitialize)
			{
				this.m_CharacterInfoBoardCtrl.characterEquipInfoCtrl.Reset();
			}
			else
			{
				this.m_CharacterInfoBoardCtrl.characterEquipInfoCtrl.Init(new Action<int>(this.OnSlotClickCallback), new Action<AccessoryVO>(this.OnSlotInfoClickCallback));
			}
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_OPEN_INIT;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_OPEN_INIT:
			this.m_CharacterInfoBoardCtrl.ChangeInformation(CharacterInfoBoardCtrl.StatusType.Equip);
			this.m_CharacterInfoBoardCtrl.OpenRq();
			this.m_CharacterInfoUnderLeftObjects.MakeCharacterInformationRevise();
			this.m_CharacterInfoUnderLeftObjects.ChangeInformation(CharacterInfoUnderLeftObjects.DisplayType.Equip);
			this.m_CharacterInfoUnderLeftObjects.OpenRq();
			this.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("CHARACTER_EQUIP_TOP"), false);
			// For the three equip entry types, the view-change loading screen is closed and the
			// header is opened without its common objects.
			if (SVO.m_CharacterInfoType == CharacterInfoType.EquipToParty || SVO.m_CharacterInfoType == CharacterInfoType.Equip || SVO.m_CharacterInfoType == CharacterInfoType.EquipToQuest)
			{
				SA.m_ChangeViewLoadingCtrl.CloseRq();
				this.m_HeaderCtrl.SetActiveCommonObject(false);
				this.m_HeaderCtrl.OpenRq();
			}
			// Coming in from character info fades out and switches to EQUIP, which sends OPEN_LOOP
			// down the first-load path. Returning from the list (EQUIP_TOP) also fades out but
			// keeps its mode for OPEN_LOOP to read.
			if (this.m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_INFO)
			{
				SA.m_CommonCanvasCtrl.Fade2DOut();
				this.m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP;
			}
			if (this.m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP_TOP)
			{
				SA.m_CommonCanvasCtrl.Fade2DOut();
			}
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_OPEN_LOOP;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_OPEN_LOOP:
			// The fade is awaited only when returning from the list; the board must be open in
			// every case.
			if (this.m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP_TOP && SA.m_CommonCanvasCtrl.IsFade())
			{
				break;
			}
			if (!this.m_CharacterInfoBoardCtrl.IsOpen())
			{
				break;
			}
			// EQUIP here means a fresh entry, which goes on to fetch the accessory list. Every
			// other move mode is handled below and ends with the mode set to EQUIP.
			if (this.m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP)
			{
				this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_OPEN_START_INIT;
			}
			else
			{
				if (this.m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP_TOP)
				{
					if (this.m_CharacterEquipDecisionData.selectedAccessoryVo != null)
					{
						long selectedUqid = this.m_CharacterEquipDecisionData.selectedAccessoryVo.accessory_uqid;
						long? slotUqid = this.m_CharacterEquipDecisionData.selectedSlotVo.accessory_uqid;
						// The voice plays only when the chosen accessory differs from the slot's
						// current one. For example, selected uqid 42 with slot uqid null or 57
						// plays it; slot uqid 42 does not.
						if (!(selectedUqid == slotUqid.GetValueOrDefault() & slotUqid != null))
						{
							this.m_EmoteVoiceSynchronicity.Play(SVO.on_view_chara.chara_id, this.m_EmoteCtrl, OutGameUtility.GetRandomKeys(this.m_RandomVoiceKeys), this.m_EmoteVoiceParameter, true);
						}
					}
				}
				else
				{
					this.m_CharacterEquipDecisionData.selectedSlotVo = null;
				}
				if (SVO.m_CharacterInfoType == CharacterInfoType.Equip)
				{
					SVO.m_CharacterInfoType = CharacterInfoType.Normal;
				}
				// Returning from the list with both a slot and an accessory chosen opens the
				// confirm dialog; anything else goes to input wait.
				if (this.m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP_TOP && this.m_CharacterEquipDecisionData.selectedAccessoryVo != null && this.m_CharacterEquipDecisionData.selectedSlotVo != null)
				{
					this.m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP;
					this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_CONFIRM_DIALOG_OPEN_INIT;
				}
				else
				{
					this.m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP;
					this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
			}
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_OPEN_START_INIT:
			this.m_BaseDebug.Log("CHARACTER_EQUIP_INFO_OPEN_START_INIT");
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_LIST_API_INIT;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_LIST_API_INIT:
			this.m_BaseDebug.Log("ACCESSORY LIST API");
			// recoverMode names this same step here, whereas SET_SLOT_API_INIT sets
			// INPUT_WAIT_INIT.
			this.m_CharacterInfo_Common.recoverMode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_LIST_API_INIT;
			AccessoryProxy.List(null, null);
			SA.m_APILoadingCtrl.OpenRq();
			// On the list screen the dialog parent is closed as well, and LIST_API_LOOP waits for
			// that close before checking the API result.
			if (this.m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP_TOP)
			{
				this.m_characterInfoDialogParent.CloseRq();
			}
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_LIST_API_LOOP;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_LIST_API_LOOP:
			if (this.m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP_TOP && !this.m_characterInfoDialogParent.IsClose())
			{
				break;
			}
			if (!AccessoryProxy.m_List.m_callback_task_finish)
			{
				break;
			}
			SA.m_APILoadingCtrl.CloseRq();
			// A status code of 1 hands the error code to HandleError and assigns no mode here.
			// Otherwise the known-accessory IDs are loaded, each slot refreshes its client master,
			// and a fade-in starts on the list screen.
			if (AccessoryProxy.m_List.GetStatusCode() == 1)
			{
				this.m_CharacterInfo_Common.HandleError(AccessoryProxy.m_List.GetErrorCode());
			}
			else
			{
				SVO.m_KnownAccessoryUniqueIDs = AccessoryProxy.LoadKnownAccessoryUniqueIDs();
				for (int i = 0; i < SVO.on_view_chara.slot.Count; i++)
				{
					SVO.on_view_chara.slot[i].GetClientMaster();
				}
				if (this.m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP_TOP)
				{
					SA.m_CommonCanvasCtrl.Fade2DIn();
				}
				this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_LIST_MAKE_INIT;
				break;
			}
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_CONFIRM_DIALOG_OPEN_INIT:
		{
			// Reached only from OPEN_LOOP after both selectedAccessoryVo and selectedSlotVo were
			// checked for null. The second Init argument is null when the chosen accessory is the
			// one already in the slot, so only the slot's accessory is shown.
			bool isAlreadyEquip = this.m_characterInfoDialogParent.characterEquipChangeDialogCtrl.isAlreadyEquip;
			long selectedUqid = this.m_CharacterEquipDecisionData.selectedAccessoryVo.accessory_uqid;
			long? slotUqid = this.m_CharacterEquipDecisionData.selectedSlotVo.accessory_uqid;
			if (selectedUqid == slotUqid.GetValueOrDefault() && slotUqid != null)
			{
				this.m_characterInfoDialogParent.characterEquipConfirmDialog.Init(this.m_CharacterEquipDecisionData.slotAccessoryVo, null, new Action(this.OnCofirmDialogCloseButton), isAlreadyEquip);
			}
			else
			{
				this.m_characterInfoDialogParent.characterEquipConfirmDialog.Init(this.m_CharacterEquipDecisionData.slotAccessoryVo, this.m_CharacterEquipDecisionData.selectedAccessoryVo, new Action(this.OnCofirmDialogCloseButton), isAlreadyEquip);
			}
			this.m_characterInfoDialogParent.SetDialogScale(CharacterInfoDialogParent.DialogType.EquipConfirm);
			this.m_characterInfoDialogParent.EnabledDialog(CharacterInfoDialogParent.DialogType.EquipConfirm);
			// The back key is bound to the same close handler as the dialog's close button.
			SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(new Action(this.OnCofirmDialogCloseButton));
			this.m_characterInfoDialogParent.OpenRq(true);
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_CONFIRM_DIALOG_OPEN_LOOP;
			break;
		}
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_CONFIRM_DIALOG_OPEN_LOOP:
			if (!this.m_characterInfoDialogParent.IsOpen())
			{
				break;
			}
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_CONFIRM_DIALOG_CLOSE_INIT:
			this.m_characterInfoDialogParent.CloseRq();
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_CONFIRM_DIALOG_CLOSE_LOOP;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_CONFIRM_DIALOG_CLOSE_LOOP:
			if (!this.m_characterInfoDialogParent.IsClose())
			{
				break;
			}
			// The slot selection is cleared only after the dialog has fully closed, so the dialog
			// keeps its data through the close animation.
			this.m_CharacterEquipDecisionData.selectedSlotVo = null;
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
			break;
		// Reached from LIST_MAKE_LOOP when equipChangeFlg isn't NONE. Auto-equip or release-all
		// set it to ENTRUST, then SET_SLOT succeeds, then the accessory list is refetched and
		// rebuilt.
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_AUTO_CONFIRM_DIALOG_OPEN_INIT:
			this.m_characterInfoDialogParent.characterEquipConfirmDialog.InitAutoEquip(this.m_CharacterEquipDecisionData.preSetAccessoryUqids, this.m_CharacterEquipDecisionData.slotAccessoryUqids, new Action(this.OnCofirmDialogAutoCloseButton));
			this.m_characterInfoDialogParent.SetDialogScale(CharacterInfoDialogParent.DialogType.EquipConfirm);
			this.m_characterInfoDialogParent.EnabledDialog(CharacterInfoDialogParent.DialogType.EquipConfirm);
			SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(new Action(this.OnCofirmDialogAutoCloseButton));
			this.m_characterInfoDialogParent.OpenRq(true);
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_AUTO_CONFIRM_DIALOG_OPEN_LOOP;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_AUTO_CONFIRM_DIALOG_OPEN_LOOP:
			if (!this.m_characterInfoDialogParent.IsOpen())
			{
				break;
			}
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_AUTO_CONFIRM_DIALOG_CLOSE_INIT:
			this.m_characterInfoDialogParent.CloseRq();
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_AUTO_CONFIRM_DIALOG_CLOSE_LOOP;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_AUTO_CONFIRM_DIALOG_CLOSE_LOOP:
			if (!this.m_characterInfoDialogParent.IsClose())
			{
				break;
			}
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_LIST_MAKE_INIT:
			if (!this.m_IsInitialize)
			{
				this.m_CharacterInfoBoardCtrl.characterEquipInfoCtrl.Init(new Action<int>(this.OnSlotClickCallback), new Action<AccessoryVO>(this.OnSlotInfoClickCallback));
				this.m_CharacterEquipAccessoryListCtrl.Make(this.m_AccessoryEnvironmentVO);
			}
			// On the list screen this step re-runs until the fade-in started in LIST_API_LOOP
			// ends, so the list and background are hidden behind the fade.
			if (this.m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP_TOP)
			{
				if (SA.m_CommonCanvasCtrl.IsFade())
				{
					break;
				}
				this.m_CharacterEquipAccessoryListCtrl.gameObject.SetActive(false);
				this.m_BGObject.SetActive(false);
			}
			this.m_CharacterInfoBoardCtrl.characterEquipInfoCtrl.UpdateInfomation();
			SA.m_HeaderCtrl.SetActiveCommonObject(false);
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_LIST_MAKE_LOOP;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_LIST_MAKE_LOOP:
			// Set here, so every later OPEN_INIT_FIRST skips prefab creation and LIST_MAKE_INIT
			// skips Init and Make.
			this.m_IsInitialize = true;
			if (this.m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP_TOP)
			{
				// The tab follows the selected slot's type: "skl" gives 0 and "equ" gives 1, and
				// any other type leaves 0. The flow then loops back to reopen the board.
				int tabIndex = 0;
				if (this.m_CharacterEquipDecisionData.selectedSlotVo.type == "skl")
				{
					tabIndex = 0;
				}
				if (this.m_CharacterEquipDecisionData.selectedSlotVo.type == "equ")
				{
					tabIndex = 1;
				}
				this.m_CharacterEquipAccessoryListCtrl.UpdateAccessoryVo(tabIndex);
				this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_OPEN_INIT_FIRST;
			}
			else if (this.m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP)
			{
				this.m_CharacterEquipAccessoryListCtrl.UpdateAccessoryVo(0);
				this.m_CharacterEquipAccessoryListCtrl.UpdateAccessoryVo(1);
				// Only on the board view does a non-NONE flag open the auto confirm dialog.
				if (this.m_CharacterEquipDecisionData.equipChangeFlg != CharacterEquipDecisionData.EquipChangeAction.NONE)
				{
					this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_AUTO_CONFIRM_DIALOG_OPEN_INIT;
				}
				else
				{
					this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
				}
			}
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_CLOSE_INIT:
			// Reached from a slot click. The board and emote are hidden only after the fade-in
			// completes, so the swap to the list happens while faded.
			SA.m_CommonCanvasCtrl.Fade2DIn();
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARA_EQUIP_INFO_CLOSE_LOOP;
			break;
		case CharacterInfo_Common.MODE.CHARA_EQUIP_INFO_CLOSE_LOOP:
			if (SA.m_CommonCanvasCtrl.IsFade())
			{
				break;
			}
			this.m_CharacterInfoBoardCtrl.characterEquipInfoCtrl.gameObject.SetActive(false);
			this.m_EmoteRenderImageCtrl.gameObject.SetActive(false);
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_LIST_OPEN_INIT;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_CLOSE_RETURN_TOP_INIT:
			this.m_CharacterInfoUnderLeftObjects.CloseRq();
			this.m_CharacterInfoBoardCtrl.CloseRq();
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_CLOSE_RETURN_TOP_LOOP;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_CLOSE_RETURN_TOP_LOOP:
			if (!this.m_CharacterInfoBoardCtrl.IsClose())
			{
				break;
			}
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_CLOSE_RETURN_TOP;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_LIST_OPEN_INIT:
			this.m_CharacterEquipAccessoryListCtrl.gameObject.SetActive(true);
			this.m_BGObject.SetActive(true);
			this.m_CharacterInfoUnderLeftObjects.CloseRq();
			this.m_CharacterEquipAccessoryListCtrl.UpdateAccessoryVo(0);
			this.m_CharacterEquipAccessoryListCtrl.UpdateAccessoryVo(1);
			this.m_HeaderCtrl.SetTitleName(text_mast_Proxy.Get_string("CHARACTER_EQUIP_SELECT"), false);
			// Snaps the canvas to the faded state and then starts fading out to reveal the list.
			SA.m_CommonCanvasCtrl.SetFade2DIn();
			SA.m_CommonCanvasCtrl.Fade2DOut();
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_LIST_OPEN_LOOP;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_LIST_OPEN_LOOP:
			// Advances once IsFade reports true, which is the reverse of the other fade waits in
			// this switch; the list screen is then marked EQUIP_TOP.
			if (!SA.m_CommonCanvasCtrl.IsFade())
			{
				break;
			}
			this.m_CharacterInfo_Common.sceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP_TOP;
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_SORT_DIALOG_OPEN_INIT:
			this.m_BaseDebug.Log("ソートダイアログオープン");
			this.m_AccessorySortDialogCtrl.gameObject.SetActive(true);
			this.m_AccessorySortDialogCtrl.OpenRq(this.m_AccessoryEnvironmentVO);
			// The back key is pushed on open and popped in SORT_DIALOG_CLOSE_INIT, so each open
			// and close pair leaves the back-key stack balanced.
			SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(new Action(this.SortDialog_OnCloseButtonCallback));
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_SORT_DIALOG_OPEN_LOOP;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_SORT_DIALOG_OPEN_LOOP:
			if (!this.m_AccessorySortDialogCtrl.IsOpen())
			{
				break;
			}
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_SORT_DIALOG_CLOSE_INIT:
			this.m_BaseDebug.Log("ソートダイアログクローズ");
			this.m_AccessorySortDialogCtrl.CloseRq();
			SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_SORT_DIALOG_CLOSE_LOOP;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_SORT_DIALOG_CLOSE_LOOP:
			if (!this.m_AccessorySortDialogCtrl.IsClose())
			{
				break;
			}
			this.m_AccessorySortDialogCtrl.gameObject.SetActive(false);
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_DIALOG_OPEN_INIT:
			this.m_BaseDebug.Log("装備反映情報オープン");
			this.m_characterInfoDialogParent.SetDialogScale(CharacterInfoDialogParent.DialogType.EquipChange);
			this.m_characterInfoDialogParent.EnabledDialog(CharacterInfoDialogParent.DialogType.EquipChange);
			// Entered after an accessory click; the back key acts as the change dialog's No
			// button.
			SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(new Action(this.OnChangeDialogCancelButton));
			this.m_characterInfoDialogParent.OpenRq(true);
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_DIALOG_OPEN_LOOP;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_DIALOG_OPEN_LOOP:
			// Advances without checking whether the dialog has opened. The auto-equip and
			// release-all handlers also set this mode so that the next update drops into input
			// wait while their common dialog is showing.
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_DIALOG_CLOSE_INIT:
			this.m_BaseDebug.Log("装備反映情報クローズ");
			this.m_characterInfoDialogParent.CloseRq();
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_DIALOG_CLOSE_LOOP;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_DIALOG_CLOSE_LOOP:
			if (!this.m_characterInfoDialogParent.IsClose())
			{
				break;
			}
			// Both cancel paths null selectedAccessoryVo before requesting this close, so they
			// take the else branch. The first branch applies only to an accessory that is set and
			// equipped by some character group.
			if (this.m_CharacterEquipDecisionData.selectedAccessoryVo != null && !string.IsNullOrEmpty(this.m_CharacterEquipDecisionData.selectedAccessoryVo.equip_chara_group_id))
			{
				if (this.m_CharacterEquipDecisionData.selectedAccessoryVo.equip_chara_group_id != SVO.on_view_chara.chara_group_id)
				{
					CharaVO characterVOByCharaGroupId = SVO.chara_list.GetCharaVOByCharaGroupId(this.m_CharacterEquipDecisionData.selectedAccessoryVo.equip_chara_group_id);
					// For an accessory held by another group whose character has is_salvage set, a
					// one-button dialog is shown, and its button clears the selection and returns
					// to input wait.
					if (characterVOByCharaGroupId.is_salvage)
					{
						SA.m_CommonDialogCtrl.OpenRq(1, string.Empty, text_mast_Proxy.Get_string("CHARCTER_EQUIP_NOT_EQUIP_FOR_SEARCHING"), false, string.Empty, null, true, text_mast_Proxy.Get_string("CHARACTER_EQUIP_NOT_EQUIP_DIALOG_CLOSE"), delegate
						{
							this.m_CharacterEquipDecisionData.selectedAccessoryVo = null;
							SA.m_CommonDialogCtrl.CloseRq();
							SA.m_SoundManagerCtrl.PlayCommonSE(6);
							this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
						}, false, string.Empty, null, false, true, AnimatorUpdateMode.Normal, null);
					}
				}
				// DIALOG_LOOP is assigned whether or not the salvage dialog was opened.
				this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.DIALOG_LOOP;
			}
			else
			{
				this.m_CharacterEquipDecisionData.selectedAccessoryVo = null;
				this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
			}
			break;
		// Leaving the list: both the fade-in and the dialog close must finish before the list is
		// hidden and the board reopens through OPEN_INIT_FIRST. EQUIP_TOP remains set, so
		// OPEN_LOOP takes the return path and, with the selection null, plays no voice.
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_LIST_CLOSE_INIT:
			SA.m_CommonCanvasCtrl.Fade2DIn();
			this.m_characterInfoDialogParent.CloseRq();
			this.m_CharacterEquipDecisionData.selectedAccessoryVo = null;
			this.m_CharacterEquipDecisionData.swapAccessoryUqid = null;
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_LIST_CLOSE_LOOP;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_LIST_CLOSE_LOOP:
			if (SA.m_CommonCanvasCtrl.IsFade())
			{
				break;
			}
			if (!this.m_characterInfoDialogParent.IsClose())
			{
				break;
			}
			this.m_CharacterEquipAccessoryListCtrl.gameObject.SetActive(false);
			SA.m_HeaderCtrl.SetActiveCommonObject(false);
			this.m_BGObject.SetActive(false);
			this.m_CharacterInfoUnderLeftObjects.OpenRq();
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_OPEN_INIT_FIRST;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_CHANGE_DIALOG_CLOSE_INIT:
			this.m_characterInfoDialogParent.CloseRq();
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_CHANGE_DIALOG_CLOSE_LOOP;
			break;
		case CharacterInfo_Common.MODE.CHARACTER_EQUIP_CHANGE_DIALOG_CLOSE_LOOP:
			if (!this.m_characterInfoDialogParent.IsClose())
			{
				break;
			}
			// The change dialog must be fully closed before the SetSlot request goes out;
			// SetAccessoryUqids uses this route only on the list screen.
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.SET_SLOT_API_INIT;
			break;
		case CharacterInfo_Common.MODE.SET_SLOT_API_INIT:
			this.m_BaseDebug.Log("SET_SLOT API");
			this.m_CharacterInfo_Common.recoverMode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
			// Sends the uqid arrays prepared by the decision data, along with the auto-equip flag
			// set by whichever handler started the change.
			CharaProxy.SetSlot(this.m_CharacterEquipDecisionData.slotAccessoryUqids, this.m_IsCharaAutoEquip);
			SA.m_APILoadingCtrl.OpenRq();
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.SET_SLOT_API_LOOP;
			break;
		case CharacterInfo_Common.MODE.SET_SLOT_API_LOOP:
			if (!CharaProxy.m_SetSlot.m_callback_task_finish)
			{
				break;
			}
			SA.m_APILoadingCtrl.CloseRq();
			// Both outcomes clear swapAccessoryUqid. On success the board and buttons are
			// refreshed and the accessory list is fetched again, which routes back through
			// LIST_MAKE to the next screen.
			if (CharaProxy.m_SetSlot.GetStatusCode() == 1)
			{
				this.m_CharacterEquipDecisionData.swapAccessoryUqid = null;
				this.m_CharacterInfo_Common.HandleError(CharaProxy.m_SetSlot.GetErrorCode());
			}
			else
			{
				this.m_CharacterInfoBoardCtrl.characterEquipInfoCtrl.UpdateInfomation();
				this.m_CharacterInfoUnderLeftObjects.UpdateButtons();
				this.m_CharacterEquipDecisionData.swapAccessoryUqid = null;
				this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_LIST_API_INIT;
			}
			break;
		// Entered after a callback has already called Make on the detail ctrl; it waits for the
		// load, then runs the open and close steps as with the other dialogs.
		case CharacterInfo_Common.MODE.DETAIL_LOAD_LOOP:
			if (!this.m_AccessoryDetailCtrl.IsLoadCompleted())
			{
				break;
			}
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.DETAIL_OPEN_INIT;
			break;
		case CharacterInfo_Common.MODE.DETAIL_OPEN_INIT:
			this.m_AccessoryDetailCtrl.OpenRq();
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.DETAIL_OPEN_LOOP;
			break;
		case CharacterInfo_Common.MODE.DETAIL_OPEN_LOOP:
			if (!this.m_AccessoryDetailCtrl.IsOpen())
			{
				break;
			}
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
			break;
		case CharacterInfo_Common.MODE.DETAIL_CLOSE_INIT:
			this.m_AccessoryDetailCtrl.CloseRq();
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.DETAIL_CLOSE_LOOP;
			break;
		case CharacterInfo_Common.MODE.DETAIL_CLOSE_LOOP:
			if (!this.m_AccessoryDetailCtrl.IsClose())
			{
				break;
			}
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
			break;
		}
	}

	/// <summary>
	/// Slots are matched by their no field, not by list position. The match must fall below the
	/// released slot count: with 3 released slots, a match at index 3 or no match at all is
	/// ignored, without taking the lock or playing a sound.
	/// </summary>
	private void OnSlotClickCallback(int a_slotNo)
	{
		if (this.m_CharacterInfo_Common.clickLock)
		{
			return;
		}
		int slotIndex = -1;
		for (int i = 0; i < SVO.on_view_chara.slot.Count; i++)
		{
			if (SVO.on_view_chara.slot[i].no == a_slotNo)
			{
				slotIndex = i;
				break;
			}
		}
		if (slotIndex < 0 || SVO.on_view_chara.GetReleasedSlotCount() <= slotIndex)
		{
			return;
		}
		this.m_CharacterInfo_Common.clickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		this.m_CharacterEquipDecisionData.selectedSlotVo = SVO.on_view_chara.slot[slotIndex];
		// The list receives the slot's current accessory before AccessorySet runs.
		this.m_CharacterEquipAccessoryListCtrl.m_SelectedSlotAccessoryVO = this.m_CharacterEquipDecisionData.selectedSlotVo.accessory_vo;
		// "equ" selects tab 1 and "skl" selects tab 0; any other type keeps the previous tab
		// index.
		if (this.m_CharacterEquipDecisionData.selectedSlotVo.type == "equ")
		{
			this.m_AccessoryEnvironmentVO.m_TabIndex = 1;
		}
		if (this.m_CharacterEquipDecisionData.selectedSlotVo.type == "skl")
		{
			this.m_AccessoryEnvironmentVO.m_TabIndex = 0;
		}
		this.m_CharacterEquipAccessoryListCtrl.SetActiveScrollRect(this.m_AccessoryEnvironmentVO.m_TabIndex);
		this.m_CharacterEquipAccessoryListCtrl.AccessorySet();
		this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_INFO_CLOSE_INIT;
	}

	private void OnSlotInfoClickCallback(AccessoryVO a_slotAccessoryVO)
	{
		if (this.m_CharacterInfo_Common.clickLock)
		{
			return;
		}
		this.m_CharacterInfo_Common.clickLock = true;
		// The detail ctrl loads asynchronously; DETAIL_LOAD_LOOP waits for it to finish before
		// opening.
		this.m_AccessoryDetailCtrl.Make(a_slotAccessoryVO, 6);
		this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.DETAIL_LOAD_LOOP;
	}

	public void OnDetailCloseButtonCallback()
	{
		if (this.m_CharacterInfo_Common.clickLock)
		{
			return;
		}
		this.m_CharacterInfo_Common.clickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(1);
		this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.DETAIL_CLOSE_INIT;
	}

	private void OnAutoEquipButtonCallback()
	{
		if (this.m_CharacterInfo_Common.clickLock)
		{
			return;
		}
		this.m_CharacterInfo_Common.clickLock = true;
		SA.m_CommonDialogCtrl.SetLeftButtonImage(1);
		// The button labelled TEXT_NO returns to input wait. The TEXT_YES button sets the auto
		// flag, builds the auto-equip uqids, plays the voice, and marks ENTRUST so that the auto
		// confirm dialog follows a successful SetSlot.
		SA.m_CommonDialogCtrl.OpenRq(1, text_mast_Proxy.Get_string("CHARACTER_EQUIP_DIALOG_AUTO_EQUIP_TITLE"), text_mast_Proxy.Get_string("CHARACTER_EQUIP_DIALOG_AUTO_EQUIP_MESSAGE"), true, text_mast_Proxy.Get_string("TEXT_NO"), delegate
		{
			SA.m_CommonDialogCtrl.CloseRq();
			SA.m_SoundManagerCtrl.PlayCommonSE(1);
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
		}, false, string.Empty, delegate
		{
		}, true, text_mast_Proxy.Get_string("TEXT_YES"), delegate
		{
			SA.m_CommonDialogCtrl.CloseRq();
			SA.m_SoundManagerCtrl.PlayCommonSE(0);
			this.m_IsCharaAutoEquip = true;
			this.m_CharacterEquipDecisionData.SetAutoEquipUqids();
			this.m_EmoteVoiceSynchronicity.Play(SVO.on_view_chara.chara_id, this.m_EmoteCtrl, OutGameUtility.GetRandomKeys(this.m_RandomVoiceKeys), this.m_EmoteVoiceParameter, true);
			this.m_CharacterEquipDecisionData.equipChangeFlg = CharacterEquipDecisionData.EquipChangeAction.ENTRUST;
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.SET_SLOT_API_INIT;
		}, false, true, AnimatorUpdateMode.Normal, null);
		// This runs right after OpenRq, before any button is pressed, so the step machine idles in
		// input wait while the common dialog is up.
		this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_DIALOG_OPEN_LOOP;
	}

	private void OnReleaseAllEquipButtonCallback()
	{
		if (this.m_CharacterInfo_Common.clickLock)
		{
			return;
		}
		this.m_CharacterInfo_Common.clickLock = true;
		SA.m_CommonDialogCtrl.SetLeftButtonImage(1);
		// Same flow as auto-equip, except that the decision data releases every slot, the auto
		// flag is cleared, and no voice plays.
		SA.m_CommonDialogCtrl.OpenRq(1, string.Empty, text_mast_Proxy.Get_string("CHARACTER_EQUIP_DIALOG_RELEASE_ALL_EQUIP_MESSAGE"), true, text_mast_Proxy.Get_string("TEXT_NO"), delegate
		{
			SA.m_CommonDialogCtrl.CloseRq();
			SA.m_SoundManagerCtrl.PlayCommonSE(1);
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.INPUT_WAIT_INIT;
		}, false, string.Empty, delegate
		{
		}, true, text_mast_Proxy.Get_string("TEXT_YES"), delegate
		{
			SA.m_CommonDialogCtrl.CloseRq();
			SA.m_SoundManagerCtrl.PlayCommonSE(0);
			this.m_IsCharaAutoEquip = false;
			this.m_CharacterEquipDecisionData.ReleaseAllEquipUqids();
			this.m_CharacterEquipDecisionData.equipChangeFlg = CharacterEquipDecisionData.EquipChangeAction.ENTRUST;
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.SET_SLOT_API_INIT;
		}, false, true, AnimatorUpdateMode.Normal, null);
		this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_DIALOG_OPEN_LOOP;
	}

	private void OnChangeDialogDecisionButton()
	{
		if (this.m_CharacterInfo_Common.clickLock)
		{
			return;
		}
		this.m_CharacterInfo_Common.clickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		// Both selections must already be set, from a slot click and an accessory click. If slot 3
		// holds uqid 42 and 42 was chosen, slot no 3 is passed; if 57 was chosen, 0 is passed and
		// the auto flag is cleared.
		long selectedUqid = this.m_CharacterEquipDecisionData.selectedAccessoryVo.accessory_uqid;
		long? slotUqid = this.m_CharacterEquipDecisionData.selectedSlotVo.accessory_uqid;
		if (selectedUqid == slotUqid.GetValueOrDefault() && slotUqid != null)
		{
			this.SetAccessoryUqids(this.m_CharacterEquipDecisionData.selectedSlotVo.no);
		}
		else
		{
			this.m_IsCharaAutoEquip = false;
			this.SetAccessoryUqids(0);
		}
	}

	private void OnChangeDialogCancelButton()
	{
		if (this.m_CharacterInfo_Common.clickLock)
		{
			return;
		}
		this.m_CharacterInfo_Common.clickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(1);
		// The selection is cleared before the close starts, so CHARACTER_EQUIP_DIALOG_CLOSE_LOOP
		// takes its plain return-to-input branch.
		this.m_CharacterEquipDecisionData.selectedAccessoryVo = null;
		this.m_CharacterEquipDecisionData.swapAccessoryUqid = null;
		this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_DIALOG_CLOSE_INIT;
	}

	private void OnCofirmDialogCloseButton()
	{
		if (this.m_CharacterInfo_Common.clickLock)
		{
			return;
		}
		this.m_CharacterInfo_Common.clickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(1);
		this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_CONFIRM_DIALOG_CLOSE_INIT;
	}

	private void OnCofirmDialogAutoCloseButton()
	{
		if (this.m_CharacterInfo_Common.clickLock)
		{
			return;
		}
		// A tap or back key during the open animation is ignored without taking the lock, so a
		// later tap still works.
		if (!this.m_characterInfoDialogParent.IsOpen())
		{
			return;
		}
		this.m_CharacterInfo_Common.clickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(1);
		this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_ACCESSORY_AUTO_CONFIRM_DIALOG_CLOSE_INIT;
	}

	private void OnAccessoryClickCallback(AccessoryData a_AccessoryData)
	{
		if (this.m_CharacterInfo_Common.clickLock)
		{
			return;
		}
		this.m_CharacterInfo_Common.clickLock = true;
		this.m_CharacterEquipDecisionData.selectedAccessoryVo = a_AccessoryData.AccessoryVo;
		// An accessory already worn by the viewed character's group is recorded as the swap uqid.
		if (this.m_CharacterEquipDecisionData.selectedAccessoryVo != null && this.m_CharacterEquipDecisionData.selectedAccessoryVo.equip_chara_group_id == SVO.on_view_chara.chara_group_id)
		{
			this.m_CharacterEquipDecisionData.swapAccessoryUqid = new long?(this.m_CharacterEquipDecisionData.selectedAccessoryVo.accessory_uqid);
		}
		// The slot's current accessory is looked up by uqid, so selectedSlotVo must already be set
		// from a slot click.
		this.m_CharacterEquipDecisionData.slotAccessoryVo = SVO.accessory_list.GetAccessoryVOByUqid(this.m_CharacterEquipDecisionData.selectedSlotVo.accessory_uqid);
		long accessory_uqid = a_AccessoryData.AccessoryVo.accessory_uqid;
		long? accessory_uqid2 = this.m_CharacterEquipDecisionData.selectedSlotVo.accessory_uqid;
		// If the chosen accessory is already in the slot, the change dialog gets null as the
		// second item and shows only the slot's accessory.
		if (accessory_uqid == accessory_uqid2.GetValueOrDefault() && accessory_uqid2 != null)
		{
			this.m_characterInfoDialogParent.characterEquipChangeDialogCtrl.SetInformation(this.m_CharacterEquipDecisionData.slotAccessoryVo, null);
		}
		else
		{
			this.m_characterInfoDialogParent.characterEquipChangeDialogCtrl.SetInformation(this.m_CharacterEquipDecisionData.slotAccessoryVo, this.m_CharacterEquipDecisionData.selectedAccessoryVo);
		}
		a_AccessoryData.SetActiveNewMark(false);
		// Uqids are stored as strings. The known list is loaded in the list API step, and it is
		// written back only when a new uqid is added, so repeat taps don't save again.
		string item = a_AccessoryData.AccessoryVo.accessory_uqid.ToString();
		if (!SVO.m_KnownAccessoryUniqueIDs.Contains(item))
		{
			SVO.m_KnownAccessoryUniqueIDs.Add(item);
			AccessoryProxy.SaveKnownAccessoryUniqueIDs(SVO.m_KnownAccessoryUniqueIDs);
		}
		this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_DIALOG_OPEN_INIT;
	}

	private void OnAccessoryLongPressCallback(AccessoryData a_AccessoryData)
	{
		// A long press while any character info dialog is open is ignored, and the lock is checked
		// only after that.
		if (this.m_characterInfoDialogParent.IsOpen())
		{
			return;
		}
		if (this.m_CharacterInfo_Common.clickLock)
		{
			return;
		}
		this.m_CharacterInfo_Common.clickLock = true;
		this.m_AccessoryDetailCtrl.Make(a_AccessoryData.AccessoryVo, 6);
		this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.DETAIL_LOAD_LOOP;
	}

	private void OnSortButtonCallback()
	{
		if (this.m_CharacterInfo_Common.clickLock)
		{
			return;
		}
		this.m_CharacterInfo_Common.clickLock = true;
		this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_SORT_DIALOG_OPEN_INIT;
	}

	/// <summary>
	/// These order buttons skip the click lock. Ascending is visible at order 0, and pressing it
	/// sets 1, which shows the descending button instead, so each press flips which button is
	/// shown; AccessorySet then redraws the list.
	/// </summary>
	private void OnAscendingButtonOrderClickCallback()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		this.m_AccessoryEnvironmentVO.SetSortOrderMode(1);
		this.ShowAscendingDescendingButton();
		this.m_CharacterEquipAccessoryListCtrl.AccessorySet();
	}

	private void OnDescendingButtonOrderClickCallback()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		this.m_AccessoryEnvironmentVO.SetSortOrderMode(0);
		this.ShowAscendingDescendingButton();
		this.m_CharacterEquipAccessoryListCtrl.AccessorySet();
	}

	private void SortDialog_OnDecisionButtonCallback()
	{
		if (this.m_CharacterInfo_Common.clickLock)
		{
			return;
		}
		this.m_CharacterInfo_Common.clickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(0);
		// The list is redrawn before the close starts, using the environment values that the sort
		// dialog was opened with.
		this.m_CharacterEquipAccessoryListCtrl.AccessorySet();
		this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_SORT_DIALOG_CLOSE_INIT;
	}

	private void ShowAscendingDescendingButton()
	{
		int tabIndex = this.m_AccessoryEnvironmentVO.m_TabIndex;
		this.m_CharacterEquipAccessoryListCtrl.ascendingOrderButton.gameObject.SetActive(false);
		this.m_CharacterEquipAccessoryListCtrl.descendingOrderButton.gameObject.SetActive(false);
		// Both buttons are hidden first, then one is shown for the current tab's order: 0 shows
		// ascending and 1 shows descending. Any other value leaves both hidden.
		if (this.m_AccessoryEnvironmentVO.m_SortOrderMode[tabIndex] == 0)
		{
			this.m_CharacterEquipAccessoryListCtrl.ascendingOrderButton.gameObject.SetActive(true);
		}
		if (this.m_AccessoryEnvironmentVO.m_SortOrderMode[tabIndex] == 1)
		{
			this.m_CharacterEquipAccessoryListCtrl.descendingOrderButton.gameObject.SetActive(true);
		}
	}

	private void SortDialog_OnCloseButtonCallback()
	{
		if (this.m_CharacterInfo_Common.clickLock)
		{
			return;
		}
		this.m_CharacterInfo_Common.clickLock = true;
		SA.m_SoundManagerCtrl.PlayCommonSE(1);
		this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_SORT_DIALOG_CLOSE_INIT;
	}

	/// <summary>
	/// The decision data builds the uqid arrays for the given slot number. On the list screen the
	/// change dialog is closed before SetSlot; from the board the request goes straight out.
	/// </summary>
	private void SetAccessoryUqids(int releaseSlotNo = 0)
	{
		this.m_CharacterEquipDecisionData.SetAccessoryUqids(releaseSlotNo);
		if (this.m_CharacterInfo_Common.sceneMovemode == CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_EQUIP_TOP)
		{
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.CHARACTER_EQUIP_CHANGE_DIALOG_CLOSE_INIT;
		}
		else
		{
			this.m_CharacterInfo_Common.mode = CharacterInfo_Common.MODE.SET_SLOT_API_INIT;
		}
	}
}
