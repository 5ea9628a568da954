/*
 * Loads the archive screen's background sprite asynchronously into an Image and exposes a ready
 * flag for callers to poll; the sprite is released when the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArchiveBackGroundCtrl : MonoBehaviour
{
    // 背景
    [SerializeField]
    private Image m_BackGround = null;

    // 準備が終わっているか
    private bool m_IsFinishedLoad = false;

    public void Init()
    {
        m_IsFinishedLoad = false;

        // 背景読み込み
        var spriteName = OutGameConst.bg_ArcName;
        ResourceUtil.LoadBackground(spriteName, (sprite) =>
        {
            if (m_BackGround != null && sprite != null)
            {
                m_BackGround.sprite = sprite;
                m_BackGround.enabled = true;
            }

            // The flag becomes true even when the sprite or Image is null, so a caller polling
            // IsFinishedLoad never waits forever.
            m_IsFinishedLoad = true;
        });
    }

    /// <summary>
    ///  準備が終わっているか
    /// </summary>
    public bool IsFinishedLoad()
    {
        return m_IsFinishedLoad;
    }

    #region Private Method
    
    private void OnDestroy()
    {
        // Spriteの解放
        MemUtil.SafeReleaseSprite(m_BackGround);
    }
    #endregion
}
