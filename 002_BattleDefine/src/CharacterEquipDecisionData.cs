/*
 * Holds the working state for a character's equipment-decision screen: the per-slot accessory
 * unique IDs being composed, a snapshot of the slot IDs before the change, the selected slot and
 * accessory, a pending swap ID and the kind of change. SetAutoEquipUqids and ReleaseAllEquipUqids
 * first copy every slot ID of SVO.on_view_chara into the previous list, then refill or empty the
 * working list. SetAccessoryUqids rebuilds the working list from the character's released slots,
 * applying the selected slot and any swap. IsSetSlot rejects any accessory already in the working
 * list, so the order in which slots are filled decides which accessory each one gets. The lists
 * are returned by reference, so callers read and change the same instances.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterEquipDecisionData : MonoBehaviour
{
	private AccessoryVO  m_SlotAccessoryVo = null; //! スロットを変更するなら、変更した装備のアクセサリー情報

	//---------------------------------------------------------------------
	/// @brief		スロットごとの装備ユニークID
	///				同じ装備を重複して選ばないための判定にも使用する
	//---------------------------------------------------------------------
	private List<long?> m_SlotAccessoryUqids = new List<long?>();

	//---------------------------------------------------------------------
	/// @brief	保存されている設定された前は何だったか
	///			主に装備を解除した時に使用する
	//---------------------------------------------------------------------
	private List<long?> m_PreSetAccessoryUqids = new List<long?>();

	//---------------------------------------------------------------------
	//!	外部から参照されている物
	//---------------------------------------------------------------------
	private CharaSlotVO m_SelectedSlotVo = new CharaSlotVO();		// 決定のスロット情報(保存したスロット番号を取っておく)
	/// <summary>
	/// SetAccessoryUqids puts this accessory's uqid into the selected slot unless that slot is the
	/// one being released.
	/// </summary>
	private AccessoryVO m_SelectedAccessoryVo = new AccessoryVO();	// 決定のアクセサリー情報
	/// <summary> 装備に対する変更の種類。 </summary>
	public enum EquipChangeAction
	{
		NONE = 0,	///< 初期値。
		SET,		///< 装着。
		REMOVE,		///< 選択したスロットの装着を解除する。
		ENTRUST,	///< 装着を交換する。
	}
	/// <summary>
	/// Inside this class only SetAccessoryUqids writes it: REMOVE when the selected slot is
	/// released, SET otherwise; no method here assigns ENTRUST.
	/// </summary>
	private EquipChangeAction m_EquipChangeFlg	= EquipChangeAction.NONE;	///< 装備関係の変更をする際の設置種類。

	//---------------------------------------------------------------------
	/// @brief	交換スロットの装備ユニークID。
	//---------------------------------------------------------------------
	private long? m_SwapAccessoryUqid	= null;

	public AccessoryVO slotAccessoryVo
	{
		get { return m_SlotAccessoryVo; }
		set { m_SlotAccessoryVo = value; }
	}

	/// <summary>
	/// Returns the live list with no setter, so the instance never changes and callers see every
	/// rebuild in place.
	/// </summary>
	public List<long?> slotAccessoryUqids
	{
		get { return m_SlotAccessoryUqids; }
	}

	public List<long?> preSetAccessoryUqids
	{
		get { return m_PreSetAccessoryUqids; }
	}

	public CharaSlotVO selectedSlotVo
	{
		get { return m_SelectedSlotVo; }
		set { m_SelectedSlotVo = value; }
	}

	public AccessoryVO selectedAccessoryVo
	{
		get { return m_SelectedAccessoryVo; }
		set { m_SelectedAccessoryVo = value; }
	}

	public EquipChangeAction equipChangeFlg
	{
		get { return m_EquipChangeFlg; }
		set { m_EquipChangeFlg = value; }
	}

	public long? swapAccessoryUqid
	{
		get { return m_SwapAccessoryUqid; }
		set { m_SwapAccessoryUqid = value; }
	}

	/// スロットを変更する為の合図（主にスロット操作部が使用）
	public void OnSlotClick(int a_slotNo)
	{
	}

	///	<summary>
	/// 
	/// 解放済みスロットの数だけ
	/// 自動で装備を行う
	/// 
	/// </summary>
	public void SetAutoEquipUqids()
	{
		// This is a reference to the player's own accessory list, so each Sort below reorders
		// SVO.accessory_list.accessory in place.
		List<AccessoryVO> accessoryVos = SVO.accessory_list.accessory;   // プレイヤーが持っているアクセサリーの参照

		// Snapshots every slot, including unreleased ones, before the working list is rebuilt.
		m_PreSetAccessoryUqids.Clear();
		for ( int i = 0; i < SVO.on_view_chara.slot.Count; ++i )
		{
			m_PreSetAccessoryUqids.Add(SVO.on_view_chara.slot[i].accessory_uqid);
		}

		m_SlotAccessoryUqids.Clear();

		long? skillUqid;
		skillUqid = null;

		// 装着可能枠の解放数だけ繰り返す
		for ( int i = 0; i < SVO.on_view_chara.GetReleasedSlotCount(); ++i )
		{
			// Reset per slot so an equipment slot with no candidate adds nothing to the list.
			long? equipUqid;
			equipUqid = null;
			// スロットの装備を入れ替える前からアクセサリーを持っていない場合はnullを格納する

			// スキル
			if ( SVO.on_view_chara.slot[i].type == "skl" )
			{
				// Skill slot: a first pass by power skips support skills, hidden-effect
				// accessories and zero power; a fallback pass by rarity uses only IsSetSlot; if
				// both fail, null is added so the slot still takes a list position.
				skillUqid = null;
				// アクセサリーの攻撃力の高い順に並び替え
				accessoryVos.Sort(OutGameUtility.SortAccessoryKindPower);
				for ( int j = 0; j < accessoryVos.Count; ++j )
				{
                    if (accessoryVos[j].is_support_skill)
                    {
                        continue;
                    }

					//--------------------------------------------------
					// 表示しない場合は除外。
					//--------------------------------------------------
					if ( accessoryVos[j].is_no_display_effect_value == true)
					{
						continue;
					}

					// The nonzero-power rule applies only to this pass; the rarity fallback below
					// accepts zero-power skills.
					if ( IsSetSlot(accessoryVos[j], "skl") && accessoryVos[j].current_power != 0 )
					{
						// 器種別にセット。
						skillUqid = accessoryVos[j].accessory_uqid;
						m_SlotAccessoryUqids.Add(skillUqid);
						break;
					}
				}

				if ( skillUqid == null )
				{
					accessoryVos.Sort(OutGameUtility.SortAccessoryKindRarity);  // レアリティが高い順に並び替え
					for ( int j = 0; j < accessoryVos.Count; ++j )
					{
						if ( IsSetSlot(accessoryVos[j], "skl") )
						{
							// 器種別にセット。
							skillUqid = accessoryVos[j].accessory_uqid;
							m_SlotAccessoryUqids.Add(skillUqid);
							break;
						}
					}

					if ( skillUqid == null )
					{
						// 器種別にセット。
						m_SlotAccessoryUqids.Add(skillUqid);
					}

				}
			}

			// 装備の場合の処理
			if ( SVO.on_view_chara.slot[i].type == "equ" )
			{
				// Equipment slot: takes the first "equ" accessory in this sort order with nonzero
				// attack; when none qualifies, nothing is added, which leaves the list shorter
				// than the released count.
				accessoryVos.Sort(OutGameUtility.SortAccessoryKindPowerEquipForAutoEquip);
				for ( int j = 0; j < accessoryVos.Count; ++j )
				{
					if ( IsSetSlot(accessoryVos[j], "equ") && accessoryVos[j].current_attack != 0 )
					{
						// 器種別にセット。
						equipUqid = accessoryVos[j].accessory_uqid;
						break;
					}
				}
			}

			// スキル枠ならこのループは終了
			if ( SVO.on_view_chara.slot[i].type == "skl" )
			{
				// Skill slots already added their entry above, so they skip the equipment append.
				continue;
			}

			//------------------------------------------------------------
			// 装備で対象があるなら置換する。
			//------------------------------------------------------------
			if ( SVO.on_view_chara.slot[i].type == "equ" && equipUqid != null )
			{
				m_SlotAccessoryUqids.Add(equipUqid);
			}
		}

		// skillUqid holds only the result of the last skill slot processed, and it shifts the
		// count by -1 when that result was null.
		int slotCorrect = (skillUqid != null ) ? 0 : -1;
		// Example: 4 released slots, a skill found, and 2 of 3 equipment slots filled gives
		// 4-3+0=1, so one more slot is filled by rarity. If the skill slot added null instead, the
		// result is 4-3-1=0. A negative result runs the loop zero times.
		int slotCount = SVO.on_view_chara.GetReleasedSlotCount() - m_SlotAccessoryUqids.Count + slotCorrect;
		//  スロット数が0以外なら
		if ( slotCount != 0 )
		{
			long? equipUqid;
			//  残りのスロット数だけ繰り返す
			for ( int i = 0; i < slotCount; ++i )
			{
				// スロットの装備を入れ替える前からアクセサリーを持っていない場合はnullを格納する
				equipUqid = null;
				// Re-sorted by rarity on each pass. IsSetSlot excludes IDs added on earlier
				// passes, so each pass picks the next candidate, and null is appended when none
				// remain.
				accessoryVos.Sort(OutGameUtility.SortAccessoryKindRarity);  // レアリティが高い順に並び替え
				for ( int j = 0; j < accessoryVos.Count; ++j )
				{
					if ( accessoryVos[j].m_accessory_mast_VO.accessory_type == "skl" )
					{
						continue;
					}
					if ( IsSetSlot(accessoryVos[j], "equ" ) )
					{
						// 装備にセット
						equipUqid = accessoryVos[j].accessory_uqid;
						break;
					}
				}
				m_SlotAccessoryUqids.Add(equipUqid);
			}
		}
	}

	// 現在の装備を退避し、スロットの装備リストを空にする
	public void ReleaseAllEquipUqids()
	{
		// Takes the same snapshot as SetAutoEquipUqids, then leaves every working slot empty.
		m_PreSetAccessoryUqids.Clear();
		for ( int i = 0; i < SVO.on_view_chara.slot.Count; ++i )
		{
			m_PreSetAccessoryUqids.Add(SVO.on_view_chara.slot[i].accessory_uqid);
		}

		m_SlotAccessoryUqids.Clear();
	}

	/// <summary>
	/// Filters in order: experience and rank-up sub types, a character-group mismatch, IDs already
	/// in the working list, and accessories locked in a continual battle room. Only then does it
	/// accept an accessory whose accessory_type equals the requested type.
	/// </summary>
	private bool IsSetSlot(AccessoryVO vo, string type) {
		// 以下ならはじく
		//  経験値用
		//  ランクアップ用
		if (
			vo.m_accessory_mast_VO.accessory_sub_type == "exp" ||
			vo.m_accessory_mast_VO.accessory_sub_type == "rnk"
		) {
			return false;
		}

		// 装備可能なキャラグループが指定されている場合
		if ( string.IsNullOrEmpty( vo.equip_chara_group_id ) == false ) {
			// 表示中キャラのグループ以外は不可.
			if ( vo.equip_chara_group_id != SVO.on_view_chara.chara_group_id ) {
				return false;
			}
		}

		// The x != null test keeps empty slots from matching an accessory whose uqid is null.
		if (m_SlotAccessoryUqids.Exists((x) => (x == vo.accessory_uqid && x != null)) == true)
		{//同じアクセサリーを同時に装備できないため、すでに装備されていれば次へ
			return false;
		}

        if (SVO.IsPlayingContinualBattle)
        {
            if (SVO.continual_battle_room.IsLockedAccessory(vo.accessory_uqid))
            {
                return false;
            }
        }

        if (vo.m_accessory_mast_VO.accessory_type == type)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// 設置スロットを作成しなおします
	/// </summary>
	/// <param name="releaseSlotNo">解除スロット番号</param>
	public void SetAccessoryUqids(int releaseSlotNo = 0)
	{
		// Slot numbers here are 1-based by position: the selected slot is matched against i+1,
		// while releaseSlotNo is matched against slot[i].no and defaults to 0.
		m_SlotAccessoryUqids.Clear();

		for (int i = 0; i < SVO.on_view_chara.GetReleasedSlotCount(); ++i)
		{
			// スロット設置前からアクセサリーを持っていない場合はnullを代入する
			long? uqid = SVO.on_view_chara.slot[i].accessory_uqid;

			// 選択したスロットの場合は表示を切り替える
			if (m_SelectedSlotVo.no == (i+1))
			{
				// Example: with the selected slot no 2, releaseSlotNo 2 empties index 1 and flags
				// REMOVE, while releaseSlotNo 0 puts the selected accessory there and flags SET.
				if (releaseSlotNo == SVO.on_view_chara.slot[i].no) {
					uqid = null;
					m_EquipChangeFlg = EquipChangeAction.REMOVE;
				} else {
					uqid = m_SelectedAccessoryVo.accessory_uqid;
					m_EquipChangeFlg = EquipChangeAction.SET;
				}
			}

			// 交換選択しているスロットの場合は次情報に表示を切り替える
			if (m_SwapAccessoryUqid != null && m_SelectedSlotVo.no != (i+1))
			{
				// The other slot holding the swap target gets the selected slot's previous
				// accessory_uqid, exchanging the two accessories.
				if (m_SwapAccessoryUqid == SVO.on_view_chara.slot[i].accessory_uqid)
				{
					uqid = m_SelectedSlotVo.accessory_uqid;
				}
			}

			// 0 は null 扱いで。
			if ( uqid == 0L ) {
				// Normalised so that an ID of 0 and null both mean an empty slot in the list.
				uqid = null;
			}

			// スロットの装備内容を詰め直す
			m_SlotAccessoryUqids.Add(uqid);
		}
	}
}
