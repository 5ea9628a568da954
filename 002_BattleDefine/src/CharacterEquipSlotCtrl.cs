/*
 * Drives one equipment slot widget. Init parents a supplied accessory icon object under the
 * accessory root, wires the slot and info buttons, and marks the slot locked until SetInformation
 * runs. SetInformation clears all visuals first, then shows one of three states: the locked state
 * with its release-level text, the empty state, or the equipped accessory's name, level, stats and
 * icon looked up from SVO.accessory_list. A slot tap passes the slot number to the owner's
 * callback, and an info tap passes the displayed accessory. Requests to open or close the tap hint
 * are stored as flags that Update applies only once the Animator has settled in CloseLoop or
 * OpenLoop, so a request made during a transition waits instead of being dropped.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class CharacterEquipSlotCtrl : MonoBehaviour
{
	//***********************************************************************
	// Inspecter で割り当てるオブジェクト
	//***********************************************************************
	[SerializeField]
	private SimpleButtonCtrl m_Button = null;  // 装備スロットへの単押しボタン
	[SerializeField]
	private ButtonCtrl m_InfoButton = null;    // 装備品の情報を開くためのボタン
	[SerializeField]
	private GameObject m_IconRoot = null;      // スロットアイコン(不装着時のアイコン)
	[SerializeField]
	private GameObject m_AccessoryRoot = null; // 装備品が存在する場所
	[SerializeField]
	private GameObject m_AccessoryInfo = null; // ステータス情報を表示する
	[SerializeField]
	private Image m_Background = null;         // 背景
	[SerializeField]
	private Image m_EmptyBackground = null;    // 装備外し状態の背景
	[SerializeField]
	private Image m_LockedBackground = null;   // ロック状態の背景
    [SerializeField]
    public Text m_LockedSlotDescText = null;
	[SerializeField]
	private Image m_LockedSlotImage = null;    // 鍵の付いたロッカー
	[SerializeField]
	private Image m_EquipEmptyImage = null;    // 装備なし画像
	[SerializeField]
	private Text m_AccessoryNameText = null;   // 装備品の名前
	[SerializeField]
	private Text m_AccessoryLevelText = null;  // 装備品のLV
	[SerializeField]
	private Text m_HpText = null;              // 装備品の最大HP
    [SerializeField]
    private Text m_HpNumberText = null;              // 装備品の最大HP
    [SerializeField]
	private Text m_PowerText = null;           // 装備品のATK
    [SerializeField]
    private Text m_PowerNumberText = null;              // 装備品のATK
    [SerializeField]
	private Text m_DefenseText = null;         // 装備品のDEF
    [SerializeField]
    private Text m_DefenseNumberText = null;              // 装備品のDEF
    [SerializeField]
	private GameObject m_SkillBG = null;       // スキルスロット背景
	[SerializeField]
	private GameObject m_EquipBG = null;       // 装備スロット背景

	//***********************************************************************
	// 他のコンポーネントからの参照を保持しておく変数
	//***********************************************************************
	private Animator m_Animator = null;

	//***********************************************************************
	// 主に自分のクラス内で保持しておくメンバ変数
	//***********************************************************************
	private bool m_TouchTextOpenRq = false;
	/// <summary>
	/// TouchTextOpenRq and TouchTextCloseRq always set these two flags as an opposite pair, so the
	/// most recent request replaces any pending one.
	/// </summary>
	private bool m_TouchTextCloseRq = false;

	//***********************************************************************
	// 他クラスが外部参照していないメンバ変数(外部からアクセスするためのコール関数が存在している)
	// 外部から値を変更されないようにアクセスコールに配慮する
	//***********************************************************************
	private System.Action<int> m_ClickCallback = null;
	private System.Action<AccessoryVO> m_InfoClickCallback = null;
	/// <summary>
	/// Comes from slotVo.no in SetInformation; Init sets it to 0, so a tap before SetInformation
	/// reports slot 0.
	/// </summary>
	private int m_slotNo;                       // スロット番号
	private bool m_IsLocked = false;            // ロック状態か否か
	/// <summary>
	/// Replaced by the lookup in SetInformation, which can leave it null; the info callback
	/// receives whatever is stored here.
	/// </summary>
	public AccessoryVO m_EquipAccessoryVo = new AccessoryVO();

	/// <summary>
	/// Set in Init from the supplied object; OnDestroy destroys that object, so the slot owns the
	/// icon.
	/// </summary>
	private AccessoryCtrl m_AccessoryCtrl = null;


	//***********************************************************************
	// プロパティ
	//***********************************************************************
	public bool m_IsLoadComplete
	{
		// A locked slot counts as loaded without asking the icon. An unlocked slot depends on
		// m_AccessoryCtrl, which Init must have set.
		get { return (m_IsLocked || (m_IsLocked == false && m_AccessoryCtrl.IsLoadCompleted())); }
	}

	void OnDestroy()
	{
		if (m_AccessoryCtrl != null)
		{
			// The icon was reparented under this slot in Init, so it is destroyed together with
			// the slot.
			GameObject.Destroy(m_AccessoryCtrl.gameObject);
			m_AccessoryCtrl = null;
		}
		m_Background = null;
		m_EmptyBackground = null;
		m_LockedBackground = null;
		m_LockedSlotImage = null;
		m_EquipEmptyImage = null;
	}

	/// <summary>
	/// スロットの表示を初期状態に戻します
	/// </summary>
	public void Reset()
	{
		// Hides the accessory, backgrounds and status. Unlike SetInformation, it leaves the icon
		// root, info button and lock text untouched.
		m_AccessoryRoot.SetActive(false);                // 装備品
		m_EquipBG.SetActive(false);                      // 装備スロット背景
		m_SkillBG.SetActive(false);                      // スキルスロット背景
		m_AccessoryRoot.SetActive(false);
		m_AccessoryInfo.SetActive(false);                // ステータス情報
		m_AccessoryNameText.text = string.Empty;         // 装備名前
		m_AccessoryLevelText.text = string.Empty;        // 装備品のレベル
		if (m_HpNumberText != null)
		{
			m_HpNumberText.text = string.Empty;			 // 装備のParam(hp)
		}
		if (m_PowerNumberText != null)
		{
			m_PowerNumberText.text = string.Empty;		 // 装備のParam(力)
		}
		if (m_DefenseNumberText != null)
		{
			m_DefenseNumberText.text = string.Empty;     // 装備のParam(防御)
		}
		m_Background.enabled = true;                     // 背景
		m_EquipEmptyImage.enabled = false;               // 装備なし画像
		m_EmptyBackground.enabled = false;               // 装備なし背景
		m_LockedBackground.enabled = false;              // 鍵付き背景
		m_LockedSlotImage.enabled = false;				 // 鍵画像
	}

	///	<summary>
	/// 
	/// 初期化
	/// 
	/// </summary>
	public void Init(GameObject accessoryPrefab)
	{
		// The Animator is needed by the open and close checks that Update runs, so Init must come
		// before any hint request is processed.
		m_Animator = this.GetComponent<Animator>();

		// Passing false keeps the icon's local position relative to the new root; the root's local
		// scale is then copied onto it.
		accessoryPrefab.transform.SetParent(m_AccessoryRoot.transform, false);
		accessoryPrefab.transform.localScale = m_AccessoryRoot.transform.localScale;
		m_AccessoryCtrl = accessoryPrefab.GetComponent<AccessoryCtrl>();
		m_Button.SetOnPointerClickCallback(OnClickCallback);
		m_InfoButton.SetOnPointerClickCallback(OnInfoClickCallback, null);
		if ( m_HpText != null )
		{
			m_HpText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_HP");
		}
		if ( m_PowerText != null )
		{
			m_PowerText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_ATTACK");
		}
		if ( m_DefenseText != null )
		{
			m_DefenseText.text = text_mast_Proxy.Get_string("ACCESSORY_PARAM_DEFENSE");
		}

		// Slotを初期化
		m_slotNo = 0;
		// The slot stays locked, and m_IsLoadComplete stays true, until SetInformation reports it
		// as released.
		m_IsLocked = true;
	}

	/// <summary>
	/// 
	/// 装備品の子オブジェクトが無いとtrue
	/// あるとfalse
	/// 
	/// </summary>
	public bool HasAccessoryChild()
	{
		return m_AccessoryRoot.transform.childCount == 0;
	}

	/// <summary>
	///　スロットの状態表示をセットする
	///　消去もここでやる
	/// </summary>
	/// <param name="slotVo">スロット情報</param>
	/// <param name="isReleased">装着できるか否か</param>
	/// <param name="isExclamationMark">ビックリマークフラグ</param>
	public void SetInformation(CharaSlotVO slotVo, bool isReleased, bool isExclamationMark = false)
	{
		StringBuilder sb = new StringBuilder();
		sb.Capacity = 3; // 最大3文字なので固定
		m_slotNo = slotVo.no;

		// 消去
		m_IconRoot.SetActive(true);
		m_InfoButton.gameObject.SetActive(false);
		m_EquipBG.SetActive(false);
		m_SkillBG.SetActive(false);
		m_AccessoryRoot.SetActive(false);
		m_AccessoryInfo.SetActive(false);
		m_AccessoryNameText.text = string.Empty;
		m_AccessoryLevelText.text = string.Empty;
		if (m_HpNumberText != null)
		{
			m_HpNumberText.text = string.Empty;
		}
		if (m_PowerNumberText != null)
		{
			m_PowerNumberText.text = string.Empty;
		}
		if (m_DefenseNumberText != null)
		{
			m_DefenseNumberText.text = string.Empty;
		}
		m_Background.enabled = true;
		m_EquipEmptyImage.enabled = false;
		m_EmptyBackground.enabled = false;
		m_LockedBackground.enabled = false;
		m_LockedSlotImage.enabled = false;
		
		// slotの状態をセット
		m_IsLocked = !isReleased;
        // Locked is the inverse of isReleased, and the lock description is visible only in that
        // case.
        m_LockedSlotDescText.enabled = m_IsLocked;

		// 背景をセット
		if (slotVo.type == "skl")
		{
			m_SkillBG.SetActive(true);
		}
		else if (slotVo.type == "equ")
		{
			m_EquipBG.SetActive(true);
		}

		// An empty accessory_id leads to the locked or empty display; otherwise the info button is
		// shown and the accessory is looked up by uqid.
		if (string.IsNullOrEmpty( slotVo.accessory_id ))
		{
			if (m_IsLocked)
			{
				// Release level by slot number: slot 4 shows 10, slot 5 shows 20, slot 6 shows 45,
				// and any other locked slot shows 0.
				int releaseLevel = 0;
				if (slotVo.no == 4)
				{
					releaseLevel = 10;
				}
				if (slotVo.no == 5)
				{
					releaseLevel = 20;
				}
				if (slotVo.no == 6)
				{
					releaseLevel = 45;
				}
				//iconを隠す
				m_IconRoot.SetActive(false);
				
				// 鍵の状態の時の処理
				m_LockedSlotDescText.text = string.Format(text_mast_Proxy.Get_string("CHARACTER_EQUIP_LOCK_RELEASE_LEVEL"), releaseLevel.ToString());

				m_LockedBackground.enabled = true;
				m_Background.enabled = false;
				m_LockedSlotImage.enabled = true;
				sb.Length = 0;
				// A locked slot returns here, so no accessory lookup runs and no hint request is
				// made.
				return;
			}
			// An empty released slot shows the empty visuals and asks for the hint to open;
			// execution still reaches the lookup below.
			m_EquipEmptyImage.enabled = true;
			m_EmptyBackground.enabled = true;
			m_Background.enabled = false;
			//　アイコンタップ説明文を出す
			TouchTextOpenRq();
		}
		else
		{
			// アクセサリーが装着されている。
			m_InfoButton.gameObject.SetActive(true);
		}


		// アクセサリーを探す
		m_EquipAccessoryVo = SVO.accessory_list.GetAccessoryVOByUqid(slotVo.accessory_uqid);
		// A failed lookup returns before the status panel, the icon and the hint close request, so
		// an empty slot keeps its open request.
		if (m_EquipAccessoryVo == null)
		{
			return;
		}

		// ステータス情報を表示
		m_AccessoryInfo.SetActive(true);
		
		m_AccessoryNameText.text = m_EquipAccessoryVo.m_accessory_mast_VO.accessory_name;
		m_AccessoryLevelText.text = string.Format(text_mast_Proxy.Get_string("CHARACTER_EQUIP_ITEM_LEVEL"), m_EquipAccessoryVo.level.ToString(), m_EquipAccessoryVo.max_level.ToString());
		sb.Length = 0;

		// ステータスの数値を表示
		if (m_EquipAccessoryVo.IsEquip()) {
			if (m_HpNumberText != null)
			{
                m_HpNumberText.text = m_EquipAccessoryVo.current_hp.ToStringParam(true, true);
			}
			if (m_PowerNumberText != null)
			{
                m_PowerNumberText.text = m_EquipAccessoryVo.current_attack.ToStringParam(true, true);
			}
			if (m_DefenseNumberText != null)
			{
                m_DefenseNumberText.text = m_EquipAccessoryVo.current_defense.ToStringParam(true, true);
			}
		}
		m_AccessoryRoot.SetActive(true);
		m_AccessoryCtrl.Make(m_EquipAccessoryVo, true);
		m_AccessoryCtrl.SetActiveEquipment(false);				        // 装備中アイコンを非表示
		m_AccessoryCtrl.SetActiveLock(false);							// ロックアイコンを非表示
		m_AccessoryCtrl.SetActiveUnderWindow(false);					// 下部のウィンドウを非表示
		m_AccessoryCtrl.DispSortRule(false, 0);
		// While the exclamation mark is shown, touch on the icon is turned off, and
		// SyncEnableTouch applies the flag set on Data.
		m_AccessoryCtrl.SetActiveExclamationMark(isExclamationMark);    // ビックリマークの表示切替
		m_AccessoryCtrl.Data.SetEnableTouch(!isExclamationMark);		// ビックリマークを表示してる時にはタッチしないようにします
		m_AccessoryCtrl.SyncEnableTouch();                              // タッチ反映
		// アイコンタップ説明文を閉じる(装着要求)
		TouchTextCloseRq();
	}

	/// <summary>
	/// 
	/// コールバックにボタンを紐づけるために使用しています
	/// 
	/// </summary>
	/// <param name="callback"></param>
	public void SetClickCallback(System.Action<int> callback)
	{
		m_ClickCallback = callback;
	}

	public void SetInfoClickCallback(System.Action<AccessoryVO> callback)
	{
		m_InfoClickCallback = callback;
	}

	/// <summary>
	///　スロットが押された時にスロット番号をコールバックに渡す
	/// </summary>
	private void OnClickCallback()
	{
		if (m_ClickCallback != null)
		{
			// Sends the number stored by SetInformation, not a position in any list.
			m_ClickCallback(m_slotNo);
		}
	}

    private void OnInfoClickCallback() {
        if (m_InfoClickCallback != null) {
            // The info button is shown only for slots with an accessory_id, and it passes the last
            // looked-up accessory, which may be null.
            m_InfoClickCallback(m_EquipAccessoryVo);
        }
    }

	/// <summary>
	/// 
	/// 現在アクティブになっている
	/// スロット背景を取得するための関数
	/// 
	/// </summary>
	/// <returns></returns>
	public GameObject GetActiveIcon()
	{
		// The equipment background is checked first; if neither background is active, the result
		// is null.
		if (m_EquipBG.activeSelf == true)
		{
			return m_EquipBG;
		}
		if (m_SkillBG.activeSelf == true)
		{
			return m_SkillBG;
		}

		return null;
	}

	//　タッチ説明文の開閉要求を処理する
	void Update()
	{
		// Each request flag is cleared only after its trigger fires, so a request made during a
		// transition is retried every frame until the Animator reaches the needed loop state.
		if (m_TouchTextOpenRq == true)
		{
			if (IsCloseTouchText() == true)
			{
				OpenTouchText();
				m_TouchTextOpenRq = false;
			}
		}

		if (m_TouchTextCloseRq == true)
		{
			if (IsOpenTouchText() == true)
			{
				CloseTouchText();
				m_TouchTextCloseRq = false;
			}
		}
	}

	public void TouchTextOpenRq()
	{
		m_TouchTextOpenRq = true;
		m_TouchTextCloseRq = false;
	}

	public Boolean IsOpenTouchText()
	{
		// 遷移中じゃないかどうか
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}

		// アイドル状態かどうか
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
		{
			return true;
		}
		return false;
	}

	public void OpenTouchText()
	{
		// Reached from Update only after CloseLoop is confirmed; it activates the object and fires
		// the Open trigger.
		gameObject.SetActive(true);
		m_Animator.SetTrigger("Open");
	}

	public void TouchTextCloseRq()
	{
		m_TouchTextOpenRq = false;
		m_TouchTextCloseRq = true;
	}

	public Boolean IsCloseTouchText()
	{
		// 遷移中じゃないかどうか
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}

		// アイドル状態かどうか
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
		{
			return true;
		}
		return false;
	}

	public void CloseTouchText()
	{
		// Fired only after IsOpenTouchText confirms OpenLoop.
		m_Animator.SetTrigger("Close");
	}
}
