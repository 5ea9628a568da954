/*
 * Shows a paged, horizontally scrolled set of event help images downloaded from the server. Init
 * stores the image paths and starts CoLoadHelpSprites. That coroutine downloads each image in turn
 * and caches the resulting sprite under an id taken from its file name. Only then does it call
 * Setup to build the infinite scroll, the pager and the prev/next buttons. OnUpdateItem fills each
 * scroll cell from that cache, and the panel fades in and out through a CanvasGroup tween with
 * OpenRq and CloseRq. Callers can poll IsCompletedLoad and read ErrorUrlList once loading is done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestEventHelpCtrl : MonoBehaviour, IInfiniteScrollSetup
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

    private string[] m_HelpImages;
    private Dictionary<string, Sprite> m_CacheHelpSprites = new Dictionary<string, Sprite>();
    private bool m_IsCompletedLoad = false;
    private bool m_Initialized = false;
    /// <summary>
    /// Collects the non-empty error strings reported by downloads; cleared at the start of each
    /// load.
    /// </summary>
    private List<string> m_ErrorUrlList = new List<string>();

    public bool IsExistsImages { get { return this.m_HelpImages.Length > 0; } }
    public bool IsCompletedLoad { get { return this.m_IsCompletedLoad; } }
    public List<string> ErrorUrlList { get { return this.m_ErrorUrlList; } }

    private void OnDestroy()
    {
        this.Clear();
    }

    public void Clear()
    {
        this.m_ErrorUrlList.Clear();
        if (this.m_CacheHelpSprites != null)
        {
            this.m_CacheHelpSprites.Clear();
        }
        this.m_CacheHelpSprites = null;
    }

    public void Init(Action closeButtonCallback, string[] help_urls, long updateTime, long lastUpdateTime, bool activeCloseButton = true)
    {
        this.m_HelpImages = help_urls;
        this.m_CloseButton.SetOnPointerClickCallback(closeButtonCallback);
        this.m_CloseButton.gameObject.SetActive(activeCloseButton);
        this.StartCoroutine(this.CoLoadHelpSprites(updateTime, lastUpdateTime));
    }

    private IEnumerator CoLoadHelpSprites(long updateTime, long lastUpdateTime)
    {
        this.m_IsCompletedLoad = false;

        // Clear sets the cache to null, so it must run before the new dictionary is created below;
        // on the early exits the cache is left null.
        this.Clear(); // CacheHelpSpritesの初期化のために先に呼ぶ

        if (this.m_HelpImages == null) 
        {
            this.m_IsCompletedLoad = true;
            yield break;
        }

        if (this.m_HelpImages.Length == 0)
        {
            this.m_IsCompletedLoad = true;
            yield break;
        }

        this.m_CacheHelpSprites = new Dictionary<string, Sprite>();

        for (int i = 0; i < this.m_HelpImages.Length; i++)
        {
            // Yielding the nested coroutine waits for each download, so images load one at a time
            // and Setup sees a full cache.
            yield return this.StartCoroutine(
                SA.m_ServerResourceManager.DownloadBanner(this.TrimmingIdFromUrl(this.m_HelpImages[i]),
                SVO.m_SakashoAssetBaseUrl + this.m_HelpImages[i], "Server_Asset/Event/Help", this.LoadEndCallback));
        }

        this.Setup();
        this.m_IsCompletedLoad = true;
    }

    private void LoadEndCallback(Sprite sprite, string id, string errorString)
    {
        // A failed download stores m_NonSprite, so every id still has a cache entry for
        // OnUpdateItem to read.
        if (sprite == null)
        {
            this.m_CacheHelpSprites.Add(id, this.m_NonSprite);
        }
        else
        {
            this.m_CacheHelpSprites.Add(id, sprite);
        }

        if(errorString != string.Empty)
        {
            this.m_ErrorUrlList.Add(errorString);
        }
    }

    /// <summary>
    /// Takes the last path segment and cuts it at the first dot. Example: "Event/Help/page_01.png"
    /// gives "page_01". Two paths with the same file stem map to the same id.
    /// </summary>
    private string TrimmingIdFromUrl(string url)
    {
        string[] splits = url.Split('/');
        string[] datas = splits[splits.Length - 1].Split('.');
        string id = datas[0];
        return id;
    }

    void Setup()
    {
        // The scroll is built once; later loads only resize the existing list.
        if (!this.m_Initialized)
        {
            this.m_InfiniteScroll.InitForLimited(this, this.m_ScrollRect, this.m_HelpImages.Length);
            this.m_Initialized = true;
        }
        else
        {
            this.m_InfiniteScroll.UpdateList(this, this.m_ScrollRect.content, this.m_HelpImages.Length);
        }

        // The prev/next buttons get click handlers that step the selector and refresh the pager,
        // and starting a swipe also refreshes the pager.
        this.m_ScrollSelector.Init(this.m_HelpImages.Length, 1, this.m_ButtonPrev, this.m_ButtonNext);
        this.m_ScrollSelector.SetCallbackStartMove(() =>
        {
            this.UpdatePages();
            SA.m_SoundManagerCtrl.PlayCommonSE(9);
        });

        this.m_ButtonPrev.SetOnPointerClickCallback(()=>
        {
            this.m_ScrollSelector.OnHorizontalPrev(false);
            this.UpdatePages();
        });

        this.m_ButtonNext.SetOnPointerClickCallback(()=>
        {
            this.m_ScrollSelector.OnHorizontalNext(false);
            this.UpdatePages();
        });

        this.InitPages(this.m_HelpImages.Length);
        this.UpdatePages();
    }

    void InitPages(int maxCount)
    {
        this.m_Pager.Reset();
        this.m_Pager.Init(maxCount);
    }

    void UpdatePages()
    {
        // Reaching the last page shows the close button even if Init hid it; nothing here hides it
        // again.
        if(this.m_ScrollSelector.m_CurrentHorizontalIndex == this.m_HelpImages.Length -1)
        {
            this.m_CloseButton.gameObject.SetActive(true);
        }
        this.m_Pager.SetPageDisplayFromIndex(this.m_ScrollSelector.m_CurrentHorizontalIndex);
    }

    public void OnPostSetupItems()
    {
        this.m_InfiniteScroll.onUpdateItem.AddListener(this.OnUpdateItem);
    }

    public void OnUpdateItem(int itemIndex, GameObject obj)
    {
        // Indexes outside the image list hide the cell instead of reading the cache.
        if (itemIndex < 0 || itemIndex >= this.m_HelpImages.Length)
        {
            obj.SetActive(false);
            return;
        }
        obj.SetActive(true);
        string id = this.TrimmingIdFromUrl(this.m_HelpImages[itemIndex]);
        obj.GetComponentInChildren<Image>().sprite = this.m_CacheHelpSprites[id];
    }

    public void OpenRq()
    {
        this.m_TweenAlpha.SetSpeed(5f);
        this.m_TweenAlpha.OpenRq();
        SA.m_SoundManagerCtrl.PlayCommonSE(5);
    }

    public bool IsOpen()
    {
        return this.m_TweenAlpha.IsOpen();
    }

    public void CloseRq()
    {
        // A close request is ignored unless the fade-in has fully finished.
        if(!this.m_TweenAlpha.IsOpen())
        {
            return;
        }

        this.m_TweenAlpha.CloseRq();
        SA.m_SoundManagerCtrl.PlayCommonSE(6);
    }

    public bool IsClose()
    {
        return this.m_TweenAlpha.IsClose();
    }
}
