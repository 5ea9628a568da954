/*
 * Drives the character detail sub-menu: a row of buttons inside a two-page scroll selector that
 * opens and closes through an Animator. Init must run first, because it caches the Animator that
 * IsOpen, IsClose, Open and Close read. It also wires the scroll arrows and decides from the
 * viewed character's state whether the burnish and soul revise buttons animate as guides. Callers
 * ask for a change with OpenRq or CloseRq, and Update carries it out only once the animator rests
 * in the opposite loop state, so a request made mid-transition waits instead of firing. While the
 * burnish flash image is enabled, Update also keeps it spinning on the burnish button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラクター詳細のサブメニューのコントローラ.
/// </summary>
public class CharacterInfoSubMenuCtrl : MonoBehaviour
{
	// スクロールのコンテンツ数.
	private const int SCROLL_CONTENT_CNT = 2;

	// 魂の改修ボタン.
	[SerializeField]
	public ButtonCtrl m_SoulReviceButton;
	[SerializeField]
	public RectTransform m_SoulReviceButtonTransform;
	[SerializeField]
	private Sprite m_SoulReviceSpecialSprite;
	[SerializeField]
	private Sprite m_SoulReviseNormalSprite;
	[SerializeField]
	private CharacterReviseGuideEffectCtrl m_ReviseGuideEffectCtrl;

	[SerializeField]
	public ButtonCtrl m_EquipButton;
	[SerializeField]
	public ButtonCtrl m_GiftButton;
	[SerializeField]
	public ButtonCtrl m_StoryButton;
	// 未読数バッジ.
	[SerializeField]
	private NewCtrl m_UnreadNumBadge;
	[SerializeField]
	public ButtonCtrl m_BurnishButton;
	[SerializeField]
	private Image m_BurnishButtonFlash;
	[SerializeField]
	public ButtonCtrl m_FavoriteButton;
	[SerializeField]
	public ButtonCtrl m_ProfileButton;
	[SerializeField]
	public ButtonCtrl m_CostumeButton;
	[SerializeField]
	public ButtonCtrl m_BGButton;

	// お気に入りボタンのスプライト.
	[SerializeField]
	public Sprite m_DisableFavoriteSprite;
	[SerializeField]
	public Sprite m_FavoriteSprite;

	// スクロール.
	[SerializeField]
	private ScrollSelector m_ScrollSelector;
	[SerializeField]
	private ButtonCtrl m_ScrollRightButton;
	[SerializeField]
	private ButtonCtrl m_ScrollLeftButton;
	[SerializeField]
	private GameObject m_ScrollViewBGImageObject;
	[SerializeField]
	private GameObject m_IPhoneXBGImageObject;

	/// <summary>
	/// Assigned only in Init, so IsOpen, IsClose, Open, Close and the Update checks depend on Init
	/// having run.
	/// </summary>
	private Animator m_Animator;
	/// <summary>
	/// Pending requests: OpenRq and CloseRq each set one flag and clear the other, so only the
	/// latest request survives until Update acts on it.
	/// </summary>
	private bool m_OpenRq;
	private bool m_CloseRq;

	/// <summary>
	/// Anchored positions picked by SetSoulReviceButton: this one goes with the normal sprite, the
	/// next with the special sprite.
	/// </summary>
	private readonly Vector2 SOUL_REVISE_BUTTON_POS = new Vector2( 0f, 8f );
	private readonly Vector2 SOUL_REVISE_SPECIAL_BUTTON_POS = new Vector2( 0f, 20f );

	// 磨くボタンの光の回転量.
	[SerializeField]
	private Vector3 m_FlashRotateVector = new Vector3( 0f, 0f, -30f );

	private BaseDebug m_BaseDebug = new BaseDebug();

	public ScrollSelector scrollSelector
	{
		get { return m_ScrollSelector; }
	}

	/// <summary>
	/// The soul revise sprites go through MemUtil.SafeReleaseSprite, while the favorite sprites
	/// only have their references cleared.
	/// </summary>
	private void OnDestroy()
	{
		m_DisableFavoriteSprite = null;
		m_FavoriteSprite = null;
		MemUtil.SafeReleaseSprite( m_SoulReviseNormalSprite );
		MemUtil.SafeReleaseSprite( m_SoulReviceSpecialSprite );
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="leftScrollCallback">左スクロール時のコールバック.</param>
	/// <param name="rightScrollCallback">右スクロール時のコールバック.</param>
	public void Init( Action leftScrollCallback, Action rightScrollCallback )
	{
		// Each Init shows the scroll view background and hides the other background object.
		m_ScrollViewBGImageObject.SetActive( true );
		m_IPhoneXBGImageObject.SetActive( false );
		m_Animator = GetComponent<Animator>();
		m_ScrollLeftButton.SetOnPointerClickCallback( leftScrollCallback, null );
		m_ScrollRightButton.SetOnPointerClickCallback( rightScrollCallback, null );
		// Hands the two-page count and both arrow buttons to the scroll selector; the remaining
		// arguments are passed as they stand.
		m_ScrollSelector.Init( SCROLL_CONTENT_CNT, 1, m_ScrollLeftButton, m_ScrollRightButton, 0, 0 );
		m_BaseDebug.on = true;

		// 疲労・放置状態なら磨くボタンを光らせる.
		bool isBurnishGuide = SVO.on_view_chara.status == "fatigue" || SVO.on_view_chara.status == "left";
		m_BurnishButtonFlash.enabled = isBurnishGuide;
		ButtonAnimatorEnabled( m_BurnishButton, isBurnishGuide );

		// At open time the guide needs the special sheet open; UpdateSoulReviseButton instead
		// requires the normal sheets to be complete.
		bool isSoulReviseGuide = SVO.on_view_chara.IsSpecialSheetOpen() && !SVO.on_view_chara.IsSoulSheetsAllComplete() && SVO.on_view_chara.IsSpecialSheetSoulReleaseNonRevise();
		ButtonAnimatorEnabled( m_SoulReviceButton, isSoulReviseGuide );

		// Hidden here; OpenRq fills it in with the unread count each time the menu is requested.
		m_UnreadNumBadge.gameObject.SetActive( false );
		if( !SVO.on_view_chara.burnish_flg )
		{
			// Hides the button's parent object rather than just the button, so anything grouped
			// with it disappears too.
			m_BurnishButton.transform.parent.gameObject.SetActive( false );
		}
	}

	private void Update()
	{
		// IsClose is false during any transition, so a request made mid-animation stays pending
		// and is retried on later frames.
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
		if( m_BurnishButtonFlash.enabled )
		{
			m_BurnishButtonFlash.transform.position = m_BurnishButton.transform.position;
			// Rotation scales with frame time, e.g. the default z of -30 over a 0.5 s frame turns
			// the image by -15 degrees.
			m_BurnishButtonFlash.transform.Rotate( m_FlashRotateVector * Time.smoothDeltaTime );
		}
	}

	/// <summary>
	/// お気に入りボタンの表示を切り替える.
	/// </summary>
	public void SetActiveFavoriteButton( bool favorite )
	{
		// Note the inversion: favorite true shows m_DisableFavoriteSprite and turns off the press
		// down-scale, false shows m_FavoriteSprite with down-scale on.
		if( favorite )
		{
			m_FavoriteButton.SetImageSprite( m_DisableFavoriteSprite );
			m_FavoriteButton.enabledDownScale = false;
		}
		else
		{
			m_FavoriteButton.SetImageSprite( m_FavoriteSprite );
			m_FavoriteButton.enabledDownScale = true;
		}
	}

	/// <summary>
	/// 魂の改修ボタンの見た目を設定する.
	/// </summary>
	public void SetSoulReviceButton( bool isSpecialSheetOpen )
	{
		Sprite sprite = isSpecialSheetOpen ? m_SoulReviceSpecialSprite : m_SoulReviseNormalSprite;
		m_SoulReviceButton.SetImageSprite( sprite );
		// The button takes the sprite's pixel rect as its size, so switching sprites also resizes
		// it; the special sprite also moves it to y 20 instead of 8.
		m_SoulReviceButtonTransform.sizeDelta = sprite.rect.size;
		m_SoulReviceButtonTransform.anchoredPosition = isSpecialSheetOpen ? SOUL_REVISE_SPECIAL_BUTTON_POS : SOUL_REVISE_BUTTON_POS;
	}

	/// <summary>
	/// 魂の改修ボタンを更新する.
	/// </summary>
	public void UpdateSoulReviseButton( bool isSpecialSheetOpen )
	{
		SetSoulReviceButton( isSpecialSheetOpen );
		bool isGuide = SVO.on_view_chara.IsSoulSheetsNormalComplete() && !SVO.on_view_chara.IsSoulSheetsAllComplete() && SVO.on_view_chara.IsSpecialSheetSoulReleaseNonRevise();
		ButtonAnimatorEnabled( m_SoulReviceButton, isGuide );
		// The effect is re-initialized on every call but played only when the guide condition
		// holds; the Init arguments are passed as they stand.
		m_ReviseGuideEffectCtrl.Init( -1, "FrontUI", 1 );
		if( isGuide )
		{
			m_ReviseGuideEffectCtrl.Play( OutGameConst.mitsurugiPulsBtn3Key, true );
		}
	}

	private void ButtonAnimatorEnabled( ButtonCtrl buttonCtrl, bool enableFlag )
	{
		// The Animator is looked up on the button's Image object; buttons without one are skipped
		// silently.
		Animator animator = buttonCtrl.GetComponent<Image>().GetComponent<Animator>();
		if( animator != null )
		{
			animator.enabled = enableFlag;
		}
	}

	public void OpenRq()
	{
		m_OpenRq = true;
		m_CloseRq = false;
		// Refreshes the badge with the unread MAIN story count on every open request, not when the
		// animation actually starts.
		m_UnreadNumBadge.Set( SVO.on_view_chara.chara_story.GetUnreadStoryCntByDisplayMode( CharaStoryListVO.STORY_TYPE.MAIN ) );
	}

	public bool IsOpen()
	{
		// A transition reports neither open nor closed, which is what keeps pending requests
		// waiting.
		if( m_Animator.IsInTransition( 0 ) ) return false;
		return m_Animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "OpenLoop" );
	}

	public void Open()
	{
		// Reactivates the GameObject before triggering, whereas Close leaves it active.
		gameObject.SetActive( true );
		m_Animator.SetTrigger( "Open" );
		m_ReviseGuideEffectCtrl.SetActive( true );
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

	public void Close()
	{
		m_Animator.SetTrigger( "Close" );
		m_ReviseGuideEffectCtrl.SetActive( false );
	}

	public Transform GetBurnishButtonTransform()
	{
		return m_BurnishButton.transform;
	}

	public Transform GetGiftButtonTransform()
	{
		return m_GiftButton.transform;
	}

	/// <summary>
	/// サブメニューのボタンの有効状態を設定する.
	/// </summary>
	/// <param name="isEnabled">有効かどうか.</param>
	/// <param name="nowMode">現在のモード.</param>
	public void SetEnabledSubMenuButton( bool isEnabled, CharacterInfo_Common.MODE nowMode = CharacterInfo_Common.MODE.NONE )
	{
		// The left scroll arrow and the favorite, profile, costume and BG buttons are not touched
		// here.
		m_SoulReviceButton.SetInteractive( isEnabled );
		m_EquipButton.SetInteractive( isEnabled );
		m_GiftButton.SetInteractive( isEnabled );
		m_StoryButton.SetInteractive( isEnabled );
		m_BurnishButton.SetInteractive( isEnabled );
		m_ScrollRightButton.SetInteractive( isEnabled );
		m_ScrollSelector.SetEnabledScrollRect( isEnabled );

		// チュートリアル中は対象のボタンのみ押せるようにする.
		if( nowMode == CharacterInfo_Common.MODE.TUTORIAL_BURNISH_GUIDE_INIT )
		{
			m_BurnishButton.SetInteractive( true );
		}
		else if( nowMode == CharacterInfo_Common.MODE.TUTORIAL_GIFT_TAP_INIT )
		{
			m_GiftButton.SetInteractive( true );
		}
	}

	public void SetActiveBurnishFlashImage( bool isActive )
	{
		// Toggles the flash GameObject, whereas Init and Update use the Image component's enabled
		// flag.
		m_BurnishButtonFlash.gameObject.SetActive( isActive );
	}
}
