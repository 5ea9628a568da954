/*
 * Shows the character info background sprite and uses an Animator to switch between a character
 * view and an info view. Init loads the background named by the viewed character.
 * OpenCharacterViewRq and OpenInfoViewRq record a request that Update fires only once the animator
 * rests, out of transition, in the opposite view's loop state, so requests made mid-animation
 * wait. Setting one request clears the other, and Init must run before Update can act on one.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラクター情報画面（スタンド部分）のキャラクターと背景を管理する
/// </summary>
public class CharacterInfoBGCtrl : MonoBehaviour
{
    [SerializeField] Image m_Background;
    Animator m_Animator;

    bool m_OpenCharacterViewRq;
    bool m_OpenInfoViewRq;

    public bool IsCompleteLoad
    {
        get;
        private set;
    }
    BaseDebug m_baseDebug = new BaseDebug();

    public void Init()
    {
        m_Animator = GetComponent<Animator>();
        m_baseDebug.on = true;

        m_Background.enabled = false;
        LoadBackground(SVO.on_view_chara.background_id,true);
    }

    /// <summary>
    /// Later loads swap the sprite but leave the image's enabled state as it is; only the load
    /// started from Init enables it.
    /// </summary>
    public void LoadBackground(string bg_id, bool isFirstInit = false)
    {
        IsCompleteLoad = false;

        ResourceUtil.LoadBackground(bg_id, (sprite) => {
            // m_Background is null after OnDestroy, so a sprite that arrives after destruction is
            // dropped.
            if (sprite != null && m_Background != null)
            {
                m_Background.sprite = sprite;
                if (isFirstInit)
                {
                    m_Background.enabled = true;
                }
                IsCompleteLoad = true;
                sprite = null;
            }
        },true);
    }

    void AllDestroyGameObjectAndCtrl()
    {
        m_Background.sprite = null;
        m_Background = null;
    }

    void OnDestroy()
    {
        AllDestroyGameObjectAndCtrl();
    }

    void Update()
    {
        //キャラ情報画面 表示要求
        if (m_OpenCharacterViewRq)
        {
            // The character view opens only from InfoViewLoop.
            if (IsOpenInfoView())
            {
                OpenCharacterView();
                m_OpenCharacterViewRq = false;
            }
        }

        if (m_OpenInfoViewRq)
        {
            // The info view opens only from CharaViewLoop.
            if (IsOpenCharacterView())
            {
                OpenInfoView();
                m_OpenInfoViewRq = false;
            }
        }
    }

    /// <summary>
    /// キャラ画面表示の要求
    /// OpenCharacterView()
    /// </summary>
    public void OpenCharacterViewRq()
    {
        m_OpenCharacterViewRq = true;
        m_OpenInfoViewRq = false;
    }

    public bool IsOpenCharacterView()
    {
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }
        else if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CharaViewLoop"))
        {
            return true;
        }
        return false;
    }
    public void OpenCharacterView()
    {
        m_Animator.SetTrigger("OpenCharaView");
    }


    /// <summary>
    /// 情報画面表示の要求
    /// OpenInfoView()
    /// </summary>
    public void OpenInfoViewRq()
    {
        m_OpenCharacterViewRq = false;
        m_OpenInfoViewRq = true;
    }

    public bool IsOpenInfoView()
    {
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }
        else if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("InfoViewLoop"))
        {
            return true;
        }
        return false;
    }
    public void OpenInfoView()
    {
        m_Animator.SetTrigger("OpenInfoView");
    }
}
