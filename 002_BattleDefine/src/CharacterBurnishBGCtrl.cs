/*
 * Loads a background sprite and raises its opacity in fixed steps, one step per request, easing
 * toward the requested opacity frame by frame. Init sets both the current and the target opacity
 * to zero. FadeInBGRq raises only the target, and Update closes the gap at a fixed speed. A
 * separate effect object is switched on and off independently.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 図鑑キャラ強化演出：磨きの背景.
/// キャラの背景を読み込み、磨くたびに (FadeInBGRq) 少しずつ浮かび上がらせる. 磨き終わりのエフェクトも持つ.
/// </summary>
public class CharacterBurnishBGCtrl : MonoBehaviour
{
	/// <summary>1回の磨きで背景が濃くなる量</summary>
	private const float FADE_IN_ALPHA_STEP = 0.2f;

	/// <summary>濃くなる速さ (1秒あたり)</summary>
	private const float FADE_IN_SPEED = 1f;

	[SerializeField]
	private Image m_BGImage;

	[SerializeField]
	private GameObject m_EffectObject;

	// 目指す濃さ
	private float m_TargetAlpha;

	private void OnDestroy()
	{
		MemUtil.SafeDestroyImage(ref m_BGImage);
	}

	/// <summary>
	/// 背景を読み込み、透明から始める
	/// </summary>
	public void Init(string a_BackGroundId)
	{
		// The target is reset as well, so requests made before Init do not carry over.
		m_TargetAlpha = 0f;
		mfSetAlpha(0f);
		if (!string.IsNullOrEmpty(a_BackGroundId))
		{
			ResourceUtil.LoadBackground(a_BackGroundId, (Sprite sprite) =>
			{
				// 読み込み前に破棄されていたら何もしない
				if (null == m_BGImage)
				{
					return;
				}
				m_BGImage.sprite = sprite;
			});
		}
	}

	public void SetActiveEffect(bool a_IsActive)
	{
		m_EffectObject.SetActive(a_IsActive);
	}

	/// <summary>
	/// 背景を一段濃くするリクエスト
	/// </summary>
	public void FadeInBGRq()
	{
		// The target is capped at 1, so five requests from zero reach full opacity and any further
		// ones change nothing.
		m_TargetAlpha = Mathf.Min(1f, m_TargetAlpha + FADE_IN_ALPHA_STEP);
	}

	private void Update()
	{
		if (null == m_BGImage)
		{
			return;
		}
		float alpha = m_BGImage.color.a;
		// Opacity only ever rises here. At speed 1, going from 0 to 0.2 takes about 0.2 seconds of
		// frames.
		if (alpha < m_TargetAlpha)
		{
			mfSetAlpha(Mathf.Min(m_TargetAlpha, alpha + FADE_IN_SPEED * Time.deltaTime));
		}
	}

	private void mfSetAlpha(float a_Alpha)
	{
		// Color is a struct, so a copy is changed and then written back to the image.
		Color color = m_BGImage.color;
		color.a = a_Alpha;
		m_BGImage.color = color;
	}
}
