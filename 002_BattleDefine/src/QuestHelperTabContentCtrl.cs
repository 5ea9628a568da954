/*
 * Draws one tab of the helper tab bar, identified by a FavoriteCharaIndex. A click reports
 * ContentID through the registered callback. SetActive swaps the background and tab sprites
 * between their active and inactive pair, recolors the outline and sets the button's enabled flag.
 * Awake sets the label from a text-master key and starts the tab in the active look.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class QuestHelperTabContentCtrl : MonoBehaviour
{
    /// <summary>
    /// A sprite pair for one Image. The Image is optional, and both methods do nothing to it when
    /// it is null.
    /// </summary>
    [System.Serializable]
    private class TabImage
    {
        [SerializeField]
        private Image m_Image;
        [SerializeField]
        private Sprite m_ActiveSprite;
        [SerializeField]
        private Sprite m_InactiveSprite;

        public void SetActive(bool isActive)
        {
            if (m_Image != null)
            {
                m_Image.sprite = isActive ? m_ActiveSprite : m_InactiveSprite;
            }
        }

        public void Release()
        {
            if (m_Image != null)
            {
                m_Image.sprite = null;
            }
            m_ActiveSprite = null;
            m_InactiveSprite = null;
        }
    }

    [SerializeField]
    private FavoriteCharaIndex m_ContentID;
    public FavoriteCharaIndex ContentID
    {
        get { return m_ContentID; }
    }

    [SerializeField]
    private TabImage m_BgImage = new TabImage();
    [SerializeField]
    private TabImage m_TabImage = new TabImage();

    [SerializeField]
    private ButtonCtrl m_ButtonCtrl;

    [SerializeField]
    private Text m_TabText;

    [SerializeField]
    private UiOutline2D m_Outline;
    
    [SerializeField]
    private string m_TextMastID = string.Empty;
    
    private Action<FavoriteCharaIndex> m_OnClickTabContentCallback;

    private void Awake()
    {
        // m_ButtonCtrl is required, while the label and outline are optional.
        m_ButtonCtrl.SetOnPointerClickCallback(OnClickTabContent);
        if (m_TabText != null)
        {
            m_TabText.text = text_mast_Proxy.Get_string(m_TextMastID);
        }
        this.SetActive(true);
    }

    private void OnDestroy()
    {
        m_BgImage.Release();
        m_TabImage.Release();
    }

    private void OnClickTabContent()
    {
        if (m_OnClickTabContentCallback != null)
        {
            m_OnClickTabContentCallback(m_ContentID);
        }
    }

    public void SetOnClickTabContentCallback(Action<FavoriteCharaIndex> callback)
    {
        m_OnClickTabContentCallback = callback;
    }

    public void SetActive(bool isActive)
    {
        m_BgImage.SetActive(isActive);
        m_TabImage.SetActive(isActive);

        if (m_Outline != null)
        {
            m_Outline.Color = isActive ? OutGameConst.QUEST_HELPER_ACTIVE_TAB_OUTLINE_COLOR_CODE.ToColor() : OutGameConst.QUEST_HELPER_INACTIVE_TAB_OUTLINE_COLOR_CODE.ToColor();
        }

        // The button's enabled flag follows the same state as the sprites.
        m_ButtonCtrl.enabled = isActive;
    }
}
