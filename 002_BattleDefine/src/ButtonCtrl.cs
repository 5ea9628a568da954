/*
 * Adds press feedback, disabled styling, a title label and a click callback to a UI element
 * through the EventSystem pointer interfaces. Awake finds the image and title when they are not
 * assigned, records the starting color and scale, and makes the pressed color by halving RGB. The
 * pointer handlers shrink and darken on down, restore on up and call the callback on click, and
 * all of them are ignored while the button is not interactive. The SetInteractive variants reset
 * the scale and either darken the image or leave its color, and the text helpers set the title's
 * text, color, outline and gradient components.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 汎用ボタンのコントロールクラス
/// 押下中の縮小と色変え、無効時の色、タイトル文字、クリック時のコールバックを扱う
/// </summary>
public class ButtonCtrl : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
	#region フィールド
	/// <summary>押下中・無効時の色の係数（RGBのみ、アルファはそのまま）</summary>
	private static readonly float	FADE_COLOR_RATE	= 0.5f;
	/// <summary>押下中のスケール</summary>
	private static readonly Vector3	DOWN_SCALE		= new Vector3( 0.95f, 0.95f, 0.95f );

	/// <summary>ボタンの画像</summary>
	[SerializeField]	protected Image		m_Image		= null;
	/// <summary>ボタンのタイトル</summary>
	[SerializeField]	protected Text		m_Title		= null;

	/// <summary>押下中に縮小するか</summary>
	public bool		enabledDownScale			= true;
	/// <summary>押下中に色を変えるか</summary>
	public bool		enableDownUpChangeColor		= true;

	/// <summary>元の色</summary>
	protected Color	m_OrgColor		= Color.white;
	/// <summary>押下中の色</summary>
	protected Color	m_DownColor		= new Color( 0.5f, 0.5f, 0.5f, 1.0f );

	/// <summary>ボタンが操作可能かどうか</summary>
	private bool	m_Interactive	= true;
	/// <summary>元のスケール</summary>
	private Vector3	m_NormalScale	= Vector3.one;
	/// <summary>クリック時のコールバック</summary>
	private Action	m_OnPointerClickCallback = null;
	#endregion

	#region プロパティ
	/// <summary>ボタンが操作可能かどうか</summary>
	public bool Interactive { get { return m_Interactive; } }
	#endregion

	/// <summary>
	/// 初期化
	/// </summary>
	protected virtual void Awake()
	{
		// Falls back to components on this object and its children, so either field can be left
		// unassigned in the inspector.
		if ( m_Image == null )
		{
			m_Image = GetComponent<Image>();
		}
		if ( m_Title == null )
		{
			m_Title = GetComponentInChildren<Text>();
		}
		if ( m_Image != null )
		{
			m_OrgColor	= m_Image.color;
			// Replaces the default pressed color; for example, an original (1, 0.8, 0.6, 1)
			// becomes (0.5, 0.4, 0.3, 1).
			m_DownColor	= CreateColorFade( m_OrgColor, FADE_COLOR_RATE );
		}
		// Recorded once; press and interactive changes later set the scale back to this value.
		m_NormalScale = transform.localScale;
	}

	/// <summary>
	/// クリック時のコールバック設定（タイトルを渡すとタイトルも変える）
	/// </summary>
	public void SetOnPointerClickCallback( Action a_OnPointerClickCallback, string a_Title = null )
	{
		m_OnPointerClickCallback = a_OnPointerClickCallback;
		// A null title leaves the current text, while an empty string clears it.
		if ( a_Title != null )
		{
			SetTitle( a_Title );
		}
	}

	/// <summary>
	/// 指が触れた瞬間に呼ばれる
	/// </summary>
	public virtual void OnPointerDown( PointerEventData eventData )
	{
		// 無効モードなら何もしない
		if ( m_Interactive == false )
		{
			// SetInteractive resets the scale itself, so a button disabled during a press does not
			// stay shrunk.
			return;
		}

		if ( enabledDownScale )
		{
			// Scales relative to the recorded scale, so a base scale of 2 becomes 1.9.
			transform.localScale = Vector3.Scale( m_NormalScale, DOWN_SCALE );
		}
		if ( enableDownUpChangeColor && m_Image != null )
		{
			m_Image.color = m_DownColor;
		}
	}

	/// <summary>
	/// 指が離れた瞬間に呼ばれる
	/// </summary>
	public virtual void OnPointerUp( PointerEventData eventData )
	{
		// 無効モードなら何もしない
		if ( m_Interactive == false )
		{
			return;
		}

		// Restored every time, even when enabledDownScale is false.
		transform.localScale = m_NormalScale;
		if ( enableDownUpChangeColor && m_Image != null )
		{
			m_Image.color = m_OrgColor;
		}
	}

	/// <summary>
	/// クリック時に呼ばれる
	/// </summary>
	public virtual void OnPointerClick( PointerEventData eventData )
	{
		// 無効モードなら何もしない
		if ( m_Interactive == false )
		{
			return;
		}

		if ( m_OnPointerClickCallback != null )
		{
			// With no callback set, clicks have no effect.
			m_OnPointerClickCallback();
		}
	}

	/// <summary>
	/// ボタンが操作出来るかどうかを設定する（無効時は暗い色にする）
	/// </summary>
	public void SetInteractive( bool a_Interactive )
	{
		m_Interactive = a_Interactive;
		// Resetting the scale here undoes a pressed shrink, since OnPointerUp is ignored once the
		// button is disabled.
		transform.localScale = m_NormalScale;
		if ( m_Image != null )
		{
			// The disabled color uses the same halving as the pressed color and is worked out
			// again from m_OrgColor on each call.
			m_Image.color = a_Interactive ? m_OrgColor : CreateColorFade( m_OrgColor, FADE_COLOR_RATE );
		}
	}

	/// <summary>
	/// ボタンが操作出来るかどうかを設定する（色は変えない）
	/// </summary>
	public void SetInteractiveNoChangeColor( bool a_Interactive )
	{
		m_Interactive = a_Interactive;
		// Leaves the image color as it is, so a button disabled while pressed keeps the darkened
		// pressed color.
		transform.localScale = m_NormalScale;
	}

	/// <summary>
	/// ボタンが操作出来るかどうかを設定する（色以外）
	/// </summary>
	public void SetInteractiveExceptColor( bool a_Interactive )
	{
		// Behaves the same as SetInteractiveNoChangeColor.
		SetInteractiveNoChangeColor( a_Interactive );
	}

	/// <summary>
	/// ボタンが操作出来るかどうかを設定し、タイトルの縁取り色も変える
	/// </summary>
	/// <param name="a_ColorType">1:通常ボタン 2:赤ボタン</param>
	public void SetInteractiveWithText( int a_ColorType, bool a_Interactive )
	{
		SetInteractive( a_Interactive );
		// Any type other than 2 uses the normal outline color.
		Color outlineColor = ( a_ColorType == 2 ) ? OutGameConst.RedButtonTitleColor : OutGameConst.NormalButtonTitleColor;
		// A disabled outline is darkened the same way as the image.
		SetTextOutlineColor( a_Interactive ? outlineColor : CreateColorFade( outlineColor, FADE_COLOR_RATE ) );
	}

	/// <summary>
	/// 通常ボタンの色で、操作出来るかどうかを設定し、タイトルの縁取り色も変える
	/// </summary>
	public void SetInteractiveWithText( bool a_Interactive = true )
	{
		SetInteractiveWithText( 1, a_Interactive );
	}

	/// <param name="a_IsNormalButton">true:通常ボタン false:赤ボタン</param>
	public void SetInteractiveWithText( bool a_IsNormalButton, bool a_Interactive )
	{
		SetInteractiveWithText( a_IsNormalButton ? 1 : 2, a_Interactive );
	}

	/// <summary>
	/// 依頼結果の閉じるボタン (通常ボタンの色)
	/// </summary>
	public void SetInteractiveWithText( RequestResultButtonCtrl.CLOSE_BUTTON_IMAGE a_Image, bool a_Interactive )
	{
		// The image value does not change the result; this always uses the normal button colors.
		SetInteractiveWithText( 1, a_Interactive );
	}

	/// <summary>
	/// ボタン画像の差し替え
	/// </summary>
	public void SetImageSprite( Sprite a_Sprite )
	{
		// Needs m_Image to be set; m_OrgColor is not refreshed, so tinting keeps using the color
		// captured in Awake.
		m_Image.sprite = a_Sprite;
	}

	/// <summary>
	/// タイトルの設定
	/// </summary>
	public void SetTitle( string a_Title )
	{
		if ( m_Title != null )
		{
			m_Title.text = a_Title;
		}
	}

	/// <summary>
	/// タイトルの文字色の設定
	/// </summary>
	public void SetTextColor( Color a_Color )
	{
		if ( m_Title != null )
		{
			m_Title.color = a_Color;
		}
	}

	/// <summary>
	/// タイトルの縁取り色の設定
	/// </summary>
	public void SetTextOutlineColor( Color a_Color )
	{
		if ( m_Title == null )
		{
			return;
		}
		foreach ( UiOutline2D outline in m_Title.GetComponents<UiOutline2D>() )
		{
			// Every outline component on the title is updated, so stacked outlines share one
			// color.
			outline.Color = a_Color;
		}
	}

	/// <summary>
	/// タイトルのグラデーション色の設定
	/// </summary>
	public void SetTextGradationColor( Color a_LeftColor, Color a_RightColor )
	{
		if ( m_Title == null )
		{
			return;
		}
		foreach ( UiGradation2D gradation in m_Title.GetComponents<UiGradation2D>() )
		{
			// Applies to every gradient component on the title.
			gradation.ColorLeft		= a_LeftColor;
			gradation.ColorRight	= a_RightColor;
		}
	}

	private Color CreateColorFade( Color color, float rate )
	{
		// Alpha is kept, so darkening never changes transparency.
		return new Color( color.r * rate, color.g * rate, color.b * rate, color.a );
	}
}
