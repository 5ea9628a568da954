/*
 * Drives the title screen: it chooses which character to show, loads that character's bust-up
 * image, shows the user ID and app version, fades the logo and opens or closes the panel through
 * its Animator. Init must run first. It picks the character ID from the first title event whose
 * time window contains the current server time. If no event matches, it picks at random among the
 * user's costume or character IDs that have an outgame voice. LoadCharaImage then loads that ID's
 * image, or falls back to the default sprite. The fade callbacks set the logo colour object at
 * once or start a one-second fade, and Update advances that fade each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲーム開始シーン
/// </summary>
public class GameStartCtrl : MonoBehaviour
{
	/*========================================================================================
	 * SerializeField
	 *========================================================================================*/
	[SerializeField]	private Sprite						m_SpriteDefaultChara;		// デフォルトのキャラ画像
	[SerializeField]	private Animator					m_Animator;					// アニメーター

	[SerializeField]	private Image						m_ImageChara;				// 画像
	[SerializeField]	private Text						m_TextVersion;				// テキスト(バージョン)
	[SerializeField]	private Text						m_UserId;					// テキスト(ユーザーID)

	[SerializeField]	private GameObject					m_SpineLogoAnim;

	/*========================================================================================
	 * メンバ変数
	 *========================================================================================*/
	private readonly Vector2		TEXT_POSITION_TOP		= new Vector2(10.0f, -10.0f);
	/// <summary>
	/// The version text moves down to this slot only when a parsable user ID is shown in the top
	/// slot. Otherwise both texts stay at TEXT_POSITION_TOP.
	/// </summary>
	private readonly Vector2		TEXT_POSITION_BOTTOM	= new Vector2(10.0f, -40.0f);

	/// <summary>
	/// Created in Init. Until then, Update and every fade callback return early without doing
	/// anything.
	/// </summary>
	BattleEventObjectColor m_BattleEventObjectColor = null;
	/// <summary>
	/// Used by OnCallbackShowTitleLogo. If it is null, that method skips the voice, the logo
	/// animation and the fade-in.
	/// </summary>
	System.Action m_CallbackPlayLogoVoice = null;

	/// <summary>
	/// デストラクタ
	/// </summary>
	void OnDestroy()
	{
		m_ImageChara.sprite = null;
		m_SpriteDefaultChara = null;

		// The logo object is destroyed together with this component.
		Destroy( m_SpineLogoAnim.gameObject );
		m_SpineLogoAnim = null;
		m_BattleEventObjectColor = null;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Init( System.Action callbackPlayLogoVoice )
	{
		m_CallbackPlayLogoVoice = callbackPlayLogoVoice;

		UpdateUserIdAndVersion();
		// Cleared so that a repeated Init does not keep the character chosen by an earlier call.
		m_LoadCharaId = string.Empty;

		List<TitleEventVO> list = SVO.common_defines.title_event_list;
		for( int i = 0; i < list.Count; ++i )
		{
			DateTime now   = TimeUtil.GetNowDateTimeForSv();
			DateTime start = TimeUtil.UnixTimeToDateTime( list[ i ].start_time ).ToLocalTime();
			DateTime end   = TimeUtil.UnixTimeToDateTime( list[ i ].end_time   ).ToLocalTime();

			// The window is inclusive at both ends. The first event in list order that matches
			// wins, and the loop stops there.
			if( ( start <= now ) && ( end >= now ) )
			{
				m_LoadCharaId = list[ i ].chara_id;
				break;
			}
		}

		// イベントが無い場合はランダムで選択
		if( m_LoadCharaId.IsNullOrNullStringOrEmpty() == true )
		{

			List<string> charaIds = CharaProxy.LoadUserCharacterCostumeIds();
			// Costume IDs are preferred. Plain character IDs are used only when the costume list
			// is null or empty.
			charaIds = charaIds.IsNullOrEmpty() == true ? CharaProxy.LoadUserCharaIds() : charaIds;

			if( charaIds != null && charaIds.Count > 0 )
			{
				List<string> voice = new List<string>();
				for( int i = 0; i < charaIds.Count; ++i )
				{
					// Only characters with an outgame voice can be chosen. If none qualify, the ID
					// stays empty and LoadCharaImage shows the default image.
					if( SA.m_Adx2Manager.IsExistOutgameVoice( charaIds[ i ] ) == true )
					{
						voice.Add( charaIds[ i ] );
					}
				}

				if( voice.Count > 0 )
				{
					// The integer Range excludes its maximum. For example, a voice count of 3
					// gives an index of 0, 1 or 2.
					int rnd = UnityEngine.Random.Range( 0, voice.Count );
					m_LoadCharaId = voice[ rnd ];
				}
			}
		}
		m_BattleEventObjectColor = new BattleEventObjectColor();
		// Binds the fade colour control to the logo object, which enables Update and the fade
		// callbacks.
		m_BattleEventObjectColor.Init( m_SpineLogoAnim.gameObject );
	}


	/// <summary>
	/// ユーザーIDとアプリバージョンのテキストを更新
	/// </summary>
	public void UpdateUserIdAndVersion()
	{
		m_TextVersion.rectTransform.anchoredPosition = TEXT_POSITION_TOP;
		m_UserId.rectTransform.anchoredPosition      = TEXT_POSITION_TOP;

		m_TextVersion.text = string.Format( internal_text_mast_Proxy.Get_string( "TITLE_APP_VERSION_FORMAT" ), "2.13.8" );

		m_UserId.text = string.Empty;
		// A missing or empty saved ID leaves the user ID text empty, and the version stays in the
		// top slot.
		String userId = PlayerPrefsEx.GetString( OutGameConst.keySaveUserId, string.Empty );
		if( userId.IsNullOrNullStringOrEmpty() == false )
		{
			long id = 0;
			if( long.TryParse( userId, out id ) == true )
			{
				// The ID is padded to 12 digits and then split into groups of three. For example,
				// 12345 becomes "000000012345", then "000,000012345", then "000,000,012345", and
				// finally "000,000,012,345".
				userId = id.ToString( "D12" );
				userId = userId.Insert( 3, "," );
				userId = userId.Insert( 7, "," );
				userId = userId.Insert( 11, "," );
				m_UserId.text = string.Format( internal_text_mast_Proxy.Get_string( "TITLE_USER_ID_FORMAT" ), userId );

				m_TextVersion.rectTransform.anchoredPosition = TEXT_POSITION_BOTTOM;
			}
		}
	}


	/// <summary>
	/// Set by Init, read by LoadCharaImage and GetLoadedCharaId, and cleared when the image fails
	/// to load.
	/// </summary>
	private string	m_LoadCharaId	= string.Empty;
	/// <summary>
	/// キャラ画像を取得
	/// </summary>
	public void LoadCharaImage( Action<bool> callback )
	{
		// The image is hidden while loading, so IsLoadedChara reports false until a result
		// arrives.
		m_ImageChara.gameObject.SetActive( false );

		if( m_LoadCharaId.IsNullOrNullStringOrEmpty() == false )
		{
			// This load finishes through a callback. Success reports true, and failure falls back
			// to the default image and reports false.
			ResourceUtil.LoadCharaBustupImageDirectly( m_LoadCharaId, ( Texture2D texture ) =>
			{
				if( texture != null )
				{
					// The sprite covers the whole texture, and its pivot is the bottom-left corner
					// (Vector2.zero).
					m_ImageChara.sprite = Sprite.Create( texture, new Rect( 0.0f, 0.0f, texture.width, texture.height ), Vector2.zero );
					m_ImageChara.rectTransform.anchoredPosition = new Vector2( 25.0f , -70.0f );
					m_ImageChara.SetNativeSize();
					m_ImageChara.gameObject.SetActive( true );
					callback( true );
				}
				else
				{
					// Clearing the ID makes GetLoadedCharaId return empty after a failed load.
					m_LoadCharaId = string.Empty;
					SetDefaultCharaImage();
					m_ImageChara.gameObject.SetActive( true );
					callback( false );
				}
			} );
			return;
		} 
		else
		{ 
			// On this path the default image is shown at once, and the callback is not invoked.
			SetDefaultCharaImage();
			m_ImageChara.gameObject.SetActive( true );
		}
	}

	public string GetLoadedCharaId()
	{
		return m_LoadCharaId;
	}

	/// <summary>
	/// Seconds elapsed in the current logo fade, capped at 1.
	/// </summary>
	float	m_FadeTime		= 0f;
	bool	m_IsLogoFade	= false;
	private void Update()
	{
		if( m_BattleEventObjectColor == null )
		{
			return;
		}
		if( m_IsLogoFade == false )
		{
			return;
		}
		// Uses unscaled time, so the fade runs even when Time.timeScale is changed. At the cap,
		// UpdateManual still receives 1 in the same frame before the fade stops.
		m_FadeTime += Time.unscaledDeltaTime;
		if( 1f <= m_FadeTime )
		{
			m_FadeTime = 1f;
			m_IsLogoFade = false;
		}
		m_BattleEventObjectColor.UpdateManual( m_FadeTime );
	}

	public void OnCallbackShowTitleLogo()
	{
		if( m_CallbackPlayLogoVoice != null )
		{
			m_CallbackPlayLogoVoice();
			
			// Plays "eff_logo" once on track 0, without looping, and starts the fade-in at the
			// same moment.
			m_SpineLogoAnim.GetComponent<SkeletonAnimation>().state.SetAnimation( 0, "eff_logo", false );

			OnCallbackFadeInLogo();
		}
	}
	public void OnCallbackFadeInSet()
	{
		if( m_BattleEventObjectColor == null )
		{
			return;
		}
		Color tempSetColor = Color.white;
		tempSetColor.a = 0f;
		// Sets the logo to transparent white at once and cancels any fade that is running.
		m_BattleEventObjectColor.Set( tempSetColor, false );
		m_FadeTime = 0f;
		m_IsLogoFade = false;
	}
	public void OnCallbackFadeInLogo()
	{
		if( m_BattleEventObjectColor == null )
		{
			return;
		}
		Color tempUpdateColor = Color.white;
		tempUpdateColor.a = 1f;
		// Starts a fade toward opaque white. Update then feeds the elapsed time, capped at 1, to
		// UpdateManual.
		m_BattleEventObjectColor.ColorToUpdate( tempUpdateColor, 1f, 1f );
		m_FadeTime   = 0f;
		m_IsLogoFade = true;
	}

	public void OnCallbackFadeOutSet()
	{
		if( m_BattleEventObjectColor == null )
		{
			return;
		}
		Color tempSetColor = Color.white;
		tempSetColor.a = 1f;
		// Sets the logo to opaque white at once and cancels any running fade.
		m_BattleEventObjectColor.Set( tempSetColor, false );
		m_FadeTime = 0f;
		m_IsLogoFade = false;
	}
	public void OnCallbackFadeOutLogo()
	{
		if( m_BattleEventObjectColor == null )
		{
			return;
		}
		Color tempUpdateColor = Color.white;
		tempUpdateColor.a = 0f;
		// Starts a fade toward transparent white, driven by Update over one second.
		m_BattleEventObjectColor.ColorToUpdate( tempUpdateColor, 0f, 1f );
		m_FadeTime = 0f;
		m_IsLogoFade = true;
	}



	/// <summary>
	/// キャラがロードされてるか
	/// </summary>
	public bool IsLoadedChara()
	{
		// Also returns true when the default image is showing, because both paths activate the
		// image.
		return m_ImageChara.gameObject.activeSelf;
	}

	/// <summary>
	/// デフォルトのキャラ画像をセット
	/// </summary>
	private void SetDefaultCharaImage()
	{
		// The default image sits at offset zero, while a loaded character image is placed at (25,
		// -70).
		m_ImageChara.rectTransform.anchoredPosition = Vector2.zero;
		m_ImageChara.sprite = m_SpriteDefaultChara;
		m_ImageChara.SetNativeSize();
	}



	/// <summary>
	/// 開くリクエスト
	/// </summary>
	public void OpenRq()
	{
		// The trigger fires only from the CloseLoop state. During a transition or any other state,
		// the request is ignored.
		if( IsClose() == true )
		{
			m_Animator.SetTrigger( "Open" );
		}
	}

	/// <summary>
	/// 開いているか判定
	/// </summary>
	public bool IsOpen()
	{
		// A layer that is still in transition never counts as open.
		if( m_Animator.IsInTransition( 0 ) == true )
		{
			return false;
		}
		else if( m_Animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "OpenLoop" ) == true )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 閉じるリクエスト
	/// </summary>
	public void CloseRq()
	{
		// The trigger fires only when the OpenLoop state is current and the layer is not in
		// transition.
		if( IsOpen() == true )
		{
			m_Animator.SetTrigger( "Close" );
		}
	}

	/// <summary>
	/// 閉じてるか判定
	/// </summary>
	public bool IsClose()
	{
		if( m_Animator.IsInTransition( 0 ) == true )
		{
			return false;
		}
		else if( m_Animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "CloseLoop" ) == true )
		{
			return true;
		}
		return false;
	}
}
