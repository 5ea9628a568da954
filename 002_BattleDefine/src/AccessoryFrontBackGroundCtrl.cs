/*
 * Loads the front background sprite by name into this object's Image and records when loading has
 * finished, so callers can poll IsFinishedLoad after calling Init. The flag is set even when the
 * loaded sprite is null, and in that case the Image keeps its previous sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class AccessoryFrontBackGroundCtrl : MonoBehaviour
{
    Image m_BackGround = null;
    private bool m_IsFinishedLoad = false;

    public void Init()
    {
        this.m_IsFinishedLoad = false;
        m_BackGround = this.GetComponent<Image>();

        ResourceUtil.LoadBackground(OutGameConst.bg_AccFrontName, (sprite) =>
        {
            if (sprite != null)
            {
                m_BackGround.sprite = sprite;
            }
            this.m_IsFinishedLoad = true;
        });
    }

    /// <summary>
    /// ロードが終わったか
    /// </summary>
    public bool IsFinishedLoad()
    {
        return this.m_IsFinishedLoad;
    }

    /// <summary>
    /// 破棄した際の処理
    /// </summary>
    void OnDestroy()
    {
        if (m_BackGround.sprite != null)
        {
            m_BackGround.sprite = null;
        }
    }
}
