/*
 * Dialog that shows a detail image for the selected gacha. It downloads the image of each gacha
 * flagged step_disp and caches the sprites by gacha control id. Init collects ids and URLs from
 * the first GachaVO of each SVO.m_GachaList entry. If the cache already holds exactly that id set
 * it finishes at once; otherwise it starts a coroutine that downloads only the missing ids and
 * then sets IsLoadCompleted. SetGachaControlId shows a cached sprite, and
 * AllDestroyGameObjectAndCtrl releases and empties the cache, so the next Init downloads
 * everything again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaStepInfoDialog : StandardDialogCtrl
{
    [SerializeField]
    [Header("ダイアログの閉じるボタン")]
    private ButtonCtrl m_CloseButton;

    [SerializeField]
    [Header("詳細画像")]
    private Image m_InfoImage;

    [SerializeField]
    [Header("ロード失敗時の仮画像")]
    private Sprite m_NonSprite;

    private bool m_IsLoadCompleted;

    /// <summary>
    /// Keyed by gacha control id. A failed download is stored as m_NonSprite, so that id is not
    /// requested again while it stays in the cache.
    /// </summary>
    private Dictionary<string, Sprite> m_InfoSprites = new Dictionary<string, Sprite>();

    private string m_CurrentGachaControlId = string.Empty;

    /// <summary>
    /// Error texts from downloads; cleared at the start of each Init, while cached sprites are
    /// kept.
    /// </summary>
    private List<string> m_ErrorUrlList = new List<string>();

    private BaseDebug m_BaseDebug = new BaseDebug();

    public bool IsLoadCompleted
    {
        get
        {
            return this.m_IsLoadCompleted;
        }
    }

    public List<string> ErrorUrlList
    {
        get
        {
            return this.m_ErrorUrlList;
        }
    }

    /// <summary>
    /// True only when the counts match and every requested id is cached. For example, a cache of
    /// {A,B,C} checked against {A,B} returns false, so the loader runs, downloads nothing new and
    /// only marks loading complete.
    /// </summary>
    private bool CheckUpdateInfoSprites(List<string> stepInfoImageIdList)
    {
        if (this.m_InfoSprites.Count != stepInfoImageIdList.Count)
        {
            return false;
        }
        for (int i = 0; i < stepInfoImageIdList.Count; i++)
        {
            if (!this.m_InfoSprites.ContainsKey(stepInfoImageIdList[i]))
            {
                return false;
            }
        }
        return true;
    }

    private IEnumerator LoadStepInfoImage(List<string> stepInfoImageIdList, List<string> stepInfoImageUrlList)
    {
        for (int i = 0; i < stepInfoImageIdList.Count; i++)
        {
            if (!this.m_InfoSprites.ContainsKey(stepInfoImageIdList[i]))
            {
                // Downloads run one after another, each waiting for the previous one; the full URL
                // is SVO.m_SakashoAssetBaseUrl plus the entry's relative URL.
                yield return base.StartCoroutine(SA.m_ServerResourceManager.DownloadBanner(stepInfoImageIdList[i], SVO.m_SakashoAssetBaseUrl + stepInfoImageUrlList[i], "Server_Asset/Gacha/Detail", new Action<Sprite, string, string>(this.LoadEndCallback)));
            }
        }
        // Also reached when every id was already cached, so a completed load is always reported.
        this.m_IsLoadCompleted = true;
        yield break;
    }

    private void LoadEndCallback(Sprite sprite, string id, string errorString)
    {
        if (sprite == null)
        {
            // Dictionary.Add throws on a duplicate id, which the loader avoids by requesting only
            // ids that are not yet cached.
            this.m_InfoSprites.Add(id, this.m_NonSprite);
        }
        else
        {
            this.m_InfoSprites.Add(id, sprite);
        }
        // Any error text other than an empty string is recorded for callers through ErrorUrlList.
        if (errorString != string.Empty)
        {
            this.m_ErrorUrlList.Add(errorString);
        }
    }

    public void SetCloseButtonCallback(Action callback)
    {
        this.m_CloseButton.SetOnPointerClickCallback(callback, null);
    }

    public void Init()
    {
        this.m_ErrorUrlList.Clear();
        List<string> stepInfoImageIdList = new List<string>();
        List<string> stepInfoImageUrlList = new List<string>();
        for (int i = 0; i < SVO.m_GachaList.Count; i++)
        {
            if (SVO.m_GachaList[i].gacha == null)
            {
                this.m_BaseDebug.LogErrorFormat("ステップ情報がnullです id:{0}", new object[]
                {
                    SVO.m_GachaList[i].gacha_control_id
                });
            }
            else if (SVO.m_GachaList[i].gacha.Count <= 0)
            {
                this.m_BaseDebug.LogErrorFormat("ステップ情報が空です id:{0}", new object[]
                {
                    SVO.m_GachaList[i].gacha_control_id
                });
            }
            else
            {
                // Only the first GachaVO of each list entry decides whether a detail image is
                // needed.
                GachaVO gachaVO = SVO.m_GachaList[i].gacha[0];
                if (gachaVO == null)
                {
                    this.m_BaseDebug.LogErrorFormat("ガチャの内容が見つかりません id:{0}", new object[]
                    {
                        SVO.m_GachaList[i].gacha_control_id
                    });
                }
                else
                {
                    if (gachaVO.step_disp)
                    {
                        stepInfoImageIdList.Add(gachaVO.gacha_control_id);
                        stepInfoImageUrlList.Add(SVO.m_GachaList[i].detail_image_url);
                    }
                }
            }
        }
        // While the coroutine runs, IsLoadCompleted stays false.
        this.m_IsLoadCompleted = this.CheckUpdateInfoSprites(stepInfoImageIdList);
        if (this.m_IsLoadCompleted)
        {
            return;
        }
        base.StartCoroutine(this.LoadStepInfoImage(stepInfoImageIdList, stepInfoImageUrlList));
    }

    public void SetGachaControlId(string gachaControlId)
    {
        this.m_CurrentGachaControlId = gachaControlId;
        // An id without a cached sprite logs an error and leaves the previous image on screen.
        if (this.m_InfoSprites.ContainsKey(this.m_CurrentGachaControlId))
        {
            this.m_InfoImage.sprite = this.m_InfoSprites[this.m_CurrentGachaControlId];
        }
        else
        {
            this.m_BaseDebug.LogErrorFormat("画像が格納されていません!! id:{0}", new object[]
            {
                this.m_CurrentGachaControlId
            });
        }
    }

    public override void AllDestroyGameObjectAndCtrl()
    {
        // Each cached sprite is released, and then the dictionary is emptied.
        List<string> spriteIds = new List<string>(this.m_InfoSprites.Keys);
        for (int i = 0; i < spriteIds.Count; i++)
        {
            MemUtil.SafeReleaseSprite(this.m_InfoSprites[spriteIds[i]]);
        }
        this.m_InfoSprites.Clear();
    }
}
