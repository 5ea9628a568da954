/*
 * Holds the sprite tables for item icons, set through the inspector, with one array per visual
 * element. The nested enums name the slots of these arrays: the default length of each array
 * equals the MAX of its matching enum, so every enum value before MAX lies within the default
 * array. Serialized data in the scene or prefab replaces these default lengths.
 */
using UnityEngine;


/// <summary>
/// アイテムアイコンリソース管理クラス
/// </summary>
public class cItemIconResourceManager : MonoBehaviour
{
	/// <summary>
	/// Twenty slots, matching eBaseSprites: CHARA 0, skill 1 to 4, equipment 5 to 8, materials 9 to
	/// 12, then single slots up to AWARD at 19.
	/// </summary>
	[SerializeField]
	private Sprite[]	m_BaseSprites = new Sprite[20];

	/// <summary>
	/// Seven slots: four rarity frames followed by the SOUL, GIFTING and CONSUME frames.
	/// </summary>
	[SerializeField]
	private Sprite[]	m_FrameSprites = new Sprite[7];

	[SerializeField]
	private Sprite[]	m_RarityIconSprites = new Sprite[4];

	[SerializeField]
	private Sprite[]	m_ElementSprites = new Sprite[7];

	[SerializeField]
	private Sprite[]	m_CharaTypeSprites = new Sprite[7];

	[SerializeField]
	private Sprite[]	m_SkillPowerUpTextSprites = new Sprite[4];

	[SerializeField]
	private Sprite[]	m_EquipPowerUpTextSprites = new Sprite[4];

	[SerializeField]
	private Sprite[]	m_SkillLimitOverTextSprites = new Sprite[4];

	[SerializeField]
	private Sprite[]	m_EquipLimitOverTextSprites = new Sprite[4];

	/// <summary>
	/// A single slot, matching the one value of eConsumableTextSprites.
	/// </summary>
	[SerializeField]
	private Sprite[]	m_ConsumableTextSprites = new Sprite[1];
	
	[SerializeField]
	private Sprite[]	m_CharaStatusSprites = new Sprite[4];
	
	
	// 参照用
	public Sprite[]	BaseSprites{ get{ return m_BaseSprites; } }
	/// <summary>
	/// Each accessor returns the array itself, not a copy, so writing to an element changes it for
	/// every caller.
	/// </summary>
	public Sprite[]	FrameSprites{ get{ return m_FrameSprites; } }
	public Sprite[]	RarityIconSprites{ get{ return m_RarityIconSprites; } }
	public Sprite[]	ElementSprites{ get{ return m_ElementSprites; } }
	public Sprite[]	CharaTypeSprites{ get{ return m_CharaTypeSprites; } }
	public Sprite[]	SkillPowerUpTextSprites{ get{ return m_SkillPowerUpTextSprites; } }
	public Sprite[]	EquipPowerUpTextSprites{ get{ return m_EquipPowerUpTextSprites; } }
	public Sprite[]	SkillLimitOverTextSprites{ get{ return m_SkillLimitOverTextSprites; } }
	public Sprite[]	EquipLimitOverTextSprites{ get{ return m_EquipLimitOverTextSprites; } }
	public Sprite[]	ConsumableTextSprites{ get{ return m_ConsumableTextSprites; } }
	public Sprite[]	CharaStatusSprites{ get{ return m_CharaStatusSprites; } }
	
		
	/// <summary>
	/// ベースに使用するスプライトの種類
	/// </summary>
	public enum eBaseSprites
	{
		CHARA		= 0,

		/// <summary>
		/// Each block keeps the order N, R, SR, UR, so a rarity offset of 0 to 3 added to the
		/// block's first value gives its slot; for example, SKILL_N + 2 is SKILL_SR, which is 3.
		/// </summary>
		SKILL_N		,
		SKILL_R		,
		SKILL_SR	,
		SKILL_UR	,

		EQUIP_N		,
		EQUIP_R		,
		EQUIP_SR	,
		EQUIP_UR	,

		MATERIAL_N	,
		MATERIAL_R	,
		MATERIAL_SR	,
		MATERIAL_UR	,

		GIFTING		,

		SOUL		,

		UIITEM		,
		
		CONSUME		,
		
		CURRENCY	,
		
		OTHER		,

		AWARD		,

		/// <summary>
		/// MAX is 20, the default length of m_BaseSprites.
		/// </summary>
		MAX			,
	}


