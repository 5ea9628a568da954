/*
 * Downloads the help images named in a comma-separated config entry, caches one sprite per file
 * name, and shows them as pages in a horizontal infinite scroll with prev/next buttons and a
 * pager. Init wires the close button and starts the load coroutine. Once every download finishes,
 * the coroutine builds or refreshes the scroll and sets IsCompletedLoad. Reaching the last page
 * reveals the close button, and opening and closing fade through a canvas-group tween.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpecialCharaChangeHelpDialogCtrl : MonoBehaviour, IInfiniteScrollSetup
{
	[SerializeField]
	private CanvasGroupTweenAlpha m_TweenAlpha;
	[SerializeField]
	private InfiniteScroll m_InfiniteScroll;
	[SerializeField]
	private ScrollRect m_ScrollRect;
	[SerializeField]
	private ScrollSelector m_ScrollSelector;
	[SerializeField]
	private ButtonCtrl m_ButtonPrev;
	[SerializeField]
	private ButtonCtrl m_ButtonNext;
	[SerializeField]
	private ButtonCtrl m_CloseButton;
	[SerializeField]
	private Pager m_Pager;
	[SerializeField]
	private Sprite m_NonSprite;
	[SerializeField]
	private RectTransform m_BackGroundRectTransform;

	private string[] m_HelpImageFileNames;

	private Dictionary<string, Sprite> m_CacheHelpSprites = new Dictionary<string, Sprite>();

	private bool m_IsCompletedLoad = false;
	private bool m_Initialized = false;

	private List<string> m_ErrorUrlList = new List<string>();

	public bool IsCompletedLoad { get { return m_IsCompletedLoad; } }
	public List<string> ErrorUrlList { get { return m_ErrorUrlList; } }

	private const float IPHONEX_CLOSE_BUTTON_POSITION_X = 580.0f;

	public void Init(Action closeButtonCallback, bool activeCloseButton = true)
	{
		m_CloseButton.SetOnPointerClickCallback(closeButtonCallback);
		m_CloseButton.gameObject.SetActive(activeCloseButton);
		
		StartCoroutine(CoLoadHelpSprites());
	}

	/// <summary>
	/// Downloads run one after another because each yield waits for its coroutine. A failed image
	/// still stores m_NonSprite under its name, so every page has an entry. Error strings collect
	/// in ErrorUrlList.
	/// </summary>
	private IEnumerator CoLoadHelpSprites()
	{
		m_IsCompletedLoad = false;
		m_ErrorUrlList.Clear();


		m_HelpImageFileNames = game_const_mast_Proxy.Get_StringArray("CHARA_SPECIAL_HELP_IMAGE_PATH", ',');

		CacheSpritesClear();
		m_CacheHelpSprites = new Dictionary<string, Sprite>();

		for (int i = 0; i < m_HelpImageFileNames.Length; i++)
		{
			yield return StartCoroutine(
				SA.m_ServerResourceManager.DownloadBanner(
					m_HelpImageFileNames[i],
					SVO.m_SakashoAssetBaseUrl + m_HelpImageFileNames[i],
					"Server_Asset/Event/Help",
					LoadEndCallback
				)
			);
		}
		Setup();

		m_IsCompletedLoad = true;
	}

	/// <summary>
	/// Dictionary.Add throws on a repeated id, so each file name may appear only once in the config
	/// entry. Any errorString other than empty is recorded.
	/// </summary>
	private void LoadEndCallback(Sprite sprite, string id, string errorString)
	{
		if (sprite == null)
		{
			m_CacheHelpSprites.Add(id, m_NonSprite);
		}
		else
		{
			m_CacheHelpSprites.Add(id, sprite);
		}
		if (errorString != string.Empty)
		{
			m_ErrorUrlList.Add(errorString);
		}
	}

	/// <summary>
	/// The scroll is created on the first load and only resized on later loads, while the selector
	/// and button handlers are reassigned every time.
	/// </summary>
	private void Setup()
	{
		if (!m_Initialized)
		{
			m_InfiniteScroll.InitForLimited(this, m_ScrollRect, m_HelpImageFileNames.Length);
			m_Initialized = true;
		}
		else
		{
			m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, m_HelpImageFileNames.Length);
		}

		m_ScrollSelector.Init(
			m_HelpImageFileNames.Length,
			1,
			m_ButtonPrev,
			m_ButtonNext);

		m_ScrollSelector.SetCallbackStartMove(() =>
		{
			UpdatePages();
			SA.m_SoundManagerCtrl.PlayCommonSE(9);
		});

		m_ButtonPrev.SetOnPointerClickCallback(() =>
		{
			m_ScrollSelector.OnHorizontalPrev();
			UpdatePages();
		});
		m_ButtonNext.SetOnPointerClickCallback(() =>
		{
			m_ScrollSelector.OnHorizontalNext();
			UpdatePages();
		});

		InitPages(m_HelpImageFileNames.Length);
		UpdatePages();
	}

	private void InitPages(int maxCount)
	{
		m_Pager.Reset();
		m_Pager.Init(maxCount);
	}

	/// <summary>
	/// The close button is shown on the last page and is never hidden again here.
	/// </summary>
	private void UpdatePages()
	{
		if (m_ScrollSelector.m_CurrentHorizontalIndex == m_HelpImageFileNames.Length - 1)
		{
			m_CloseButton.gameObject.SetActive(true);
		}
		m_Pager.SetPageDisplayFromIndex(m_ScrollSelector.m_CurrentHorizontalIndex);
	}

	public void OpenRq()
	{
		m_TweenAlpha.SetSpeed(5f);
		m_TweenAlpha.OpenRq();
		SA.m_SoundManagerCtrl.PlayCommonSE(5);
	}

	public bool IsOpen()
	{
		return m_TweenAlpha.IsOpen();
	}

	/// <summary>
	/// Ignored unless the dialog is open, so the close sound plays only when a close actually
	/// starts.
	/// </summary>
	public void CloseRq()
	{
		if (!m_TweenAlpha.IsOpen())
		{
			return;
		}

		m_TweenAlpha.CloseRq();
		SA.m_SoundManagerCtrl.PlayCommonSE(6);
	}

	public bool IsClose()
	{
		return m_TweenAlpha.IsClose();
	}

	public void OnPostSetupItems()
	{
		this.m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
	}

	public void OnUpdateItem(int itemIndex, GameObject obj)
	{
		if (itemIndex < 0 || itemIndex >= m_HelpImageFileNames.Length)
		{
			obj.SetActive(false);
			return;
		}

		obj.SetActive(true);


		// The sprite is looked up by file name, which expects LoadEndCallback to have stored an
		// entry for every name.
		obj.GetComponentInChildren<Image>().sprite = m_CacheHelpSprites[m_HelpImageFileNames[itemIndex]];
	}

	void OnDestroy()
	{
		CacheSpritesClear();
	}

	private void CacheSpritesClear()
	{
		m_CacheHelpSprites.Clear();
		m_CacheHelpSprites = null;

	}
}
