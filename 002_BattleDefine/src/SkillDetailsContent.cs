/*
 * Fills a skill detail panel from accessory_mast in the same way as the equipment panel. Init
 * parses the id from productId, sets up a pooled skill icon and writes the skill texts. Bullet
 * count and cool time are each derived from a default value plus a per-step value multiplied by
 * max_limit_over.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 技の詳細表示を行うクラス
/// </summary>
public class SkillDetailsContent : MonoBehaviour
{
	[SerializeField, Header("技アイコンParent")]
	private Transform m_SkillIconParent;

	private cItemIconController m_SkillIconCtrl;
	
	[SerializeField, Header("技名")]
	private Text m_SkillName;

	[SerializeField, Header("効果値")]
	private Text m_Power;

	[SerializeField, Header("効果時間")]
	private Text m_EffectTime;

	[SerializeField, Header("弾数")]
	private Text m_BulletNum;

	[SerializeField, Header("クールタイム")]
	private Text m_CoolTime;

	[SerializeField, Header("スキル情報")]
	private Text m_SkillDescription;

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

		string[] strSplit = productId.Split(':');
		string goodsID = strSplit[1];

		accessory_mast_VO VO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(goodsID);
		if (VO == null)
		{
			m_BaseDebug.LogErrorFormat("<b>accessory_mast</b>に指定したIDのアクセサリーが存在しませんでした" +
				"\nExchangeVO.goods_info = {0}", productId);
			return;
		}

		if (m_SkillIconCtrl == null)
		{
			m_SkillIconCtrl = SA.m_ItemIconPoolCtrl.Request(m_SkillIconParent);
		}
		m_SkillIconCtrl.Initialize(
			cItemIconController.TYPE_ACCESSORY_SKILL,
			VO.accessory_id,
			null,
			(RarityType)VO.rarity,
			(Element)VO.element_type,
			CharacterType.UNDEFINED,
			CharacterStatusType.None,
			string.Empty,
			"normal",
			false);

		m_SkillName.text = VO.accessory_name;
		// Skill types 2 and 3 show a localized placeholder instead of a power value.
		if (VO.accessory_skill_type == 2 || VO.accessory_skill_type == 3)
		{
			m_Power.text = text_mast_Proxy.Get_string("PARAM_NOTHING");
		}
		else
		{
			m_Power.text = VO.power_max.ToStringParam(true, true);
		}

		m_EffectTime.text = VO.buff_time_max + text_mast_Proxy.Get_string("GACHA_TIME_SEC");
		m_LvMaxNoteText.text = text_mast_Proxy.Get_string("GACHA_INFO_LV_MAX_NOTE");

		// Example: count_default 3, count_add 1 and max_limit_over 4 give 3 + 1 * 4 = 7 bullets.
		uint bulletNum = (uint)VO.count_default + ( (uint)VO.count_add * VO.max_limit_over );
		m_BulletNum.text = bulletNum.ToString();

		// Cool time shrinks by cooltime_add for each max_limit_over step, e.g. 10 - 0.5 * 4 = 8
		// seconds.
		float coolTime = VO.cooltime_default - ( VO.cooltime_add * VO.max_limit_over );
		m_CoolTime.text = coolTime + text_mast_Proxy.Get_string("GACHA_TIME_SEC");

		m_SkillDescription.text = VO.accessory_desc.Replace( "\\n", "\n");
	}

	/// <summary>
	/// Clears the six skill texts; the note text keeps whatever the last Init set.
	/// </summary>
	public void ResetParam()
	{
		m_SkillName.text = string.Empty;
		m_Power.text = string.Empty;
		m_EffectTime.text = string.Empty;
		m_BulletNum.text = string.Empty;
		m_CoolTime.text = string.Empty;
		m_SkillDescription.text = string.Empty;
	}

	public void ReleaseItemIcon()
	{
		// Without a pool the icon is just dropped, and the next Init requests a new one.
		if (m_SkillIconCtrl != null && SA.m_ItemIconPoolCtrl != null)
		{
			SA.m_ItemIconPoolCtrl.Return(m_SkillIconCtrl);
		}
		m_SkillIconCtrl = null;
	}
}
