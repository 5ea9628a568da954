/*
 * Fills the lower-left panel of the character detail screen: name, level text, experience gauge,
 * element icon, rank marks, and the auto-equip and release-all buttons. ChangeInformation picks
 * which child object groups are visible. MakeCharacterInformation fills the panel from the trust
 * values, and MakeCharacterInformationRevise from the normal level values. Both read
 * SVO.on_view_chara and swap which level label and gauge sprite are shown. Awake must run before
 * either fill method because it loads the shared remaining-experience format string. Opening and
 * closing follow a request pattern: OpenRq or CloseRq sets a flag, and Update fires the Animator
 * trigger once the animator rests in the opposite loop state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラクター詳細の左下に表示する情報.
/// </summary>
public class CharacterInfoUnderLeftObjects : MonoBehaviour
{
	/// <summary>
	/// Each value minus one is an index into m_Objects; None (0) matches no index and hides them
	/// all.
	/// </summary>
	public enum DisplayType
	{
		None = 0,
		Equip = 1,
		GiftAndStoryAndRevise = 2,
	}

	[SerializeField]
	private GameObject[] m_Objects;
	[SerializeField, HeaderAttribute("キャラクターネーム")]
	private Text m_CharacterName;
	[SerializeField, HeaderAttribute("現在の親愛レベル")]
	private Text m_LvText;
	[SerializeField, HeaderAttribute("現在の親愛経験値")]
	private Text m_ExpText;
	[SerializeField, HeaderAttribute("親愛ゲージマスク")]
	private Image m_GaugeMask;
	[SerializeField, HeaderAttribute("親愛ゲージバー")]
	private Image m_Gauge;
	[SerializeField, HeaderAttribute("属性アイコン")]
	private Image m_ElementIcon;
	[SerializeField]
	private GameObject m_RankParent;
	[SerializeField]
	private Image[] m_RankOns;
	[SerializeField]
	private Animator m_Animator;
	[SerializeField]
	private ButtonCtrl m_AutoEquipButton;
	[SerializeField]
	private ButtonCtrl m_ReleaseAllEquipButton;
	[SerializeField]
	private Text[] m_LevelLabels;
	[SerializeField]
	private Sprite[] m_GaugeSprites;
	[SerializeField, HeaderAttribute("IPhoneX対応用")]
	private RectTransform m_NameBackgroundTransform;

	private bool m_OpenRq;
	private bool m_CloseRq;

	/// <summary>
	/// Indexed by the element value minus one.
	/// </summary>
	[SerializeField, HeaderAttribute("属性アイコンスプライト")]
	private Sprite[] m_ElementSprites = new Sprite[5];

	// 次のレベルまでの文言.
	private string m_ReachNextLevelLabel = string.Empty;

	private void OnDestroy()
	{
		for( int i = 0; i < m_ElementSprites.Length; i++ )
		{
			m_ElementSprites[ i ] = null;
		}
		for( int i = 0; i < m_GaugeSprites.Length; i++ )
		{
			m_GaugeSprites[ i ] = null;
		}
		if( m_Gauge != null )
		{
			m_Gauge.sprite = null;
		}
		if( m_ElementIcon != null )
		{
			m_ElementIcon.sprite = null;
		}
	}

	private void Awake()
	{
		m_ReachNextLevelLabel = text_mast_Proxy.Get_string( "CHARACTER_INFO_BOARD_NEXT_LEVEL_LABEL" );
	}

	/// <summary>
	/// 表示する情報を切り替える.
	/// </summary>
	public void ChangeInformation( DisplayType type )
	{
		// Each object is active only when its index equals type minus one, so
		// GiftAndStoryAndRevise (2) shows index 1 alone.
		for( int i = 0; i < m_Objects.Length; i++ )
		{
			m_Objects[ i ].SetActive( (int)type - 1 == i );
		}
		// Equip additionally forces index 1 on, so Equip shows objects 0 and 1 while
		// GiftAndStoryAndRevise shows only 1.
		if( type == DisplayType.Equip )
		{
			m_Objects[ 0 ].SetActive( true );
			m_Objects[ 1 ].SetActive( true );
		}
	}

	public void SetButtonCallbackWithAutoEquip( Action callback )
	{
		m_AutoEquipButton.SetTitle( text_mast_Proxy.Get_string( "CHARACTER_EQUIP_AUTO_BUTTON" ) );
		m_AutoEquipButton.SetOnPointerClickCallback( callback, null );
	}

	public void SetButtonCallbackWithReleaseAll( Action callback )
	{
		m_ReleaseAllEquipButton.SetTitle( text_mast_Proxy.Get_string( "CHARACTER_EQUIP_ALL_RELEASE_BUTTON" ) );
		m_ReleaseAllEquipButton.SetOnPointerClickCallback( callback, null );
	}

	/// <summary>
	/// 親愛度の情報を表示する.
	/// </summary>
	public void MakeCharacterInformation()
	{
		m_CharacterName.text = SVO.on_view_chara.m_chara_mast_VO.chara_name;
		int trustLevel = SVO.on_view_chara.trust_level;
		int maxTrustLevel = SVO.on_view_chara.max_trust_level;
		// Rich-text sizes make the current level larger, e.g. 5 of 10 becomes
		// "<size=26>5</size><size=20>/10</size>".
		m_LvText.text = "<size=26>" + trustLevel.ToString() + "</size><size=20>/" + maxTrustLevel.ToString() + "</size>";

		float gaugeRate = 0f;
		long currentExp = 0L;
		long nextExp = 0L;
		// At max level, and also when the table has fewer than two entries, the gauge is full and
		// the text is blank, because the gap calculation below needs two entries.
		if( trustLevel == maxTrustLevel )
		{
			gaugeRate = 1f;
			m_ExpText.text = string.Empty;
		}
		else if( SVO.on_view_chara.trust_exp_table.Count <= 1 )
		{
			gaugeRate = 1f;
			m_ExpText.text = string.Empty;
		}
		else
		{
			// Uses the last two table entries, e.g. table [100, 250] and trust_exp 180 give
			// nextExp 150 and currentExp 80, so 70 remains and the gauge is about 0.53.
			nextExp = GetNextLevelupExp( SVO.on_view_chara.trust_exp_table );
			currentExp = GetCurrentExp( SVO.on_view_chara.trust_exp, SVO.on_view_chara.trust_exp_table );
			// Clamping keeps the remaining value from going negative and the gauge at most 1.
			if( currentExp >= nextExp )
			{
				currentExp = nextExp;
			}
			m_ExpText.text = string.Format( m_ReachNextLevelLabel, nextExp - currentExp );
			gaugeRate = (float)currentExp / (float)nextExp;
		}

		// An element_type of 0 or less gives a negative index and hides the icon; any other value
		// picks sprite element_type minus one.
		int elementIndex = (int)SVO.on_view_chara.m_chara_mast_VO.element_type - 1;
		if( elementIndex < 0 )
		{
			m_ElementIcon.enabled = false;
		}
		else
		{
			m_ElementIcon.enabled = true;
			m_ElementIcon.sprite = m_ElementSprites[ elementIndex ];
		}

		// The trust view uses label and gauge sprite 0 with ranks hidden; the revise view uses
		// index 1 with ranks shown.
		m_LevelLabels[ 0 ].enabled = true;
		m_LevelLabels[ 1 ].enabled = false;
		m_RankParent.SetActive( false );
		m_Gauge.sprite = m_GaugeSprites[ 0 ];
		m_GaugeMask.fillAmount = gaugeRate;
	}

	/// <summary>
	/// レベルの情報を表示する.
	/// </summary>
	public void MakeCharacterInformationRevise()
	{
		CharaVO chara = SVO.on_view_chara;
		m_CharacterName.text = chara.m_chara_mast_VO.chara_name;
		int level = SVO.on_view_chara.level;
		int maxLevel = SVO.on_view_chara.max_level;
		m_LvText.text = "<size=26>" + level.ToString() + "</size><size=20>/" + maxLevel.ToString() + "</size>";

		long currentExp = 0L;
		long nextExp = 0L;
		float gaugeRate = 0f;
		// Unlike the trust view, this uses the first two table entries, e.g. exp_table [1000,
		// 1500] and exp 1200 give 200 of 500, so 300 remains and the gauge is 0.4.
		if( level == maxLevel )
		{
			m_ExpText.text = string.Empty;
			gaugeRate = 1f;
		}
		else if( chara.exp_table.Count > 1 )
		{
			currentExp = chara.exp - chara.exp_table[ 0 ];
			nextExp = chara.exp_table[ 1 ] - chara.exp_table[ 0 ];
			gaugeRate = (float)currentExp / (float)nextExp;
			m_ExpText.text = string.Format( m_ReachNextLevelLabel, nextExp - currentExp );
		}
		else
		{
			// The else case is also reached when the table is empty, so entry 0 is read only
			// when it exists.
			currentExp = chara.exp_table.Count > 0 ? chara.exp_table[ 0 ] : 0L;
			nextExp = chara.exp_table.Count > 0 ? chara.exp_table[ 0 ] : 0L;
			m_ExpText.text = string.Empty;
			gaugeRate = 1f;
		}
		m_GaugeMask.fillAmount = gaugeRate;

		// ランク表示.
		m_RankParent.SetActive( true );
		// Shows chara_rank minus one marks, e.g. rank 3 lights indices 0 and 1.
		for( int i = 0; i < m_RankOns.Length; i++ )
		{
			m_RankOns[ i ].gameObject.SetActive( i < chara.chara_rank - 1 );
		}

		// Element 0 hides the icon's whole GameObject, whereas the trust view only disables the
		// Image component.
		if( (int)chara.element == 0 )
		{
			m_ElementIcon.gameObject.SetActive( false );
		}
		else
		{
			m_ElementIcon.gameObject.SetActive( true );
			m_ElementIcon.sprite = m_ElementSprites[ (int)chara.element - 1 ];
		}

		m_LevelLabels[ 0 ].enabled = false;
		m_LevelLabels[ 1 ].enabled = true;
		m_Gauge.sprite = m_GaugeSprites[ 1 ];
		// Only the revise view refreshes the release-all button state.
		UpdateButtons();
	}

	public void UpdateButtons()
	{
		// The button is interactive only while some slot holds an accessory; the first argument is
		// passed as it stands.
		m_ReleaseAllEquipButton.SetInteractiveWithText( 1, IsEquippedAccessory() );
	}

	private long GetCurrentExp( long currentExp, List<long> exp_table )
	{
		// The second-to-last entry is the base of the current level; a single-entry table falls
		// back to index 0, though MakeCharacterInformation calls this only with two or more
		// entries.
		int index = exp_table.Count - 2;
		if( index < 0 )
		{
			index = 0;
		}
		return currentExp - exp_table[ index ];
	}

	private long GetNextLevelupExp( List<long> exp_table )
	{
		// Needs at least two entries, which the Count <= 1 branch of MakeCharacterInformation
		// ensures.
		long nextExp = exp_table[ exp_table.Count - 1 ];
		long prevExp = exp_table[ exp_table.Count - 2 ];
		return nextExp - prevExp;
	}

	/// <summary>
	/// アクセサリを装備しているかどうか.
	/// </summary>
	private bool IsEquippedAccessory()
	{
		// A null slot list counts as nothing equipped.
		if( SVO.on_view_chara.slot == null ) return false;
		for( int i = 0; i < SVO.on_view_chara.slot.Count; i++ )
		{
			long? accessoryId = SVO.on_view_chara.slot[ i ].accessory_uqid;
			// A null or 0 accessory id means an empty slot; the loop stops at the first equipped
			// slot.
			if( accessoryId.HasValue && accessoryId.Value != 0L )
			{
				return true;
			}
		}
		return false;
	}

	private void Update()
	{
		// Same request pattern as the sub-menu: a request made during a transition waits until the
		// animator rests in the opposite loop state.
		if( m_OpenRq && IsClose() )
		{
			Open();
			m_OpenRq = false;
		}
		if( m_CloseRq && IsOpen() )
		{
			Close();
			m_CloseRq = false;
		}
	}

	public void OpenRq()
	{
		m_OpenRq = true;
		m_CloseRq = false;
	}

	public bool IsOpen()
	{
		if( m_Animator.IsInTransition( 0 ) ) return false;
		return m_Animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "OpenLoop" );
	}

	private void Open()
	{
		m_Animator.SetTrigger( "Open" );
	}

	public void CloseRq()
	{
		m_OpenRq = false;
		m_CloseRq = true;
	}

	public bool IsClose()
	{
		if( m_Animator.IsInTransition( 0 ) ) return false;
		return m_Animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "CloseLoop" );
	}

	private void Close()
	{
		m_Animator.SetTrigger( "Close" );
	}
}
