/*
 * Fills a gacha info panel with one equipment item from the accessory master data. Init takes the
 * second ':'-separated field of the product id as the accessory id and requests a pooled icon only
 * when none is held. It sets m_IsLoadCompleted once the icon finishes loading, then writes the
 * name, description, protection text and six max stats into the serialized Text fields. ResetParam
 * blanks the name, description and stats, and AllSpriteRelease restores the icon's scale and
 * returns it to the pool.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ガチャの装備専用のスクリプト
/// </summary>
public class GachaEquipContentCtrl : BaseGachaInfoContent {
	/// <summary>
	/// 装備アイコンの親オブジェクト
	/// </summary>
	[SerializeField, Header("アイコンの親オブジェクト")]
	private Transform m_IconParent;
	/// <summary>
	/// 装備名
	/// </summary>
	[SerializeField, Header("装備名")]
	private Text m_EquipName;
	/// <summary>
	/// 装備説明
	/// </summary>
	[SerializeField, Header("装備情報")]
	private Text m_EquipDescription;
	/// <summary>
	/// 加護ラベル
	/// </summary>
	[SerializeField, Header("加護のラベル")]
	private Text m_KagoLabel;
	/// <summary>
	/// 加護情報
	/// </summary>
	[SerializeField, Header("加護情報")]
	private Text m_KagoInfo;

	[SerializeField, Header("体力")]
	private Text m_HP;
	[SerializeField, Header("防御力")]
	private Text m_Defence;
	[SerializeField, Header("運")]
	private Text m_Luck;
	[SerializeField, Header("攻撃力")]
	private Text m_Power;
	[SerializeField, Header("剣技")]
	private Text m_Tech;
	[SerializeField, Header("移動速度")]
	private Text m_Speed;

	/// <summary>
	/// アイコン
	/// </summary>
	private cItemIconController m_Icon;

	/// <summary>
	/// アイコンの拡縮倍率
	/// </summary>
	private const float ICON_SCALE = 0.8f;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="a_ProductId">商品Id</param>
	public override void Init(string a_ProductId) {
		base.Init (a_ProductId);

		// 装備IDを取得
		string equipId = a_ProductId.Split (':')[1];

		// マスターデータ取得
		accessory_mast_VO equipVo = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id (equipId);

		// アイコン読み込み
		if (m_Icon == null) {
			// A held icon is kept across Init calls, so a repeated Init only re-initializes the
			// same pooled icon for the new accessory.
			m_Icon = SA.m_ItemIconPoolCtrl.Request (m_IconParent);
		}
		// m_IsLoadCompleted becomes true only inside this load callback, so anything polling it
		// waits until the icon image is ready.
		m_Icon.Initialize (
			a_ItemType: 2,
			a_ItemId: equipVo.accessory_id,
			a_LoadCompleteCallback: () => {
				// 読み込み完了
				m_IsLoadCompleted = true;
			},
			a_Rarity: (RarityType)equipVo.rarity,
			a_Element: (Element)equipVo.element_type,
			a_CharaType: CharacterType.UNDEFINED,
			a_CharaStatusType: CharacterStatusType.None,
			a_CharaName: string.Empty,
			a_CharaConditionStatus: "normal",
			a_IsLoginBonus: false
		);
		// The icon is shrunk to ICON_SCALE here and set back to 1 in AllSpriteRelease before it
		// returns to the pool, so the next user of the pool gets it at normal size.
		m_Icon.transform.SetLocalScale (ICON_SCALE, ICON_SCALE, ICON_SCALE);

		// 装備の名前と説明文
		m_EquipName.text = equipVo.accessory_name;
		// The master text stores line breaks as a backslash followed by n; Replace turns each one
		// into a real newline, so "A\nB" written that way shows as two lines.
		m_EquipDescription.text = equipVo.accessory_desc.Replace ("\\n", "\n");
		// A null, null-like or empty protection description shows the PROTECTION_NOTHING text
		// instead of leaving the field blank.
		if (equipVo.protection_desc.IsNullOrNullStringOrEmpty ()) {
			m_KagoInfo.text = text_mast_Proxy.Get_string ("PROTECTION_NOTHING");
		}
		else {
			m_KagoInfo.text = equipVo.protection_desc.Replace ("\\n", "\n");
		}
		m_KagoLabel.text = text_mast_Proxy.Get_string ("PROTECTION_CAPTION");

		// ステータス
		m_HP.text = equipVo.hp_max.ToStringParam (true, true);
		m_Defence.text = equipVo.defense_max.ToStringParam (true, true);
		// Luck and tech each use their own formatting helper, while HP, defence, attack and speed
		// share ToStringParam.
		m_Luck.text = equipVo.luck_max.ToStringLuck (true, true);
		m_Power.text = equipVo.attack_max.ToStringParam (true, true);
		m_Tech.text = equipVo.tech_max.ToStringAcceTech (true, true);
		m_Speed.text = equipVo.speed_max.ToStringParam (true, true);
	}

	/// <summary>
	/// テキストをリセットする
	/// </summary>
	public override void ResetParam() {
		// The protection label and info are not cleared here; Init overwrites both on every call.
		m_EquipName.text = string.Empty;
		m_EquipDescription.text = string.Empty;

		m_HP.text = string.Empty;
		m_Defence.text = string.Empty;
		m_Luck.text = string.Empty;
		m_Power.text = string.Empty;
		m_Tech.text = string.Empty;
		m_Speed.text = string.Empty;
	}

	/// <summary>
	/// 担当するスプライトがあれば解放する
	/// </summary>
	public override void AllSpriteRelease() {
		if (m_Icon != null) {
			m_Icon.transform.SetLocalScale (1.0f, 1.0f, 1.0f);
			if (SA.m_ItemIconPoolCtrl != null) {
				SA.m_ItemIconPoolCtrl.Return (m_Icon);
			}
		}
		// The field is cleared even when the pool is gone, so the next Init requests a fresh icon.
		m_Icon = null;
	}

}
