/*
 * Drives one character icon in a sortable character list: it fills in the portrait, badges, the
 * stat line and the grey-out for one CharaVO. Set caches the normal and greyed colours once,
 * requests a pooled item icon, and uses any quest to pick the artwork id and the event and
 * limit-quest markers. It then fills the stat line from the list's sort kind, and applies the
 * per-list-type view rules and the disabled colouring. _setDisabledColor reads the colour lists
 * built by _setColors, indexed by m_CurrentDisplayType, so a first Set must run before the public
 * grey-out methods. OnDestroy hands the pooled icon back to SA.m_ItemIconPoolCtrl.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class cCharaIconCtrl : MonoBehaviour
{
	/// <summary>
	/// Selects which title colours the stat line uses; the first five values are also row indexes
	/// into m_TitleTextHexColor and m_TitleOutlineHexColor, and MAX is the exclusive upper bound
	/// checked in _setParameterValue.
	/// </summary>
	private enum eCharaIconDisplayType
	{
		TYPE_STATUS,
		TYPE_TRUST,
		TYPE_LV,
		TYPE_NAME,
		TYPE_LIMIT,
		MAX
	}

	/// <summary>
	/// Built lazily by _setColors with one entry per eCharaIconDisplayType row; the disabled lists
	/// hold the same colours with RGB scaled by m_DisableColorRate.
	/// </summary>
	private List<Color> m_OriginalTitleOutlineColors;

	private List<Color> m_DisabledTitleOutlineColors;

	private List<Color> m_OriginalTitleGradationLeftColors;

	private List<Color> m_DisabledTitleGradationLeftColors;

	private List<Color> m_OriginalTitleGradationRightColors;

	private List<Color> m_DisabledTitleGradationRightColors;

	[SerializeField]
	private RectTransform m_IconDisplayRoot;

	[SerializeField]
	private ButtonCtrl m_SelectButton;

	[SerializeField]
	private ButtonCtrl m_RemoveButton = null;

	private bool isRemoveButton;

	[SerializeField]
	private Image m_NewImage;

	private Animator m_NewImageAnimator;

	[SerializeField]
	private Image m_InPartyImage;

	[SerializeField]
	private Image m_OnRequestImage;

	[SerializeField]
	private Image m_NonSelectableImage;

	[SerializeField]
	private Image m_DefendingImage;

	[SerializeField]
	private Image m_BurnishMark;

	[SerializeField]
	private Text m_StatusTitleText;

	[SerializeField]
	private UiGradation2D m_StatusTitleGradation;

	[SerializeField]
	private UiOutline2D m_StatusTitleOutline;

	[SerializeField]
	private Text m_StatusValueText;

	[SerializeField]
	private Font m_NameFont;

	[SerializeField]
	private GameObject m_NameRoot;

	[SerializeField]
	private Text m_NameText;

	[SerializeField]
	private Font m_NumFont;

	[SerializeField]
	private Image m_StarBlank0;

	[SerializeField]
	private Image m_StarBlank1;

	[SerializeField]
	private Image m_StarBlank2;

	[SerializeField]
	private Image m_Star0;

	[SerializeField]
	private Image m_Star1;

	[SerializeField]
	private Image m_Star2;

	/// <summary>
	/// One row per display type in enum order (status, trust, level, then level colours reused for
	/// name and limit); column 0 feeds the title gradation's left colour and column 1 its right
	/// colour.
	/// </summary>
	private UnityEngine.Color[,] m_TitleTextHexColor = new UnityEngine.Color[,] { { OutGameConst.ParamTitleTextColorTop, OutGameConst.ParamTitleTextColorBottom }, { OutGameConst.TrustTitleTextColorTop, OutGameConst.TrustTitleTextColorBottom }, { OutGameConst.LevelTitleTextColorTop, OutGameConst.LevelTitleTextColorBottom }, { OutGameConst.LevelTitleTextColorTop, OutGameConst.LevelTitleTextColorBottom }, { OutGameConst.LevelTitleTextColorTop, OutGameConst.LevelTitleTextColorBottom } };

	/// <summary>
	/// Outline colour per display type, in the same row order as m_TitleTextHexColor.
	/// </summary>
	private UnityEngine.Color[] m_TitleOutlineHexColor = new UnityEngine.Color[5] { OutGameConst.ParamTitleTextColorOutline, OutGameConst.TrustTitleTextColorOutline, OutGameConst.LevelTitleTextColorOutline, OutGameConst.LevelTitleTextColorOutline, OutGameConst.LevelTitleTextColorOutline };

	[SerializeField]
	private Color[] m_StatusColor = new Color[2];

	private List<Color> m_OriginalImageColors;

	private List<Color> m_DisabledImageColors;

	private List<Color> m_OriginalTextColors;

	private List<Color> m_DisabledTextColors;

	private List<Color> m_OriginalGradationLeftColors;

	private List<Color> m_DisabledGradationLeftColors;

	private List<Color> m_OriginalGradationRightColors;

	private List<Color> m_DisabledGradationRightColors;

	/// <summary>
	/// Multiplier applied to RGB (not alpha) to make the greyed colours, e.g. 0.5 halves each
	/// channel.
	/// </summary>
	[SerializeField]
	private float m_DisableColorRate = 0.5f;

	/// <summary>
	/// These three lists are parallel to the cached original/disabled colour lists by index, so
	/// their contents must not change after the first Set or _setDisabledColor will tint the wrong
	/// element or run past the end.
	/// </summary>
	[SerializeField]
	private List<Image> m_ImageList = new List<Image>();
	[SerializeField]
	private List<Text> m_TextList = new List<Text>();
	[SerializeField]
	private List<UiGradation2D> m_TextGradationList = new List<UiGradation2D>();

	[SerializeField]
	private Transform m_ObjectsParentTransform = null;

	[SerializeField]
	private GameObject m_NoDisplayIcon;

	[SerializeField]
	private Text m_NoDisplayText;

	[SerializeField]
	private Transform m_PoolIconParentTransform;

	/// <summary>
	/// Requested from the pool on the first Set or SetIconForAccessoryScene and kept for reuse on
	/// later calls; returned in OnDestroy.
	/// </summary>
	private cItemIconController m_PoolIconCtrl;

	[SerializeField]
	private GameObject m_SpecialEffectIcon;

	/// <summary>
	/// Computed in Set but only applied when ActivateSpecialEffect is called.
	/// </summary>
	private bool m_HasEventSpecialEffect;

	[SerializeField]
	private GameObject m_LimitQuestIcon;

	[SerializeField]
	private CharacterReviseGuideEffectCtrl m_ReviseGuideIcon = null;

	/// <summary>
	/// アイコンの名前表示ONの時のオフセット値
	/// </summary>
	private static readonly Vector2 ICON_OFFSET_WITH_NAME = new Vector2(0, 20);

	public bool IsActiveSpecialEffect()
	{
		return m_SpecialEffectIcon.activeSelf;
	}

	public bool IsActiveReviseGuideEffect()
	{
		return m_ReviseGuideIcon.gameObject.activeSelf;
	}

	public int ThisIndex { get; private set; }

	public SortableCharaListCtrl SortableCharaListCtrl { get; private set; }

	public CharaVO CharaVO { get; private set; }

	public PartyVO CurrentPartyVO { get; private set; }

	public bool IsLoadCompleted { get; private set; }

	/// <summary>
	/// The character being swapped out of the party; party members sharing its origin do not lock
	/// this icon in SetPartyView.
	/// </summary>
	private CharaVO m_SelectedOriginCharaVo;

	private CharaVO m_CurrentFavoriteCharaVo;

	/// <summary>
	/// Used as the row index into the title colour lists in _setDisabledColor, so it must stay
	/// within 0 to 4.
	/// </summary>
	private eCharaIconDisplayType m_CurrentDisplayType;

	/// <summary>
	/// Reset to true at the start of each _setView, then cleared by the party, salvage or accessory
	/// rules.
	/// </summary>
	private bool m_Selectable = true;

	/// <summary>
	/// Starts both effect markers hidden; the revise guide icon is optional, so it is null-checked.
	/// </summary>
	void Awake()
	{
		m_SpecialEffectIcon.SetActive(false);
		m_LimitQuestIcon.SetActive(false);
		if (m_ReviseGuideIcon != null)
		{
			m_ReviseGuideIcon.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Does nothing when a_CharaVO is null. A null a_SortableCharaListCtrl keeps the list
	/// controller from an earlier call, and the stat line is then left unchanged, but _setView
	/// still reads SortableCharaListCtrl.
	/// </summary>
	public void Set(
		int a_Index,
		CharaVO a_CharaVO,
		SortableCharaListCtrl a_SortableCharaListCtrl,
		SortableCharaListType a_SortAbleCharaListType = SortableCharaListType.NONE,
		PartyVO a_CurrentPartyVo = null,
		QuestVO a_QuestVo = null,
		CharaVO a_SelectedOriginCharaVo = null,
		CharaVO a_CurrentFavoriteCharaVo = null
	){
		if( a_CharaVO == null )
		{
			return;
		}
		// Kept non-interactive until _setView decides whether the icon is selectable.
		m_SelectButton.SetInteractive( false );

		// Must run before _setView, because _setView's grey-out indexes the cached colour lists
		// this builds.
		_setColors();
		ThisIndex = a_Index;
		if(a_SortableCharaListCtrl != null) 
		{
			SortableCharaListCtrl = a_SortableCharaListCtrl;
		}
		
		CharaVO = a_CharaVO;
		CurrentPartyVO = a_CurrentPartyVo;
		m_SelectedOriginCharaVo = a_SelectedOriginCharaVo;
		m_CurrentFavoriteCharaVo = a_CurrentFavoriteCharaVo;

		if ( m_PoolIconCtrl == null )
		{
			m_PoolIconCtrl = SA.m_ItemIconPoolCtrl.Request( m_PoolIconParentTransform );
		}

		// A quest can map the character to a different artwork id, which is also the id used for
		// the event special effect lookup.
		var artworksCharaId = CharaVO.chara_id;
		if(a_QuestVo != null)
		{
			artworksCharaId = battle_quest_chara_set_mast_Proxy.GetChangeCharaId( a_QuestVo.chapter_id, a_QuestVo.quest_id, artworksCharaId );
		}

		bool hasEventSpecialEffect = false;
		bool showLimitQuestIcon = false;
		if (a_QuestVo != null)
		{
			var eventControlMastVo = event_control_mast_Proxy.GetEventControlMastFromChapterId(a_QuestVo.chapter_id);
			if (eventControlMastVo != null)
			{
				hasEventSpecialEffect = event_special_effect_mast_Proxy.IsEventSpecialEffectMastExist(eventControlMastVo.event_id, artworksCharaId); 
			}

			// In a limit quest the marker shows when the character's type is not the quest's
			// allowed type group, e.g. type 2 against group 1 shows it.
			if (a_QuestVo.IsLimitQuest())
			{
				showLimitQuestIcon = (int)CharaVO.m_CharacterType != a_QuestVo.m_battle_quest_mast_VO.limit_chara_type_group;
			}
		}

		// Clears markers left from a previous character before the new flags are stored.
		Disable3DEffect();
		
		m_HasEventSpecialEffect = hasEventSpecialEffect;
		m_LimitQuestIcon.SetActive(showLimitQuestIcon);

		// The callback flips IsLoadCompleted once the pooled icon has finished loading; the
		// character's status string is passed through for the icon's own state display.
		m_PoolIconCtrl.Initialize(0, artworksCharaId, delegate() {
			IsLoadCompleted = true;
		}
		, (RarityType)CharaVO.m_chara_mast_VO.rarity, CharaVO.element, CharaVO.m_CharacterType, CharacterStatusType.None, string.Empty, CharaVO.status );

		if( a_SortableCharaListCtrl != null )
		{
			_setCharaIconsStatus( SortableCharaListCtrl.GetCharaSortVO().m_SortKind );
		}
		_setView();

		// Copies the New badge animator's playback time onto the burnish mark's animator so the
		// two animations run in step; only possible when _setView found the New badge active.
		if (m_NewImageAnimator != null && m_BurnishMark.enabled)
		{
			var time = m_NewImageAnimator.GetTime();
			var target = m_BurnishMark.GetComponent<Animator>();
			target.SetTime(time);
		}
	}

	public void ActivateSpecialEffect()
	{
		m_SpecialEffectIcon.SetActive(m_HasEventSpecialEffect);
	}

	/// <summary>
	/// Clicks are swallowed while the remove button is shown or the no-display cover is up.
	/// </summary>
	public void SetClickCallback( System.Action< cCharaIconCtrl > callback )
	{
		m_SelectButton.SetOnPointerClickCallback( () =>
		{
			if ( m_RemoveButton.gameObject.activeSelf ) return;
			if ( IsShowingNoDisp() == false ) callback( this );
		}
		);
	}

	public void SetNoDisplayText(string text)
	{
		if (m_NoDisplayText != null)
		{
			m_NoDisplayText.text = text;
		}
	}

	/// <summary>
	/// In remove-button mode the remove button is hidden under the cover; otherwise the icon's
	/// content objects are.
	/// </summary>
	public void ShowNoDisplayIcon( bool _enable )
	{
		m_NoDisplayIcon.SetActive( _enable );

		if (isRemoveButton == false)
		{
			m_ObjectsParentTransform.gameObject.SetActive( !_enable );
		}
		else
		{
			m_RemoveButton.gameObject.SetActive( !_enable );
		}
	}

	/// <summary>
	/// Uses activeInHierarchy, so the cover counts as hidden when any parent is inactive.
	/// </summary>
	public bool IsShowingNoDisp()
	{
		return m_NoDisplayIcon.activeInHierarchy;
	}

	/// <summary>
	/// The remove button is assumed to be present here and in SetClickCallback, which reads its
	/// active state on each click.
	/// </summary>
	public void SetPartyRemoveButtonCallback( System.Action< cCharaIconCtrl > callback )
	{
		m_RemoveButton.SetOnPointerClickCallback( () => { callback( this ); } );
	}

	private void _setView()
	{
		// The badge is switched off before being set from IsNew, so its animator is fetched only
		// when it ends up active in the hierarchy.
		m_NewImage.gameObject.SetActive( false );
		m_NewImage.gameObject.SetActive( CharaVO.IsNew );
		if(m_NewImage.gameObject.activeInHierarchy)
		{
			m_NewImageAnimator = m_NewImage.GetComponent<Animator>();
		}

		// The burnish mark shows only for the status strings "fatigue" and "left".
		m_BurnishMark.enabled = CharaVO.status == "fatigue" || CharaVO.status == "left";
		
		// All state badges start hidden; the later steps turn on only those that apply.
		m_InPartyImage.gameObject.SetActive( false );
		m_OnRequestImage.gameObject.SetActive( false );
		m_NonSelectableImage.gameObject.SetActive( false );
		m_DefendingImage.gameObject.SetActive( false );

		OutGameUtility.AdjustNameText(m_NameText, CharaVO.m_chara_mast_VO.chara_name);

		// Starts as the server's busy flag; in party lists SetPartyView replaces it with whether
		// the character is in the current party.
		var is_busy = CharaVO.is_busy;

		m_Selectable = true;

		switch ( SortableCharaListCtrl.SortAbleCharaListType )
		{
			case SortableCharaListType.PARTY:
			{
				if(CurrentPartyVO != null)
				{
					SetPartyView(ref is_busy);
				}
			}
				break;
			case SortableCharaListType.FAVORITE:
			{
				SetFavoriteView();
			}
				break;
			case SortableCharaListType.CONTINUAL_BATTLE_ROOM:
			{
				SetContinualBattleRoomView();
			}
				break;
			case SortableCharaListType.COOP:
				{
					TogglePartyRemoveButton(false);
				}
				break;
			case SortableCharaListType.CHARAINFO:
				break;
		}

		// Party-view locking done in SetPartyView is not undone here; it and the is_salvage rule can
		// clear m_Selectable.

		if ( is_busy )
		{
			m_InPartyImage.gameObject.SetActive( true );
		}

		// A salvage character always shows the request badge but is locked only in the REQUEST,
		// CHARAINFO, FAVORITE and COOP lists.
		if ( CharaVO.is_salvage )
		{
			m_OnRequestImage.gameObject.SetActive( true );
			if ( SortableCharaListCtrl.SortAbleCharaListType == SortableCharaListType.REQUEST
				|| SortableCharaListCtrl.SortAbleCharaListType == SortableCharaListType.CHARAINFO
				|| SortableCharaListCtrl.SortAbleCharaListType == SortableCharaListType.FAVORITE 
				|| SortableCharaListCtrl.SortAbleCharaListType == SortableCharaListType.COOP )
			{
				m_Selectable = false;
			}
		}

		// This runs after SetPartyView, so a lock set there keeps both its greyed look and its
		// button lock.
		_setDisabledColor( !m_Selectable );

		// Final say on the button: the party lock in SetPartyView also left m_Selectable false, so
		// the button stays off.
		m_SelectButton.SetInteractive( m_Selectable );
	}

	/// <summary>
	/// When the character is not in the party, scans every owned character for a party member with
	/// a different id but the same origin. That member blocks this icon unless it shares origin
	/// with m_SelectedOriginCharaVo, so replacing a slot with another form of the same character is
	/// still allowed.
	/// </summary>
	private void SetPartyView(ref bool is_busy)
	{
		is_busy = CurrentPartyVO.GetByID(CharaVO.chara_id) != null;
		// The remove button appears only on the icon of the list's currently selected character.
		TogglePartyRemoveButton( SortableCharaListCtrl.SelectedCharaID == CharaVO.chara_id );

		if ( is_busy == false )
		{
			CharaVO charaVO = null;

			for( int i = 0; i < SVO.chara_list.chara.Count; i++ )
			{
				charaVO = SVO.chara_list.chara[i];

				if ( CurrentPartyVO.GetByID( charaVO.chara_id ) == null )
					continue;
				if ( charaVO.chara_id == CharaVO.chara_id )
					continue;
				if ( charaVO.IsSameOriginCharaId( CharaVO ) == false )
					continue;
				if ( charaVO.IsSameOriginCharaId( m_SelectedOriginCharaVo ) )
					continue;
				m_NonSelectableImage.gameObject.SetActive( true );
				m_Selectable = false;
				_setDisabledColor( true );
				m_SelectButton.SetInteractive( false );
				break;
			}
		}
	}

	/// <summary>
	/// Shows the remove button only on the icon matching the current favourite; with no favourite,
	/// none shows it.
	/// </summary>
	private void SetFavoriteView()
	{
		bool isFavorite = false;
		if(m_CurrentFavoriteCharaVo != null)
			isFavorite = m_CurrentFavoriteCharaVo.chara_id == CharaVO.chara_id;
		TogglePartyRemoveButton(isFavorite);
	}

	/// <summary>
	/// Only acts in CHARAINFO lists with a revise guide icon and a character set; the icon is shown
	/// and plays its animation only when IsAbleToReviseGuide holds.
	/// </summary>
	public void SetReviseGuideEffect()
	{
		if (m_ReviseGuideIcon == null || CharaVO == null || SortableCharaListCtrl.SortAbleCharaListType != SortableCharaListType.CHARAINFO)
		{
			return;
		}

		m_ReviseGuideIcon.Init(-1, "UI", 1);

		bool active = IsAbleToReviseGuide();
		m_ReviseGuideIcon.gameObject.SetActive(active);

		if (active)
			m_ReviseGuideIcon.Play(OutGameConst.mitsurugiPulsBtn2Key);
	}

	/// <summary>
	/// True when either 3D marker could be shown: the revise guide or the event special effect.
	/// </summary>
	public bool IsAbleToActive3DEffect()
	{
		return IsAbleToReviseGuide() || m_HasEventSpecialEffect;
	}

	/// <summary>
	/// m_ReviseGuideIcon is optional, as in Awake.
	/// </summary>
	public void Disable3DEffect()
	{
		if (m_ReviseGuideIcon != null)
		{
			m_ReviseGuideIcon.gameObject.SetActive(false);
		}
		m_SpecialEffectIcon.SetActive(false);
	}

	/// <summary>
	/// Requires the special sheet to be open, the soul sheets not all complete, and a soul release
	/// on the special sheet not yet revised.
	/// </summary>
	public bool IsAbleToReviseGuide()
	{
		if (CharaVO == null)
		{
			return false;
		}
		return CharaVO.IsSpecialSheetOpen() && !CharaVO.IsSoulSheetsAllComplete() && CharaVO.IsSpecialSheetSoulReleaseNonRevise();
	}

	private void SetContinualBattleRoomView()
	{
		bool isFavorite = false;
		isFavorite = SortableCharaListCtrl.SelectedCharaID == CharaVO.chara_id;
		TogglePartyRemoveButton(isFavorite);
	}

	/// <summary>
	/// Switches between remove-button mode and normal mode; the flag also steers ShowNoDisplayIcon.
	/// Turning it on hides both the content objects and the no-display cover.
	/// </summary>
	public void TogglePartyRemoveButton( bool _flag )
	{
		isRemoveButton = _flag;
		m_RemoveButton.gameObject.SetActive( _flag );
		m_ObjectsParentTransform.gameObject.SetActive( !_flag );
		m_NoDisplayIcon.gameObject.SetActive( !_flag );
	}

	/// <summary>
	/// With the name shown, the icon is raised by (0, 20) to leave room for it.
	/// </summary>
	public void SetActiveName( bool active )
	{
		m_NameRoot.SetActive( active );

		if ( active )
		{
			m_IconDisplayRoot.anchoredPosition = ICON_OFFSET_WITH_NAME;
		}
		else
		{
			m_IconDisplayRoot.anchoredPosition = Vector2.zero;
		}
	}
	
	/// <summary>
	/// The title and value are only written for types inside the enum range. The name type hides
	/// the title and uses the name font for the value; every other type uses the number font.
	/// </summary>
	private void _setParameterValue( eCharaIconDisplayType a_type, string a_title, string a_value, Color topColor, Color bottomColor, Color outlineColor )
	{
		m_CurrentDisplayType = a_type;
		if ( (int)a_type >= 0 && (int)a_type < (int)eCharaIconDisplayType.MAX )
		{
			m_StatusTitleText.gameObject.SetActive( a_type != eCharaIconDisplayType.TYPE_NAME );
			m_StatusValueText.font = a_type == eCharaIconDisplayType.TYPE_NAME ? m_NameFont : m_NumFont;
			m_StatusTitleText.text = a_title;
			m_StatusValueText.text = a_value;
		}
	}

	/// <summary>
	/// 内部限界突破数によってアイコンの表示を切り替える
	/// </summary>
	private void _setLimit(eCharaIconDisplayType a_type, string a_title, int a_limit_over)
	{
		// The game constant sets how many empty stars appear, capped at three. Filled stars then
		// replace empty ones for 1 to 3 limit breaks; e.g. a maximum of 3 with a_limit_over 2
		// shows Star0, Star1 and StarBlank2, and a value of 0 or over 3 leaves only the blanks.
		int characterStarMaxCount = game_const_mast_Proxy.Get_int( "CHARA_LIMIT_OVER_MAX_COUNT" );
		m_CurrentDisplayType = a_type;
		// The limit view shows stars instead of text, so the title is hidden and both texts are
		// cleared.
		m_StatusTitleText.gameObject.SetActive( false );
		m_StatusTitleText.text = string.Empty;
		m_StatusValueText.text = string.Empty;

		if (characterStarMaxCount == 1)
		{
			m_StarBlank0.gameObject.SetActive(true);
		}
		else if (characterStarMaxCount == 2)
		{
			m_StarBlank0.gameObject.SetActive(true);
			m_StarBlank1.gameObject.SetActive(true);
		}
		else if (characterStarMaxCount >= 3)
		{
			m_StarBlank0.gameObject.SetActive(true);
			m_StarBlank1.gameObject.SetActive(true);
			m_StarBlank2.gameObject.SetActive(true);
		}

		if (a_limit_over == 1)
		{
			m_StarBlank0.gameObject.SetActive(false);
			m_Star0.gameObject.SetActive(true);
		}
		else if (a_limit_over == 2)
		{
			m_StarBlank0.gameObject.SetActive(false);
			m_StarBlank1.gameObject.SetActive(false);
			m_Star0.gameObject.SetActive(true);
			m_Star1.gameObject.SetActive(true);
		}
        else if (a_limit_over == 3)
        {
            m_StarBlank0.gameObject.SetActive(false);
            m_StarBlank1.gameObject.SetActive(false);
            m_StarBlank2.gameObject.SetActive(false);
            m_Star0.gameObject.SetActive(true);
            m_Star1.gameObject.SetActive(true);
            m_Star2.gameObject.SetActive(true);
        }
    }

	/// <summary>
	/// Relies on the star reset at the top, since _setLimit only switches stars on. Each sort kind
	/// writes the matching stat with its title and display type.
	/// </summary>
	private void _setCharaIconsStatus( int _sortKind )
	{
		// とりあえず全部false

		m_StarBlank0.gameObject.SetActive(false);
		m_StarBlank1.gameObject.SetActive(false);
		m_StarBlank2.gameObject.SetActive(false);
		m_Star0.gameObject.SetActive(false);
		m_Star1.gameObject.SetActive(false);
		m_Star2.gameObject.SetActive(false);

		switch ( _sortKind )
		{
			case CharaSortVO.SORT_KIND_LEVEL_INDEX: 
				_setParameterValue( eCharaIconDisplayType.TYPE_LV,
									SortableCharaListCtrl.SortKindTitles[_sortKind],
						 			CharaVO.level.ToString(),
						 			OutGameConst.LevelTitleTextColorTop,
									OutGameConst.LevelTitleTextColorBottom,
									OutGameConst.LevelTitleTextColorOutline );
				break;
			case CharaSortVO.SORT_KIND_HP_INDEX			: 
				_setParameterValue( eCharaIconDisplayType.TYPE_STATUS, 
									SortableCharaListCtrl.SortKindTitles[_sortKind], 
									CharaVO.current_hp.ToString(),
									OutGameConst.ParamTitleTextColorTop,
									OutGameConst.ParamTitleTextColorBottom,
									OutGameConst.ParamTitleTextColorOutline );
				break;
			case CharaSortVO.SORT_KIND_ATTACK_INDEX		: 
				_setParameterValue( eCharaIconDisplayType.TYPE_STATUS, 
									SortableCharaListCtrl.SortKindTitles[_sortKind], 
									CharaVO.current_attack.ToString(),
									OutGameConst.ParamTitleTextColorTop,
									OutGameConst.ParamTitleTextColorBottom,
									OutGameConst.ParamTitleTextColorOutline );
				break;
			case CharaSortVO.SORT_KIND_DEFENSE_INDEX		: 
				_setParameterValue( eCharaIconDisplayType.TYPE_STATUS, 
									SortableCharaListCtrl.SortKindTitles[_sortKind], 
									CharaVO.current_defense.ToString(),
									OutGameConst.ParamTitleTextColorTop,
									OutGameConst.ParamTitleTextColorBottom,
									OutGameConst.ParamTitleTextColorOutline );
				break;
			case CharaSortVO.SORT_KIND_TOTAL_INDEX			: 
				_setParameterValue( eCharaIconDisplayType.TYPE_STATUS, 
									SortableCharaListCtrl.SortKindTitles[_sortKind], 
									CharaVO.current_total.ToString(),
									OutGameConst.ParamTitleTextColorTop,
									OutGameConst.ParamTitleTextColorBottom,
									OutGameConst.ParamTitleTextColorOutline );
				break;
			case CharaSortVO.SORT_KIND_LIMIT_OVER_INDEX: 
				_setLimit( eCharaIconDisplayType.TYPE_LIMIT, 
						 						SortableCharaListCtrl.SortKindTitles[_sortKind],
						 						CharaVO.limit_over_count);
				break;
			// Acquisition-order and rarity sorts have no stat of their own, so they show the level
			// under the title at index 0.
			case CharaSortVO.SORT_KIND_GET_INDEX: 
					_setParameterValue( eCharaIconDisplayType.TYPE_LV, 
										SortableCharaListCtrl.SortKindTitles[0], 
										CharaVO.level.ToString(),
										OutGameConst.LevelTitleTextColorTop,
										OutGameConst.LevelTitleTextColorBottom,
										OutGameConst.LevelTitleTextColorOutline ) ; 
					break;
			case CharaSortVO.SORT_KIND_TRUST_INDEX: 
					_setParameterValue( eCharaIconDisplayType.TYPE_TRUST, 
										SortableCharaListCtrl.SortKindTitles[_sortKind], 
										CharaVO.trust_level.ToString(),
										OutGameConst.TrustTitleTextColorTop,
										OutGameConst.TrustTitleTextColorBottom,
										OutGameConst.TrustTitleTextColorOutline );
					break;
			case CharaSortVO.SORT_KIND_RARITY_INDEX			: 
					_setParameterValue( eCharaIconDisplayType.TYPE_LV, 
										SortableCharaListCtrl.SortKindTitles[0], 
										CharaVO.level.ToString(),
										OutGameConst.LevelTitleTextColorTop,
										OutGameConst.LevelTitleTextColorBottom,
										OutGameConst.LevelTitleTextColorOutline ); 
					break;
		}
	}

    /// <summary>
    /// Each group is built only while its lists are still null, so the colours are captured once,
    /// from the components' colours at the first Set, and later recolouring cannot feed back into
    /// the cache. Disabled colours are e.g. (1, 0.8, 0.6, 1) at rate 0.5 to (0.5, 0.4, 0.3, 1).
    /// </summary>
    private void _setColors()
    {
		if (m_OriginalImageColors == null && m_DisabledImageColors == null)
		{
			m_OriginalImageColors = new List<Color>();
			m_DisabledImageColors = new List<Color>();
			for (int i = 0; i < m_ImageList.Count; i++)
			{
				m_OriginalImageColors.Add(_createColorFade(m_ImageList[i].color, 1));
				m_DisabledImageColors.Add(_createColorFade(m_ImageList[i].color, m_DisableColorRate));
			}
		}

		if (m_OriginalTextColors == null && m_DisabledTextColors == null)
		{
			m_OriginalTextColors = new List<Color>();
			m_DisabledTextColors = new List<Color>();
			for (int i = 0; i < m_TextList.Count; i++)
			{
				m_OriginalTextColors.Add(_createColorFade(m_TextList[i].color, 1));
				m_DisabledTextColors.Add(_createColorFade(m_TextList[i].color, m_DisableColorRate));
			}
		}

		if (m_OriginalGradationLeftColors == null && m_DisabledGradationLeftColors == null && m_OriginalGradationRightColors == null && m_DisabledGradationRightColors == null)
		{
			m_OriginalGradationLeftColors = new List<Color>();
			m_DisabledGradationLeftColors = new List<Color>();
			m_OriginalGradationRightColors = new List<Color>();
			m_DisabledGradationRightColors = new List<Color>();
			for (int i = 0; i < m_TextGradationList.Count; i++)
			{
				m_OriginalGradationLeftColors.Add(_createColorFade(m_TextGradationList[i].ColorLeft, 1));
				m_DisabledGradationLeftColors.Add(_createColorFade(m_TextGradationList[i].ColorLeft, m_DisableColorRate));
				m_OriginalGradationRightColors.Add(_createColorFade(m_TextGradationList[i].ColorRight, 1));
				m_DisabledGradationRightColors.Add(_createColorFade(m_TextGradationList[i].ColorRight, m_DisableColorRate));
			}
		}

		if (m_OriginalTitleOutlineColors == null && m_DisabledTitleOutlineColors == null)
		{
			m_OriginalTitleOutlineColors = new List<Color>();
			m_DisabledTitleOutlineColors = new List<Color>();

			for (var i = 0; i < m_TitleOutlineHexColor.Length; i++)
			{
				m_OriginalTitleOutlineColors.Add(m_TitleOutlineHexColor[i]);
				m_DisabledTitleOutlineColors.Add(_createColorFade(m_TitleOutlineHexColor[i], m_DisableColorRate));
			}
		}

		if (m_OriginalTitleGradationLeftColors == null && m_DisabledTitleGradationLeftColors == null)
		{
			m_OriginalTitleGradationLeftColors = new List<Color>();
			m_DisabledTitleGradationLeftColors = new List<Color>();

			// Length of a 5-by-2 array is 10, so halving it gives the five display-type rows.
			for (var i = 0; i < m_TitleTextHexColor.Length / 2; i++)
			{
				m_OriginalTitleGradationLeftColors.Add(m_TitleTextHexColor[i, 0]);
				m_DisabledTitleGradationLeftColors.Add(_createColorFade(m_TitleTextHexColor[i, 0], m_DisableColorRate));
			}
		}

		if (m_OriginalTitleGradationRightColors == null && m_DisabledTitleGradationRightColors == null)
		{
			m_OriginalTitleGradationRightColors = new List<Color>();
			m_DisabledTitleGradationRightColors = new List<Color>();

			for (var i = 0; i < m_TitleTextHexColor.Length / 2; i++)
			{
				m_OriginalTitleGradationRightColors.Add(m_TitleTextHexColor[i, 1]);
				m_DisabledTitleGradationRightColors.Add(_createColorFade(m_TitleTextHexColor[i, 1], m_DisableColorRate));
			}
		}
    }

	/// <summary>
	/// Swaps every tracked image, text and gradation between its cached original and disabled
	/// colours, so _setColors must have run first. The title gradation and outline use the row for
	/// the current display type.
	/// </summary>
	private void _setDisabledColor(bool _isDisabled)
	{
		for(int i = 0; i < m_ImageList.Count; i++)
		{
			m_ImageList[i].color = _isDisabled ? m_DisabledImageColors[i] : m_OriginalImageColors[i];
		}

		for (int i = 0; i < m_TextList.Count; i++)
		{
			m_TextList[i].color = _isDisabled ? m_DisabledTextColors[i] : m_OriginalTextColors[i];
		}

		for (int i = 0; i < m_TextGradationList.Count; i++)
		{
			m_TextGradationList[i].ColorLeft = _isDisabled ? m_DisabledGradationLeftColors[i] : m_OriginalGradationLeftColors[i];
			m_TextGradationList[i].ColorRight = _isDisabled ? m_DisabledGradationRightColors[i] : m_OriginalGradationRightColors[i];
		}

		m_StatusTitleGradation.ColorLeft = _isDisabled ? m_DisabledTitleGradationLeftColors[(int)m_CurrentDisplayType] : m_OriginalTitleGradationLeftColors[(int)m_CurrentDisplayType];
		m_StatusTitleGradation.ColorRight = _isDisabled ? m_DisabledTitleGradationRightColors[(int)m_CurrentDisplayType] : m_OriginalTitleGradationRightColors[(int)m_CurrentDisplayType];
		m_StatusTitleOutline.Color = _isDisabled ? m_DisabledTitleOutlineColors[(int)m_CurrentDisplayType] : m_OriginalTitleOutlineColors[(int)m_CurrentDisplayType];

		if (m_PoolIconCtrl != null)
		{
			m_PoolIconCtrl.SetDisabledColor(_isDisabled);
		}
	}

	/// <summary>
	/// Alpha is kept, so greyed elements darken without becoming more transparent.
	/// </summary>
	private Color _createColorFade(Color color, float rate)
	{
		return new Color(color.r * rate, color.g * rate, color.b * rate, color.a);
	}
	
	/// <summary>
	/// A stripped-down setup for the accessory screen: no quest or list logic, the icon is loaded
	/// with the status "normal", and every badge, star and text is hidden. The select button
	/// component is disabled outright rather than greyed.
	/// </summary>
	public void SetIconForAccessoryScene( CharaVO a_CharaVO )
	{
		if ( a_CharaVO == null )
		{
			return;
		}
		m_SelectButton.SetInteractive( false );

		CharaVO = a_CharaVO;

		if ( m_PoolIconCtrl == null )
		{
			m_PoolIconCtrl = SA.m_ItemIconPoolCtrl.Request( m_PoolIconParentTransform );
		}
		m_PoolIconCtrl.Initialize( 0, CharaVO.chara_id, delegate() {
			IsLoadCompleted = true;
		}
		, ( RarityType )CharaVO.m_chara_mast_VO.rarity, CharaVO.element, CharaVO.m_CharacterType, CharacterStatusType.None, string.Empty, "normal" );
		
		m_SelectButton.enabled = false;
		
		m_NameRoot.gameObject.SetActive( false );
		
		m_NewImage.gameObject.SetActive( false );
		
		m_StatusTitleText.gameObject.SetActive( false );
		m_StatusValueText.gameObject.SetActive( false );
		
		m_OnRequestImage.enabled = false;
		m_InPartyImage.enabled = false;
		m_BurnishMark.enabled = false;
		m_StarBlank0.gameObject.SetActive(false);
		m_StarBlank1.gameObject.SetActive(false);
		m_StarBlank2.gameObject.SetActive(false);
		m_Star0.gameObject.SetActive(false);
		m_Star1.gameObject.SetActive(false);
		m_Star2.gameObject.SetActive(false);
		m_Selectable = false;
	}

	/// <summary>
	/// The pool is checked too, so teardown order against the pool owner does not matter; the star
	/// images are then destroyed through MemUtil.
	/// </summary>
	void OnDestroy()
	{
		if ( m_PoolIconCtrl != null && SA.m_ItemIconPoolCtrl != null )
		{
			SA.m_ItemIconPoolCtrl.Return( m_PoolIconCtrl );
			m_PoolIconCtrl = null;
		}

		MemUtil.SafeDestroyImage( ref m_StarBlank0 );
		MemUtil.SafeDestroyImage( ref m_StarBlank1 );
		MemUtil.SafeDestroyImage( ref m_StarBlank2 );
		MemUtil.SafeDestroyImage( ref m_Star0 );
		MemUtil.SafeDestroyImage( ref m_Star1 );
		MemUtil.SafeDestroyImage( ref m_Star2 );
	}

	/// <summary>
	/// デフォルトでグレーアウトしてアイコンを非選択状態にする
	/// </summary>
	public void SetNonSelectableView()
	{
		_setDisabledColor( true );
		m_SelectButton.SetInteractive( false );
		m_NonSelectableImage.gameObject.SetActive( true );
	}

	/// <summary>
	/// Same grey-out and button lock as SetNonSelectableView, but with the defending badge instead
	/// of the non-selectable one.
	/// </summary>
	public void SetNonSelectableViewFromDefending()
	{
		_setDisabledColor(true);
		m_SelectButton.SetInteractive(false);
		m_DefendingImage.gameObject.SetActive( true );
	}
}
