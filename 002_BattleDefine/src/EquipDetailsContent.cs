/*
 * Fills an equipment detail panel from accessory_mast. Init parses the accessory id out of a
 * productId, requests a pooled item icon on first use and initializes it, then writes the name,
 * description, protection text and max-level stats. The icon is reused across Init calls until
 * ReleaseItemIcon, which also runs on destroy, hands it back to the pool.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 装備の詳細表示を行うクラス
/// </summary>
public class EquipDetailsContent : MonoBehaviour
{
	[SerializeField, Header("装備アイコンParent")]
	private Transform m_EquipIconParent;

	private cItemIconController m_EquipIconCtrl;
	
	[SerializeField, Header("装備名")]
	private Text m_EquipName;

	[SerializeField, Header("装備情報")]
	private Text m_EquipDescription;

	[SerializeField, Header("加護のラベル")]
	private Text m_KagoLabel;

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

	[SerializeField, Header("注意書きのテキスト")]
	private Text m_LvMaxNoteText;

	private BaseDebug m_BaseDebug = new BaseDebug();

	private void OnDestroy()
	{
		ReleaseItemIcon();
	}

	/// <summary>
	/// productIdを元に情報を表示
	/// </summary>
	public void Init(string productId)
	{
		ResetParam();

		// The id is the second ':'-separated field, e.g. "acc:1001" gives "1001"; a productId
		// without ':' has no second field, and the index throws.
		string[] strSplit = productId.Split(':');
		string goodsID = strSplit[1];

		accessory_mast_VO VO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(goodsID);
		// On a failed lookup the fields cleared by ResetParam stay empty, while the protection
		// texts and the note keep whatever an earlier Init wrote.
		if (VO == null)
		{
			m_BaseDebug.LogErrorFormat("<b>accessory_mast</b>に指定したIDのアクセサリーが存在しませんでした" +
				"\nnExchangeVO.goods_info = {0}", productId);
			return;
		}

		if (m_EquipIconCtrl == null)
		{
			m_EquipIconCtrl = SA.m_ItemIconPoolCtrl.Request(m_EquipIconParent);
		}
		m_EquipIconCtrl.Initialize(
			cItemIconController.TYPE_ACCESSORY_EQUIP,
			VO.accessory_id,
			null,
			(RarityType)VO.rarity,
			(Element)VO.element_type,
			CharacterType.UNDEFINED,
			CharacterStatusType.None,
			string.Empty,
			"normal",
			false);

		m_EquipName.text = VO.accessory_name;
		// Turns literal backslash-n pairs stored in the master text into real line breaks.
		m_EquipDescription.text = VO.accessory_desc.Replace( "\\n", "\n");
		// When IsNullOrNullStringOrEmpty reports the protection text as empty, a text_mast string
		// is shown in its place.
		if (VO.protection_desc.IsNullOrNullStringOrEmpty())
		{
			m_KagoInfo.text = text_mast_Proxy.Get_string("PROTECTION_NOTHING");
		}
		else
		{
			m_KagoInfo.text = VO.protection_desc.Replace("\\n", "\n");
		}
		m_KagoLabel.text = text_mast_Proxy.Get_string("PROTECTION_CAPTION");
		m_HP.text = VO.hp_max.ToStringParam(true, true);
		m_Defence.text = VO.defense_max.ToStringParam(true, true);
		m_Luck.text = VO.luck_max.ToStringLuck(true, true);
		m_Power.text = VO.attack_max.ToStringParam(true, true);
		m_Tech.text = VO.tech_max.ToStringAcceTech(true, true);
		m_Speed.text = VO.speed_max.ToStringParam(true, true);
		m_LvMaxNoteText.text = text_mast_Proxy.Get_string("GACHA_INFO_LV_MAX_NOTE");
	}

	public void ResetParam()
	{
		m_EquipName.text = string.Empty;
		m_EquipDescription.text = string.Empty;
		m_HP.text = string.Empty;
		m_Defence.text = string.Empty;
		m_Luck.text = string.Empty;
		m_Power.text = string.Empty;
		m_Tech.text = string.Empty;
		m_Speed.text = string.Empty;
	}

	public void ReleaseItemIcon()
	{
		// When the pool no longer exists the icon is not returned, but the reference is still
		// dropped, so the next Init requests a new one.
		if (m_EquipIconCtrl != null && SA.m_ItemIconPoolCtrl != null)
		{
			SA.m_ItemIconPoolCtrl.Return(m_EquipIconCtrl);
		}
		m_EquipIconCtrl = null;
	}
}
