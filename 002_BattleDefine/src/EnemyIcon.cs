/*
 * Fills an enemy icon slot. Make sizes the layout, shows a loading indicator, starts an
 * asynchronous icon load by id and sets the level text. LoadCompleteCallback then builds a sprite
 * from the returned texture, sizes it to the size given to Make, and swaps the loading indicator
 * for the image. m_IsLoadCompleted is false from Make until the callback runs, so callers can poll
 * it. An empty id hides the whole object instead.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// EnemyIcon用
/// </summary>
public class EnemyIcon : BaseClickAbleUI, ILoadAbleUI
{
    #region SerializeFields

    [SerializeField]
    Image m_Image;

    // レベル関係
    [SerializeField]
    GameObject m_LevelPrefix;
    [SerializeField]
    Text m_LevelText;

    [SerializeField]
    LayoutElement m_LayoutElement;

    [SerializeField]
    GameObject m_LoadingUI;

    #endregion
    #region Properties
    public bool m_IsLoadCompleted { get; private set; }
    #endregion

    float m_ItemImageSize;  //生成対象画像サイズ

    void OnDestroy()
    {
        // 直接メモリ解放する
        m_Image.sprite = null;
    }

    #region Public

    /// <summary>
    /// 外部から設定
    /// </summary>
    public void Make(string a_EnemyId, string a_EnemyLevel, float a_ImageSize = 74.0f)
    {
        if (a_EnemyId == string.Empty)
        {
            // 生成対象なし非表示
            gameObject.SetActive(false);
            return;
        }

        //非アクティブならアクティブ化
        if (gameObject.activeInHierarchy == false)
        {
            gameObject.SetActive(true);
        }
        // Kept for LoadCompleteCallback, which sizes the image only after the texture arrives.
        m_ItemImageSize = a_ImageSize;
        m_LayoutElement.minWidth = a_ImageSize;
        m_LayoutElement.minHeight = a_ImageSize;

        //ロード待ち
        m_IsLoadCompleted = false;
        m_LoadingUI.SetActive(true);
        // The image stays hidden behind the loading indicator until the callback supplies a
        // sprite, so an old icon is not shown while the new one loads.
        m_Image.gameObject.SetActive(false);
        //UrlからEnemyアイコン取得
        ResourceUtil.LoadEnemyIconImage(a_EnemyId, LoadCompleteCallback);

        m_LevelText.text = "" + a_EnemyLevel;

        m_LevelPrefix.SetActive(true);
    }

    public void LoadCompleteCallback(Texture2D tex)
    {
        // If the Image reference is gone when the load finishes, the load is still marked
        // complete, so code polling m_IsLoadCompleted stops waiting.
        if (m_Image == null)
        {
            m_IsLoadCompleted = true;
            return;
        }

        //スプライト生成
        if (m_Image.sprite != null)
        {
            m_Image.sprite = null;
        }

        // 表示オブジェクト変更
        m_Image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
        m_Image.GetComponent<RectTransform>().sizeDelta = new Vector2(m_ItemImageSize, m_ItemImageSize);

        m_IsLoadCompleted = true;
        m_LoadingUI.SetActive(false);
        m_Image.gameObject.SetActive(true);
    }

    #endregion
}
