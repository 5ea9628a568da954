/*
 * Places a guide ring over a character that shows which swipe directions to input. Show turns each
 * arrow image on or off, stores the character and a completion callback, and plays an open or
 * just-open animation. While a character is set, Update freezes the animator during hit stop,
 * keeps the ring at the character's mid-body screen position, and ends the ring when the animator
 * rests in CloseLoop. The Set methods and Close all trigger Just and end at once. End runs the
 * callback a single time and clears the character, which stops Update and makes IsEnd true.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// <ingroup ui_battle_be>
/// バトルコンボ説明リングUI
/// 移動させる指の方向によって１~４枚の画像をオン/オフ表示してその方向に入力すべきだと誘導する。
/// </summary>
public class BattleUIComboRing : MonoBehaviour
{
    /// <summary>アニメーション</summary>
    [SerializeField]
    Animator m_Anim = null;

    /// <summary>2方向の矢印</summary>
    [SerializeField]
    Image m_Arrow2 = null;

    /// <summary>4方向の矢印</summary>
    [SerializeField]
    Image m_Arrow4 = null;

    /// <summary>6方向の矢印</summary>
    [SerializeField]
    Image m_Arrow6 = null;

    /// <summary>8方向の矢印</summary>
    [SerializeField]
    Image m_Arrow8 = null;

    /// <summary>親キャラクター</summary>
    BattleCharacterBase m_Parent;

    /// <summary>UIParentのTransform</summary>
    RectTransform m_UIParentTransform;

    /// <summary>終了時処理</summary>
    System.Action m_OnComplete;

    /// <summary>
    /// IsEnd is true before Show and after End, because both leave m_Parent null.
    /// </summary>
    public bool IsEnd { get { return m_Parent == null; } }

    public void Show(BattleCharacterBase parent, bool is2Arrow, bool is4Arrow, bool is6Arrow, bool is8Arrow, bool isJust, System.Action onComplete)
    {
        m_Parent = parent;
        m_Arrow2.gameObject.SetActive(is2Arrow);
        m_Arrow4.gameObject.SetActive(is4Arrow);
        m_Arrow6.gameObject.SetActive(is6Arrow);
        m_Arrow8.gameObject.SetActive(is8Arrow);

        m_OnComplete = onComplete;
        m_Anim.SetTrigger(isJust ? "JustOpen" : "Open");

        // The parent's RectTransform is the space that Update converts the character's world
        // position into.
        m_UIParentTransform = transform.parent.GetComponent<RectTransform>();
    }

    /// <summary>
    /// リングを閉じる
    /// </summary>
    public void Close()
    {
        // 閉じる時の入力はJUST扱い
        SetJust();
    }

    void Update()
    {
        if (m_Parent == null)
        {
            return;
        }

        // ヒットストップ中はアニメーションを止める
        if (m_Parent.IsHitStop)
        {
            // Animator speed 0 holds the ring on its current frame while the character is in hit
            // stop.
            m_Anim.speed = 0.0f;
        }
        else
        {
            m_Anim.speed = 1.0f;
        }

        // Hit stop speed is still applied while the object is inactive, but following the
        // character and the end check are skipped.
        if (!gameObject.activeSelf)
        {
            return;
        }

        // キャラクターの座標を補正
        if (SQ_BattleCtrl.Instance.BattleCamera)
        {
            // The anchor is half of BodyHeight above the character's origin, projected through the
            // battle camera into the parent canvas's local coordinates.
            Vector2 offset = CameraUtil.WorldPosToCanvasLocalPosForBattle(SQ_BattleCtrl.Instance.BattleCamera.TargetCamera, SQ_BattleCtrl.Instance.CanvasScaler, m_Parent.transform.position + new Vector3(0, m_Parent.BodyHeight / 2f, 0), m_UIParentTransform);
            transform.localPosition = offset;
        }

        // 遷移中でない場合にアニメーションのステートがループ状態になっていたら終了。
        // ループ状態で終了させないと、まれにループ状態でInを実行して出現時アニメーション状態になることがある。
        if (!m_Anim.IsInTransition(0))
        {
            if (m_Anim.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
            {
                // End clears m_Parent, so the early return above keeps this from running again on
                // later frames.
                End();
            }
        }
    }

    public void SetFast()
    {
        m_Anim.SetTrigger("Just");
        End();
    }

    public void SetSlow()
    {
        m_Anim.SetTrigger("Just");
        End();
    }

    public void SetJust()
    {
        m_Anim.SetTrigger("Just");
        End();
    }

    void End()
    {
        if (m_OnComplete != null)
        {
            m_OnComplete();
        }
        // Both references are cleared after the call, so a second End neither repeats the callback
        // nor resumes Update.
        m_OnComplete = null;
        m_Parent = null;
    }
}
