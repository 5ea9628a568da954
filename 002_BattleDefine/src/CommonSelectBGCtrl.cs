/*
 * Shows a background sprite loaded by id, and sets m_IsLoadCompleted for callers to poll.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 汎用背景画面
/// </summary>
public class CommonSelectBGCtrl : MonoBehaviour
{
    [SerializeField] public Image m_BGImage;

    public bool m_IsLoadCompleted { get; private set; }

    /// <summary>
    /// アプリ起動時に一度だけコールされる
    /// </summary>
    private void Awake()
    {
    }

    private void OnDestroy()
    {
        MemUtil.SafeDestroyImage(ref m_BGImage);
    }

    public void Init(string a_BackGroundId)
    {
        // A null or empty id counts as loaded at once, and no load is started.
        if(!string.IsNullOrEmpty(a_BackGroundId))
        {
            ResourceUtil.LoadBackground(a_BackGroundId, LoadCompleteCallback);
        }
        else
        {
            m_IsLoadCompleted = true;
        }
    }

    public void LoadCompleteCallback(Sprite sprite)
    {
        // If the image is already gone, the sprite is dropped and m_IsLoadCompleted stays false.
        if(null == m_BGImage)
        {
            return;
        }

        m_BGImage.sprite = sprite;
        m_IsLoadCompleted = true;
    }
}
