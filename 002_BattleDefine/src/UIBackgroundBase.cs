/*
 * Shows a screen background and the parallel login bonus background. Init loads the main
 * background by ID through ResourceUtil and sets isLoaded when the sprite arrives. For parallel
 * bonuses, the ParallelBackGroundDownload coroutine downloads each sheet's banner in turn,
 * releasing the sprites and keeping only error strings. ParallleBgSpriteLoad later builds one
 * sheet's sprite from the image loaded by the same URL and folder, setting isParallelImageLoaded
 * and isNullParallelSprite. PlayParallelBgSlideInAnimation starts the parallel slide-in, and
 * IsPlayingSlideInAnimation is polled until it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI背景のコントロール
/// </summary>
public class UIBackgroundBase : MonoBehaviour
{

    /// <summary>
    /// 画像
    /// </summary>
    [SerializeField] private Image m_bgImage;

    /// <summary>
    /// 画像がロードされていれば true
    /// </summary>
    public bool isLoaded { get; private set; }

    /// <summary>
    /// 並列ログインボーナスの画像テクスチャのダウンロードが終了したら true
    /// </summary>
    public bool isParallelImageDownloaded { get; private set; }

    /// <summary>
    /// 並列ログインボーナスの画像スプライトのロードが終了したら true
    /// </summary>
    public bool isParallelImageLoaded { get; private set; }
    /// <summary>
    /// 画像スプライトが見つからなかったら true
    /// </summary>
    public bool isNullParallelSprite { get; private set; }

    /// <summary>
    /// 「並列ログインボーナスの画像スプライト」をActiveに出来るかどうか
    /// </summary>
    public bool enabledParallelLoginBonusBg
    {
        get
        {
            // Reports the Image component's enabled flag, which SetBgImageActive and a successful
            // sprite load both set.
            return m_ParallelBgImage.enabled;
        }
    }

    /// <summary>
    /// 並列ログインボーナスの画像テクスチャダウンロードで帰ってきたERRORローディングリスト
    /// </summary>
    public List<string> ErrorUrlList
    {
        get
        {
            // Returns the live list, not a copy. Init and each download run clear it.
            return m_ErrorUrlList;
        }
    }

    /// <summary>
    /// 並列ログインボーナスで使う背景画像
    /// </summary>
    [SerializeField]
    [Header("並列ログインボーナスで使う背景画像")]
    private Image m_ParallelBgImage;

    /// <summary>
    /// 並列ログインボーナス背景のアニメータ
    /// </summary>
    [SerializeField]
    [Header("並列ログインボーナス背景のアニメータ")]
    private Animator m_ParallelBgAnimator;

    /// <summary>
    /// 自身のRectTransformComponent
    /// </summary>
    private RectTransform m_RectTransform;

    /// <summary>
    /// 通常スライドイン
    /// </summary>
    private const string NORMAL_SLIDE_IN = "SlideIn";

    /// <summary>
    /// iPhoneXスライドイン
    /// </summary>
    private const string IPHONEX_SLIDE_IN = "IphoneXSlideIn";

    /// <summary>
    /// 並列ログインボーナスの背景再生アニメーション
    /// </summary>
    private string m_ParallelBgAnimation = NORMAL_SLIDE_IN;

    /// <summary>
    /// 並列ログインボーナスの画像テクスチャダウンロードで帰ってきたERRORローディングリスト
    /// </summary>
    private List<string> m_ErrorUrlList = new List<string>();

    /// <summary>
    /// OnDestroy
    /// </summary>
    void OnDestroy()
    {
        // The main sprite and the parallel image go to different MemUtil helpers; the parallel
        // sprite is created in this class by Sprite.Create.
        MemUtil.SafeReleaseSprite(m_bgImage);
        MemUtil.SafeDestroyImageAndSprite(m_ParallelBgImage);
    }

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        // The RectTransform is cached here for SetPosition, so Awake must have run before
        // positioning.
        m_RectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="id">背景ID</param>
    public void Init(string id)
    {
        // The image stays hidden and isLoaded stays false until the load callback runs. If the
        // callback never runs, isLoaded remains false.
        m_bgImage.enabled = false;
        isLoaded = false;

        m_ErrorUrlList.Clear();

        ResourceUtil.LoadBackground(
            bg_id: id,
            callbackLoadFinished: sprite =>
            {
                m_bgImage.sprite = sprite;
                m_bgImage.enabled = true;

                // isLoaded is set only after the sprite is assigned and shown, so a reader that
                // sees true also sees the image.
                isLoaded = true;
            },
            isPool: true);
    }

    /// <summary>
    /// ポジションの設定
    /// </summary>
    /// <param name="position"></param>
    public void SetPosition(Vector2 position)
    {
        m_RectTransform.anchoredPosition = position;
    }

    /// <summary>
    /// 並列ログインボーナスの画像バナーテクスチャダウンロードを開始
    /// </summary>
    public IEnumerator ParallelBackGroundDownload()
    {
        // ロード開始
        isParallelImageDownloaded = false;
        m_ErrorUrlList.Clear();

        // With no parallel bonuses, the coroutine reports done at once.
        if (SVO.user_data.parallelLoginBonusVoList.Count == 0)
        {
            isParallelImageDownloaded = true;
            yield break;
        }

        // ログインボーナス数だけイベント背景を設定する
        for (int i = 0; i < SVO.user_data.parallelLoginBonusVoList.Count; i++)
        {
            string image_url = SVO.user_data.parallelLoginBonusVoList[i].loginBonusSheet.image_url;

            // 画像URLが設定されていない場合には
            // 絵柄を変更しない仕様になったので、ここでスルー処理
            if (StringExtension.IsNullOrNullStringOrEmpty(image_url))
            {
                continue;
            }

            // Waiting on each download keeps them one at a time. The done flag below is set even
            // if some downloads failed, so callers read ErrorUrlList to tell.
            yield return StartCoroutine(SA.m_ServerResourceManager.DownloadBanner(
                string.Empty,
                SVO.m_SakashoAssetBaseUrl + image_url,
                "Server_Asset/Event/Bg",
                LoadEndCallback));
        }

        // ロード終わり
        isParallelImageDownloaded = true;
    }

    private void LoadEndCallback(Sprite sprite, string id, string errorString)
    {
        // The downloaded sprite is released right away. Only the error string is kept, with one
        // entry per failure.
        MemUtil.SafeDestroySpriteAndTexture2D(ref sprite);
        // エラーがあれば積み重なって行くので保存しておく
        if (errorString != string.Empty)
        {
            m_ErrorUrlList.Add(errorString);
        }
    }

    /// <summary>
    /// 背景画像のActive切り替え
    /// </summary>
    public void SetBgImageActive(bool isBgImageActive, bool isParallelBgImageActive)
    {
        // Only the Image components are toggled, so their GameObjects stay active.
        m_bgImage.enabled = isBgImageActive;
        m_ParallelBgImage.enabled = isParallelBgImageActive;
    }

    /// <summary>
    /// 並列ログインボーナスの背景スライドインのアニメーションを再生
    /// </summary>
    public void PlayParallelBgSlideInAnimation()
    {
        m_ParallelBgAnimator.enabled = true;
        // Playing from normalized time 0 on layer 0 restarts the slide-in even if it already ran.
        m_ParallelBgAnimator.Play(m_ParallelBgAnimation, 0, 0.0f);
    }

    /// <summary>
    /// スライドインのアニメーションを再生中か
    /// </summary>
    /// <returns></returns>
    public bool IsPlayingSlideInAnimation()
    {
        // A normalizedTime below 1 means the current state's first pass is not over. At 1 or more
        // the animator is disabled and false is returned, so polling ends with the animator
        // stopped.
        if (m_ParallelBgAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
        {
            return true;
        }

        m_ParallelBgAnimator.enabled = false;

        return false;
    }

    /// <summary>
    /// 並列ログインボーナスで使う背景画像のテクスチャから
    /// 並列ログインボーナスで使う背景画像のスプライトを生成する
    /// </summary>
    public void ParallleBgSpriteLoad(int index)
    {
        // Whatever the parallel image held before is released first, and both flags are reset so a
        // caller can poll this load.
        MemUtil.SafeDestroySpriteAndTexture2D(m_ParallelBgImage);

        // ロード中
        isParallelImageLoaded = false;
        // NULLでない状態けど、スプライトが見つからなかった場合
        isNullParallelSprite = false;

        // 並列ログインボーナスの背景ファイル情報を Url から絵柄の画像テクスチャを作る
        string fileExtention = SVO.user_data.parallelLoginBonusVoList[index].loginBonusSheet.image_url;
        // The URL and folder are built the same way as in ParallelBackGroundDownload, and the file
        // name is taken from the URL.
        string fileUrl = SVO.m_SakashoAssetBaseUrl + fileExtention;
        string fileName = OutGameUtility.GetFileName(fileUrl);

        ResourceUtil.LoadServerAssetImage(fileUrl, fileName, "Server_Asset/Event/Bg",
        texture =>
        {
            // A null texture still ends the load, but isNullParallelSprite is set so the caller
            // can tell it apart from success.
            if (null != texture)
            {
                // 画像テクスチャから画像スプライトを作る
                Sprite sprite = Sprite.Create(
                    texture,
                    new Rect(0, 0, texture.width, texture.height),
                    new Vector2(0.5f, 0.5f)
                    );

                // 作った絵柄の画像スプライトを反映
                m_ParallelBgImage.sprite = sprite;
                // The sprite spans the whole texture with a centred pivot, and enabling the image
                // here shows it.
                m_ParallelBgImage.enabled = true;

                // ロード終わり
                isParallelImageLoaded = true;
            }
            else
            {
                // NULLだった場合
                isNullParallelSprite = true;
                // ロード終わり
                isParallelImageLoaded = true;
            }
        });
    }
}
