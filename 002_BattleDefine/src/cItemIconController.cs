/*
 * Drives one item icon prefab. It turns an item type and id into layered images: base, loaded
 * icon, frame, rarity, element, character type, extra label and status. It also manages a loading
 * placeholder, a count label and a dimmed look. Initialize resets state, records the id and
 * callback, picks each layer's sprite from arrays on m_ResourceManager and starts an icon load
 * through ResourceUtil; the result comes back through LoadTextureCallBack, which ignores results
 * for any other id. ResetColors must cache original and dimmed colors before SetDisabledColor
 * reads them by index. An outside owner drives the lifetime counter and IsSafeToDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Rect = UnityEngine.Rect;
using Object = System.Object;

/// <summary>
/// @file   cItemIconController.cs
/// @brief  アイテムのアイコンの操作を行う.
/// @date   2017/01/14
/// </summary>
public class cItemIconController : MonoBehaviour
{
	/// <summary>
	/// アイテム種類.
	/// </summary>
	private int m_ItemType;

	/// <summary>
	/// デバッグシステム.
	/// </summary>
	private BaseDebug m_BaseDebug = new BaseDebug();

	/// <summary>
	/// アイコンの生存時間.
	/// </summary>
	private int m_Lifetime;

	/// <summary>
	/// 生存フラグ.
	/// </summary>
	public bool IsAlive { get; set; }

	/// <summary>
	/// アイテムデータのタイプをアイテムアイコンのタイプに変換する.
	/// </summary>
	/// <returns>The icon type.</returns>
	/// <param name="type">アイテムタイプ.</param>
	public static int GetIconType(string type, bool isEquipAccessory = false) {
		// The checks run in order and the first match wins, so type must be non-null because
		// Equals is called on it. A reward accessory becomes TYPE_ACCESSORY_EQUIP only when
		// isEquipAccessory is true, otherwise TYPE_ACCESSORY_SKILL.
		if (type.Equals(OutGameConst.rewardtype_chara)) {
			return TYPE_CHARA;
		};
		if (type.Equals(OutGameConst.rewardtype_accessory)) {
			if (isEquipAccessory) {
				return TYPE_ACCESSORY_EQUIP;
			}

			return TYPE_ACCESSORY_SKILL;
		};
		if (type.Equals(OutGameConst.item_icon_other)) {
			return TYPE_ITEM_OTHER;
		};
		if (type.Equals(OutGameConst.item_icon_gift)) {
			return TYPE_ITEM_GIFT;
		};
		if (type.Equals(OutGameConst.item_icon_costume)) {
			return TYPE_ITEM_COSTUME;
		};
		if (type.Equals(OutGameConst.item_icon_bg)) {
			return TYPE_ITEM_BG;
		};
		if (type.Equals(OutGameConst.item_icon_consume)) {
			return TYPE_ITEM_CONSUME;
		};
		// Any of the three coin ids collapses into the single TYPE_CURRENCY, and _setIcon later
		// picks the coin picture from the id itself.
		if (type.Equals(OutGameConst.gold_coin) || type.Equals(OutGameConst.silver_coin) || type.Equals(OutGameConst.copper_coin)) {
			return TYPE_CURRENCY;
		};
		// Unmatched strings fall back to the consumable type, so TYPE_AWARD is never produced by
		// this mapping and must be passed to Initialize directly.
		return TYPE_ITEM_CONSUME;
	}

	/// <summary>
	/// Set by both initializers to false only for costume and background icons; SetItemCount and
	/// SetActiveItemCountObject AND it into the count field's visibility, so those two types never
	/// show a count.
	/// </summary>
	public bool IsItemCountDisplay { get; set; }

	/// <summary>
	/// 個数設定用の定義値.
	/// </summary>
	private const int DEFAULT_FONT_SIZE_ITEM_COUNT = 26;

	[SerializeField]
	protected UnityEngine.GameObject m_IconBaseGO;            // アイコンの根ゲームオブジェクト.
	/// <summary>
	/// Multiplier applied to RGB (not alpha) when building the dimmed colors in ResetColors; for
	/// example 0.5 turns (1, 0.8, 0.6, 1) into (0.5, 0.4, 0.3, 1).
	/// </summary>
	[SerializeField] private float m_DisableColorRate = 0.5f;

	[SerializeField] protected Image m_BaseImage;             // 白枠の画像.
	[SerializeField] protected Image m_IconImage;             // ロードしてくる画像.
	[SerializeField] protected Image m_FrameImage;            // フレームの画像.
	[SerializeField] protected Image m_RarityIconImage;       // レアリティを示すアイコン.
	[SerializeField] protected Image m_ElementIconImage;      // 属性を示すアイコン.
	[SerializeField] protected Image m_CharaTypeIconImage;    // キャラクタの種別を示すアイコン.
	[SerializeField] protected Image m_ExtraStatusImage;		// 追加情報を表示するためのアイコン.
	[SerializeField] private Image m_StatusImage;			// ステータスを表示するためのアイコン.
	/// <summary>
	/// Index 0 colors the status image for the "fatigue" condition and index 1 for "left" in
	/// _setCharaStatus, so the array needs at least two entries.
	/// </summary>
	[SerializeField] private Color[] m_StatusColor=new Color[2];			// ステータスによる色.

	[SerializeField] protected GameObject m_ItemCountObject;  // 汎用欄.
	[SerializeField] protected Text m_ItemCount;              // 個数を書いてもらうテキスト.

	/// <summary>
	/// These values are compared numerically: _setFrame, _setRarityIcon and _setElementIcon treat
	/// every value up to TYPE_ITEM_OTHER (0 to 3) as one group, so reordering the constants changes
	/// which icons get rarity and element layers.
	/// </summary>
	public const int TYPE_CHARA = 0;             // キャラのタイプ.
	public const int TYPE_ACCESSORY_SKILL = 1;   // スキルアクセサリのタイプ.
	public const int TYPE_ACCESSORY_EQUIP = 2;   // 装備アクセサリのタイプ.
	public const int TYPE_ITEM_OTHER = 3;        // その他アイテム.
	public const int TYPE_ITEM_GIFT = 4;         // ギフト.
	public const int TYPE_ITEM_COSTUME = 5;      // 着せ替え衣装.
	public const int TYPE_ITEM_BG = 6;			 // 着せ替え背景.
	public const int TYPE_ITEM_CONSUME = 7;		 // 消耗品アイテム.
	public const int TYPE_CURRENCY = 8;          // 通貨.
	public const int TYPE_AWARD = 9;		     // アワード(ランキング報酬アイテム等で使われる).
	/// <summary>
	/// Besides bounding the types, this value is also used as a sprite index in _setBaseImage, so
	/// changing it moves the base sprite chosen for rare materials.
	/// </summary>
	public const int TYPE_MAX = 10;              // タイプの最大値.

	[SerializeField]
	protected Image m_CharaStatusLabel;               // ステータスを示すラベル.
	[SerializeField] protected Text m_CharaNameText;  // キャラ名を表示するテキスト.


	/// <summary>
	/// Supplies every sprite array indexed in this class; each array must be long enough for the
	/// highest index used, such as 19 for BaseSprites.
	/// </summary>
	[SerializeField] protected cItemIconResourceManager m_ResourceManager;

	[SerializeField]
	protected GameObject m_LoadingIconObject;         // ローディングアイコン.

	/// <summary>
	/// Starts true so an icon that was never initialized counts as loaded; Initialize clears it and
	/// only LoadTextureCallBack or InitializeWithSprite set it again.
	/// </summary>
	protected bool m_IsLoadComplete = true;           // ロードが完了したかどうか.
	
	/// <summary>
	/// These three lists are the tinted targets for the enabled and dimmed looks; the cached color
	/// lists below are parallel to them by index.
	/// </summary>
	[SerializeField] private List<Image> m_ImageList = new List<Image>();
	[SerializeField] private List<Text> m_TextList = new List<Text>();
	[SerializeField] private List<UiGradation2D> m_TextGradationList = new List<UiGradation2D>();

	/// <summary>
	/// キャラタイプアイコンの座標.
	/// </summary>
	private readonly Vector2 CHARA_TYPE_ICON_POS_TYPE_CHARA = new Vector2(-20f, 65f);
	/// <summary>
	/// Anchored position for the type icon chosen in _setTypeIcon; character icons use the other
	/// vector.
	/// </summary>
	private readonly Vector2 CHARA_TYPE_ICON_POS_TYPE_ACCESSORY_EQUIP = new Vector2(-23.4f, 110f);

	/// <summary>
	/// Filled only by ResetColors; each entry matches the image at the same index in m_ImageList.
	/// </summary>
	private List<UnityEngine.Color> m_OriginalImageColors = new List<UnityEngine.Color>();
	private List<UnityEngine.Color> m_DisabledImageColors = new List<UnityEngine.Color>();

	private List<UnityEngine.Color> m_OriginalTextColors = new List<UnityEngine.Color>();
	private List<UnityEngine.Color> m_DisabledTextColors = new List<UnityEngine.Color>();

	private List<UnityEngine.Color> m_OriginalGradationLeftColors = new List<UnityEngine.Color>();
	private List<UnityEngine.Color> m_DisabledGradationLeftColors = new List<UnityEngine.Color>();
	private List<UnityEngine.Color> m_OriginalGradationRightColors = new List<UnityEngine.Color>();
	private List<UnityEngine.Color> m_DisabledGradationRightColors = new List<UnityEngine.Color>();

	/// <summary>
	/// アイコンの生存時間.
	/// </summary>
	public int Lifetime => m_Lifetime;
	
	/// <summary>
	/// Id of the most recent request; LoadTextureCallBack compares against it so a late result for
	/// a previously shown item does not overwrite the current picture.
	/// </summary>
	private string m_ItemID = string.Empty;

	// 生存寿命のリセット.
	public void ResetLifetime()
	{
		// The counter only moves through these two methods, so whoever drives AddLifetime decides
		// what one unit means.
		m_Lifetime = 0;
	}

	// 生存寿命のカウントアップ.
	public void AddLifetime()
	{
		m_Lifetime ++;
	}
	
	/// <summary>
	/// サムネイルのDestroy検知.
	/// </summary>
	private void OnDestroy()
	{
		// IsSafeToDestroy defaults to false, so the owner must set it to true before destroying
		// the icon or this error is logged.
		if( !IsSafeToDestroy) {
			m_BaseDebug.LogError("アイコンが異常に削除されました！");
		}
	}

	/// <summary>
	/// ロードが完了したかどうか.
	/// </summary>
	/// <value><c>true</c> if this instance is load completed; otherwise, <c>false</c>.</value>
	public bool IsLoadComplete {
		get {
			return m_IsLoadComplete;
		}
	}

	/// <summary>
	/// Read only by OnDestroy to tell expected destruction from unexpected destruction.
	/// </summary>
	public bool IsSafeToDestroy { get; set; }

	/// <summary>
	/// ロードが終了した時させたいこと.
	/// </summary>
	private System.Action m_LoadCompleteCallback;

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="a_ItemType">アイテムのタイプ.</param>
	/// <param name="a_ItemId">アイテムのID.</param>
	public virtual void Initialize(int a_ItemType, string a_ItemId, Action a_LoadCompleteCallback,
		RarityType a_Rarity = RarityType.N, Element a_Element = Element.NON, CharacterType a_CharaType = CharacterType.UNDEFINED,
		CharacterStatusType a_CharaStatusType = CharacterStatusType.None, string a_CharaName = "", 
		string a_CharaConditionStatus = "normal",
		bool a_IsLoginBonus = false) {
		// Cleared and hidden first so the loading placeholder shows until LoadTextureCallBack sees
		// a sprite for this id.
		m_IsLoadComplete = false;
		m_StatusImage.gameObject.SetActive(false);

		// ロードが終わるまではアイコンを非表示にしておく.
		SwitchItemIconActive(false);

		// Restores the original colors from the cache, so ResetColors must already have filled the
		// caches to match the three lists, or the indexing in SetDisabledColor fails.
		SetDisabledColor(false);

		m_ItemCountObject.SetActive(false);
		SetActiveRarity(true);

		// The id and the callback are stored before _setIcon starts the load, so a load that calls
		// back at once still passes the id check and finds the callback.
		m_ItemID = a_ItemId;
		
		// クラスのメンバに格納する.
		m_ItemType = a_ItemType;
		m_LoadCompleteCallback = a_LoadCompleteCallback;

		// 特定タイプはアイテム個数欄を非表示にする.
		IsItemCountDisplay = m_ItemType != TYPE_ITEM_COSTUME && m_ItemType != TYPE_ITEM_BG;

		// 各素材ごとに画像を変更する.
		_setBaseImage(a_ItemType, a_ItemId, a_Rarity, a_IsLoginBonus);
		// _setIcon starts the load and the other layer setters follow, so the picture may arrive
		// before the frame and badges are set. If no load is started (an unknown type, a missing
		// item master record or a non-coin currency id), the loading placeholder stays visible and
		// IsLoadComplete stays false.
		_setIcon(a_ItemType, a_ItemId);
		_setFrame(a_ItemType, a_ItemId, a_Rarity, a_IsLoginBonus);
		_setRarityIcon(a_ItemType, a_Rarity, a_IsLoginBonus);
		_setElementIcon(a_ItemType, a_Element, a_IsLoginBonus);
		_setTypeIcon(a_ItemType, a_CharaType, a_IsLoginBonus);
		_setExtraStatus(a_ItemType, a_ItemId, a_Rarity, a_IsLoginBonus);
		// Called without the login-bonus flag, so the status image follows only the character
		// condition here.
		_setCharaStatus(a_ItemType, a_CharaStatusType, a_CharaConditionStatus);

		if (m_CharaNameText != null) {
			m_CharaNameText.text = a_CharaName;
		}

		// Resets any size set by an earlier SetItemFontSize call, because icons are reused for
		// different items.
		SetItemFontSize(DEFAULT_FONT_SIZE_ITEM_COUNT);
		Open();
	}

	/// <summary>
	/// スプライト指定の初期化.
	/// </summary>
	/// <param name="a_ItemType">アイテムのタイプ.</param>
	/// <param name="a_ItemId">アイテムのID.</param>
	public virtual void InitializeWithSprite(int a_ItemType, string a_ItemId, Sprite a_Sprite,
		RarityType a_Rarity = RarityType.N, Element a_Element = Element.NON, CharacterType a_CharaType = CharacterType.UNDEFINED,
		CharacterStatusType a_CharaStatusType = CharacterStatusType.None, string a_CharaName = "", string a_CharaConditionStatus = "normal") {
		// The sprite is already in hand, so the icon is marked loaded at once and the stored
		// callback is cleared. A pending load for an earlier id will then be ignored by the id
		// check.
		m_IsLoadComplete = true;
		m_ItemID = a_ItemId;
		m_ItemType = a_ItemType;
		m_LoadCompleteCallback = null;
		IsItemCountDisplay = m_ItemType != TYPE_ITEM_COSTUME && m_ItemType != TYPE_ITEM_BG;
		m_StatusImage.gameObject.SetActive(false);
		m_LoadingIconObject.SetActive(false);
		m_ItemCountObject.SetActive(false);

		// 各素材ごとに画像を変更する.
		_setBaseImage(a_ItemType, a_ItemId, a_Rarity);

		// Assigned directly instead of through LoadTextureCallBack, so no completion callback
		// runs.
		m_IconImage.enabled = true;
		m_IconImage.sprite = a_Sprite;

		// No login-bonus flag is passed on this path, so the regular rarity-based frame and badges
		// are always chosen.
		_setFrame(a_ItemType, a_ItemId, a_Rarity);
		_setRarityIcon(a_ItemType, a_Rarity);
		_setElementIcon(a_ItemType, a_Element);
		_setTypeIcon(a_ItemType, a_CharaType);
		_setExtraStatus(a_ItemType, a_ItemId, a_Rarity);
		_setCharaStatus(a_ItemType, a_CharaStatusType, a_CharaConditionStatus);

		if (m_CharaNameText != null) {
			m_CharaNameText.text = a_CharaName;
		}

		Open();
	}

	/// <summary>
	/// ベース部分の変更
	/// </summary>
	/// <param name="a_ItemType">アイテムのタイプ.</param>
	/// <param name="a_ItemId">アイテムのID.</param>
	private void _setBaseImage(int a_ItemType, string a_ItemId, RarityType a_rarity = RarityType.N, bool isLoginBonus = false)
	{
		// The login-bonus look forces base sprite 0 and returns before any master-data lookup.
		if (isLoginBonus)
		{
			//Rプラス
			m_BaseImage.sprite = m_ResourceManager.BaseSprites[0];
			return;
		}
		//共通部分リセット
		m_BaseImage.sprite = m_ResourceManager.BaseSprites[0];

		// Stays null for non-accessory types, so the limit-over check below only matches
		// accessories.
		accessory_mast_VO accessoryMasterVO = null;
		//アクセサリだった場合アクセサリのマスター情報を抜く
		if (a_ItemType == TYPE_ACCESSORY_SKILL || a_ItemType == TYPE_ACCESSORY_EQUIP) {
			accessoryMasterVO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(a_ItemId);
		}
		//リミットオーバーの場合
		if (accessoryMasterVO != null && accessoryMasterVO.accessory_sub_type=="rnk")
		{
			// Both skill and equip accessories with sub type "rnk" share base sprite 14 and skip
			// the rarity switch.
			m_BaseImage.sprite = m_ResourceManager.BaseSprites[14];
            return;
		}
        else if (a_ItemType == TYPE_ACCESSORY_SKILL) {
			//以下スキルの場合
			switch (a_rarity) {
			case RarityType.N:
				m_BaseImage.sprite = m_ResourceManager.BaseSprites[1];
				break;
			case RarityType.R:
				m_BaseImage.sprite = m_ResourceManager.BaseSprites[2];
				break;
			case RarityType.SR:
				m_BaseImage.sprite = m_ResourceManager.BaseSprites[3];
				break;
			case RarityType.UR:
				m_BaseImage.sprite = m_ResourceManager.BaseSprites[4];
				break;
			default:
				// An unknown rarity only logs; the sprite keeps the index 0 value set above.
				m_BaseDebug.LogErrorFormat("引数のスキルのレアリティが異常です type{0}, id{1}, rarity{2}", a_ItemType, a_ItemId, a_rarity);
				break;
			}
		} else if (a_ItemType == TYPE_ACCESSORY_EQUIP) {
			//以下装備の場合
			bool enableFrame = true;
			// Equip accessories use base sprites 5 to 8 for N to UR, and an unknown rarity hides
			// the frame instead of logging.
			switch (a_rarity) {
			case RarityType.N:
				m_BaseImage.sprite = m_ResourceManager.BaseSprites[5];
				break;
			case RarityType.R:
				m_BaseImage.sprite = m_ResourceManager.BaseSprites[6];
				break;
			case RarityType.SR:
				m_BaseImage.sprite = m_ResourceManager.BaseSprites[7];
				break;
			case RarityType.UR:
				m_BaseImage.sprite = m_ResourceManager.BaseSprites[8];
				break;
			default:
				enableFrame = false;
				break;
			}
			m_FrameImage.enabled = enableFrame;
		} else if (a_ItemType == TYPE_ITEM_GIFT) {
			//以下アイテム
			m_BaseImage.sprite = m_ResourceManager.BaseSprites[13];
		} else if (a_ItemType == TYPE_ITEM_BG || a_ItemType == TYPE_ITEM_COSTUME) {
			//以下衣装
			m_BaseImage.sprite = m_ResourceManager.BaseSprites[15];
		} else if (a_ItemType == TYPE_ITEM_OTHER) {
			// その他.
            item_mast_VO item_mast = item_mast_Proxy.GetItemMasterFromID(a_ItemId);
			// The item master record is read without a null check, so the id must exist in the
			// item master for this type. Materials ("mat") get N, R, SR and UR bases at indices 9,
			// 10, 11 and 12.
			if (item_mast.item_type == "mat") {
				switch (a_rarity) {
				case RarityType.N:
					m_BaseImage.sprite = m_ResourceManager.BaseSprites[9];
					break;
				case RarityType.R:
					m_BaseImage.sprite = m_ResourceManager.BaseSprites[TYPE_MAX];
					break;
				case RarityType.SR:
					m_BaseImage.sprite = m_ResourceManager.BaseSprites[11];
					break;
				case RarityType.UR:
					m_BaseImage.sprite = m_ResourceManager.BaseSprites[12];
					break;
				default:
					m_BaseDebug.LogErrorFormat("引数の素材のレアリティが異常です type{0}, id{1}, rarity{2}", a_ItemType, a_ItemId, a_rarity);
					break;
				}
			} else if (item_mast_Proxy.IsEquipExtensionItem(a_ItemId) ||
				item_mast_Proxy.IsSkillExtensionItem(a_ItemId)) {
				// 拡張枠デバイス系.
				m_BaseImage.sprite = m_ResourceManager.BaseSprites[15];
			} else {
				// それ以外.
				m_BaseImage.sprite = m_ResourceManager.BaseSprites[18];
			}
		} else if (a_ItemType == TYPE_ITEM_CONSUME) {
			// 消費アイテム.
			item_mast_VO item_mast = item_mast_Proxy.GetItemMasterFromID(a_ItemId);
			// Consumables get sprite 14 for "sol", the same base used for limit-over accessories,
			// and sprite 16 for every other consumable; the master record must exist here too.
			if (item_mast.item_type == "sol") {
				// 宇宙のかけら.
				m_BaseImage.sprite = m_ResourceManager.BaseSprites[14];
			} else {
				// 宇宙のかけら以外
				m_BaseImage.sprite = m_ResourceManager.BaseSprites[16];
			}
		} else if (a_ItemType == TYPE_CURRENCY) {
			// 金銀銅
			m_BaseImage.sprite = m_ResourceManager.BaseSprites[17];
		} else if (a_ItemType == TYPE_AWARD) {
			// アワード.
			m_BaseImage.sprite = m_ResourceManager.BaseSprites[19];
		} else{
			// Reached by character icons (type 0) and any unknown type: the base stays at sprite 0
			// and the frame is turned off, though _setFrame runs next and sets the frame again.
			m_FrameImage.enabled = false;
		}
	}

	/// <summary>
	/// タイプに応じたアイコンを読み込む.
	/// </summary>
	/// <param name="a_ItemType">アイテムのタイプ.</param>
	/// <param name="a_ItemId">アイテムのID.</param>
	protected virtual void _setIcon(int a_ItemType, string a_ItemId) {
		// Every load hands LoadTextureCallBack as the result handler, so all loads go through the
		// same id check and completion path.
		if (a_ItemType == TYPE_CHARA) {
			ResourceUtil.LoadCharaIconSpriteWithCheck(a_ItemId, LoadTextureCallBack, true);
		} else if (a_ItemType == TYPE_ACCESSORY_SKILL || a_ItemType == TYPE_ACCESSORY_EQUIP) {
			ResourceUtil.LoadAccessoryIconSpriteWithCheck(a_ItemId, LoadTextureCallBack);
		} else if (a_ItemType == TYPE_ITEM_COSTUME
		  || a_ItemType == TYPE_ITEM_OTHER
		  || a_ItemType == TYPE_ITEM_GIFT
		  || a_ItemType == TYPE_ITEM_BG
		  || a_ItemType == TYPE_ITEM_CONSUME) {

			// MasterからIconIDを引っ張ってくる.
			item_mast_VO item_mastVO = item_mast_Proxy.GetItemMasterFromID(a_ItemId);

			// Without a master record no load starts, which leaves the icon image disabled and the
			// placeholder showing.
			if (item_mastVO != null) {
				string subFolder = string.Empty;
				// Background items load from the "bg" sub folder; other item kinds pass an empty
				// sub folder.
				if (a_ItemType == TYPE_ITEM_BG) {
					subFolder = "bg";
				}

				ResourceUtil.LoadItemIconSpriteWithCheck(a_ItemId, LoadTextureCallBack, subFolder, true);
			}
		} else if (a_ItemType == TYPE_CURRENCY) {
			// Currency loads only for the three coin ids; any other id under TYPE_CURRENCY never
			// gets a picture.
			if (a_ItemId == OutGameConst.gold_coin || a_ItemId == OutGameConst.silver_coin || a_ItemId == OutGameConst.copper_coin) {
				ResourceUtil.LoadItemIconSpriteWithCheck(a_ItemId, LoadTextureCallBack, string.Empty, true);
			}
		} else if (a_ItemType == TYPE_AWARD) {
			ResourceUtil.LoadAwardIconImage(a_ItemId, LoadTextureCallBack);
		}
	}

	/// <summary>
	/// タイプに応じたフレームを読み込む.Sprite割り当て
	/// </summary>
	/// <param name="a_ItemType">アイテムのタイプ.</param>
	/// <param name="a_ItemId">アイテムのID.</param>
	private void _setFrame(int a_ItemType, string a_ItemId, RarityType a_rarity = RarityType.N, bool isLoginBonus = false)
	{
		// The login-bonus frame uses sprite 3 and leaves the frame's enabled state as it was.
		if (isLoginBonus)
		{
			//Rプラス
			m_FrameImage.sprite = m_ResourceManager.FrameSprites[3];
			return;
		}
        
		// キャラクター.スキル.装備.その他
		if (a_ItemType <= TYPE_ITEM_OTHER) {
			bool isShow = true;
			switch (a_rarity) {
			case RarityType.N:
				m_FrameImage.sprite = m_ResourceManager.FrameSprites[0];
				break;
			case RarityType.R:
				m_FrameImage.sprite = m_ResourceManager.FrameSprites[1];
				break;
			case RarityType.SR:
				m_FrameImage.sprite = m_ResourceManager.FrameSprites[2];
				break;
			case RarityType.UR:
				m_FrameImage.sprite = m_ResourceManager.FrameSprites[3];
				break;
			default:
				isShow = false;
				break;
			}

			// This check runs for every type in the group, including character and accessory ids,
			// and overrides the rarity frame. For example, an N rarity extension item ends with
			// frame sprite 3 and is shown.
			if (item_mast_Proxy.IsEquipExtensionItem(a_ItemId) ||
				item_mast_Proxy.IsSkillExtensionItem(a_ItemId)) {
				// 拡張枠デバイス
				m_FrameImage.sprite = m_ResourceManager.FrameSprites[3];
				isShow = true;
            }
			m_FrameImage.enabled = isShow;
		} else if (a_ItemType == TYPE_ITEM_GIFT) {
			// ギフト.
			m_FrameImage.sprite = m_ResourceManager.FrameSprites[5];
			m_FrameImage.enabled = true;
		} else if (a_ItemType == TYPE_ITEM_COSTUME
		  || a_ItemType == TYPE_ITEM_BG) {
			// 着せ替え.
			m_FrameImage.sprite = m_ResourceManager.FrameSprites[3];
			m_FrameImage.enabled = true;
		} else if (a_ItemType == TYPE_ITEM_CONSUME) {
			// 消費アイテム.
			item_mast_VO item_mast = item_mast_Proxy.GetItemMasterFromID(a_ItemId);
			// Reads the item master without a null check, so a consumable id must exist there.
			if (item_mast.item_type == "sol") {
				// 宇宙のかけら.
				m_FrameImage.sprite = m_ResourceManager.FrameSprites[4];
			} else {
				// 宇宙のかけら以外アイテム
				m_FrameImage.sprite = m_ResourceManager.FrameSprites[6];
			}
			m_FrameImage.enabled = true;
		} else if (a_ItemType == TYPE_AWARD) {
			// アワード.
			m_FrameImage.sprite = m_ResourceManager.FrameSprites[2];
			m_FrameImage.enabled = true;
		} else {
			// それ以外には表示しない.
			m_FrameImage.enabled = false;
		}
	}

	/// <summary>
	/// タイプに応じたレアリティアイコンを読み込む.
	/// </summary>
	/// <param name="a_ItemType">アイテムのタイプ.</param>
	/// <param name="a_rarity">アイテムレアリティ</param>
	private void _setRarityIcon(int a_ItemType, RarityType a_rarity = RarityType.N, bool isLoginBonus = false)
	{
		// Only types 0 to 3 get a rarity badge; an unknown rarity hides it. This toggles the Image
		// component, while SetActiveRarity toggles its GameObject, so both must be on for the
		// badge to show.
		if (a_ItemType <= TYPE_ITEM_OTHER) {
			bool isShow = true;

			switch (a_rarity) {
			case RarityType.N:
				m_RarityIconImage.sprite = m_ResourceManager.RarityIconSprites[0];
				break;
			case RarityType.R:
				m_RarityIconImage.sprite = m_ResourceManager.RarityIconSprites[1];
				break;
			case RarityType.SR:
				m_RarityIconImage.sprite = m_ResourceManager.RarityIconSprites[2];
				break;
			case RarityType.UR:
				m_RarityIconImage.sprite = m_ResourceManager.RarityIconSprites[3];
				break;
			default:
				isShow = false;
				break;
			}
			m_RarityIconImage.enabled = isShow;
		} else {
			m_RarityIconImage.enabled = false;
		}
		// Checked after the type branch so the login-bonus look always hides the badge, whatever
		// the rarity.
		if (isLoginBonus)
		{
			//Rプラス
			m_RarityIconImage.enabled = false;
		}
	}

	/// <summary>
	/// タイプに応じた属性アイコンを読み込む.
	/// </summary>
	/// <param name="a_ItemType">アイテムのタイプ.</param>
	/// <param name="a_Element">アイテム属性</param>
	private void _setElementIcon(int a_ItemType,Element a_Element = Element.NON, bool isLoginBonus = false)
	{
		if (a_ItemType <= TYPE_ITEM_OTHER) {
			bool isShow = true;

			// The seven elements map in order to ElementSprites 0 to 6, so that array needs seven
			// entries; any other value hides the icon.
			switch (a_Element) {
			case Element.NON:
				m_ElementIconImage.sprite = m_ResourceManager.ElementSprites[0];
				break;
			case Element.JIN:
				m_ElementIconImage.sprite = m_ResourceManager.ElementSprites[1];
				break;
			case Element.GI:
				m_ElementIconImage.sprite = m_ResourceManager.ElementSprites[2];
				break;
			case Element.REI:
				m_ElementIconImage.sprite = m_ResourceManager.ElementSprites[3];
				break;
			case Element.CHI:
				m_ElementIconImage.sprite = m_ResourceManager.ElementSprites[4];
				break;
			case Element.SHIN:
				m_ElementIconImage.sprite = m_ResourceManager.ElementSprites[5];
				break;
			case Element.MU:
				m_ElementIconImage.sprite = m_ResourceManager.ElementSprites[6];
				break;
			default:
				isShow = false;
				break;
			}
			m_ElementIconImage.enabled = isShow;
		} else {
			m_ElementIconImage.enabled = false;
		}
		if (isLoginBonus)
		{
			//Rプラス
			m_ElementIconImage.enabled = false;
		}

	}

	/// <summary>
	/// タイプに応じたキャラもしくは装備アイコンを読み込む.
	/// </summary>
	/// <param name="a_ItemType">アイテムのタイプ.</param>
	/// <param name="a_CharaType">キャラのタイプ.</param>
	private void _setTypeIcon(int a_ItemType,CharacterType a_CharaType , bool isLoginBonus = false)
	{
		if (a_ItemType == TYPE_CHARA || a_ItemType == TYPE_ACCESSORY_EQUIP) {
			bool isShow = true;

            // Character and equip icons share one type-icon image but place it at different
            // anchored positions, set before the sprite is picked.
            m_CharaTypeIconImage.rectTransform.anchoredPosition = a_ItemType == TYPE_CHARA ? CHARA_TYPE_ICON_POS_TYPE_CHARA : CHARA_TYPE_ICON_POS_TYPE_ACCESSORY_EQUIP;

			// Sprite indices are not in enum order (for example LANCE uses 4 and DAMAGE uses 2),
			// so the CharaTypeSprites array order must follow these indices, not the enum.
			switch (a_CharaType) {
			case CharacterType.NORMAL:
				m_CharaTypeIconImage.sprite = m_ResourceManager.CharaTypeSprites[0]; // normal
				break;
			case CharacterType.SPEED:
				m_CharaTypeIconImage.sprite = m_ResourceManager.CharaTypeSprites[1]; // speed
				break;
			case CharacterType.LANCE:
				m_CharaTypeIconImage.sprite = m_ResourceManager.CharaTypeSprites[4]; // lance
				break;
			case CharacterType.BOW:
				m_CharaTypeIconImage.sprite = m_ResourceManager.CharaTypeSprites[5]; // bow
				break;
			case CharacterType.AREA:
				m_CharaTypeIconImage.sprite = m_ResourceManager.CharaTypeSprites[3]; // area
				break;
			case CharacterType.TANK:
				m_CharaTypeIconImage.sprite = m_ResourceManager.CharaTypeSprites[6]; // tank
				break;
			case CharacterType.DAMAGE:
				m_CharaTypeIconImage.sprite = m_ResourceManager.CharaTypeSprites[2]; // damage
				break;
			default:
				isShow = false;
				break;
			}
			m_CharaTypeIconImage.enabled = isShow;
		} else {
			m_CharaTypeIconImage.enabled = false;
		}
		if (isLoginBonus)
		{
			m_ElementIconImage.enabled = false;
		}

	}

	/// <summary>
	/// ステータスの変更.
	/// </summary>
	private void _setCharaStatus(int a_ItemType, CharacterStatusType a_Type = CharacterStatusType.None,string a_ConditionStatus = "normal", bool isLoginBonus = false)
	{
		// A prefab without a status label skips all status handling, so the status image stays as
		// the initializer left it (hidden).
		if (m_CharaStatusLabel == null) {
			return;
		}

		if (a_ItemType == TYPE_CHARA) {
			// No default case: an unlisted status keeps whatever label sprite the reused icon had
			// before.
			switch (a_Type) {
			case CharacterStatusType.None:
				m_CharaStatusLabel.sprite = m_ResourceManager.CharaStatusSprites[0];
				break;
			case CharacterStatusType.Equip:
				m_CharaStatusLabel.sprite = m_ResourceManager.CharaStatusSprites[1];
				break;
			case CharacterStatusType.Request:
				m_CharaStatusLabel.sprite = m_ResourceManager.CharaStatusSprites[2];
				break;
			case CharacterStatusType.Party:
				m_CharaStatusLabel.sprite = m_ResourceManager.CharaStatusSprites[3];
                break;
			}

			// A condition other than "normal" shows the status image. Only "fatigue" and "left"
			// recolor it, so any other non-normal value shows it in the color it already had.
			if (a_ConditionStatus != "normal") {
				// 通常状態でなければ..
				m_StatusImage.gameObject.SetActive(true);
				if (a_ConditionStatus == "fatigue") {
					m_StatusImage.color = m_StatusColor[0];
				}
				if (a_ConditionStatus == "left") {
					m_StatusImage.color = m_StatusColor[1];
				}
			} else {
				m_StatusImage.gameObject.SetActive(false);
			}
		} else {
			// Non-character icons always get label sprite 0.
			m_CharaStatusLabel.sprite = m_ResourceManager.CharaStatusSprites[0];
		}
		if (isLoginBonus)
		{
			m_StatusImage.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// 拡張情報の変更.
	/// </summary>
	public void SetExtraStatusActive(bool enable) {
		m_ExtraStatusImage.gameObject.SetActive(enable);
	}

	/// <summary>
	/// 拡張情報の変更.
	/// </summary>
	private void _setExtraStatus(int a_ItemType, string a_ItemId, RarityType a_rarity = RarityType.N, bool isLoginBonus = false)
	{
		// Hidden up front, so every early return below leaves the extra label off.
		m_ExtraStatusImage.enabled = false;

		// スキル.
		if (a_ItemType == TYPE_ACCESSORY_SKILL) {
			// The accessory master record is read without a null check, so the id must exist in
			// the accessory master. A login-bonus icon returns right after the lookup with the
			// label hidden.
			accessory_mast_VO item_mast = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(a_ItemId);
			if (isLoginBonus)
			{
				//Rプラス
				return;
			}

			bool isShow = true;

			// Sub type "exp" picks the power-up label and "rnk" the limit-over label, each indexed
			// 0 to 3 by rarity; any other sub type returns with the label hidden.
			if (item_mast.accessory_sub_type == "exp") {
				switch (a_rarity) {
				case RarityType.N:
					m_ExtraStatusImage.sprite = m_ResourceManager.SkillPowerUpTextSprites[0];
					break;
				case RarityType.R:
					m_ExtraStatusImage.sprite = m_ResourceManager.SkillPowerUpTextSprites[1];
					break;
				case RarityType.SR:
					m_ExtraStatusImage.sprite = m_ResourceManager.SkillPowerUpTextSprites[2];
					break;
				case RarityType.UR:
					m_ExtraStatusImage.sprite = m_ResourceManager.SkillPowerUpTextSprites[3];
					break;
				default:
					isShow = false;
					break;
				}

			} else if (item_mast.accessory_sub_type == "rnk") {
				switch (a_rarity) {
				case RarityType.N:
					m_ExtraStatusImage.sprite = m_ResourceManager.SkillLimitOverTextSprites[0];
					break;
				case RarityType.R:
					m_ExtraStatusImage.sprite = m_ResourceManager.SkillLimitOverTextSprites[1];
					break;
				case RarityType.SR:
					m_ExtraStatusImage.sprite = m_ResourceManager.SkillLimitOverTextSprites[2];
					break;
				case RarityType.UR:
					m_ExtraStatusImage.sprite = m_ResourceManager.SkillLimitOverTextSprites[3];
					break;
				default:
					isShow = false;
					break;
				}
			} 
			else {
				return;
			}

			m_ExtraStatusImage.enabled = isShow;
			return;
		}

		// Same rules as the skill branch, but using the equip label arrays.
		if (a_ItemType == TYPE_ACCESSORY_EQUIP) {
			// 装備.
			accessory_mast_VO item_mast = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(a_ItemId);
			if (isLoginBonus)
			{
				//Rプラス
				return;
			}

			bool isShow = true;

			if (item_mast.accessory_sub_type == "exp") {
				switch (a_rarity) {
				case RarityType.N:
					m_ExtraStatusImage.sprite = m_ResourceManager.EquipPowerUpTextSprites[0];
					break;
				case RarityType.R:
					m_ExtraStatusImage.sprite = m_ResourceManager.EquipPowerUpTextSprites[1];
					break;
				case RarityType.SR:
					m_ExtraStatusImage.sprite = m_ResourceManager.EquipPowerUpTextSprites[2];
					break;
				case RarityType.UR:
					m_ExtraStatusImage.sprite = m_ResourceManager.EquipPowerUpTextSprites[3];
					break;
				default:
					isShow = false;
					break;
				}

			} else if (item_mast.accessory_sub_type == "rnk") {
				switch (a_rarity) {
				case RarityType.N:
					m_ExtraStatusImage.sprite = m_ResourceManager.EquipLimitOverTextSprites[0];
					break;
				case RarityType.R:
					m_ExtraStatusImage.sprite = m_ResourceManager.EquipLimitOverTextSprites[1];
					break;
				case RarityType.SR:
					m_ExtraStatusImage.sprite = m_ResourceManager.EquipLimitOverTextSprites[2];
					break;
				case RarityType.UR:
					m_ExtraStatusImage.sprite = m_ResourceManager.EquipLimitOverTextSprites[3];
					break;
				default:
					isShow = false;
					break;
				}
			} else {
				return;
			}

			m_ExtraStatusImage.enabled = isShow;
			return;
		}

		if (a_ItemType == TYPE_ITEM_CONSUME) {
			// 消費アイテム.
			item_mast_VO item_mast = item_mast_Proxy.GetItemMasterFromID(a_ItemId);

			// Among consumables, only those whose item type equals OutGameConst.item_type_mitama
			// get an extra label.
			if (item_mast.item_type != OutGameConst.item_type_mitama) {
				return;
			}

			m_ExtraStatusImage.sprite = m_ResourceManager.ConsumableTextSprites[0];
			m_ExtraStatusImage.enabled= true;
		}
		// Only consumables that got the label and types with no branch above reach this point,
		// since both accessory branches return earlier.
		if (isLoginBonus)
		{
			//Rプラス
			m_ExtraStatusImage.enabled = false;
		}
	}

	/// <summary>
	/// 所持数を設定する.
	/// </summary>
	/// <param name="iValue">I value.</param>
	public void SetItemCount (int iValue, bool isLoginBonus = false)
	{
		// Visibility comes from the item type alone, not from the value, so a costume or
		// background icon stays hidden even with a positive count.
		m_ItemCountObject.SetActive(IsItemCountDisplay);
		if (iValue <= 0) {
			// Zero or negative counts are shown as 0 through the same text-master format, and the
			// text alignment is left as it was.
			m_ItemCount.text = string.Format(text_mast_Proxy.Get_string("ITEM_ICON_COUNT"), 0);
		} else {
            if (isLoginBonus)
            {
                //Rプラス
                m_ItemCount.alignment = TextAnchor.LowerRight;
            }
            else
            {
                m_ItemCount.alignment = TextAnchor.LowerCenter;
            }
			// 通貨は桁数を多めに表示する.
			if (m_ItemType == TYPE_CURRENCY) {
				// The digit argument passed to ToStringNumberDigit is 5 for currency and 4 for
				// everything else, so the same count can format differently depending on the item
				// type set at initialization.
				m_ItemCount.text = string.Format(text_mast_Proxy.Get_string("ITEM_ICON_COUNT"), iValue.ToStringNumberDigit(5));
			} else {
				m_ItemCount.text = string.Format(text_mast_Proxy.Get_string("ITEM_ICON_COUNT"), iValue.ToStringNumberDigit(4));
			}
		}

	}

	/// <summary>
	/// アイテム個数のフォントサイズを設定.
	/// </summary>
	/// <param name="size">Size.</param>
	public void SetItemFontSize(int size)
	{
		// Initialize resets this to 26 each time, so a custom size must be set again after every
		// Initialize.
		m_ItemCount.fontSize = size;
	}

	/// <summary>
	/// 画像を更新する.
	/// </summary>
	/// <param name="a_Sprite">読み込んだ画像.</param>
	protected virtual void LoadTextureCallBack(UnityEngine.Sprite a_Sprite, string a_ItemID = "")
	{
		// Unity's overloaded equality makes a destroyed component compare equal to null, so a load
		// that finishes after the icon is destroyed returns here without touching any image.
		if (this == null) {
			return;
		}

		// 別のアイテムのロード結果は無視する.
		if (m_ItemID != a_ItemID) {
			return;
		}

		// The load is marked complete and the placeholder hidden even when the sprite is null. In
		// that case the icon image stays disabled and the completion callback never runs.
		m_IsLoadComplete = true;
		m_LoadingIconObject.SetActive(false);

		if (a_Sprite == null) {
			// ロードできなかった場合は停止.
			// 各アイテムに合わせたエラー画像を返してない為.
			return;
		}

		// 読み込んだTextureを格納する.
		m_IconImage.sprite = a_Sprite;

		// The callback runs before SwitchItemIconActive(true), so at that moment the icon image is
		// still disabled.
		if (m_LoadCompleteCallback != null) {
			m_LoadCompleteCallback();
		}
		SwitchItemIconActive(true);
	}
	
	/// <summary>
	/// Keeps the loading placeholder and the icon image in opposite states: false shows the
	/// placeholder, true shows the picture.
	/// </summary>
	public void SwitchItemIconActive(bool _active) {
		m_LoadingIconObject.SetActive(! _active);
		m_IconImage.enabled = _active;
	}

	/// <summary>
	/// このクラスの画像を指示して、メモリを開放させる.
	/// </summary>
	public void AllSpriteRelease()
	{
		// Only these five images are released, through MemUtil; the type, extra status, status and
		// label images are not handled here.
		MemUtil.SafeReleaseSprite(m_BaseImage);
		MemUtil.SafeReleaseSprite(m_IconImage);
		MemUtil.SafeReleaseSprite(m_FrameImage);
		MemUtil.SafeReleaseSprite(m_RarityIconImage);
		MemUtil.SafeReleaseSprite(m_ElementIconImage);
	}

	/// <summary>
	/// テキストとイメージの色を初期化.
	/// </summary>
	public void ResetColors() {
		// Each cache is rebuilt only when its size no longer matches its list, so calling this
		// again with unchanged lists keeps the first colors captured. Colors are read from the
		// current state, so capturing while the icon is dimmed would store dimmed values as the
		// originals.
		if(m_OriginalImageColors.Count != m_ImageList.Count || m_DisabledImageColors.Count != m_ImageList.Count) {
			m_OriginalImageColors.Clear();
			m_DisabledImageColors.Clear();

			foreach (var image in m_ImageList) {
				// A rate of 1 keeps the color as is, so the original cache is a copy of the color
				// at capture time.
				m_OriginalImageColors.Add(_createColorFade(image.color, 1f));
				m_DisabledImageColors.Add(_createColorFade(image.color, m_DisableColorRate));
			}
		}

		if (m_OriginalTextColors.Count != m_TextList.Count || m_DisabledTextColors.Count != m_TextList.Count) {
			m_OriginalTextColors.Clear();
			m_DisabledTextColors.Clear();

			foreach (var text in m_TextList) {
				m_OriginalTextColors.Add(_createColorFade(text.color, 1f));
				m_DisabledTextColors.Add(_createColorFade(text.color, m_DisableColorRate));
			}
		}

		// The four gradient caches are rebuilt together if any one of them is out of step with the
		// gradient list.
		if (m_OriginalGradationLeftColors.Count != m_TextGradationList.Count ||
		    m_DisabledGradationLeftColors.Count != m_TextGradationList.Count ||
			m_OriginalGradationRightColors.Count != m_TextGradationList.Count ||
		    m_DisabledGradationRightColors.Count != m_TextGradationList.Count) {

			m_OriginalGradationLeftColors.Clear();
			m_DisabledGradationLeftColors.Clear();
			m_OriginalGradationRightColors.Clear();
			m_DisabledGradationRightColors.Clear();
			
			foreach (var gradation in m_TextGradationList) {
				m_OriginalGradationLeftColors.Add(_createColorFade(gradation.ColorLeft, 1f));
				m_DisabledGradationLeftColors.Add(_createColorFade(gradation.ColorLeft, m_DisableColorRate));
				m_OriginalGradationRightColors.Add(_createColorFade(gradation.ColorRight, 1f));
				m_DisabledGradationRightColors.Add(_createColorFade(gradation.ColorRight, m_DisableColorRate));
			}
		}

	}

	/// <summary>
	/// 無効表示にするかどうかを指定する.
	/// </summary>
	/// <param name="_isDisabled">無効表示にするか.</param>
	public void SetDisabledColor(bool _isDisabled) {
		// Walks each list with a shared index into its parallel cache, so a list that grew after
		// the last ResetColors indexes past the end of its cache.
		int index = 0;
		foreach(var image in m_ImageList) {
			image.color = _isDisabled ? m_DisabledImageColors[index] : m_OriginalImageColors[index];
			index++;
		}

		index = 0;
		foreach (var text in m_TextList) {
			text.color = _isDisabled ? m_DisabledTextColors[index] : m_OriginalTextColors[index];
			index++;
		}

		index = 0;
		foreach (var gradation in m_TextGradationList) {
			gradation.ColorLeft = _isDisabled ? m_DisabledGradationLeftColors[index] : m_OriginalGradationLeftColors[index];
			gradation.ColorRight = _isDisabled ? m_DisabledGradationRightColors[index] : m_OriginalGradationRightColors[index];
			index++;
		}
	}

	/// <summary>
	/// アイコンの色を指定する.
	/// </summary>
	/// <param name="color">色.</param>
	public void SetColor(Color color) {
		// Touches only the first image in m_ImageList, so the list must not be empty. The color is
		// not written to the caches, so a later SetDisabledColor restores the cached color.
		m_ImageList[0].color = color;
	}

	private UnityEngine.Color _createColorFade(UnityEngine.Color color, float rate) {
		// Scales RGB by the rate and keeps alpha, so dimming darkens the icon without making it
		// more transparent.
		return new Color(color.r * rate, color.g * rate, color.b * rate, color.a);
	}

	/// <summary>
	/// 表示する際の処理をまとめた関数.
	/// </summary>
	public void Open()
	{
		// Toggles only the root object; loading state, colors and sprites are kept, so Close then
		// Open shows the same picture again.
		m_IconBaseGO.SetActive(true);
	}

	/// <summary>
	/// 非表示にする時の処理をまとめた関数.
	/// </summary>
	public void Close()
	{
		m_IconBaseGO.SetActive(false);
	}

	/// <summary>
	/// レアリティを非表示にする
	/// </summary>
	/// <param name="isActive">表示 or 非表示</param>
	public void SetActiveRarity(bool isActive)
	{
		// Works on the GameObject, separate from the Image enabled flag set in _setRarityIcon;
		// Initialize turns it back on each time.
		m_RarityIconImage.gameObject.SetActive(isActive);
	}
	
	/// <summary>
	/// 個数欄の表示状態を変更する.
	/// </summary>
	/// <param name="isActive">表示 or 非表示</param>
	public void SetActiveItemCountObject(bool isActive)
	{
		// Combined with IsItemCountDisplay, so callers can hide the count field but can never show
		// it for costume or background icons.
		m_ItemCountObject.SetActive(IsItemCountDisplay && isActive);
	}
}
