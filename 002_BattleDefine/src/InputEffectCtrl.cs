/*
 * Plays a touch-feedback animation where a single finger touches the screen, either on first
 * contact or on release depending on m_IsPushStartEffect. It polls Input touches each frame rather
 * than using UI events, and uses isTouched so each touch fires once. It places the effect image in
 * this object's local space and then triggers the Animator's Open state. A new effect starts only
 * if the previous one has returned to CloseLoop; otherwise the touch is ignored.
 */
using UnityEngine;

/// <summary>
/// 画面タッチしたときのエフェクト動作クラス
/// </summary>
public class InputEffectCtrl : MonoBehaviour
{
    // エフェクト画像の、ルートトランスフォーム(ヒエラルキー上の「Root」を指定する)
    [SerializeField] RectTransform m_EffectImageTransform;
    [SerializeField] Canvas m_MainCanvas;      // メインキャンバス
    // スタートでエフェクト
    [SerializeField] bool m_IsPushStartEffect;

    Animator m_Animator;

    // 画面座標保管用。記憶するだけなので、軸が違ってもOK
    RectTransform m_RectTransform;  // この「InputEffectCtrl」のルートトランスフォーム

    // 1タッチ中に100回も呼ばないように
    bool isTouched;
    BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// Awake文
    /// </summary>
    void Awake()
    {
        // Registered on Awake so other code can reach it through SA.m_InputEffectCtrl.
        SA.m_InputEffectCtrl = this;

        m_BaseDebug.on = false;
        m_Animator = GetComponent<Animator>();
        m_RectTransform = GetComponent<RectTransform>();
    }

	/// <summary>
	/// 更新処理
	/// </summary>
    void Update()
    {
		// TouchPhase.Begin(タッチ開始時)だと、タッチしてから描画更新して、動くか動かないかの
		// 確認が入るので、動くモーションの全ては起動しない。
		// ので、自力でタッチ判定しておく
        if (isTouched == false)
        {
            // Only exactly one touch counts; two or more fingers neither start tracking nor play
            // the effect.
            if (Input.touchCount == 1)
            {
                m_BaseDebug.Log("タッチ判定モバイル");
                // スタートでエフェクト発動
                if (m_IsPushStartEffect)
                {
                    PlayEffect(Input.touches[0].position);
                }
                // Set even when the effect plays on release, so the release branch below is armed
                // for this touch.
                isTouched = true;
                return;
            }
        }
        else if (Input.touchCount == 1)
        {
            // 指を離したら
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                m_BaseDebug.Log("モバイルで離した");
                // タッチ終了でエフェクト発動
                if (!m_IsPushStartEffect)
                {
                    PlayEffect(Input.touches[0].position);
                }
                isTouched = false;
                return;
            }
        }
    }

    /// <summary>
    /// エフェクトの実行
    /// エフェクト画像のPosition更新、Animator発火
    /// </summary>
    /// <param name="_pos">位置</param>
    void PlayEffect(Vector3 _pos)
    {
        // A touch that arrives while the effect is still animating is dropped rather than
        // restarting the animation.
        if (!IsClose())
        {
            return;
        }

        // メインキャンバスのレンダリングタイプによるエフェクト位置処理変更
        if (m_MainCanvas.renderMode == RenderMode.ScreenSpaceOverlay)
        {
            //オーバーレイモードならスクリーン座標で表示
            m_EffectImageTransform.anchoredPosition = m_RectTransform.InverseTransformPoint(_pos);

        }
        else
        {
            //それ以外はワールド座標変換で
            Vector2 point = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), _pos, Camera.main, out point);
            m_EffectImageTransform.localPosition = point;

        }
        m_Animator.SetTrigger("Open");
    }

    /// <summary>
    /// エフェクトが閉じているかの確認
    /// </summary>
    /// <returns>閉じているかどうか</returns>
    public bool IsClose()
    {
        // A transition in progress counts as not closed, so a new effect cannot interrupt one that
        // is fading out.
        if ( m_Animator.IsInTransition (0)){
			return false;
		}
		if (m_Animator.GetCurrentAnimatorStateInfo (0).IsName ("CloseLoop")) {
			return true;
		}
		return false;
	}
}
