/*
 * Orders and filters lists of AccessoryData for display. Sort and IgnoreSortKindSort reorder the
 * caller's list in place. When asked to, they first move every accessory whose master sub type is
 * "exp" or "rnk" into a side list, sort both lists with the same comparer, and then append the
 * side list so that group always ends up last. Each A_ comparer compares one primary key and then
 * falls back through fixed tie-breakers built from the COMPARE_ helpers, ending at accessory_uqid;
 * each D_ comparer negates its A_ partner. IsFilterTarget decides whether one accessory is hidden
 * by a list of flags, using five private checks that each read fixed indices of that list.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// アクセサリーソートメソッドクラス.
/// </summary>
public class AccessorySortMethods 
{
    /// <summary>
    /// ソートメソッドクラス.
    /// </summary>
    /// <param name="a_AccessoryData"></param>
    /// <param name="a_SortKind"></param>
    /// <param name="a_SortOrderMode"></param>
    public static void Sort(List<AccessoryData> a_AccessoryData, int a_SortKind, int a_SortOrderMode, bool isNeedDistinguishForExpAccessory = false)
	{
		// Sort changes a_AccessoryData in place and returns nothing. This side list collects the
		// exp/rnk accessories; it stays empty when isNeedDistinguishForExpAccessory is false, so
		// sorting it then does nothing and the final append is skipped.
		List<AccessoryData> _tmpList = new List<AccessoryData>();

        // 「exp」 = コロッケ or 「rnk」 = 美味しそうなコロッケ は昇順降順関係無く一番下に表示するため別で分割する
        // 逆に「Thanks」や「Present」などでは分割不要
        if (isNeedDistinguishForExpAccessory)
        {
            // Walks forward, so the side list keeps the split items in their original relative
            // order until it is sorted. Each element's AccessoryVo and m_accessory_mast_VO are
            // dereferenced here, so an entry with either missing throws NullReferenceException.
            for (int i = 0; i < a_AccessoryData.Count; ++i)
            {
                // 経験値が高いアクセサリーの場合は新しい配列に入れる.
                if (a_AccessoryData[i].AccessoryVo.m_accessory_mast_VO.accessory_sub_type == "exp" ||
                    a_AccessoryData[i].AccessoryVo.m_accessory_mast_VO.accessory_sub_type == "rnk")
                {
                    // 経験値が高いアクセサリーの場合は新しい配列に入れる.
                    AccessoryData obj = new AccessoryData();
                    obj = a_AccessoryData[i];
                    // The same reference is added, so the element sits in both lists until
                    // RemoveAll below drops it from the caller's list.
                    _tmpList.Add(obj);
                }
            }
            // ここで経験値が高いアクセサリー以外のアイテムから消す.
            a_AccessoryData.RemoveAll((AccessoryData data) =>
            {
                // This predicate is exactly the loop's test, so each element copied to _tmpList is
                // removed here and no other element is; the caller's list is left with only the
                // non exp/rnk items.
                return data.AccessoryVo.m_accessory_mast_VO.accessory_sub_type == "exp" ||
                       data.AccessoryVo.m_accessory_mast_VO.accessory_sub_type == "rnk";

            });
        }

		// 昇順でソート.
		if (a_SortOrderMode == 0)
		{
			// Ascending branch. Only the block whose number equals a_SortKind runs, and kind 10
			// (total power) is checked out of numeric order. A kind outside 0 to 10 sorts neither
			// list, but with the split flag set the exp/rnk items are still moved to the end.
			if (a_SortKind == 0) 
			{
				// Kind 0 orders by level, then rarity, limit_over, accessory id, get time and
				// uqid. List.Sort is not stable, so only the uqid step keeps accessories with
				// equal earlier keys in a repeatable order, and only when their uqids differ.
				a_AccessoryData.Sort(A_SORT_KIND_ACCESSORY_LEVEL);
	            // The side list uses the same comparer, so the exp/rnk group follows the same key
	            // and direction as the rest even though it is appended last.
	            _tmpList.Sort(A_SORT_KIND_ACCESSORY_LEVEL);
			}
			if (a_SortKind == 1) 
			{
				// Kind 1 puts limit_over first (read through COMPARE_RANK), then level, rarity,
				// accessory id, get time and uqid.
				a_AccessoryData.Sort(A_SORT_KIND_LIMIT_BREAK);
	            _tmpList.Sort(A_SORT_KIND_LIMIT_BREAK);
			}
			if (a_SortKind == 2)
			{
				// Kind 2 puts rarity first, then level, limit_over, accessory id, get time and
				// uqid.
				a_AccessoryData.Sort(A_SORT_KIND_RARITY);
				_tmpList.Sort(A_SORT_KIND_RARITY);
			}
			if (a_SortKind == 3)
			{
				// Kind 3 compares current_power and counts it as 0 for accessories flagged
				// is_no_display_effect_value.
				a_AccessoryData.Sort(A_SORT_KIND_POW);
				_tmpList.Sort(A_SORT_KIND_POW);
			}
			if (a_SortKind == 4)
			{
				// Kind 4 compares current_hp before the shared level, rarity, limit_over, id, get
				// time and uqid tie-breakers.
				a_AccessoryData.Sort(A_SORT_KIND_HP);
				_tmpList.Sort(A_SORT_KIND_HP);
			}
			if (a_SortKind == 5) 
			{
				// Kind 5 compares current_attack, a different value from the skill power used by
				// kind 3.
				a_AccessoryData.Sort(A_SORT_KIND_POWER);
				_tmpList.Sort(A_SORT_KIND_POWER);
			}
			if (a_SortKind == 6) 
			{
				// Kind 6 compares current_defense first.
				a_AccessoryData.Sort(A_SORT_KIND_DEFENCE);
				_tmpList.Sort(A_SORT_KIND_DEFENCE);
			}
			if(a_SortKind == 10)
			{
				// Kind 10 compares current_total first.
				a_AccessoryData.Sort(A_SORT_KIND_TOTAL_POWER);
				_tmpList.Sort(A_SORT_KIND_TOTAL_POWER);
			}
			if (a_SortKind == 7)
			{
				// Kind 7 compares current_critical first.
				a_AccessoryData.Sort(A_SORT_KIND_CRITICAL);
        		_tmpList.Sort(A_SORT_KIND_CRITICAL);
			}
			if (a_SortKind == 8)
			{
				// Kind 8 compares current_cooltime first, so in this branch the shortest cool time
				// comes first.
				a_AccessoryData.Sort(A_SORT_KIND_COOL_TIME);
				_tmpList.Sort(A_SORT_KIND_COOL_TIME);
			}
			if (a_SortKind == 9)
			{
				// Kind 9 puts get_time first; its chain has no second get-time step further down.
				a_AccessoryData.Sort(A_SORT_KIND_GET_ORDER);
				_tmpList.Sort(A_SORT_KIND_GET_ORDER);
			}
		}

		// 降順でソート.
		else if (a_SortOrderMode == 1)
		{
			// Descending branch. The kind numbers map to the D_ comparers, which negate the whole
			// ascending chain, so the tie-breakers reverse as well. Any a_SortOrderMode other than
			// 0 or 1 leaves both lists in their current order.
			if (a_SortKind == 0)
			{
				// Example: for levels 3 and 5, A_SORT_KIND_ACCESSORY_LEVEL returns -1 and the D_
				// form returns 1, so the level 5 accessory sorts before the level 3 one.
				a_AccessoryData.Sort(D_SORT_KIND_ACCESSORY_LEVEL);
                _tmpList.Sort(D_SORT_KIND_ACCESSORY_LEVEL);
            }
            if (a_SortKind == 1)
            {
                a_AccessoryData.Sort(D_SORT_KIND_LIMIT_BREAK);
                _tmpList.Sort(D_SORT_KIND_LIMIT_BREAK);
            }
            if (a_SortKind == 2)
			{
				a_AccessoryData.Sort(D_SORT_KIND_RARITY);
				_tmpList.Sort(D_SORT_KIND_RARITY);
			}
			if (a_SortKind == 3)
			{
				a_AccessoryData.Sort(D_SORT_KIND_POW);
				_tmpList.Sort(D_SORT_KIND_POW);
			}
			if (a_SortKind == 4)
			{
				a_AccessoryData.Sort(D_SORT_KIND_HP);
				_tmpList.Sort(D_SORT_KIND_HP);
			}
			if (a_SortKind == 5)
			{
				a_AccessoryData.Sort(D_SORT_KIND_POWER);
				_tmpList.Sort(D_SORT_KIND_POWER);
			}
			if (a_SortKind == 6)
			{
				a_AccessoryData.Sort(D_SORT_KIND_DEFENCE);
				_tmpList.Sort(D_SORT_KIND_DEFENCE);
			}
			if(a_SortKind == 10)
			{
				// Kind 10 again maps to total power, matching the ascending branch.
				a_AccessoryData.Sort(D_SORT_KIND_TOTAL_POWER);
				_tmpList.Sort(D_SORT_KIND_TOTAL_POWER);
			}
			if (a_SortKind == 7)
			{
				a_AccessoryData.Sort(D_SORT_KIND_CRITICAL);
                _tmpList.Sort(D_SORT_KIND_CRITICAL);
            }
            if (a_SortKind == 8)
			{
				a_AccessoryData.Sort(D_SORT_KIND_COOL_TIME);
				_tmpList.Sort(D_SORT_KIND_COOL_TIME);
			}
			if (a_SortKind == 9)
			{
				a_AccessoryData.Sort(D_SORT_KIND_GET_ORDER);
				_tmpList.Sort(D_SORT_KIND_GET_ORDER);
			}
		}

        // The append runs after both sorts, so the exp/rnk group is last in either direction.
        // Example: a descending level sort of [lv10 exp, lv5, lv8] gives [lv8, lv5, lv10 exp].
        if (isNeedDistinguishForExpAccessory)
        {
            a_AccessoryData.AddRange(_tmpList);
        }
    }

    /// <summary>
    /// ソート順を意識しないソート
    /// </summary>
    public static void IgnoreSortKindSort(List<AccessoryData> a_AccessoryData, int a_SortOrder, bool isNeedDistinguishForExpAccessory)
	{
		// Follows the same split, sort and append flow as Sort, but uses one fixed comparer chain
		// instead of a chosen sort kind. The side list stays empty unless
		// isNeedDistinguishForExpAccessory is set.
		List<AccessoryData> _tmpList = new List<AccessoryData>();
		if(isNeedDistinguishForExpAccessory)
		{
			for (int i = 0; i < a_AccessoryData.Count; ++i)
			{
				// 経験値が高いアクセサリーの場合は新しい配列に入れる.
				if (a_AccessoryData[i].AccessoryVo.m_accessory_mast_VO.accessory_sub_type == "exp" || 
					a_AccessoryData[i].AccessoryVo.m_accessory_mast_VO.accessory_sub_type == "rnk")
				{
					// 経験値が高いアクセサリーの場合は新しい配列に入れる.
					AccessoryData _obj = new AccessoryData();
					_obj = a_AccessoryData[i];
					// Adds the shared reference; RemoveAll below then drops the same elements from
					// the caller's list with the identical sub type test.
					_tmpList.Add(_obj);
				}
			}

			// ここで経験値が高いアクセサリー以外のアイテムから消す.
			a_AccessoryData.RemoveAll((AccessoryData data) => { return data.AccessoryVo.m_accessory_mast_VO.accessory_sub_type == "exp" ||
                                                                       data.AccessoryVo.m_accessory_mast_VO.accessory_sub_type == "rnk"; });
		}
		
        // Only 0 means ascending here. Every other value picks the descending comparer, whereas
        // Sort leaves the lists unsorted for modes other than 0 and 1.
        if(a_SortOrder == 0)
        {
            // SORT_BY_IGNORE_SORT_KIND orders by rarity, limit_over, accessory id, get time, uqid
            // and finally PresentId; level takes no part.
            a_AccessoryData.Sort(SORT_BY_IGNORE_SORT_KIND);
            _tmpList.Sort(SORT_BY_IGNORE_SORT_KIND);
        }
        else
        {
            a_AccessoryData.Sort(D_SORT_BY_IGNORE_SORT_KIND);
            _tmpList.Sort(D_SORT_BY_IGNORE_SORT_KIND);
        }
		
        if(isNeedDistinguishForExpAccessory)
        {
            // Appended after sorting, so the exp/rnk group ends up last in whichever direction was
            // used.
            a_AccessoryData.AddRange(_tmpList);
        }
	}

    /// <summary>
    /// 絞り込み抽出対象判定処理
    /// 絞り込みに有効になっている項目をチェック
    /// </summary>
    /// <returns><c>true</c>, if filter target was ised, <c>false</c> otherwise.</returns>
    /// <param name="a_AccessoryData">A accessory data.</param>
    /// <param name="a_FilterKind">A filter kind.</param>
    public static bool IsFilterTarget(AccessoryData a_AccessoryData, List<bool> a_FilterKind, bool isUseMaterialFilter)
    {
        // A true result means the accessory is filtered out. All the checks are assigned before
        // they are combined, so every index they need is read even when an earlier check already
        // excludes the item. For an accessory whose type is neither "skl" nor "equ", a_FilterKind
        // must have at least 18 entries, or 19 with the material filter, or an
        // ArgumentOutOfRangeException is thrown.
        bool isIngoreRarity              = IsFilterTargetRarity(a_AccessoryData, a_FilterKind);                 // レア度で除外
        bool isIgnoreElement             = IsFilterTargetElement(a_AccessoryData, a_FilterKind);                // 属性で除外
        bool isIgnoreKago                = IsFilterTargetKago(a_AccessoryData, a_FilterKind);                   // 加護で除外
        bool isIgnoreSkillType           = IsFilterTargetSkillType(a_AccessoryData, a_FilterKind);              // スキルタイプで除外
        // The material check runs only when isUseMaterialFilter is true; otherwise it never
        // excludes anything.
        bool isIgnoreMaterial            = isUseMaterialFilter == true? IsFilterTargetMaterial(a_AccessoryData, a_FilterKind) : false;           // 素材で除外

        // 一つでも除外に引っかかったモノは表示しない
        if (isIngoreRarity || isIgnoreElement || isIgnoreKago || isIgnoreSkillType || isIgnoreMaterial)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// 絞り込み抽出対象判定処理
    /// レア度で絞り込みに引っかかるかをチェック
    /// </summary>
    /// <param name="a_AccessoryData">A accessory data.</param>
    /// <param name="a_FilterKind">A filter kind.</param>
    private static bool IsFilterTargetRarity(AccessoryData a_AccessoryData, List<bool> a_FilterKind)
    {
        // Returns false (keep) as soon as an enabled flag among indices 2 to 5 matches the master
        // rarity; otherwise it falls through to true. With none of those four flags set, or for a
        // rarity other than ONE to FOUR, the accessory therefore counts as excluded. Example: with
        // flags 2 and 4 set, a TWO accessory returns true and a THREE returns false.
        if (a_FilterKind[2])
        {
            // ★ 1
            if (a_AccessoryData.AccessoryVo.m_accessory_mast_VO.rarity == (uint)AccessoryRarityType.ONE)
            {
                return false;
            }
        }
        if (a_FilterKind[3])
        {
            // ★ 2
            if (a_AccessoryData.AccessoryVo.m_accessory_mast_VO.rarity == (uint)AccessoryRarityType.TWO)
            {
                return false;
            }
        }
        if (a_FilterKind[4])
        {
            // ★ 3
            if (a_AccessoryData.AccessoryVo.m_accessory_mast_VO.rarity == (uint)AccessoryRarityType.THREE)
            {
                return false;
            }
        }
        if (a_FilterKind[5])
        {
            // ★ 4
            if (a_AccessoryData.AccessoryVo.m_accessory_mast_VO.rarity == (uint)AccessoryRarityType.FOUR)
            {
                return false;
            }
        }
        //★5(SSR)は絞り込みから除外

        return true;
    }

    /// <summary>
    /// 絞り込み抽出対象判定処理
    ///
    /// 属性で絞り込みに引っかかるかをチェック
    /// </summary>
    /// <param name="a_AccessoryData">A accessory data.</param>
    /// <param name="a_FilterKind">A filter kind.</param>
    private static bool IsFilterTargetElement(AccessoryData a_AccessoryData, List<bool> a_FilterKind)
    {
        // チケットは属性判定対象外
        if (a_AccessoryData.AccessoryVo.m_accessory_mast_VO.accessory_type == "skl")
        {
            // Accessories of type "skl" return false here, so the element flags never hide them.
            return false;
        }

        // Indices 6 to 12 are fire, water, earth, wind, light, dark and none, matched against the
        // master element_type. The item is kept if any enabled flag matches, and is excluded
        // (true) otherwise, including when all seven flags are off.
        if (a_FilterKind[6])
        {
            // 火
            if (a_AccessoryData.AccessoryVo.m_accessory_mast_VO.element_type == (uint)AccessoryElementType.FIRE)
            {
                return false;
            }
        }
        if (a_FilterKind[7])
        {
            // 水
            if (a_AccessoryData.AccessoryVo.m_accessory_mast_VO.element_type == (uint)AccessoryElementType.WATER)
            {
                return false;
            }
        }
        if (a_FilterKind[8])
        {
            // 地
            if (a_AccessoryData.AccessoryVo.m_accessory_mast_VO.element_type == (uint)AccessoryElementType.EARTH)
            {
                return false;
            }
        }
        if (a_FilterKind[9])
        {
            // 風
            if (a_AccessoryData.AccessoryVo.m_accessory_mast_VO.element_type == (uint)AccessoryElementType.WIND)
            {
                return false;
            }
        }
        if (a_FilterKind[10])
        {
            // 光
            if (a_AccessoryData.AccessoryVo.m_accessory_mast_VO.element_type == (uint)AccessoryElementType.LIGHT)
            {
                return false;
            }
        }
        if (a_FilterKind[11])
        {
            // 闇
            if (a_AccessoryData.AccessoryVo.m_accessory_mast_VO.element_type == (uint)AccessoryElementType.DARK)
            {
                return false;
            }
        }
        if (a_FilterKind[12])
        {
            // 無
            if (a_AccessoryData.AccessoryVo.m_accessory_mast_VO.element_type == (uint)AccessoryElementType.NONE)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 絞り込み抽出対象判定処理.
    /// 加護(パッシブ効果)の有無で絞り込みに引っかかるかをチェック
    /// </summary>
    /// <param name="a_AccessoryData">A accessory data.</param>
    /// <param name="a_FilterKind">A filter kind.</param>
    private static bool IsFilterTargetKago(AccessoryData a_AccessoryData, List<bool> a_FilterKind)
    {
        // チケットは加護判定対象外
        if (a_AccessoryData.AccessoryVo.m_accessory_mast_VO.accessory_type == "skl")
        {
            // Type "skl" is exempt from the passive-buff flags as well.
            return false;
        }

        // Index 14 keeps accessories that HasPassiveBuff reports true for, and index 15 keeps
        // those it reports false for. With both set every accessory is kept; with neither set
        // every non "skl" accessory is excluded.
        if (a_FilterKind[14])
        {
            // 加護あり
            if (a_AccessoryData.AccessoryVo.HasPassiveBuff())
            {
                return false;
            }
        }
        if (a_FilterKind[15])
        {
            // 加護なし
            if (!a_AccessoryData.AccessoryVo.HasPassiveBuff())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 絞り込み抽出対象判定処理.
    /// スキルタイプで絞り込みに引っかかるかをチェック
    /// </summary>
    /// <param name="a_AccessoryData">A accessory data.</param>
    /// <param name="a_FilterKind">A filter kind.</param>
    private static bool IsFilterTargetSkillType(AccessoryData a_AccessoryData, List<bool> a_FilterKind)
    {
        // 装備は対象外
        if (a_AccessoryData.AccessoryVo.m_accessory_mast_VO.accessory_type == "equ")
        {
            // Type "equ" is exempt; every other type goes through the skill flags.
            return false;
        }

        // 攻撃スキルで絞り込みではじく
        if (a_FilterKind[16])
        {
            // Index 16 keeps attack skills and 17 keeps support skills. An accessory with neither
            // is_attack_skill nor is_support_skill set, or any accessory when both flags are off,
            // falls through to true and is excluded.
            if (a_AccessoryData.AccessoryVo.is_attack_skill)
            {
                return false;
            }
        }
        // 補助スキルで絞り込みではじく
        if (a_FilterKind[17])
        {
            if (a_AccessoryData.AccessoryVo.is_support_skill)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 絞り込み抽出対象判定処理.
    /// 素材一括置き換えで絞り込みに引っかかるかをチェック
    /// </summary>
    /// <param name="a_AccessoryData">A accessory data.</param>
    /// <param name="a_FilterKind">A filter kind.</param>
    private static bool IsFilterTargetMaterial(AccessoryData a_AccessoryData, List<bool> a_FilterKind)
    {
        // アクセサリーがレベル MIN じゃない
        if (a_FilterKind[0])
        {
            // Unlike the other checks, this one defaults to false: each enabled flag excludes the
            // accessory when its own condition fails. Index 0 excludes any level other than
            // NORMAL_LEVEL.
            if (a_AccessoryData.AccessoryVo.level != (int)AccessorVoDefines.NORMAL_LEVEL)
            {
                return true;
            }
        }

        // 限界を越えているアイテム
        if (a_FilterKind[1])
        {
            // Index 1 excludes any accessory whose limit_over is above None.
            if (a_AccessoryData.AccessoryVo.limit_over > (uint)AccessoryLimitOver.None)
            {
                return true;
            }
        }
        
        // 経験値UP
        if (a_FilterKind[13])
        {
            // Index 13 excludes everything whose sub type is not "exp".
            if (a_AccessoryData.AccessoryVo.m_accessory_mast_VO.accessory_sub_type != "exp")
            {
                return true;
            }
        }
        
        // 限界超えコロッケ
        if (a_FilterKind[18])
        {
            // Index 18 excludes everything whose sub type is not "rnk". With 13 and 18 both set no
            // accessory passes, since the sub type cannot equal both strings.
            if (a_AccessoryData.AccessoryVo.m_accessory_mast_VO.accessory_sub_type != "rnk")
            {
                return true;
            }
        }

        // No enabled flag excluded the accessory, so the material filter keeps it.
        return false;
    }

    /// <summary>
    /// Orders by the accessory_id string and falls back to ascending get time for equal ids; this
    /// chain has no uqid step.
    /// </summary>
    public static int A_SORT_KIND_ACCESSORY_ID(AccessoryData a, AccessoryData b)
    {
        int _sortResult = COMPARE_ACCESSORY_ID(a, b);
        if (_sortResult != 0) return _sortResult;

        //比較対象アクセサリーIDが同じ場合
        return COMPARE_GET_ORDER(a, b, true);
    }

    public static int D_SORT_KIND_ACCESSORY_ID(AccessoryData a, AccessoryData b)
    {
        // Negation reverses both the id order and the get-time fallback.
        return A_SORT_KIND_ACCESSORY_ID(a, b) * -1;
    }

    public static int COMPARE_ACCESSORY_ID(AccessoryData a, AccessoryData b, bool isASC = true)
    {
        // The two-argument string.Compare is culture-sensitive and ranks null before any string.
        // Callers rely only on the sign of the result.
        int _sortResult = string.Compare(a.AccessoryVo.accessory_id, b.AccessoryVo.accessory_id);

        // isASC false flips the sign. Every call in this class uses the ascending default, and
        // descending order comes from negating a whole chain instead.
        if (!isASC)
        {
            _sortResult *= -1;
        }

        return _sortResult;
    }

    /// <summary>
    /// アクセサリーのUQIDで昇順ソートする関数
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int A_SORT_KIND_ACCESSORY_UQID(AccessoryData a, AccessoryData b)
    {
        // Compares accessory_uqid alone, with no further tie-break.
        return COMPARE_UQID(a, b);
    }

    /// <summary>
    /// アクセサリーのUQIDで降順ソートする関数
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int D_SORT_KIND_ACCESSORY_UQID(AccessoryData a, AccessoryData b)
    {
        // Negation gives larger uqids first.
        return A_SORT_KIND_ACCESSORY_UQID(a, b) * -1;
    }
    /// <summary>
    /// アクセサリーのUQIDを比較する関数
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int COMPARE_UQID(AccessoryData a, AccessoryData b, bool isASC = true)
    {
        int _sortResult = 0;

        // Returns 1, -1 or 0 by comparison rather than by subtracting the ids, so the result
        // cannot overflow whatever the values are.
        if (a.AccessoryVo.accessory_uqid > b.AccessoryVo.accessory_uqid)
        {
            _sortResult = 1;
        }
        else if (a.AccessoryVo.accessory_uqid < b.AccessoryVo.accessory_uqid)
        {
            _sortResult = -1;
        }

        if (!isASC)
        {
            _sortResult *= -1;
        }

        return _sortResult;
    }

    #region ■ソート関数


    /// <summary>
    /// レベル 昇順
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int A_SORT_KIND_ACCESSORY_LEVEL(AccessoryData a, AccessoryData b)
    {
        // All six keys are computed on every call, though only the first non-zero one is returned.
        // The order is level, rarity, limit_over, accessory id, get time, then uqid.
        int _sortResult             = 0;
        int _sortResultLevel        = COMPARE_LEVEL(a, b);
        int _sortResultRarity       = COMPARE_RARITY(a, b);
        int _sortResultRank         = COMPARE_RANK(a, b);
        int _sortResultAccessoryId  = COMPARE_ACCESSORY_ID(a, b);
        int _sortResultGetOrder     = COMPARE_GET_ORDER(a, b);
        int _sortResultUqid         = COMPARE_UQID(a, b);

        // Example: two level 5 accessories with rarities 3 and 4 tie here; rarity then gives -1,
        // so the rarity 3 one sorts first.
        _sortResult = _sortResultLevel;
        if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultRarity;
        if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultRank;
        if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultAccessoryId;
        if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultGetOrder;
        if (_sortResult != 0) return _sortResult;

        // レベル＋レア度＋アクセサリーID＋獲得順じゃ同じ場合
        _sortResult = _sortResultUqid;

        // Returns 0 only when every key, accessory_uqid included, is equal.
        return _sortResult;
    }
    /// <summary>
    /// レベル 降順
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int D_SORT_KIND_ACCESSORY_LEVEL(AccessoryData a, AccessoryData b)
    {
        // Negation mirrors the whole chain, so accessories tied on level are also broken by higher
        // rarity first.
        return A_SORT_KIND_ACCESSORY_LEVEL(a, b) * -1;
    }
    /// <summary>
    /// レベルを比較する
    /// </summary>
    public static int COMPARE_LEVEL(AccessoryData a, AccessoryData b, bool isASC = true)
    {
        int _sortResult = 0;

        // A plain three-way comparison of AccessoryVo.level.
        if (a.AccessoryVo.level > b.AccessoryVo.level)
        {
            _sortResult = 1;
        }
        else if (a.AccessoryVo.level < b.AccessoryVo.level)
        {
            _sortResult = -1;
        }

        if (!isASC)
        {
            _sortResult *= -1;
        }

        return _sortResult;
    }

    /// <summary>
    /// 限界突破 昇順
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int A_SORT_KIND_LIMIT_BREAK(AccessoryData a, AccessoryData b)
    {
        int _sortResult             = 0;
        int _sortResultRank         = COMPARE_RANK(a, b);
        int _sortResultLevel        = COMPARE_LEVEL(a, b);
        int _sortResultRarity       = COMPARE_RARITY(a, b);
        int _sortResultAccessoryId  = COMPARE_ACCESSORY_ID(a, b);
        int _sortResultGetOrder     = COMPARE_GET_ORDER(a, b);
        int _sortResultUqid         = COMPARE_UQID(a, b);

        // The same keys as the level sort, with limit_over moved to the front ahead of level.
        _sortResult = _sortResultRank;
        if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultLevel;
        if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultRarity;
        if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultAccessoryId;
        if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultGetOrder;
        if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultUqid;

        return _sortResult;
    }

    /// <summary>
    /// 限界突破 降順
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int D_SORT_KIND_LIMIT_BREAK(AccessoryData a, AccessoryData b)
    {
        return A_SORT_KIND_LIMIT_BREAK(a, b) * -1;
    }
    /// <summary>
    /// ランクを比較する
    /// </summary>
    public static int COMPARE_RANK(AccessoryData a, AccessoryData b, bool isASC = true)
    {
        int _sortResult = 0;

        // Reads limit_over, the same field the material filter compares against
        // AccessoryLimitOver.None.
        if (a.AccessoryVo.limit_over > b.AccessoryVo.limit_over)
        {
            _sortResult = 1;
        }
        else if (a.AccessoryVo.limit_over < b.AccessoryVo.limit_over)
        {
            _sortResult = -1;
        }

        if (!isASC)
        {
            _sortResult *= -1;
        }

        return _sortResult;
    }

    /// <summary>
    /// レア度 昇順
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int A_SORT_KIND_RARITY(AccessoryData a, AccessoryData b)
	{
		int _sortResult                 = 0;
		int _sortResultRarity           = COMPARE_RARITY(a, b);
		int _sortResultLevel            = COMPARE_LEVEL(a, b);
		int _sortResultRank             = COMPARE_RANK(a, b);
		int _sortResultAccessoryId      = COMPARE_ACCESSORY_ID(a, b);
		int _sortResultGetOrder         = COMPARE_GET_ORDER(a, b);
        int _sortResultUqid             = COMPARE_UQID(a, b);

		// Example: for equal rarity with levels 2 and 7, rarity gives 0 and level gives -1, so the
		// level 2 accessory comes first.
		_sortResult = _sortResultRarity;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultLevel;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultRank;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultAccessoryId;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultGetOrder;
		if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultUqid;

        return _sortResult;
	}

    /// <summary>
    /// レア度 降順
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int D_SORT_KIND_RARITY(AccessoryData a, AccessoryData b)
    {
        return A_SORT_KIND_RARITY(a, b)  * -1;
    }
    /// <summary>
    /// レア度を比較する
    /// </summary>
    public static int COMPARE_RARITY(AccessoryData a, AccessoryData b, bool isASC = true)
    {
        int _sortResult = 0;

        // Reads rarity from the master data object rather than from AccessoryVo itself, as the
        // rarity filter does.
        if (a.AccessoryVo.m_accessory_mast_VO.rarity > b.AccessoryVo.m_accessory_mast_VO.rarity)
        {
            _sortResult = 1;
        }
        else if (a.AccessoryVo.m_accessory_mast_VO.rarity < b.AccessoryVo.m_accessory_mast_VO.rarity)
        {
            _sortResult = -1;
        }

        if (!isASC)
        {
            _sortResult *= -1;
        }

        return _sortResult;
    }

    /// <summary>
    /// 技攻撃力 昇順
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int A_SORT_KIND_POW(AccessoryData a, AccessoryData b)
	{
		int _sortResult                 = 0;
		int _sortResultPow              = COMPARE_SKILL_POWER(a, b);
		int _sortResultLevel            = COMPARE_LEVEL(a, b);
		int _sortResultRarity           = COMPARE_RARITY(a, b);
		int _sortResultRank             = COMPARE_RANK(a, b);
		int _sortResultAccessoryId      = COMPARE_ACCESSORY_ID(a, b);
		int _sortResultGetOrder         = COMPARE_GET_ORDER(a, b);
        int _sortResultUqid             = COMPARE_UQID(a, b);

		// Skill power leads; accessories with the same shown power fall back to level, rarity,
		// limit_over, id, get time and uqid.
		_sortResult = _sortResultPow;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultLevel;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultRarity;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultRank;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultAccessoryId;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultGetOrder;
		if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultUqid;

        return _sortResult;
    }

	/// <summary>
	/// 技攻撃力 降順
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	public static int D_SORT_KIND_POW(AccessoryData a, AccessoryData b)
	{
		return A_SORT_KIND_POW(a, b) * -1;
	}
	/// <summary>
	/// 技攻撃力を比較する
	/// </summary>
	public static int COMPARE_SKILL_POWER(AccessoryData a, AccessoryData b, bool isASC = true)
    {
        int _sortResult = 0;


        // Accessories flagged is_no_display_effect_value count as power 0 whatever current_power
        // holds. Example: a hidden with 500 against b with 100 compares 0 with 100 and returns -1,
        // so a sorts first in ascending order.
        int _aPow = a.AccessoryVo.is_no_display_effect_value ? 0 : a.AccessoryVo.current_power;
        int _bPow = b.AccessoryVo.is_no_display_effect_value ? 0 : b.AccessoryVo.current_power;

        if (_aPow > _bPow)
        {
            _sortResult = 1;
        }
        else if (_aPow < _bPow)
        {
            _sortResult = -1;
        }

        if (!isASC)
        {
            _sortResult *= -1;
        }

        return _sortResult;
    }

	/// <summary>
	/// HP 昇順
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	public static int A_SORT_KIND_HP(AccessoryData a, AccessoryData b)
	{
		int _sortResult                 = 0;
		int _sortResultHp               = COMPARE_HP(a, b);
		int _sortResultLevel            = COMPARE_LEVEL(a, b);
		int _sortResultRarity           = COMPARE_RARITY(a, b);
		int _sortResultRank             = COMPARE_RANK(a, b);
		int _sortResultAccessoryId      = COMPARE_ACCESSORY_ID(a, b);
		int _sortResultGetOrder         = COMPARE_GET_ORDER(a, b);
        int _sortResultUqid             = COMPARE_UQID(a, b);

		// HP leads, followed by the same six tie-breakers used by the other stat sorts.
		_sortResult = _sortResultHp;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultLevel;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultRarity;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultRank;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultAccessoryId;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultGetOrder;
		if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultUqid;

        return _sortResult;
	}
	/// <summary>
	/// HP 降順
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	public static int D_SORT_KIND_HP(AccessoryData a, AccessoryData b)
	{
		return A_SORT_KIND_HP(a, b) * -1;
	}
	/// <summary>
	/// HPを比較する
	/// </summary>
	public static int COMPARE_HP(AccessoryData a, AccessoryData b, bool isASC = true)
    {
        int _sortResult = 0;

        // A three-way comparison of current_hp.
        if (a.AccessoryVo.current_hp > b.AccessoryVo.current_hp)
        {
            _sortResult = 1;
        }
        else if (a.AccessoryVo.current_hp < b.AccessoryVo.current_hp)
        {
            _sortResult = -1;
        }

        if (!isASC)
        {
            _sortResult *= -1;
        }

        return _sortResult;
    }

    /// <summary>
    /// 攻撃力 昇順
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int A_SORT_KIND_POWER(AccessoryData a, AccessoryData b)
	{
		int _sortResult                 = 0;
		int _sortResultPower            = COMPARE_EQUIP_POWER(a, b);
		int _sortResultLevel            = COMPARE_LEVEL(a, b);
		int _sortResultRarity           = COMPARE_RARITY(a, b);
		int _sortResultRank             = COMPARE_RANK(a, b);
		int _sortResultAccessoryId      = COMPARE_ACCESSORY_ID(a, b);
		int _sortResultGetOrder         = COMPARE_GET_ORDER(a, b);
        int _sortResultUqid             = COMPARE_UQID(a, b);

		// current_attack leads; this differs from kind 3, which uses current_power.
		_sortResult = _sortResultPower;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultLevel;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultRarity;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultRank;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultAccessoryId;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultGetOrder;
		if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultUqid;

        return _sortResult;
	}
	/// <summary>
	/// 攻撃力 降順
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	public static int D_SORT_KIND_POWER(AccessoryData a, AccessoryData b)
	{
		return A_SORT_KIND_POWER(a, b) * -1;
	}
	/// <summary>
	/// 攻撃力を比較する
	/// </summary>
	public static int COMPARE_EQUIP_POWER(AccessoryData a, AccessoryData b, bool isASC = true)
    {
        int _sortResult = 0;

        // Compares current_attack with no hidden-value handling, unlike COMPARE_SKILL_POWER.
        if (a.AccessoryVo.current_attack > b.AccessoryVo.current_attack)
        {
            _sortResult = 1;
        }
        else if (a.AccessoryVo.current_attack < b.AccessoryVo.current_attack)
        {
            _sortResult = -1;
        }

        if (!isASC)
        {
            _sortResult *= -1;
        }

        return _sortResult;
    }

	/// <summary>
	/// 防御力 昇順
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	public static int A_SORT_KIND_DEFENCE(AccessoryData a, AccessoryData b)
	{
		int _sortResult                 = 0;
		int _sortResultDefence          = COMPARE_EQUIP_DEFENCE(a, b);
		int _sortResultLevel            = COMPARE_LEVEL(a, b);
		int _sortResultRarity           = COMPARE_RARITY(a, b);
		int _sortResultRank             = COMPARE_RANK(a, b);
		int _sortResultAccessoryId      = COMPARE_ACCESSORY_ID(a, b);
		int _sortResultGetOrder         = COMPARE_GET_ORDER(a, b);
        int _sortResultUqid             = COMPARE_UQID(a, b);

		// current_defense leads the chain.
		_sortResult = _sortResultDefence;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultLevel;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultRarity;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultRank;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultAccessoryId;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultGetOrder;
		if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultUqid;

        return _sortResult;
	}
	/// <summary>
	/// 防御力 降順
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	public static int D_SORT_KIND_DEFENCE(AccessoryData a, AccessoryData b)
	{
		return A_SORT_KIND_DEFENCE(a, b) * -1;
	}
	/// <summary>
	/// 防御力を比較する
	/// </summary>
	public static int COMPARE_EQUIP_DEFENCE(AccessoryData a, AccessoryData b, bool isASC = true)
    {
        int _sortResult = 0;

        // A three-way comparison of current_defense.
        if (a.AccessoryVo.current_defense > b.AccessoryVo.current_defense)
        {
            _sortResult = 1;
        }
        else if (a.AccessoryVo.current_defense < b.AccessoryVo.current_defense)
        {
            _sortResult = -1;
        }

        if (!isASC)
        {
            _sortResult *= -1;
        }

        return _sortResult;
    }

    /// <summary>
    /// 総合力 昇順
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int A_SORT_KIND_TOTAL_POWER(AccessoryData a, AccessoryData b)
    {
        int _sortResult = 0;
        int _sortResultPower = COMPARE_TOTAL_POWER(a, b);
        int _sortResultLevel = COMPARE_LEVEL(a, b);
        int _sortResultRarity = COMPARE_RARITY(a, b);
        int _sortResultRank = COMPARE_RANK(a, b);
        int _sortResultAccessoryId = COMPARE_ACCESSORY_ID(a, b);
        int _sortResultGetOrder = COMPARE_GET_ORDER(a, b);
        int _sortResultUqid = COMPARE_UQID(a, b);

        // current_total leads; this is the comparer selected by sort kind 10.
        _sortResult = _sortResultPower;
        if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultLevel;
        if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultRarity;
        if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultRank;
        if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultAccessoryId;
        if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultGetOrder;
        if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultUqid;

        return _sortResult;
    }
    /// <summary>
    /// 総合力 降順
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int D_SORT_KIND_TOTAL_POWER(AccessoryData a, AccessoryData b)
    {
        return A_SORT_KIND_TOTAL_POWER(a, b) * -1;
    }
    /// <summary>
    /// 総合力を比較する
    /// </summary>
    public static int COMPARE_TOTAL_POWER(AccessoryData a, AccessoryData b, bool isASC = true)
    {
        int _sortResult = 0;

        // A three-way comparison of current_total.
        if (a.AccessoryVo.current_total > b.AccessoryVo.current_total)
        {
            _sortResult = 1;
        }
        else if (a.AccessoryVo.current_total < b.AccessoryVo.current_total)
        {
            _sortResult = -1;
        }

        if (!isASC)
        {
            _sortResult *= -1;
        }

        return _sortResult;
    }

    /// <summary>
    /// クリティカル 昇順
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static int A_SORT_KIND_CRITICAL(AccessoryData a, AccessoryData b)
	{
		int _sortResult                 = 0;
		int _sortResultCritical         = COMPARE_CRITICAL(a, b);
		int _sortResultLevel            = COMPARE_LEVEL(a, b);
		int _sortResultRarity           = COMPARE_RARITY(a, b);
		int _sortResultRank             = COMPARE_RANK(a, b);
		int _sortResultAccessoryId      = COMPARE_ACCESSORY_ID(a, b);
		int _sortResultGetOrder         = COMPARE_GET_ORDER(a, b);
        int _sortResultUqid             = COMPARE_UQID(a, b);

		// current_critical leads the chain.
		_sortResult = _sortResultCritical;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultLevel;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultRarity;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultRank;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultAccessoryId;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultGetOrder;
		if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultUqid;

        return _sortResult;
	}
	/// <summary>
	/// クリティカル 降順
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	public static int D_SORT_KIND_CRITICAL(AccessoryData a, AccessoryData b)
	{
		return A_SORT_KIND_CRITICAL(a, b) * -1;
	}
	/// <summary>
	/// クリティカルを比較する
	/// </summary>
	public static int COMPARE_CRITICAL(AccessoryData a, AccessoryData b, bool isASC = true)
    {
        int _sortResult = 0;

        // A three-way comparison of current_critical.
        if (a.AccessoryVo.current_critical > b.AccessoryVo.current_critical)
        {
            _sortResult = 1;
        }
        else if (a.AccessoryVo.current_critical < b.AccessoryVo.current_critical)
        {
            _sortResult = -1;
        }

        if (!isASC)
        {
            _sortResult *= -1;
        }

        return _sortResult;
    }

	/// <summary>
	/// クールタイム 昇順
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	public static int A_SORT_KIND_COOL_TIME(AccessoryData a, AccessoryData b)
	{
		int _sortResult                 = 0;
		int _sortResultCoolTime         = COMPARE_COOL_TIME(a, b);
		int _sortResultLevel            = COMPARE_LEVEL(a, b);
		int _sortResultRarity           = COMPARE_RARITY(a, b);
		int _sortResultRank             = COMPARE_RANK(a, b);
		int _sortResultAccessoryId      = COMPARE_ACCESSORY_ID(a, b);
		int _sortResultGetOrder         = COMPARE_GET_ORDER(a, b);
        int _sortResultUqid             = COMPARE_UQID(a, b);

		// current_cooltime leads the chain.
		_sortResult = _sortResultCoolTime;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultLevel;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultRarity;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultRank;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultAccessoryId;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultGetOrder;
		if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultUqid;

        return _sortResult;
	}
	/// <summary>
	/// クールタイム 降順
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	public static int D_SORT_KIND_COOL_TIME(AccessoryData a, AccessoryData b)
	{
		return A_SORT_KIND_COOL_TIME(a, b) * -1;
	}
	/// <summary>
	/// クールタイムを比較する
	/// </summary>
	public static int COMPARE_COOL_TIME(AccessoryData a, AccessoryData b, bool isASC = true)
    {
        int _sortResult = 0;

        // A larger current_cooltime returns 1, so ascending order lists the shortest cool time
        // first.
        if (a.AccessoryVo.current_cooltime > b.AccessoryVo.current_cooltime)
        {
            _sortResult = 1;
        }
        else if (a.AccessoryVo.current_cooltime < b.AccessoryVo.current_cooltime)
        {
            _sortResult = -1;
        }

        if (!isASC)
        {
            _sortResult *= -1;
        }

        return _sortResult;
    }

	/// <summary>
	/// 入手順 昇順
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	public static int A_SORT_KIND_GET_ORDER(AccessoryData a, AccessoryData b)
	{
		int _sortResult                 = 0;
		int _sortResultGetOrder         = COMPARE_GET_ORDER(a, b);
		int _sortResultLevel            = COMPARE_LEVEL(a, b);
		int _sortResultRarity           = COMPARE_RARITY(a, b);
		int _sortResultRank             = COMPARE_RANK(a, b);
		int _sortResultAccessoryId      = COMPARE_ACCESSORY_ID(a, b);
        int _sortResultUqid             = COMPARE_UQID(a, b);

		// get_time leads, followed by level, rarity, limit_over, accessory id and uqid.
		_sortResult = _sortResultGetOrder;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultLevel;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultRarity;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultRank;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultAccessoryId;
		if (_sortResult != 0) return _sortResult;

        _sortResult = _sortResultUqid;

        return _sortResult;
	}
	/// <summary>
	/// 入手順 降順
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	public static int D_SORT_KIND_GET_ORDER(AccessoryData a, AccessoryData b)
	{
		return A_SORT_KIND_GET_ORDER(a, b) * -1;
	}
	/// <summary>
	/// 入手順を比較する
	/// </summary>
	public static int COMPARE_GET_ORDER(AccessoryData a, AccessoryData b, bool isASC = true)
	{
		// Uses get_time's own CompareTo, so ordering follows that type's natural order; only the
		// sign matters to callers.
		int _sortResult = a.AccessoryVo.get_time.CompareTo(b.AccessoryVo.get_time);

		if (!isASC)
		{
			_sortResult *= -1;
		}

		return _sortResult;
	}

	/// <summary>
	/// 属性を比較する
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <param name="isASC"></param>
	/// <returns></returns>
	public static int COMPARE_ELEMENTS(AccessoryData a, AccessoryData b, bool isASC = true)
	{
		// Compares AccessoryVo.element, a different field from the master element_type read by the
		// element filter.
		int _sortResult = 0;

		if (a.AccessoryVo.element > b.AccessoryVo.element)
		{
			_sortResult = 1;
		}
		else if (a.AccessoryVo.element < b.AccessoryVo.element)
		{
			_sortResult = -1;
		}

		if (!isASC)
		{
			_sortResult *= -1;
		}

		return _sortResult;
	}

    /// <summary>
    /// ソート順を意識せず各パラメータ順で固定ソートを行う
    /// </summary>
    public static int SORT_BY_IGNORE_SORT_KIND(AccessoryData a, AccessoryData b)
	{
		// A fixed chain of rarity, limit_over, accessory id, get time, uqid and PresentId; level
		// takes no part. PresentId decides only when all earlier keys, uqid included, are equal.
		int _sortResult                 = 0;
		int _sortResultRarity           = COMPARE_RARITY(a, b);
		int _sortResultRank             = COMPARE_RANK(a, b);
		int _sortResultAccessoryId      = COMPARE_ACCESSORY_ID(a, b);
		int _sortResultGetOrder         = COMPARE_GET_ORDER(a, b);
        int _sortResultUqid             = COMPARE_UQID(a, b);
        int _sortResultPresentId        = COMPARE_PRESENT_ID(a, b);

		_sortResult = _sortResultRarity;
		if (_sortResult != 0) return _sortResult;
        
		_sortResult = _sortResultRank;
		if (_sortResult != 0) return _sortResult;
        
		_sortResult = _sortResultAccessoryId;
		if (_sortResult != 0) return _sortResult;

		_sortResult = _sortResultGetOrder;
		if (_sortResult != 0) return _sortResult;
        
        _sortResult = _sortResultUqid ;
        if( _sortResult != 0) return _sortResult;
        
        _sortResult = _sortResultPresentId;
        return _sortResult;
	}
    /// <summary>
    /// The descending form used by IgnoreSortKindSort for any a_SortOrder other than 0; it reverses
    /// every key, PresentId included.
    /// </summary>
    public static int D_SORT_BY_IGNORE_SORT_KIND(AccessoryData a, AccessoryData b)
    {
        return SORT_BY_IGNORE_SORT_KIND(a, b)  * -1;
    }
	/// <summary>
	/// プレゼントIDを比較する
	/// </summary>
	public static int COMPARE_PRESENT_ID(AccessoryData a, AccessoryData b)
    {
        // Takes no isASC flag; a three-way comparison of AccessoryData.PresentId.
        int _sortResult = 0;

        if (a.PresentId > b.PresentId)
        {
            _sortResult = 1;
        }
        else if (a.PresentId < b.PresentId)
        {
            _sortResult = -1;
        }
        return _sortResult;
    }

    #endregion
}
