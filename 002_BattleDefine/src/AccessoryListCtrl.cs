/*
 * Builds and runs a tabbed accessory list panel: Make creates one scroll view per tab and fills
 * only the current tab's entries from SVO.accessory_list, filtered by list mode and tab mode.
 * AccessorySet then sorts and filters those entries and hands them to the tab's scroll view. It
 * also refreshes the owned/max counter, the "none" message and the scroll bar from counts that
 * MakeAccessory stores in fields. Opening and closing go through an Animator, and requests are
 * held until Update sees the opposite loop state. Clicks, long presses and the sort button are
 * passed on to callbacks that the owner registers, and GetSelectedListByFlag picks entries for
 * automatic multi-selection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


// アクセサリーリストコントローラー
public class AccessoryListCtrl : MonoBehaviour {

	/// <summary>
	/// Open modes pick both the scroll view prefab in Make and the m_NoDispPos slot used for the
	/// "none" text; Make tests the literal values 0 and 1, which match these constants, and treats
	/// any other value as big.
	/// </summary>
	public const int OPEN_MODE_NORMAL = 0;
	public const int OPEN_MODE_SHORT = 1;
	public const int OPEN_MODE_BIG = 2;
	/// <summary>
	/// Set by Make and also used as an index into m_NoDispPos by UpdateNoDisp, so it must stay
	/// within that array's length.
	/// </summary>
	private int m_OpenMode;

	[SerializeField]
	private RectTransform m_AccessoryParent;						// アクセサリーの親

	[SerializeField]
	public GameObject m_AccessoryScrollSmallPrefab;                 // スクロールビュー　OPEN_MODE_SHORT用

    [SerializeField]
    public GameObject m_AccessoryScrollPrefab;                      // スクロールビュー　OPEN_MODE_NORMAL用

    [SerializeField]
    public GameObject m_AccessoryScrollBigPrefab;                   // スクロールビュー　OPEN_MODE_BIG用

    [SerializeField]
    public GameObject m_AccessoryPrefab;                            // アクセサリー

    [SerializeField]
    public GameObject m_AccessoryNoDispPrefab;                      // アクセサリー無のアイコン

    [SerializeField]
	private RectTransform m_ScrollParent;							// スクロールビューの親

	[SerializeField]
	private GameObject m_StockObject;								// 所持数

	[SerializeField]
	private Text m_StockNumText;									// 所持数の値

	/// <summary>
	/// Counts every owned skill accessory for the current tab, including the selected one and any
	/// entries the list excludes; it feeds the owned/max counter.
	/// </summary>
	private int m_SkillNum = 0;										// スキルの数
	/// <summary>
	/// Counts only the skill entries actually added to the current tab's list; a value of zero
	/// makes the list count as empty.
	/// </summary>
	private int m_SkillIconNum = 0;									// スキルのアイコン数
	/// <summary>
	/// Copied from the filter flag of tab position 0 at the end of AccessorySet.
	/// </summary>
	private bool m_IsExistFilterSkill = false;						// スキルでフィルターがかかる条件が存在しているか
	private int m_EquipmentNum = 0;									// 装備品の数
	private int m_EquipmentIconNum = 0;								// 装備品のアイコン数
	/// <summary>
	/// Copied from the filter flag of tab position 1 at the end of AccessorySet.
	/// </summary>
	private bool m_IsExistFilterEquipment = false;					// 装備品でフィルターがかかる条件が存在しているか
	/// <summary>
	/// Holds 999 until the first AccessorySet call overwrites it from SVO.user_data; this also
	/// applies to the equipment maximum below.
	/// </summary>
	private int m_SkillNumMax = 999;								// アクセサリーのスキルMAX数
	private int m_EquipmentNumMax = 999;							// アクセサリーの装備品MAX数

	[SerializeField]
	private ButtonCtrl m_AscendingOrderButton;						// 昇順ボタン

	[SerializeField]
	private ButtonCtrl m_DescendingOrderButton;						// 降順ボタン

	[SerializeField]
	private ButtonCtrl m_SortButton;								// 並び替えボタン

	[SerializeField]
	private Text m_SortButtonText;									// 並び替えボタンテキスト

	[SerializeField]
	private Text m_SortTypeText;								    // 並び替えタイプテキスト

	[SerializeField]
	private GameObject[] m_NoDispPos;                               // 表示を出す場所

	[SerializeField]
	private GameObject m_NoDisp;                                    // 「なし」テキストのオブジェクト

	[SerializeField]
	private Text m_NoDispText;                                      // テキスト

	[SerializeField]
	private GameObject[] m_NoDispBases;								// テキストの下地

	[SerializeField]
	private GameObject m_ButtonParent;								// ボタンの親

	[SerializeField]
	private ButtonCtrl m_AutoSelectButton;							// 自動選択ボタン

	[SerializeField]
	private Text m_TextAutoSelect;                                  // 補完ボタンラベル

	[SerializeField]
	private ButtonCtrl m_AutoSettingButton;							// 自動選択設定ボタン

	private Animator m_Animator;                                    // アニメーター

	/// <summary>
	/// Pending open and close requests that Update carries out once the animator reaches the
	/// opposite loop state; each request clears the other one.
	/// </summary>
	private bool m_OpenRq = false;                                  // 開く命令
	private bool m_CloseRq = false;                                 // 閉じる命令

	/// <summary>
	/// Values index m_NoDispBases, so the array order must match this order; UpdateNoDisp turns on
	/// only the base whose index equals the chosen value.
	/// </summary>
	public enum NoDispBaseType {
		SHORT_1,
		SHORT_2,
		NORMAL_1,
		NORMAL_2,
	}

	/// <summary>
	/// One scroll view per entry of m_TabMode, in tab order; it is null before Make and after
	/// ClearAccessoryScrollCtrl.
	/// </summary>
	private List<AccessoryScrollCtrl> m_AccessoryScrollCtrl;						// スクロールビューの配列
	/// <summary>
	/// One list per tab, parallel to m_AccessoryScrollCtrl; only the list at m_TabIndex is filled,
	/// and every other tab keeps an empty list.
	/// </summary>
	private List<List<AccessoryData>> m_AllAccessoryListEachTab;					// 全アクセサリーのリスト
	/// <summary>
	/// Parallel to the tab lists; only the current tab gets an icon, and all other slots stay null.
	/// </summary>
	private List<GameObject> m_NoDispIcons;											// 「なし」を表示するアイコン

	private System.Action<AccessoryData> m_OnAccessoryClickCallback;				// アクセサリークリック時のコールバック
	private System.Action<AccessoryData> m_OnAccessoryLongPressCallback;			// アクセサリーを長押しクリック時のコールバック
	private System.Action m_OnSortButtonCallback;									// 並び替えボタンが押されたときのコールバック

	private AccessoryEnvironmentVO m_AccessoryEnvironmentVO;		// アクセサリー環境のVO
	private AccessoryVO m_SelectAccessoryVO;						// 選択中のアクセサリーVO

	private bool m_EnableSelect = true;
	private BaseDebug m_BaseDebug = new BaseDebug();

	/// <summary>
	/// エレメントのプールをリターン
	/// </summary>
	public void ReturnAllPoolIcon() {
		// Only the current tab's scroll view is told to return its pooled icons, and this uses the
		// environment that Make stored.
		if( null != m_AccessoryScrollCtrl ) {
			// 自動リターン
			m_AccessoryScrollCtrl[ m_AccessoryEnvironmentVO.m_TabIndex ].ReturnAllPoolIcon();
		}
	}


	/// <summary>
	/// 全オブジェクトとコントローラーを破壊
	/// </summary>
	public void AllDestroyGameObjectAndCtrl() {
		// Scroll views are destroyed first, then the per-tab data lists and the "none" icons; Make
		// and MakeAccessory rebuild them in the opposite order.
		ClearAccessoryScrollCtrl();
		ClearAccesssoryCtrl();
    }

	private void ReleaseAssets() {
	}

	void OnDestroy() {
		// Destroys the scroll views and "none" icons built at runtime before the serialized UI
		// references are released.
		AllDestroyGameObjectAndCtrl();

		m_AccessoryScrollSmallPrefab = null;
		m_AccessoryScrollPrefab = null;
		m_AccessoryScrollBigPrefab = null;
		m_AccessoryPrefab = null;
		m_AccessoryNoDispPrefab = null;

		// Each referenced UI object is destroyed through MemUtil, and the field is passed by ref.
		MemUtil.SafeDestroy( ref m_StockNumText );

		MemUtil.SafeDestroy( ref m_AscendingOrderButton );
		MemUtil.SafeDestroy( ref m_DescendingOrderButton );
		MemUtil.SafeDestroy( ref m_SortButton );
		MemUtil.SafeDestroy( ref m_SortButtonText );
		MemUtil.SafeDestroy( ref m_SortTypeText );

		for( int i = 0; i < m_NoDispPos.Length; i++ ) {
			MemUtil.SafeDestroyGameObject( ref m_NoDispPos[ i ] );
		}
		m_NoDispPos = null;

		MemUtil.SafeDestroyGameObject( ref m_NoDisp );
		MemUtil.SafeDestroy( ref m_NoDispText );

		for( int i = 0; i < m_NoDispBases.Length; i++ ) {
			MemUtil.SafeDestroyGameObject( ref m_NoDispBases[ i ] );
		}
		m_NoDispBases = null;
	}


	/// <summary>
	/// 起動後初回に呼ばれる関数。
	/// </summary>
	void Awake() {
		// Debug output of this panel is turned off when it wakes.
		m_BaseDebug.on = false;
		// Animatorを取得する
		m_Animator = GetComponent<Animator>();
		m_EnableSelect = true;
		// The sort buttons are wired once here, so every click goes through this controller's
		// handlers for the life of the object.
		m_AscendingOrderButton.SetOnPointerClickCallback( OnAscendingButtonOrderClickCallback );
		m_DescendingOrderButton.SetOnPointerClickCallback( OnDescendingButtonOrderClickCallback );
		m_SortButton.SetOnPointerClickCallback( OnSortButtonCallback );
		if( null != m_SortButtonText ) {
			m_SortButtonText.text = text_mast_Proxy.Get_string("ACCESSORY_SORT_KIND");
		}
	}

	void Update() {
		// 開いているか閉じているか
		if( m_OpenRq && this.IsClose() ) {
			this.Open();
			m_OpenRq = false;
		}
		if( m_CloseRq && this.IsOpen() ) {
			this.Close();
			m_CloseRq = false;
		}
	}

	/// <summary>
	/// 作成中かどうか
	/// </summary>
	/// <returns>完全に終了した場合にtrueを返す</returns>
	public bool IsMakingContent() {
		return false;
	}

	/// <summary>
	/// 開閉要求
	/// </summary>
	public void OpenRq() {
		// The object is activated first so the animator can run, and setting the open request
		// clears any pending close request.
		gameObject.SetActive( true );
		m_OpenRq = true;
		m_CloseRq = false;
	}

	/// <summary>
	/// 開いているとき、Trueを返す
	/// </summary>
	public bool IsOpen() {
		// Only layer 0 is checked, and any transition counts as not open even when it is heading
		// into OpenLoop.
		if( m_Animator.IsInTransition( 0 ) ) {
			return false;
		}

		if( m_Animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "OpenLoop" ) ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// 開かせる
	/// </summary>
	public void Open() {
		m_Animator.SetTrigger( "Open" );
	}

	/// <summary>
	/// 開閉要求
	/// </summary>
	public void CloseRq() {
		// Only sets the request flag; the object stays active, and Update fires the Close trigger
		// once IsOpen holds.
		m_OpenRq = false;
		m_CloseRq = true;
	}

	/// <summary>
	/// 閉じているとき、Trueを返す
	/// </summary>
	public bool IsClose() {
		// An inactive object counts as closed, so an open request made after OpenRq can go through
		// as soon as the animator sits in CloseLoop.
		if( !gameObject.activeSelf ) {
			return true;
		}

		if( m_Animator.IsInTransition( 0 ) ) {
			return false;
		}

		if( m_Animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "CloseLoop" ) ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// 閉じさせる
	/// </summary>
	public void Close() {
		m_Animator.SetTrigger( "Close" );
	}

	/// <summary>
	/// スクロールビューを全て破棄
	/// </summary>
	public void ClearAccessoryScrollCtrl() {
		if( null != m_AccessoryScrollCtrl ) {
			for( int i = 0; i < m_AccessoryScrollCtrl.Count; i++ ) {
				// The scroll view objects are destroyed, and the list is set to null, so Make must
				// run again before any method that indexes by tab.
				Destroy( m_AccessoryScrollCtrl[ i ].gameObject );
				m_AccessoryScrollCtrl[ i ] = null;
			}
			m_AccessoryScrollCtrl.Clear();
			m_AccessoryScrollCtrl = null;
		}
	}

	/// <summary>
	/// リスト作成
	/// </summary>
	public void Make( AccessoryEnvironmentVO a_AccessoryEnvironmentVO, AccessoryVO a_SelectAccessoryVO, int a_OpenMode ) {
		// The environment must be stored before MakeAccessory, AccessorySet and TabChange run,
		// because all of them read the tab index, tab modes and sort settings from it.
		m_SelectAccessoryVO = a_SelectAccessoryVO;
		m_OpenMode = a_OpenMode;

		m_AccessoryEnvironmentVO = a_AccessoryEnvironmentVO;

		ClearAccessoryScrollCtrl();
		m_AccessoryScrollCtrl = new List<AccessoryScrollCtrl>();
		// One scroll view is created for each tab even though only the current tab gets entries;
		// TabChange later shows only that one.
		for( int i = 0; i < m_AccessoryEnvironmentVO.m_TabMode.Count; i++ ) {
			GameObject go;
			AccessoryScrollCtrl ctrl;
			GameObject a_Prefab = null;
			// Example: open mode 1 picks the small prefab, and a value of 2 or anything else
			// unexpected picks the big one.
			if(m_OpenMode == 0){
				a_Prefab = m_AccessoryScrollPrefab;
			}else if(m_OpenMode == 1){
				a_Prefab = m_AccessoryScrollSmallPrefab;
			}else{
				a_Prefab = m_AccessoryScrollBigPrefab;
			}
			go = Instantiate(a_Prefab);
			ctrl = go.GetComponent<AccessoryScrollCtrl>();
			// 親に代入する。
			go.transform.SetParent(m_ScrollParent.transform, false);
			m_AccessoryScrollCtrl.Add(ctrl);
		}

		// アクセサリー作成
		MakeAccessory();

		// ボタンの表示
		ShowAscendingDescendingButton();

		// アクセサリー配置
		AccessorySet();

		// タブ変更処理
		TabChange();
	}

	/// <summary>
	/// 自動選択ボタンに処理を登録
	/// </summary>
	/// <param name="callback">コールバック</param>
	public void SetOnAutoSelectCallback( System.Action callback ) {
		m_AutoSelectButton.SetOnPointerClickCallback( callback );
	}

	/// <summary>
	/// 自動選択設定ボタンに処理を登録
	/// </summary>
	/// <param name="callback">コールバック</param>
	public void SetOnAutoSettingCallback( System.Action callback ) {
		m_AutoSettingButton.SetOnPointerClickCallback( callback );
	}

	/// <summary>
	/// アクセサリー制御を破棄する
	/// </summary>
	private void ClearAccesssoryCtrl() {
		// Both the inner tab lists and the outer list are cleared and set to null, so
		// MakeAccessory always starts from new lists.
		if( null != m_AllAccessoryListEachTab ) {
			for( int i = 0; i < m_AllAccessoryListEachTab.Count; i++ ) {
				for( int j = 0; j < m_AllAccessoryListEachTab[ i ].Count; j++ ) {
					m_AllAccessoryListEachTab[ i ][ j ] = null;
				}
				m_AllAccessoryListEachTab[ i ].Clear();
				m_AllAccessoryListEachTab[ i ] = null;
			}
			m_AllAccessoryListEachTab.Clear();
			m_AllAccessoryListEachTab = null;
		}
		if( null != m_NoDispIcons ) {
			for( int i = 0; i < m_NoDispIcons.Count; i++ ) {
				// Null slots belong to tabs that never got a "none" icon, which is every tab
				// except the one built last.
				if( null == m_NoDispIcons[ i ] ) {
					continue;
				}
				Destroy( m_NoDispIcons[ i ] );
				m_NoDispIcons[ i ] = null;
			}
			m_NoDispIcons.Clear();
			m_NoDispIcons = null;
		}
	}

	/// <summary>
	/// アクセサリー作成
	/// </summary>
	private void MakeAccessory() {
		int i;
		int j;

		// Only this tab's entries are built; the loop below still adds an empty list and a null
		// icon slot for each other tab so indexes line up.
		int idxTab = m_AccessoryEnvironmentVO.m_TabIndex;
		ClearAccesssoryCtrl();

		// 全アクセサリーリストを確保
		m_AllAccessoryListEachTab = new List<List<AccessoryData>>();	// アクセサリー
		m_NoDispIcons = new List<GameObject>();							// 「なし」を表示するアイコン

		// ストックの表示
		if( m_AccessoryEnvironmentVO.m_ListMode == 2 || m_AccessoryEnvironmentVO.m_ListMode == 1 ) {
			m_StockObject.SetActive( false );
		} else {
			m_StockObject.SetActive( true );
		}
		// ボタンの表示
		if( m_AccessoryEnvironmentVO.m_ListMode == 4 || m_AccessoryEnvironmentVO.m_ListMode == 3 ) {
			m_ButtonParent.SetActive( true );
		} else {
			m_ButtonParent.SetActive( false );
		}

		m_TextAutoSelect.text = text_mast_Proxy.Get_string("ACCESSORY_AUTO_SELECT_BUTTON");
		for( i = 0; i < m_AccessoryEnvironmentVO.m_TabMode.Count; i++ ) {
			m_AllAccessoryListEachTab.Add( new List<AccessoryData>() );
			m_NoDispIcons.Add( null );

			if( i != idxTab ) {
				continue;
			}

			// Counters restart for each build and are read later by GetStockNum and GetIconNum
			// through the current tab mode.
			m_SkillNum = 0;
			m_SkillIconNum = 0;
			m_EquipmentNum = 0;
			m_EquipmentIconNum = 0;

			for( j = 0; j < SVO.accessory_list.accessory.Count; j++ ) {
				// アクセサリータイプ別で所持数計算
				if( SVO.accessory_list.accessory[ j ].IsSkill() ) {
					m_SkillNum++;
				} else {
					m_EquipmentNum++;
				}

				// 選択中アクセサリーと同じはリストに入れない
				if( SVO.accessory_list.accessory[ j ] == m_SelectAccessoryVO ) {
					continue;
				}

				// 強化用素材
				if( m_AccessoryEnvironmentVO.m_ListMode == 4 ) {
					// 選択中アクセサリーと種類が違う ランク用除外
					if( SVO.accessory_list.accessory[ j ].m_accessory_mast_VO.accessory_type != m_SelectAccessoryVO.m_accessory_mast_VO.accessory_type ||
						SVO.accessory_list.accessory[j].m_accessory_mast_VO.accessory_sub_type == "rnk" ) {
						continue;
					}
				} else if( m_AccessoryEnvironmentVO.m_ListMode == 5 ) {
					// Mode 5 keeps an entry when it has the same accessory_id as the selection, or
					// when it has the same rarity and sub type "rnk"; every other entry is
					// skipped.
					if( SVO.accessory_list.accessory[ j ].accessory_id != m_SelectAccessoryVO.accessory_id &&
						(SVO.accessory_list.accessory[ j ].m_accessory_mast_VO.rarity != m_SelectAccessoryVO.m_accessory_mast_VO.rarity ||
								SVO.accessory_list.accessory[ j ].m_accessory_mast_VO.accessory_sub_type != "rnk")) {
						continue;
					}
				}

				// 限界突破用のリストのときは、今選択中のEXPとランクの表示は除外
				// ステータス強化の時も除外
				if( ( m_AccessoryEnvironmentVO.m_ListMode == 2 ||
					m_AccessoryEnvironmentVO.m_ListMode == 1 ) &&
					( SVO.accessory_list.accessory[ j ].m_accessory_mast_VO.accessory_sub_type == "exp" ||
					SVO.accessory_list.accessory[ j ].m_accessory_mast_VO.accessory_sub_type == "rnk" ) ) {
					continue;
				}

				// タブ別でリストを除外
				if( m_AccessoryEnvironmentVO.m_TabMode[ i ] == 0 && !SVO.accessory_list.accessory[ j ].IsSkill() ) {
					continue;
				}
				if( m_AccessoryEnvironmentVO.m_TabMode[ i ] == 1 && !SVO.accessory_list.accessory[ j ].IsEquip() ) {
					continue;
				}

				// アクセサリー情報
				AccessoryData accessory_data = new AccessoryData();
				accessory_data.Setup( SVO.accessory_list.accessory[ j ] );
				// Touch rules depend on the list mode, and EnableTouchAccessory may also set a
				// no-power-up or no-limit-over mark on the data.
				bool touch = EnableTouchAccessory( SVO.accessory_list.accessory[ j ], accessory_data );
				accessory_data.SetEnableTouch( touch );
				accessory_data.SetEnableMultiSelect( IsEnableMultiSelect( m_AccessoryEnvironmentVO.m_ListMode ) );
				// The new mark shows when the unique id, turned into a string, is not in SVO's set
				// of known ids.
				if( SVO.m_KnownAccessoryUniqueIDs.Contains( SVO.accessory_list.accessory[ j ].accessory_uqid.ToString() ) ) {
					accessory_data.SetActiveNewMark( false );
				} else {
					accessory_data.SetActiveNewMark( true );
				}
				m_AllAccessoryListEachTab[ i ].Add( accessory_data );
				// Icon counts grow only for entries that got past every exclusion, so they can be
				// lower than the owned counts above.
				if( SVO.accessory_list.accessory[ j ].IsSkill() ) {
					m_SkillIconNum++;
				} else {
					m_EquipmentIconNum++;
				}
			}

			// Each built tab gets its "none" icon, created hidden under the accessory parent and
			// stored at that tab's slot.
			MakeNoDispIcon( i );
		}
	}

	/// <summary>
	/// 「なし」アイコンを作成
	/// </summary>
	private void MakeNoDispIcon( int idx ) {
		GameObject nodisp_icon = Instantiate( m_AccessoryNoDispPrefab );
		nodisp_icon.transform.SetParent( m_AccessoryParent.transform, false );
		nodisp_icon.SetActive(false);
		m_NoDispIcons[ idx ] = nodisp_icon;
	}

	/// <summary>
	/// アクセサリー情報更新
	/// </summary>
	public void UpdateInfoAccessory( AccessoryVO a_AccessoryVO ) {
		// Only the current tab is searched, and the first entry with the same unique id gets the
		// new VO before its touch state is worked out again; no match leaves everything unchanged.
		int idxTab = m_AccessoryEnvironmentVO.m_TabIndex;

		for( int i = 0; i < m_AllAccessoryListEachTab.Count; i++ ) {
			if( i != idxTab ) {
				continue;
			}
			for( int j = 0; j < m_AllAccessoryListEachTab[ i ].Count; j++ ) {
				// Entries are matched by unique id. The new VO is stored first, and touch is then
				// evaluated from it.
				if( a_AccessoryVO.accessory_uqid == m_AllAccessoryListEachTab[ i ][ j ].AccessoryVo.accessory_uqid ) {
					AccessoryData accessory_data = m_AllAccessoryListEachTab[ i ][ j ];
					accessory_data.SetAccessoryVO( a_AccessoryVO );
					bool touch = EnableTouchAccessory( a_AccessoryVO, accessory_data );
					accessory_data.SetEnableTouch( touch );
					return;
				}
			}
		}
	}

	/// <summary>
	/// アクセサリー配置
	/// </summary>
	public void AccessorySet() {

		int idxTab = m_AccessoryEnvironmentVO.m_TabIndex;

		// Sized by the tab count but filled only at the current tab's index, and positions 0 and 1
		// are read after the loop.
		bool[] filterFlags = new bool[ m_AccessoryEnvironmentVO.m_TabMode.Count ];	// タブ別のフィルター有無

		bool is_link = false;
		// Modes 4 and 5 pass true as the last argument of IsFilterTarget.
		if( m_AccessoryEnvironmentVO.m_ListMode == 5 || m_AccessoryEnvironmentVO.m_ListMode == 4 ) {
			is_link = true;
		}
		for( int i = 0; i < m_AccessoryEnvironmentVO.m_TabMode.Count; i++ ) {
			if( i != idxTab ) {
				continue;
			}

			List<AccessoryScrollCtrl.ContentData> content_data_list = new List<AccessoryScrollCtrl.ContentData>();	// アクセサリー配置用の全データ

			filterFlags[ i ] = false;
			// The tab's "none" icon is moved back under the accessory parent and hidden before the
			// scroll view gets the new list.
			m_NoDispIcons[ i ].transform.SetParent( m_AccessoryParent.transform, false );
			m_NoDispIcons[ i ].SetActive( false );

			// Sorting reorders the stored tab list itself, so later index-based reads such as
			// GetSelectedListByRarity see the sorted order; the last argument is true only in list
			// mode 0.
			AccessorySortMethods.Sort( m_AllAccessoryListEachTab[ i ],
													m_AccessoryEnvironmentVO.m_SortKind[ i ],
													m_AccessoryEnvironmentVO.m_SortOrderMode[ i ],
													m_AccessoryEnvironmentVO.m_ListMode == 0 );
			List<bool> filter_list = m_AccessoryEnvironmentVO.m_FilterKind[ i ];	// 対象のフィルター配列

			// With no filter flag set, every entry is shown and none is marked as a filter target.
			bool is_filter_none = true;
			for( var k = 0; k < filter_list.Count; k++ ) {
				if( filter_list[ k ] ) {
					is_filter_none = false;
				}
			}
			// アクセサリーの表示振り分け
			for( int j = 0; j < m_AllAccessoryListEachTab[ i ].Count; j++ ) {
				// Filtered entries are marked as filter targets and left out of the content;
				// others are cleared and added. Example: 5 entries with 2 filtered give 3 content
				// items plus the marker added below, 4 in total.
				if( !is_filter_none && AccessorySortMethods.IsFilterTarget( m_AllAccessoryListEachTab[ i ][ j ], filter_list, is_link ) ) {
					filterFlags[ i ] = true;
					// フィルターでチェック対象になったらグレーアウト
					m_AllAccessoryListEachTab[ i ][ j ].SetFilterTarget( true );
				} else {
					// フィルターでチェック対象にならなかったらアクセサリー一覧に表示する
					m_AllAccessoryListEachTab[ i ][ j ].SetFilterTarget( false );
					var content_data = new AccessoryScrollCtrl.ContentData {
						AccessoryData = m_AllAccessoryListEachTab[ i ][ j ],
						NoDispIcon = false
					};
					content_data_list.Add( content_data );
				}
			}
			// 一つでもフィルターの表示があった場合、非表示にしているアクセサリーがあることを表示する追加アイコンがついているかどうか
			if( filterFlags[ i ] && m_AllAccessoryListEachTab[ i ].Count > 0 ) {
				var content_data = new AccessoryScrollCtrl.ContentData {
					AccessoryData = null,
					NoDispIcon = true
				};
				content_data_list.Add( content_data );
			}

			m_AccessoryScrollCtrl[ i ].SetList( content_data_list, m_NoDispIcons[ i ], OnUpdateItemIcon );
		}

		m_IsExistFilterSkill = filterFlags[ 0 ];
		m_IsExistFilterEquipment = filterFlags[ 1 ];

		m_SkillNumMax = SVO.user_data.max_skl_accessory_cnt;
		m_EquipmentNumMax = SVO.user_data.max_equ_accessory_cnt;

		// Rich-text size tag shrinks the maximum part; for example 12 owned out of 300 gives
		// "12<size=20>/300</size>".
		m_StockNumText.text = string.Format("{0}<size=20>/{1}</size>", GetStockNum(), GetStockNumMax());

		// Both refreshes read the icon counts stored by MakeAccessory, not the number of entries
		// left after filtering.
		UpdateNoDisp();
		UpdateScrollBar();

		// Sort choices are logged each time the list is laid out, and this includes every
		// ascending or descending click.
		SetSortLogs();
	}

	/// <summary>
	/// タブ移行
	/// </summary>
	private void TabChange() {
		int i;
		int idxTab = m_AccessoryEnvironmentVO.m_TabIndex;
		// Every scroll view is hidden first and then only the current tab's view is shown, so
		// exactly one stays visible.
		for( i = 0; i < m_AccessoryScrollCtrl.Count; i++ ) {
			m_AccessoryScrollCtrl[ i ].gameObject.SetActive( false );
		}
		m_AccessoryScrollCtrl[ idxTab ].gameObject.SetActive( true );

		// 所持数の表示更新
		m_StockNumText.text = string.Format("{0}<size=20>/{1}</size>", GetStockNum( ), GetStockNumMax( ) );

		//昇順降順ボタン、ソートボタンの更新
		ShowSortButton();

		UpdateNoDisp();
		UpdateScrollBar();
	}

	/// <summary>
	/// 昇順、降順ボタンの表記
	/// </summary>
	public void ShowAscendingDescendingButton() {
		int idxTab = m_AccessoryEnvironmentVO.m_TabIndex;

		m_AscendingOrderButton.gameObject.SetActive( false );
		m_DescendingOrderButton.gameObject.SetActive( false );
		// Order mode 0 shows the ascending button and mode 1 the descending one; any other value
		// leaves both hidden.
		if( m_AccessoryEnvironmentVO.m_SortOrderMode[ idxTab ] == 0 ) {
			m_AscendingOrderButton.gameObject.SetActive( true );
		}
		if( m_AccessoryEnvironmentVO.m_SortOrderMode[ idxTab ] == 1 ) {
			m_DescendingOrderButton.gameObject.SetActive( true );
		}
	}

	/// <summary>
	/// ソートボタン名前表記
	/// </summary>
	public void ShowSortButton() {
		int idxTab = m_AccessoryEnvironmentVO.m_TabIndex;
		int SortKind = m_AccessoryEnvironmentVO.m_SortKind[ idxTab ];
		int TabMode = m_AccessoryEnvironmentVO.m_TabMode[ idxTab ];
		string disp_text = string.Empty;

		// Labels are indexed by sort kind, and index 7 is an empty string. For example, sort kind
		// 2 shows the rarity label.
		string[] str_sort_kind = new string[] { text_mast_Proxy.Get_string("ACCESSORY_SORT_EQUIP_LV"),
														text_mast_Proxy.Get_string("ACCESSORY_SORT_LIMIT_OVER"),
														text_mast_Proxy.Get_string("ACCESSORY_SORT_RARITY"),
														text_mast_Proxy.Get_string("ACCESSORY_SORT_POW"),
														text_mast_Proxy.Get_string("ACCESSORY_SORT_HP"),
														text_mast_Proxy.Get_string("ACCESSORY_SORT_ATK"),
														text_mast_Proxy.Get_string("ACCESSORY_SORT_DEF"),
														string.Empty,
														text_mast_Proxy.Get_string("ACCESSORY_SORT_COOL_TIME"),
														text_mast_Proxy.Get_string("ACCESSORY_SORT_GET_ORDER"),
														text_mast_Proxy.Get_string("ACCESSORY_SORT_TOTAL_POWER") };

		// For a skill tab, sort kind 0 shows the skill-level label in place of the table's first
		// entry.
		if( TabMode == 0 && SortKind == 0 ) {
			disp_text = text_mast_Proxy.Get_string("ACCESSORY_SORT_SKILL_LV");
		} else {
			disp_text = str_sort_kind[ SortKind ];
		}
		m_SortTypeText.text = disp_text;
	}

	/// <summary>
	/// アクセサリーの複数選択時に、ボタンを表示するかどうか
	/// </summary>
	private bool IsEnableMultiSelect( int a_ListMode ) {
		bool result = false;
		// List modes 3, 4 and 5 allow multiple selection, and every other mode returns false.
		switch( a_ListMode ) {
		case 3:
		case 4:
		case 5:
			result = true;
			break;
		}
		return result;
	}

	/// <summary>
	/// 「なし」の表示を更新
	/// </summary>
	private void UpdateNoDisp() {
		// アクセサリーがないかどうか
		bool is_stay_empty = (GetIconNum() <= 0);
		if( is_stay_empty ) {
			string tab_mode_text = string.Empty;
			tab_mode_text = text_mast_Proxy.Get_string("ACCESSORY_TYPE_SKILL");
			// The tab type word is put into the message by string.Format, and any tab mode other
			// than 1 uses the skill word.
			if( m_AccessoryEnvironmentVO.m_TabMode[ m_AccessoryEnvironmentVO.m_TabIndex ] == 1 ) {
				tab_mode_text = text_mast_Proxy.Get_string("ACCESSORY_TYPE_EQUIP");
			}

			m_NoDisp.SetActive( true );
			// The message moves to the position chosen by open mode, so m_OpenMode must be a valid
			// index into m_NoDispPos.
			m_NoDisp.transform.SetParent( m_NoDispPos[ m_OpenMode ].transform, false );
			
			string[] text_message = new string[] {	text_mast_Proxy.Get_string("ACCESSORY_LIST_NONE_1"),
													text_mast_Proxy.Get_string("ACCESSORY_LIST_NONE_2"),
													text_mast_Proxy.Get_string("ACCESSORY_LIST_NONE_3"),
													text_mast_Proxy.Get_string("ACCESSORY_LIST_NONE_4"),
													text_mast_Proxy.Get_string("ACCESSORY_LIST_NONE_5"),
													text_mast_Proxy.Get_string("ACCESSORY_LIST_NONE_6"),
													text_mast_Proxy.Get_string("ACCESSORY_LIST_NONE_7"),
													text_mast_Proxy.Get_string("ACCESSORY_LIST_NONE_8")	};
			int index = 0;

			for( var strIndex = 0; strIndex < text_message.Length; strIndex++) {
				// Master strings store line breaks as a backslash and n, which are turned into
				// real newlines before formatting.
				text_message[ strIndex ] = text_message[ strIndex ].Replace( "\\n", "\n" );
			}

			// Any list mode without a case keeps message 0 and the NORMAL_1 base.
			NoDispBaseType t = NoDispBaseType.NORMAL_1;
			switch( m_AccessoryEnvironmentVO.m_ListMode ) {
			// そうびスキルリスト
			case 0:
				// データ0件
				if( IsExistFilterTartaget() ) {
					index = 6;	// 該当するスキルはありません
					t = NoDispBaseType.NORMAL_1;
				}
				else {
					index = 0;	// まだスキルかそうびひんがありません
					t = NoDispBaseType.NORMAL_1;
				}
				break;

			// ステータス上限強化
			case 1:
				// データ0件
				if( IsExistFilterTartaget() ) {
					index = 6; // 該当するスキルはありません
					t = NoDispBaseType.NORMAL_1; // テキスト一行
				}
				else {
					index = 1; // 上限解放できるスキルはありません
					t = NoDispBaseType.NORMAL_1; // テキスト一行
				}
				break;

			// 売却リスト
			case 4:
				// データ0件
				if( IsExistFilterTartaget() ) {
					index = 7; // 該当する装備品はありません
					t = NoDispBaseType.SHORT_2; // テキスト二行
				}
				else {
					index = 2; // 売却できるスキルはありません
					t = NoDispBaseType.SHORT_2; // テキスト二行
				}
				break;

			// 限界突破
			case 2:
				// データ0件
				if( IsExistFilterTartaget() ) {
					index = 6; // 該当するスキルはありません
					t = NoDispBaseType.NORMAL_1; // テキスト一行
				}
				else {
					index = 3; //  限界突破できるスキルはありません
					t = NoDispBaseType.NORMAL_1; // テキスト一行
				}
				break;

			// 複数限界突破
			case 5:
				// データ0件
				if( IsExistFilterTartaget() ) {
					index = 6; // 該当するスキルはありません
					t = NoDispBaseType.SHORT_2; // テキスト二行
				}
				else {
					index = 4; // 限界突破できるスキルがありません
					t = NoDispBaseType.SHORT_2; // テキスト二行
				}
				break;

			// 複数ステータス上限強化
			case 3:
				// データ0件
				if( IsExistFilterTartaget() ) {
					index = 6; // 該当するスキルはありません
					t = NoDispBaseType.NORMAL_1; // テキスト一行
				}
				else {
					index = 5; // ステータス解放できるスキルはありません
					t = NoDispBaseType.NORMAL_1; // テキスト一行
				}
				break;

			default:
				break;
			}

			// The chosen message gets the tab type word as placeholder {0}.
			m_NoDispText.text = string.Format(text_message[index], tab_mode_text);
			// Exactly one base is turned on, the one whose index equals the chosen base type, and
			// all the others are turned off.
			for( int i = 0; i < m_NoDispBases.Length; i++ ) {
				if( i == (int)t ) {
					m_NoDispBases[ i ].SetActive( true );
				} else {
					m_NoDispBases[ i ].SetActive( false );
				}
			}
		} else {
			m_NoDisp.SetActive( false );
		}
	}

	/// <summary>
	/// 空のリストかどうか
	/// </summary>
	/// <returns>アクセサリーがひとつでもあったらfalseを返す</returns>
	public bool IsBlankList() {
		// Uses the same stored icon count as UpdateNoDisp, so filtering alone never makes the list
		// blank.
		return (GetIconNum() <= 0);
	}

	/// <summary>
	/// スクロールバー系の更新
	/// </summary>
	public void UpdateScrollBar() {
		int idxTab = m_AccessoryEnvironmentVO.m_TabIndex;
		// The current tab's scroll bar is shown only when the tab built at least one icon.
		if( GetIconNum() <= 0 ) {
			m_AccessoryScrollCtrl[ idxTab ].SetActiveScrollBar( false );
		} else {
			m_AccessoryScrollCtrl[ idxTab ].SetActiveScrollBar( true );
		}
	}

	/// <summary>
	/// 現在のタブで表示しているモードを返す
	/// </summary>
	private int CurrentTabMode() {
		int idxTab = m_AccessoryEnvironmentVO.m_TabIndex;
		// The count helpers below branch on this value: 0 for skill, 1 for equipment, and any
		// other value gives zero or false.
		return m_AccessoryEnvironmentVO.m_TabMode[ idxTab ];
	}

	/// <summary>
	/// 現在のタブで在庫数
	/// </summary>
	private int GetStockNum() {
		switch( CurrentTabMode() ) {
		case 0: return m_SkillNum;
		case 1: return m_EquipmentNum;
		default: return 0;
		}
	}

	/// <summary>
	/// 現在のタブでアイコン数
	/// </summary>
	private int GetIconNum() {
		switch( CurrentTabMode() ) {
		case 0: return m_SkillIconNum;
		case 1: return m_EquipmentIconNum;
		default: return 0;
		}
	}

	/// <summary>
	/// 現在のタブで最大在庫数
	/// </summary>
	private int GetStockNumMax() {
		switch( CurrentTabMode() ) {
		case 0: return m_SkillNumMax;
		case 1: return m_EquipmentNumMax;
		default: return 0;
		}
	}

	/// <summary>
	/// 現在のタブで何かチェック対象になっているアクセサリーが存在しているか
	/// </summary>
	private bool IsExistFilterTartaget() {
		switch( CurrentTabMode() ) {
		case 0: return m_IsExistFilterSkill;
		case 1: return m_IsExistFilterEquipment;
		default: return false;
		}
	}

	/// <summary>
	/// 昇順ボタンクリック
	/// </summary>
	private void OnAscendingButtonOrderClickCallback() {
		// The ascending button switches to order mode 1, after which ShowAscendingDescendingButton
		// shows the descending button; the shown button therefore reflects the current order and
		// acts as a toggle.
		m_AccessoryEnvironmentVO.SetSortOrderMode( 1 );
		SA.m_SoundManagerCtrl.PlayCommonSE( 0 );
		ShowAscendingDescendingButton();
		// The list is sorted, filtered and laid out again with the new order, and the sort choice
		// is logged.
		AccessorySet();
	}

	/// <summary>
	/// 降順ボタンクリック
	/// </summary>
	private void OnDescendingButtonOrderClickCallback() {
		// The descending button switches back to order mode 0, which shows the ascending button
		// again.
		m_AccessoryEnvironmentVO.SetSortOrderMode( 0 );
		SA.m_SoundManagerCtrl.PlayCommonSE( 0 );
		ShowAscendingDescendingButton();
		AccessorySet();
	}

	/// <summary>
	/// アクセサリークリック時のコールバック設定
	/// </summary>
	/// <param name="a_OnAccessoryClickCallback">アクセサリークリック時のコールバック</param>
	public void SetOnAccessoryClickCallback( System.Action<AccessoryData> a_OnAccessoryClickCallback ) {
		m_OnAccessoryClickCallback = a_OnAccessoryClickCallback;
	}

	/// <summary>
	/// アクセサリークリック時
	/// </summary>
	/// <param name="a_AccessoryData">アクセサリーデータ</param>
	// アクセサリーのアイコン処理ないでパラメータを埋め込んでぶん投げています。
	public void OnAccessoryClickCallback( AccessoryData a_AccessoryData ) {
		// Called by each icon's click; the callback must be registered through
		// SetOnAccessoryClickCallback before the first click.
		m_OnAccessoryClickCallback( a_AccessoryData );
	}

	/// <summary>
	/// アクセサリー長押し用のクリック時のコールバック設定
	/// </summary>
	/// <param name="a_OnAccessoryLongPressCallback">アクセサリー長押し用のクリック時のコールバック</param>
	public void SetOnAccessoryLongPressCallback( System.Action<AccessoryData> a_OnAccessoryLongPressCallback ) {
		m_OnAccessoryLongPressCallback = a_OnAccessoryLongPressCallback;
	}

	/// <summary>
	/// アクセサリー長押しクリック時
	/// </summary>
	/// <param name="a_AccessoryData">アクセサリーデータ</param>
	// アクセサリーのアイコン処理ないでパラメータを埋め込んでぶん投げています。
	public void OnAccessoryLongPressCallback( AccessoryData a_AccessoryData ) {
		// Like the click path, this needs SetOnAccessoryLongPressCallback to have run before the
		// first long press.
		m_OnAccessoryLongPressCallback( a_AccessoryData );
	}

	/// <summary>
	/// 並び替えマークを押した時のイベントを登録
	/// </summary>
	public void SetOnSortButtonCallback( System.Action a_OnSortButtonCallback ) {
		m_OnSortButtonCallback = a_OnSortButtonCallback;
	}

	/// <summary>
	/// 並び替えマークを押した時
	/// </summary>
	public void OnSortButtonCallback() {
		// Reached from the sort button wired in Awake, so a sort callback must be registered
		// before that button is pressed.
		m_OnSortButtonCallback();
	}

	/// <summary>
	/// すべてのアクセサリーを選択でき無いようにする
	/// </summary>
	public void SetEnableSelect( bool enable ) {
		m_EnableSelect = enable;

		int idxTab = m_AccessoryEnvironmentVO.m_TabIndex;
		List<AccessoryData> list = m_AllAccessoryListEachTab[ idxTab ];
		// Only the current tab's entries are updated, since the other tabs' lists are empty.
		for( int i = 0; i < list.Count; i++ ) {
			bool touch = false;
			// When selection is turned back on, touch is worked out again from the list-mode
			// rules; when it is turned off, only entries that are already selected stay touchable.
			if( m_EnableSelect ) {
				touch = EnableTouchAccessory( list[ i ].AccessoryVo, list[ i ] );
				list[i].SetEnableTouch( touch );
			} else {
				if( list[ i ].IsSelected() ) {
					touch = true;
				}
				list[ i ].SetEnableTouch( touch );
			}
		}
	}

	/// <summary>
	/// フラグに合わせて選択されたアイテムのリストを返す。
	/// max分だけは返す
	/// </summary>
	public List<AccessoryData> GetSelectedListByFlag( AccessoryAutoSelectDialog.AUTO_FLAG flag,
														int max,
														AccessoryVO targetAccessoryVO = null ) {
		List<AccessoryData> candidateList = new List<AccessoryData>();
		List<AccessoryData> resultList = new List<AccessoryData>();
		// Candidates are collected by rarity in the order N, then R, then SR, and each group keeps
		// the current tab's sorted order.
		if( AccessoryAutoSelectDialog.IsHasFlag( flag, AccessoryAutoSelectDialog.AUTO_FLAG.N ) ) {
			candidateList.AddRange( GetSelectedListByRarity( RarityType.N ) );
		}
		if( AccessoryAutoSelectDialog.IsHasFlag( flag, AccessoryAutoSelectDialog.AUTO_FLAG.R ) ) {
			candidateList.AddRange( GetSelectedListByRarity( RarityType.R ) );
		}
		if( AccessoryAutoSelectDialog.IsHasFlag( flag, AccessoryAutoSelectDialog.AUTO_FLAG.SR ) ) {
			candidateList.AddRange( GetSelectedListByRarity( RarityType.SR ) );
		}

		for( int i = 0; i < candidateList.Count; i++ ) {
			// 最大数を超えていたら終了
			if( resultList.Count >= max ) {
				break;
			}
			// 上限値を超えていたら終了
			if( targetAccessoryVO != null && IsLevelMax( targetAccessoryVO, resultList ) ) {
				break;
			}
			// フィルタリング
			if( AccessoryAutoSelectDialog.IsFilter( flag, candidateList[ i ] ) ) {
				resultList.Add( candidateList[ i ] );
			}
		}

		return resultList;
	}

	/// <summary>
	/// 指定されたレア度のアイテムリストを返す
	/// </summary>
	private List<AccessoryData> GetSelectedListByRarity( RarityType rarityType ) {
		List<AccessoryData> resultList = new List<AccessoryData>();
		List<AccessoryData> list = m_AllAccessoryListEachTab[ m_AccessoryEnvironmentVO.m_TabIndex ];
		accessory_mast_VO mastVO = null;
		for( int i = 0; i < list.Count; i++ ) {
			// 装備中は変え無い
			if( list[ i ].AccessoryVo.is_protect ) {
				continue;
			}
			// バトル設定中は変え無い
			if( list[ i ].AccessoryVo.is_busy ) {
				continue;
			}
			string accessory_id = list[ i ].AccessoryVo.accessory_id;
			// Rarity comes from a fresh master lookup by accessory_id and is compared with the
			// enum value cast to uint.
			mastVO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id( accessory_id );
			if( mastVO.rarity == (uint)rarityType ) {
				resultList.Add( list[ i ] );
			}
		}
		return resultList;
	}

	/// <summary>
	/// アクセサリーがレベル上限かどうか
	/// </summary>
	/// <returns></returns>
	public bool IsLevelMax( AccessoryVO targetAccessoryVO, List<AccessoryData> selectedList ) {
		bool is_max = false;
		// A target whose own exp_table has a single entry counts as already at the cap; an empty
		// selection on any other target returns false.
		if( targetAccessoryVO.exp_table.Count == 1 ) {
			is_max = true;
		} else if( selectedList.Count > 0 ) {
			long nowExp = 0;
			for( int i = 0; i < selectedList.Count; i++ ) {
				// Same-element material for an equipment target with a nonzero element gets the
				// bonus rate, rounded up. Example: 50 exp at rate 1.5 gives 75.
				long addExp = (long)selectedList[ i ].AccessoryVo.material_exp;
				// 同属性時は強化ボーナスがかかる
				if( targetAccessoryVO.IsEquip()
					&& targetAccessoryVO.m_accessory_mast_VO.element_type != 0
					&& targetAccessoryVO.m_accessory_mast_VO.element_type == selectedList[ i ].AccessoryVo.m_accessory_mast_VO.element_type ) {
					addExp = (long)System.Math.Ceiling( addExp * targetAccessoryVO.m_AccessoryPowerUpCheckVO.exp_element_bonus_rate );
				}
				nowExp += addExp;
			}
			long totalExp = targetAccessoryVO.exp + nowExp;
			int targetLevel = targetAccessoryVO.max_level;
			// The level is the first index whose threshold is above the total. Example: exp 100
			// plus 75 and 30 gives 205, and the table 0,100,200,300 gives level 3, the cap when
			// max_level is 3.
			for( int i = 0; i < targetAccessoryVO.m_AccessoryPowerUpCheckVO.exp_table.Count; i++ ) {
				if( totalExp < targetAccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[ i ] ) {
					targetLevel = i;
					break;
				}
			}
			// A total at or past every threshold keeps targetLevel at max_level, so it also counts
			// as at the cap.
			if( targetLevel >= targetAccessoryVO.max_level ) {
				targetLevel = targetAccessoryVO.max_level;
				is_max = true;
			}
		}
		return is_max;
	}

	/// <summary>
	/// アクセサリーにタッチ命令を送るか
	/// </summary>
	private bool EnableTouchAccessory( AccessoryVO accessoryVO, AccessoryData accessoryData ) {
		bool enable_touch = true;
		// List modes without a case, such as 0, always allow touch, and this method only ever sets
		// the no-power-up and no-limit-over marks to true, never clears them.
		switch( m_AccessoryEnvironmentVO.m_ListMode ) {
		case 1:
			// Mode 1 blocks entries at their maximum level, and mode 2 blocks entries whose
			// limit_over has reached max_limit_over.
			if( accessoryVO.level == accessoryVO.max_level ) {
				enable_touch = false;
				accessoryData.SetNoPowerUp( true );
			}
			break;
		case 2:
			if( accessoryVO.limit_over == accessoryVO.max_limit_over ) {
				enable_touch = false;
				accessoryData.SetNoLimitOver( true );
			}
			break;
		case 4:
		case 5:
			// Modes 3, 4 and 5 block entries that are protected or busy.
			if( accessoryVO.is_protect || accessoryVO.is_busy ) {
				enable_touch = false;
			}
			break;
		case 3: // 装備中＆バトル中アクセサリーはselectできない
			if( accessoryVO.is_protect || accessoryVO.is_busy ) {
				enable_touch = false;
			}
			break;
		}
		return enable_touch;
	}

	/// <summary>
	/// アイコンが更新された時に呼び出される
	/// </summary>
	private void OnUpdateItemIcon( AccessoryCtrl ctrl ) {
		// Called for each icon the scroll view refreshes, so recycled icons are bound again to
		// this controller's handlers and show the current sort kind.
		ctrl.SetOnAccessoryClickCallback( OnAccessoryClickCallback );
		ctrl.SetOnAccessoryLongPressCallback( OnAccessoryLongPressCallback );
		int idxTab = m_AccessoryEnvironmentVO.m_TabIndex;
		int SortKind = m_AccessoryEnvironmentVO.m_SortKind[ idxTab ];
		ctrl.DispSortRule( true, SortKind );
		ctrl.SetActiveName( true );
	}

	/// <summary>
	/// ソート種類と昇順か降順の送信
	/// </summary>
	private void SetSortLogs() {
		int idxTab = m_AccessoryEnvironmentVO.m_TabIndex;
		int TabMode = m_AccessoryEnvironmentVO.m_TabMode[ idxTab ];
		int SortKind = m_AccessoryEnvironmentVO.m_SortKind[ idxTab ];
		int SortOrderKind = m_AccessoryEnvironmentVO.m_SortOrderMode[ idxTab ];

		string hadoop_str = string.Empty;
		// A log key exists only for tab modes 0 and 1 combined with list modes 0 to 3; any other
		// combination leaves the key empty.
		if( TabMode == 0 ) {
			if( m_AccessoryEnvironmentVO.m_ListMode == 0 ) {
				hadoop_str = "ACCESSORY_SKILL_LIST";
			} else if( m_AccessoryEnvironmentVO.m_ListMode == 1 ) {
				hadoop_str = "ACCESSORY_SKILL_POWER_UP_LIST";
			} else if( m_AccessoryEnvironmentVO.m_ListMode == 2 ) {
				hadoop_str = "ACCESSORY_SKILL_LIMIT_OVER_LIST";
			} else if( m_AccessoryEnvironmentVO.m_ListMode == 3 ) {
				hadoop_str = "ACCESSORY_SKILL_SELL_LIST";
			}
		} else if( TabMode == 1 ) {
			if( m_AccessoryEnvironmentVO.m_ListMode == 0 ) {
				hadoop_str = "ACCESSORY_EQUIP_LIST";
			} else if( m_AccessoryEnvironmentVO.m_ListMode == 1 ) {
				hadoop_str = "ACCESSORY_EQUIP_POWER_UP_LIST";
			} else if( m_AccessoryEnvironmentVO.m_ListMode == 2 ) {
				hadoop_str = "ACCESSORY_EQUIP_LIMIT_OVER_LIST";
			} else if( m_AccessoryEnvironmentVO.m_ListMode == 3 ) {
				hadoop_str = "ACCESSORY_EQUIP_SELL_LIST";
			}
		}
		// Nothing is sent when no key was chosen; otherwise sort kind and order mode are logged as
		// strings.
		if( !hadoop_str.IsNullOrNullStringOrEmpty() ) {
			SA.m_HadoopLogManager.Add( hadoop_str, "sort_kind", SortKind.ToString( ), "sort_order", SortOrderKind.ToString( ) );
		}
	}
}
