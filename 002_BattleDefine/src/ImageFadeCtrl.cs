/*
 * Fades a full-screen Image by changing its alpha each frame through a four-state machine. FadeIn
 * and FadeOut only set a moving state. Update then steps the alpha by the per-second rate times
 * deltaTime and, on reaching 0 or 1, snaps to the finished state. The Image is disabled whenever
 * its alpha is 0, so a faded-in screen draws nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面を覆うImageのアルファでフェードする
/// フェードイン：画像が消えて画面が見える（アルファ1→0）
/// フェードアウト：画像で画面が隠れる（アルファ0→1）
/// </summary>
[RequireComponent( typeof( Image ) )]
public class ImageFadeCtrl : MonoBehaviour
{
	private enum FadeState
	{
		FadeIn,			// フェードイン済み
		FadeOut,		// フェードアウト済み
		FadingIn,		// フェードイン中
		FadingOut,		// フェードアウト中
	}

	/// <summary>1秒あたりのアルファ変化量（フェードアウト）</summary>
	[SerializeField]
	private float m_FadeOutPerSec = 5.0f;

	/// <summary>1秒あたりのアルファ変化量（フェードイン）</summary>
	[SerializeField]
	private float m_FadeInPerSec = 5.0f;

	private Image		m_Image	= null;
	/// <summary>
	/// The state starts as faded in, but the alpha is not touched until a state method or Update
	/// runs. Until then the Image keeps its own starting alpha.
	/// </summary>
	private FadeState	m_State	= FadeState.FadeIn;

	private Image FadeImage
	{
		get
		{
			if ( m_Image == null )
			{
				m_Image = GetComponent<Image>();
			}
			return m_Image;
		}
	}

	/// <summary>
	/// フェードイン開始
	/// </summary>
	public void FadeIn()
	{
		m_State = FadeState.FadingIn;
	}

	/// <summary>
	/// フェードアウト開始
	/// </summary>
	public void FadeOut()
	{
		// The image is enabled at once, so it draws from this frame on even while its alpha is
		// still 0.
		FadeImage.enabled = true;
		m_State = FadeState.FadingOut;
	}

	/// <summary>
	/// 即座にフェードイン済みにする
	/// </summary>
	public void StateFadeIn()
	{
		m_State = FadeState.FadeIn;
		SetAlpha( 0f );
	}

	/// <summary>
	/// 即座にフェードアウト済みにする
	/// </summary>
	public void StateFadeOut()
	{
		m_State = FadeState.FadeOut;
		SetAlpha( 1f );
	}

	/// <summary>フェードイン済みか</summary>
	public bool IsFadeIn()
	{
		return m_State == FadeState.FadeIn;
	}

	/// <summary>フェードアウト済みか</summary>
	public bool IsFadeOut()
	{
		return m_State == FadeState.FadeOut;
	}

	/// <summary>フェード中か</summary>
	public bool IsFade()
	{
		return m_State == FadeState.FadingIn || m_State == FadeState.FadingOut;
	}

	/// <summary>
	/// 色の設定（アルファはそのまま）
	/// </summary>
	public void SetColor( float a_r, float a_g, float a_b )
	{
		// The RGB values are in Unity's 0 to 1 range. The current alpha is kept so a running fade
		// is not disturbed.
		FadeImage.color = new Color( a_r, a_g, a_b, FadeImage.color.a );
	}

	public void SetFadeOutPerSec( float a_PerSec )
	{
		m_FadeOutPerSec = a_PerSec;
	}

	public void SetFadeInPerSec( float a_PerSec )
	{
		m_FadeInPerSec = a_PerSec;
	}

	void Update()
	{
		if ( m_State == FadeState.FadingIn )
		{
			// For example, at 5 per second and 0.1 s per frame, the alpha goes from 1.0 to 0.5,
			// then would fall below 0 and snaps to the finished state.
			float alpha = FadeImage.color.a - m_FadeInPerSec * Time.deltaTime;
			// Overshoot past 0 or 1 is never written, because the finished-state methods set
			// exactly 0 or 1.
			if ( alpha <= 0f )
			{
				StateFadeIn();
				return;
			}
			SetAlpha( alpha );
		}
		else if ( m_State == FadeState.FadingOut )
		{
			float alpha = FadeImage.color.a + m_FadeOutPerSec * Time.deltaTime;
			if ( alpha >= 1f )
			{
				StateFadeOut();
				return;
			}
			SetAlpha( alpha );
		}
	}

	/// <summary>
	/// アルファの設定（透明なら描画しない）
	/// </summary>
	private void SetAlpha( float a_Alpha )
	{
		Color color = FadeImage.color;
		color.a = a_Alpha;
		FadeImage.color = color;
		FadeImage.enabled = a_Alpha > 0f;
	}
}
