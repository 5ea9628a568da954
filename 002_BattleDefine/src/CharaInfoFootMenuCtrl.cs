/*
 * Drives the character info footer, which has three callback buttons and an Animator that opens
 * and closes it. OpenRq and CloseRq only record a request. Update fires the Open or Close trigger
 * once the animator rests, out of transition, in the CloseLoop or OpenLoop state, so a request
 * made mid-animation waits rather than being dropped. Init must run first, since the state checks
 * read m_Animator.
 */
using System;
using UnityEngine;

public class CharaInfoFootMenuCtrl : MonoBehaviour
{
    [SerializeField] ButtonCtrl m_FavoriteButton;
    [SerializeField] ButtonCtrl m_ProfileButton;
    [SerializeField] ButtonCtrl m_SettingButton;

    [SerializeField] Sprite m_DisableFavoriteSprite;
    [SerializeField] Sprite m_FavoriteSprite;

    Animator m_Animator;

    /// <summary>
    /// At most one request is pending: setting one clears the other, so the latest call wins.
    /// </summary>
    bool m_OpenRq;
    bool m_CloseRq;

    BaseDebug m_baseDebug = new BaseDebug();

    public void Init()
    {
        m_Animator = GetComponent<Animator>();
        m_baseDebug.on = true;
    }

    void Update()
    {
        if (m_OpenRq)
        {
            if (IsClose())
            {
                Open();
                m_OpenRq = false;
            }
        }

        if (m_CloseRq)
        {
            if (IsOpen())
            {
                Close();
                m_CloseRq = false;
            }
        }
    }

    public void SetButtonCallback(Action favoriteAction, Action profileAction, Action settingAction)
    {
        m_FavoriteButton.SetOnPointerClickCallback(favoriteAction);
        m_ProfileButton.SetOnPointerClickCallback(profileAction);
        m_SettingButton.SetOnPointerClickCallback(settingAction);
    }

    /// <summary>
    /// true shows m_DisableFavoriteSprite, false shows m_FavoriteSprite.
    /// </summary>
    public void SetActiveFavoriteButton(bool favorite)
    {
        if (favorite)
        {
            m_FavoriteButton.SetImageSprite(m_DisableFavoriteSprite);
        }
        else
        {
            m_FavoriteButton.SetImageSprite(m_FavoriteSprite);
        }
    }

    #region 操作部分

    public void OpenRq()
    {
        m_OpenRq = true;
        m_CloseRq = false;
    }

    /// <summary>
    /// Checks layer 0 only; during any transition the footer counts as not open, the same rule
    /// IsClose uses.
    /// </summary>
    public bool IsOpen()
    {
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }
        else if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void Open()
    {
        // Activates the object before setting the trigger, because an inactive object's Animator
        // does not play.
        gameObject.SetActive(true);
        m_Animator.SetTrigger("Open");
    }

    public void CloseRq()
    {
        m_OpenRq = false;
        m_CloseRq = true;
    }


    public bool IsClose()
    {
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }
        else if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public void Close()
    {
        m_Animator.SetTrigger("Close");
    }

    #endregion//操作部分
}
