/*
 * Shows one co-op player's name, rank, scrolling profile text and character face on a loading
 * view. Init clears the previous player, fills the texts from a CoopPlayerVO, shows the loading
 * image and asks ResourceUtil for the face texture. The callback builds a sprite, and LoadComplete
 * swaps the loading image for the face. IsLoadComplete is set on every exit path shown, including
 * null input and a failed load, so callers can poll it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoopPlayerViewLoadingCtrl : MonoBehaviour
{
    #region SerializeField
    [SerializeField]
	private Image m_CharaFaceImage = null;
	[SerializeField]
	private Image m_CharaLoadingImage = null;
	[SerializeField]
	private Text m_UserName = null;
	[SerializeField]
	private Text m_UserRankPrefix = null; //!<ユーザーランク接頭辞
	[SerializeField]
	private Text m_UserRank = null;       //!<ユーザーランク数値
	[SerializeField]
	private ScrollLoopTextCtrl m_ScrollLoopTextCtrl = null;
    [SerializeField]
	private Material m_UIHorizontalAlphaGradation = null;    
	#endregion
    
    #region Field
	/// <summary>
	/// Reset by Clear at the start of each Init and set only by LoadComplete.
	/// </summary>
	private bool m_IsLoadComplete = false;
	private BaseDebug m_BaseDebug = new BaseDebug();
	#endregion

	#region Property
	public bool IsLoadComplete { get{ return m_IsLoadComplete; } }
	#endregion

    private void Start()
    {
		//接頭辞
		m_UserRankPrefix.text = text_mast_Proxy.Get_string("COOP_PLAYER_LEVEL");
    }

	private void OnDestroy()
	{
		if( m_CharaFaceImage != null )
		{
			m_CharaFaceImage.material = null;
		}

		MemUtil.SafeDestroyImage( ref m_CharaFaceImage );
		MemUtil.SafeDestroyImage( ref m_CharaLoadingImage );
	}

	private void LoadComplete( bool charaImage, bool loadingImage )
	{
		m_IsLoadComplete = true;
		m_CharaFaceImage.gameObject.SetActive( charaImage );
		m_CharaLoadingImage.gameObject.SetActive( loadingImage );
	}

	private void Clear()
	{
		m_CharaFaceImage.sprite = null;
		m_UserName.text = string.Empty;
		m_UserRank.text = string.Empty;
		m_IsLoadComplete = false;
	}

	public void Init( CoopPlayerVO coopPlayerVO )
	{
		//クリア処理
		Clear();

		//CoopPlayerVO内エラー情報取得
		if( coopPlayerVO == null )
		{
			m_BaseDebug.LogError( "引数のCoopPlayerVOがnullです" );
			// Both images are hidden so no loading indicator stays up for an invalid entry.
			LoadComplete( false, false );
			return;
		}

		//CoopPlayerVO内エラー情報取得
		if( coopPlayerVO.chara == null )
		{
			m_BaseDebug.LogErrorFormat( "CoopPlayerVO内のChara情報がnullです userID:{0}", coopPlayerVO.user_id );
			LoadComplete( false, false );
			return;
		}

        m_UserName.text = coopPlayerVO.user_name;
		m_UserRank.text = coopPlayerVO.user_rank.ToString();
        m_ScrollLoopTextCtrl.Setup( coopPlayerVO.user_profile );
		// The face stays hidden and the loading image shows until the texture callback runs.
		m_CharaFaceImage.gameObject.SetActive( false );
		m_CharaLoadingImage.gameObject.SetActive( true );

		
		System.Action<Texture2D>callback =  ( tex ) =>
		{

			// The load returns later, and the image may already be destroyed by then; in that case
			// nothing changes and IsLoadComplete stays false.
			if( m_CharaFaceImage != null )
			{
				if( tex == null )
				{
					m_BaseDebug.Log( string.Empty );
					LoadComplete( false, false );
					return;
				}
				
				// The sprite covers the whole texture, with its pivot at (0, 0.5): the left edge,
				// centred vertically.
				m_CharaFaceImage.sprite = Sprite.Create( tex, new Rect( 0, 0, tex.width, tex.height ), new Vector2( 0f, 0.5f ) );       
				LoadComplete( true, false );
			}
		};
		ResourceUtil.LoadCharaFaceImage( coopPlayerVO.chara.chara_id, coopPlayerVO.chara.costume_id, callback );
	}
}
