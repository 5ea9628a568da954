/*
 * Keeps a two-slot cache of comic images for the loading screen and changes the shown Image sprite
 * each time the screen opens. The image list arrives through SetComicImageInfoList.
 * UpdateComicImageForLocalCache downloads every listed image in a coroutine and then fills both
 * slots from local files. Each UpdateComicImage shows one slot, advances the indices and reloads
 * the other slot with a random image not already cached. FinishLoadingComicImage works as a busy
 * flag that blocks both updates while a load is pending, and Init must run first because it
 * creates the cache array.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class LoadingComicImageCtrl : MonoBehaviour
{
	#region Struct
	/// <summary>
	/// A cache slot is empty when its sprite is null and its id is -1, the state Clear restores.
	/// isDummySprite marks slots that SetEmptyImage filled with m_NonSprite; ComicImageSpriteClear
	/// only detaches such a sprite instead of destroying it.
	/// </summary>
	private struct ComicSpriteCache
	{
		public Sprite sprite { get; private set; }
		public int id { get; private set; }
		public bool isDummySprite { get; private set; }
		public bool IsEmpty { get { return (sprite == null && id == -1); } }

		public ComicSpriteCache( Texture2D arg_tex = null, int arg_id = -1, bool arg_isDummySprite = false )
		{
			if( arg_tex != null )
			{
				// The sprite covers the whole texture with a centred pivot.
				sprite = Sprite.Create( arg_tex, new Rect( 0.0f, 0.0f, arg_tex.width, arg_tex.height ), new Vector2( 0.5f, 0.5f ) );
			}
			else
			{
				sprite = null;
			}

			id = arg_id;
			isDummySprite = arg_isDummySprite;
		}

		public ComicSpriteCache( Sprite arg_sprite = null, int arg_id = -1, bool arg_isDummySprite = false )
		{
			sprite = arg_sprite;
			id = arg_id;
			isDummySprite = arg_isDummySprite;
		}

		public void Clear()
		{
			sprite = null;
			id = -1;
			isDummySprite = false;
		}
	}
	#endregion

	#region SerializeField
	[SerializeField]
	private Image m_ComicImage;
	[SerializeField]
	private Sprite m_NonSprite = null;
	#endregion

	#region Const
	/// <summary>
	/// Two slots, so one can be shown while the other is reloaded.
	/// </summary>
	private const int COMIC_IMAGE_MAX_CACHE_NUM = 2;
	#endregion

	#region Field
	private List<WebAssetImageVO> m_WebAssetImageVOList;
	private ComicSpriteCache[] m_ComicSpriteCacheList;

	private int m_ShowCacheIndex;
	/// <summary>
	/// Stays -1 until a load targets a slot; SetEmptyImage does nothing while it is negative.
	/// </summary>
	private int m_LoadCacheIndex = -1;

	private bool m_IsSetImageDummySprite;

	/// <summary>
	/// Index into m_WebAssetImageVOList of the image being loaded; the load callbacks read it again
	/// to get the id.
	/// </summary>
	private int m_LoadingWebAssetImageVoIndex = -1;

	private List<string> m_ErrorUrlList = new List<string>();
	private BaseDebug m_BaseDebug = new BaseDebug();
	private bool m_IsLoadError;
	#endregion

	#region Property
	/// <summary>
	/// True only if every slot is empty; UpdateComicImage uses it to decide on a full refill.
	/// </summary>
	private bool IsAllCacheEmpty
	{
		get
		{
			for( int i = 0; i < m_ComicSpriteCacheList.Length; ++i )
			{
				if( !m_ComicSpriteCacheList[ i ].IsEmpty )
				{
					return false;
				}
			}

			return true;
		}
	}

	private bool IsMaxCache
	{
		get
		{
			for( int i = 0; i < m_ComicSpriteCacheList.Length; ++i )
			{
				if( m_ComicSpriteCacheList[ i ].IsEmpty )
				{
					return false;
				}
			}

			return true;
		}
		
	}

	public bool HasWebAssetImageList
	{
		get
		{
			return !ListExtension.IsNullOrEmpty<WebAssetImageVO>( m_WebAssetImageVOList );
		}
	}

	public bool IsShowComicImage
	{
		// Visibility follows the comic Image's own GameObject, not this component's.
		get{ return m_ComicImage.gameObject.activeSelf; }
		set{ m_ComicImage.gameObject.SetActive( value ); }
	}

	public bool FinishLoadingComicImage
	{
		get; private set;
	}

	public bool IsLoadError { get { return m_IsLoadError; } }
	
	public List<string> ErrorUrlList{ get { return m_ErrorUrlList; } }
	#endregion

	#region Function
	public void Init()
	{
		IsShowComicImage = false;
		// True means idle, so the first update after Init is allowed to start.
		FinishLoadingComicImage = true;

		//URLのエラー情報Listのクリア
		m_ErrorUrlList.Clear();

		//キャッシュを安全にクリア
		CacheClear();

		m_ComicSpriteCacheList = new ComicSpriteCache[COMIC_IMAGE_MAX_CACHE_NUM];
		// A new array holds default structs with id 0, which IsEmpty treats as filled, so each
		// slot is cleared to id -1.
		for( int i = 0; i < m_ComicSpriteCacheList.Length; ++i )
		{
			m_ComicSpriteCacheList[ i ].Clear();
		}
	}

	private void SetComicImageSprite( Sprite sprite, bool isDummySprite )
	{
		m_ComicImage.sprite = null;
		m_ComicImage.sprite = sprite;
		m_IsSetImageDummySprite = isDummySprite;
	}

	private bool CanLoadComicImage()
	{
		if( m_WebAssetImageVOList == null )
		{
			m_BaseDebug.LogError( "画像情報が設定されていません" );
			return false;
		}

		if( m_WebAssetImageVOList.Count <= 0 )
		{
			m_BaseDebug.LogError( "画像情報が0個です" );
			return false;
		}

		// Refuses to start while an earlier local load or download has not finished.
		if( !FinishLoadingComicImage )
		{
			m_BaseDebug.LogError( "現在画像読み込み処理中です" );
			return false;
		}

		return true;
	}

	/// <summary>
	/// Collects list indices whose id is in no cache slot and hands them to GetAtRandom; for ids
	/// {10, 11, 12} with 10 and 12 cached, only index 1 is a candidate. Returns 0 when the list is
	/// empty or every id is cached.
	/// </summary>
	private int GetRandamIndexForWebAssetImageList()
	{
		if( m_WebAssetImageVOList == null || m_WebAssetImageVOList.Count <= 0 )
		{
			return 0;
		}

		List<int> indexResultList = new List<int>();

		for( int i = 0; i < m_WebAssetImageVOList.Count; ++i )
		{
			//キャッシュされているidかチェック
			if( CheckCacheFileId( m_WebAssetImageVOList[ i ].id ) )
			{
				continue;
			}

			indexResultList.Add( i );
		}

		//インデックスのListの要素数が0以下ならすでに一箇所以上の要素数が存在する場合
		if( indexResultList.Count <= 0 )
		{
			return 0;
		}

		return indexResultList.GetAtRandom();
	}

	/// <summary>
	/// Candidates are every index except exclusionIndex: with 3 entries and exclusion 1 they are 0
	/// and 2. A one-entry list excluding 0 has none and returns 0.
	/// </summary>
	private int GetRandamIndexForWebAssetImageList( int exclusionIndex )
	{
		if( m_WebAssetImageVOList == null || m_WebAssetImageVOList.Count <= 0 )
		{
			return 0;
		}

		List<int> indexResultList = new List<int>();

		for( int i = 0; i < m_WebAssetImageVOList.Count; ++i )
		{
			//比較しているインデックスが除外するインデックスの等しい場合はスキップする
			if( i == exclusionIndex )
			{
				continue;
			}

			indexResultList.Add( i );
		}

		//インデックスのListの要素数が0以下ならすでに一箇所以上の要素数が存在する場合
		if( indexResultList.Count <= 0 )
		{
			return 0;
		}

		return indexResultList.GetAtRandom();
	}

	/// <summary>
	/// キャッシュ画像が一コマ漫画の配列の要素数以下の場合のコマ漫画切り替え
	/// </summary>
	private void SetComicImageForLessThanCache()
	{
		//要素数が1の場合はそのまま処理
		if( m_WebAssetImageVOList.Count == 1)
		{
			// A single image means slot 0 is shown every time.
			SetComicImageSprite( m_ComicSpriteCacheList[ 0 ].sprite, m_ComicSpriteCacheList[ 0 ].isDummySprite );
			return;
		}


		//要素数が1以上ならランダム値を取得して移行 前回と異なるインデックスをランダムに設定
		m_ShowCacheIndex = GetRandamIndexForWebAssetImageList( m_ShowCacheIndex );

		// The drawn list index is used directly as the cache slot; the list has at most two
		// entries here, so it stays inside the two-slot array. With two entries, excluding the
		// last index alternates 1, 0, 1, starting from m_ShowCacheIndex 0.
		SetComicImageSprite( m_ComicSpriteCacheList[ m_ShowCacheIndex ].sprite, m_ComicSpriteCacheList[ m_ShowCacheIndex ].isDummySprite );
	}

	
	/// <summary>
	/// 引数のidが一コマ漫画キャッシュスプライトListになければfalse、あったらtrue
	/// </summary>
	private bool CheckCacheFileId( int id )
	{
		//IDが引数エラーならエラー
		if( id <= -1 )
		{
			// -1 is the empty-slot marker, so it and lower values are rejected.
			m_BaseDebug.LogError( "チェック用の引数が異常値です" );
			return false;
		}

		for( int i = 0; i < m_ComicSpriteCacheList.Length; ++i )
		{
			//キャッシュスプライトが空ならスキップ
			if( m_ComicSpriteCacheList[ i ].IsEmpty )
			{
				continue;
			}

			//引数のidとリストのidが等しかったら
			if( m_ComicSpriteCacheList[ i ].id == id )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// ローカル保存してあるファイルから読み込み
	/// </summary>
	private void LoadComicImageForLocal()
	{
		// The caller must set m_LoadingWebAssetImageVoIndex and m_LoadCacheIndex first; the
		// callback below reads both again when the texture arrives.
		WebAssetImageVO webAssetImageVO = m_WebAssetImageVOList[ m_LoadingWebAssetImageVoIndex ];

		string fullPath = SVO.m_SakashoAssetBaseUrl + webAssetImageVO.image_url;
		string fileName = OutGameUtility.GetFileName( fullPath );

		// Marked busy until the callback runs, which blocks CanLoadComicImage in the meantime.
		FinishLoadingComicImage = false;

		ResourceUtil.LoadServerAssetImage(
			fullPath
			, fileName
			, "Server_Asset/Loading/ComicImage"
			, texture =>
			{
				FinishLoadingComicImage = true;

				if( texture != null )
				{
					//読み込んだものをキャッシュ配列に格納
					m_ComicSpriteCacheList[ m_LoadCacheIndex ] = new ComicSpriteCache( texture,
																					   m_WebAssetImageVOList[ m_LoadingWebAssetImageVoIndex ].id );
				}
				else
				{
					// A failed load puts the dummy sprite in the slot so it does not stay empty.
					SetEmptyImage();
				}
			} );
	}

	/// <summary>
	/// 全ての漫画画像をWebから取得する
	/// </summary>
	private IEnumerator LoadComicImageAllForWeb()
	{
		//全ての  漫画をWebで取得(キャッシュが空だった場合他と同じ画像になってしまうのが怖いのでこの処理を挟む)
		for( int i = 0; i != m_WebAssetImageVOList.Count; ++i )
		{
			WebAssetImageVO webAssetImageVO = m_WebAssetImageVOList[ i ];

			// Downloads run one after another; m_LoadCacheIndex stays 0 throughout, so each
			// LoadEndCallback overwrites slot 0 until SetFillCacheList refills every slot.
			yield return StartCoroutine(
				SA.m_ServerResourceManager.DownloadBanner(
					webAssetImageVO.id.ToString()
					, SVO.m_SakashoAssetBaseUrl + webAssetImageVO.image_url
					, "Server_Asset/Loading/ComicImage"
					, LoadEndCallback
					)
				);			
		}

		//Webダウンロード完了時リストの中から要素数分取得
		SetFillCacheList();

		// Indices are reset so the next UpdateComicImage starts by showing slot 0.
		m_LoadingWebAssetImageVoIndex = -1;
		m_ShowCacheIndex = 0;
		m_LoadCacheIndex = 0;

		FinishLoadingComicImage = true;
		m_BaseDebug.LogFormat("<color=green> 読み込み完了!! WebAssetImageVOListCount:{0}, CacheListCount:{1} </color>", m_WebAssetImageVOList.Count, m_ComicSpriteCacheList.Length);
	}

	/// <summary>
	/// Web画像読み込み後キャッシュリストに入れる
	/// </summary>
	private void LoadEndCallback( Sprite sprite, string id, string errorString )
	{
		// A failed download still fills the slot with m_NonSprite and the id; id is the decimal
		// string from webAssetImageVO.id.ToString(), which int.Parse reads back.
		if( sprite == null )
		{
			m_ComicSpriteCacheList[ m_LoadCacheIndex ] = new ComicSpriteCache( m_NonSprite, int.Parse( id ) );
		}
		else
		{
			m_ComicSpriteCacheList[ m_LoadCacheIndex ] = new ComicSpriteCache( sprite, int.Parse( id ) );
		}

		if( errorString != String.Empty )
		{
			m_ErrorUrlList.Add( errorString );
		}
	}

	/// <summary>
	/// キャッシュ配列を埋める
	/// </summary>
	private void SetFillCacheList()
	{
		for( int i = 0; i < m_ComicSpriteCacheList.Length; ++i )
		{
			// Sets both indices for each slot before the local load, because the load callback
			// reads them to choose the slot and the id.
			m_LoadCacheIndex = i;
			m_LoadingWebAssetImageVoIndex = GetRandamIndexForWebAssetImageList();
			LoadComicImageForLocal();
		}
	}
	
	private void SetEmptyImage()
	{
		// No target slot yet, so there is nothing to fill.
		if( m_LoadCacheIndex < 0 )
		{
			return;
		}

		m_ComicSpriteCacheList[ m_LoadCacheIndex ] = new ComicSpriteCache( m_NonSprite, m_WebAssetImageVOList[ m_LoadingWebAssetImageVoIndex ].id, true );
	}

	public void SetComicImageInfoList( List<WebAssetImageVO> webAssetImageVOList )
	{
		m_WebAssetImageVOList = webAssetImageVOList;
	}

	/// <summary>
	/// Web画像取得
	/// ローカル保存して画像表示、画像は全部取得する
	/// </summary>
	public void UpdateComicImageForLocalCache()
	{
		if( !CanLoadComicImage() )
		{
			return;
		}

		// Resets all indices so the refill after the downloads starts from slot 0.
		m_LoadingWebAssetImageVoIndex = -1;
		m_ShowCacheIndex = 0;
		m_LoadCacheIndex = 0;

		FinishLoadingComicImage = false;

		//URLのエラー情報Listのクリア
		m_ErrorUrlList.Clear();

		//cacheクリア
		CacheClear();

		//Web取得ループ処理
		StartCoroutine( LoadComicImageAllForWeb() );
	}

	/// <summary>
	/// ローカル保存してあるファイルから読み込みする関数
	/// </summary>
	public void UpdateComicImage()
	{
		if( !CanLoadComicImage() )
		{
			return;
		}

		m_LoadingWebAssetImageVoIndex = -1;

		//イメージ情報Listの要素が2個以下の場合2つ表示処理に移行
		if( m_WebAssetImageVOList.Count <= COMIC_IMAGE_MAX_CACHE_NUM )
		{
			SetComicImageForLessThanCache();
			return;
		}


		//ロード前チェック キャッシュが全て空だったら、取得した分を要素値分入れる
		if( IsAllCacheEmpty )
		{
			SetFillCacheList();
			m_ShowCacheIndex = 0;
			m_LoadCacheIndex = 0;
		}

		//取得した一コマ漫画をコンポーネントにセットする
		m_BaseDebug.LogFormat("<color=green> SetShowIndex:{0} </color>", m_ShowCacheIndex);

		SetComicImageSprite( m_ComicSpriteCacheList[ m_ShowCacheIndex ].sprite, m_ComicSpriteCacheList[ m_ShowCacheIndex ].isDummySprite );

		// Starting from show 0: the next show becomes 1 and the load slot becomes (1 + 1) % 2 = 0,
		// so the slot just shown is reloaded while slot 1 waits for the next open.
		m_ShowCacheIndex = ( m_ShowCacheIndex + 1 ) % COMIC_IMAGE_MAX_CACHE_NUM;
		m_LoadCacheIndex = ( m_ShowCacheIndex + 1 ) % COMIC_IMAGE_MAX_CACHE_NUM;

		m_BaseDebug.LogFormat( "<color=green> nextShowIndex:{0}, updateIndex:{1} </color>", m_ShowCacheIndex, m_LoadCacheIndex );

		//次に読み込む画像の設定
		m_LoadingWebAssetImageVoIndex = GetRandamIndexForWebAssetImageList();
		// The next image is picked before this Clear, so the image leaving this slot still counts
		// as cached and is not drawn again at once.
		m_ComicSpriteCacheList[ m_LoadCacheIndex ].Clear();

		LoadComicImageForLocal();
	}

	public void ComicImageSpriteClear()
	{
		// A dummy sprite is only detached, because it is the serialized m_NonSprite; any other
		// sprite is destroyed together with its texture through MemUtil.
		if( m_ComicImage.sprite != null )
		{
			if( m_IsSetImageDummySprite )
			{
				m_ComicImage.sprite = null;
			}
			else
			{
				MemUtil.SafeDestroySpriteAndTexture2D( m_ComicImage );
			}

			m_IsSetImageDummySprite = false;
		}
	}

	public void CacheClear()
	{
		// CacheClear can run before Init creates the array, as it does inside Init itself.
		if( m_ComicSpriteCacheList != null )
		{
			for( int i = 0; i < m_ComicSpriteCacheList.Length; ++i )
			{
				m_ComicSpriteCacheList[ i ].Clear();
			}
		}

		ComicImageSpriteClear();

		m_BaseDebug.Log( "<color=red> 一コマ漫画のキャッシュクリアが正常に完了しました </color>" );
	}
	#endregion
}
