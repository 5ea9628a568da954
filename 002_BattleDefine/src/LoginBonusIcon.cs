/*
 * Displays one login-bonus day. MakeItem borrows an item icon from the shared pool, parents it
 * under m_Parent, and shows the shield, number background, day text and mark. EnabledTookItem then
 * sets whether the day counts as taken and what number to show. PlayMarkAnimation restarts the
 * mark animation, and a coroutine clears isAnimating after a fixed wait. OnDestroy returns the
 * pooled icon and clears the sprites on child images.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoginBonusIcon : MonoBehaviour
{
    [SerializeField]
    private Image m_LoginBonusShield;
    [SerializeField]
    private Image m_LoginBonusNumberBG;
    [SerializeField]
    private Text m_LoginBonusText;
    [SerializeField]
    private Image m_LoginBonusMark;
    [SerializeField]
    private Animator m_MarkAnimator;
    [SerializeField]
    private Transform m_Parent;

    private cItemIconController m_Icon;

    public bool isAnimating { get; private set; }

    /// <summary>
    /// A single WaitForSeconds instance that every mark animation run reuses.
    /// </summary>
    private WaitForSeconds m_WaitTime = new WaitForSeconds(OutGameConst.loginBonusMarkAnimationSpan);

    void OnDestroy()
    {
        m_MarkAnimator = null;

        if (m_Icon != null)
        {
            // The icon goes back to the pool rather than being destroyed, so the pool can hand it
            // out again.
            SA.m_ItemIconPoolCtrl.Return(m_Icon);
            m_Icon = null;
        }

        var images = GetComponentsInChildren<Image>();
        for(int i = 0; i < images.Length; ++i)
        {
            if(images[i] != null)
            {
                images[i].sprite = null;
                images[i] = null;
            }
        }
    }

    public void MakeItem(string id, int count, int itemType)
    {
        // An icon is requested only once. Later MakeItem calls reinitialize the same pooled icon.
        if (m_Icon == null)
        {
            m_Icon = SA.m_ItemIconPoolCtrl.Request(m_Parent);
        }

        m_Icon.Initialize(
            itemType,
            id,
            null,
            RarityType.UR,
            Element.NON,
            CharacterType.UNDEFINED,
            CharacterStatusType.None,
            string.Empty,
            "normal",
            true
        );
        m_Icon.SetItemCount(count, true);

        EnabledLoginBonusItems(true);
    }

    public void EnabledTookItem(bool isTook, int day)
    {
        m_LoginBonusMark.enabled = isTook;
        m_LoginBonusShield.enabled = isTook;

        // A day of -1 hides the number text and its background. Any other value only writes the
        // text and does not turn either of them back on.
        if (day == -1)
        {
            m_LoginBonusText.enabled = false;
            m_LoginBonusNumberBG.enabled = false;
        }
        else
        {
            m_LoginBonusText.text = day.ToString();
        }
    }

    /// <summary>
    /// ログインボーナスを受け取った際のアニメーション再生
    /// </summary>
    public void PlayMarkAnimation()
    {
        m_MarkAnimator.enabled = true;
        isAnimating = true;
        // Plays from normalized time 0 on layer 0, so repeated calls restart the mark animation
        // from the beginning.
        m_MarkAnimator.Play("Play", 0, 0f);
        StartCoroutine(CoPlayMarkAnimation());
    }

    private IEnumerator CoPlayMarkAnimation()
    {
        yield return m_WaitTime;
        // After loginBonusMarkAnimationSpan seconds the animator is disabled again, and
        // isAnimating lets callers wait for this point.
        isAnimating = false;
        m_MarkAnimator.enabled = false;
    }

    private void EnabledLoginBonusItems(bool enabled)
    {
        m_LoginBonusMark.enabled = enabled;
        m_LoginBonusNumberBG.enabled = enabled;
        m_LoginBonusShield.enabled = enabled;
        m_LoginBonusText.enabled = enabled;
    }
}