	/// <summary>
	/// フレームに使用するスプライトの種類
	/// </summary>
	public enum eFrameSprites
	{
		/// <summary>
		/// Frame values 0 to 3 follow the same N, R, SR, UR order as the rarity icon and text
		/// enums.
		/// </summary>
		FRAME_N		= 0,
		FRAME_R		,
		FRAME_SR	,
		FRAME_UR	,

		SOUL		,

		GIFTING		,

		CONSUME		,

		MAX			,
	}


	/// <summary>
	/// レア度アイコンに使用するスプライトの種類
	/// </summary>
	public enum eRarityIconSprites
	{
		RARITY_N	= 0,
		RARITY_R	,
		RARITY_SR	,
		RARITY_UR	,

		MAX			,
	}


	/// <summary>
	/// 属性アイコンに使用するスプライトの種類
	/// </summary>
	public enum eElementIconSprites
	{
		ELEMENT_NON		= 0,
		ELEMENT_JIN		,		//神
		ELEMENT_GI		,		//義
		ELEMENT_REI		,		//礼
		ELEMENT_CHI		,		//智
		ELEMENT_SHIN	,		//忠	
		ELEMENT_MU		,		//無

		/// <summary>
		/// MAX is 7, including ELEMENT_NON at 0.
		/// </summary>
		MAX				,
	}


	/// <summary>
	/// タイプ属性アイコンに使用するスプライトの種類
	/// </summary>
	public enum eCharaTypeIconSprites
	{
		CHARA_TYPE_NORMAL	= 0,
		CHARA_TYPE_SPEED	,
		CHARA_TYPE_DAMAGE	,
		CHARA_TYPE_AREA		,
		CHARA_TYPE_SPEAR	,
		CHARA_TYPE_BOW		,
		CHARA_TYPE_TANK		,
		
		/// <summary>
		/// MAX is 7, the default length of m_CharaTypeSprites.
		/// </summary>
		MAX					,
	}


	/// <summary>
	/// スキルパワーアップテキスト に使用するスプライトの種類
	/// </summary>
	public enum eSkillPowerUpTextSprites
	{
		SKILL_POWER_UP_TEXT_N	= 0,
		SKILL_POWER_UP_TEXT_R	,
		SKILL_POWER_UP_TEXT_SR	,
		SKILL_POWER_UP_TEXT_UR	,
		
		MAX						,
	}
	
	
	/// <summary>
	/// 装備パワーアップテキスト に使用するスプライトの種類
	/// </summary>
	public enum eEquipPowerUpTextSprites
	{
		EQUIP_POWER_UP_TEXT_N	= 0,
		EQUIP_POWER_UP_TEXT_R	,
		EQUIP_POWER_UP_TEXT_SR	,
		EQUIP_POWER_UP_TEXT_UR	,

		MAX						,
	}
	
	
	/// <summary>
	/// スキルリミットオーバーテキスト に使用するスプライトの種類
	/// </summary>
	public enum eSkillLimitOverTextSprites
	{
		SKILL_LIMIT_OVER_TEXT_N	= 0,
		SKILL_LIMIT_OVER_TEXT_R	,
		SKILL_LIMIT_OVER_TEXT_SR	,
		SKILL_LIMIT_OVER_TEXT_UR	,

		MAX						,
	}
	
	
	/// <summary>
	/// 装備リミットオーバーテキスト に使用するスプライトの種類
	/// </summary>
	public enum eEquipLimitOverTextSprites
	{
		EQUIP_LIMIT_OVER_TEXT_N	= 0,
		EQUIP_LIMIT_OVER_TEXT_R	,
		EQUIP_LIMIT_OVER_TEXT_SR	,
		EQUIP_LIMIT_OVER_TEXT_UR	,

		MAX						,
	}
	
	
	/// <summary>
	/// 消費アイテムテキスト に使用するスプライトの種類
	/// </summary>
	public enum eConsumableTextSprites
	{
		/// <summary>
		/// The only value is 0, so MAX is 1.
		/// </summary>
		CONSUMABLE_TEXT_MITAMA	= 0,

		MAX						,
	}
	

	/// <summary>
	/// キャラステータスアイコン に使用するスプライトの種類
	/// </summary>
	public enum eCharaStatusLabel
	{
		/// <summary>
		/// No explicit value is given here, so NONE is 0 and PARTY is 3, within the four slots of
		/// m_CharaStatusSprites.
		/// </summary>
		NONE					,
		EQUIP					,
		REQUEST					,
		PARTY					,

		MAX						,
	}
	
	
}
