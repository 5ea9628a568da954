/*
 * Loading screen for view changes: like the API overlay it fades a canvas group and picks a random
 * character on each open from closed, and it also drives an optional LoadingComicImageCtrl. Awake
 * registers it with SA, hides it and initialises the comic controller. OpenRq puts the next cached
 * comic image in place before fading in. CloseRq passes the comic controller's
 * ComicImageSpriteClear as the fade-out callback, so the shown comic sprite is released only after
 * the screen has closed.
 */
using UnityEngine;
using System;

public class ChangeViewLoadingCtrl : MonoBehaviour
{
    #region SerializeField
    [SerializeField]
	private CanvasGroupTweenAlpha m_CanvasGroupAlpha = null;
	[SerializeField]
	private GameObject[] m_ObjectLoadCharas = null;
	[SerializeField]
	private RectTransform m_Gradation = null;
	[SerializeField]
	private LoadingComicImageCtrl m_LoadingComicImageCtrl = null;
	#endregion

	#region Property
	public LoadingComicImageCtrl ComicImageCtrl
	{
		get { return m_LoadingComicImageCtrl; } 
	}
    #endregion

    #region FunctionArea
    private void Awake()
	{
		this.gameObject.SetActive(false);
		SA.m_ChangeViewLoadingCtrl = this;

        InitCharas();

		if( m_LoadingComicImageCtrl != null )
		{
			m_LoadingComicImageCtrl.Init();
		}
	}

	private void Start () {

	}

    private void InitCharas()
    {
        for (int i = 0; i < m_ObjectLoadCharas.Length; ++i)
        {
            m_ObjectLoadCharas[i].SetActive(false);
        }

        int index = UnityEngine.Random.Range(0, m_ObjectLoadCharas.Length);
        m_ObjectLoadCharas[index].SetActive(true);
    }

	public void UpdateComicImageForLocalCache()
	{
		if( m_LoadingComicImageCtrl == null )
		{
			return;
		}

		//非表示の場合Loadingにセットアップしてから一コマ漫画を切り替え
		if (IsClose())
		{
			//UpdateがForEvery系のみなのでアクティブにする処理を追加
			this.gameObject.SetActive(true);
		}

		// Downloads every listed comic image again and refills the cache; the comic controller
		// returns at once if no list is set or a load is still running.
		m_LoadingComicImageCtrl.UpdateComicImageForLocalCache();
	}

	public void OpenRq( Action callbackFinished = null )
	{
		// Comic setup only happens from fully closed, so a repeated open during the fade does not
		// swap the image on screen.
		if( IsClose() )
		{
			InitCharas();
			//非表示の場合Loadingにセットアップしてから一コマ漫画を切り替え
			if( m_LoadingComicImageCtrl != null && m_LoadingComicImageCtrl.HasWebAssetImageList == true && m_LoadingComicImageCtrl.IsShowComicImage == true)
			{
				//最初の画像設定
				m_LoadingComicImageCtrl.UpdateComicImage();
			}
		}

		// callbackFinished is handed to the fade so the caller is told when opening has finished.
		m_CanvasGroupAlpha.OpenRq( callbackFinished );
	}

	public void CloseRq()
	{
		if( m_LoadingComicImageCtrl == null )
		{
			m_CanvasGroupAlpha.CloseRq();
		}
		else
		{
			// Runs after fade-out; it destroys the shown comic sprite and texture unless it is the
			// dummy sprite.
			m_CanvasGroupAlpha.CloseRq(m_LoadingComicImageCtrl.ComicImageSpriteClear);
		}

	}

	public bool IsOpen()
	{
		return m_CanvasGroupAlpha.IsOpen();
	}

	public bool IsClose()
	{
		return m_CanvasGroupAlpha.IsClose();
	}
	#endregion
}
