/*
 * Shows a speech balloon. PlayBalloonPopup first widens the frame rect to fit the text length,
 * then sets the text, picks the self or other frame sprite, and restarts the open animation from
 * its first frame on layer 0.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 吹き出し系のパーツ
/// </summary>
public class BalloonPopupCtrl : MonoBehaviour
{
    [SerializeField]
    private Animator m_Animator;
    [SerializeField]
    private Text m_BalloonText;
    [SerializeField]
    private Image m_BalloonFrameImage;
    [SerializeField]
    private Sprite m_SelfFrameSprite;
    [SerializeField]
    private Sprite m_OtherFrameSprite;
    [SerializeField]
    private RectTransform m_BalloonFrameImageRect;

    public void Initialize()
    {

    }

    public void PlayBalloonPopup(string text, bool isSelf)
    {
        ResizeBalloonImage(text.Length);
        m_BalloonText.text = text;
        if (isSelf)
        {
            m_BalloonFrameImage.sprite = m_SelfFrameSprite;
        }
        else
        {
            m_BalloonFrameImage.sprite = m_OtherFrameSprite;
        }
        m_Animator.Play("BalloonPopupOpen", 0, 0);
    }

    private void ResizeBalloonImage(int stringLength)
    {
        Vector2 imgSize = m_BalloonFrameImageRect.sizeDelta;
        // Width grows by 18 per character on top of a base of 60, and the height is kept. For
        // example, 5 characters give 60 + 5 * 18 = 150. The length counts UTF-16 chars.
        m_BalloonFrameImageRect.sizeDelta = new Vector2(60+(stringLength * 18), imgSize.y);
    }
}
