/*
 * ButtonCtrl subclass for one shop item that can darken the item's parts, replace the inherited
 * normal and pressed colors, and show or hide the sold-out overlay with an optional message.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ショップボタンの制御
/// </summary>
public class ShopButtonCtrl : ButtonCtrl
{
	/// <summary>
	/// 購入限度数表示オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject m_TextBuyLimit = null;
	
	/// <summary>
	/// ボーナス購入限度数表示オブジェクト
	/// </summary>
	[SerializeField]
	private GameObject m_TextBonusLimit = null;

	/// <summary>
	/// おまけごほうびイメージ
	/// </summary>
	[SerializeField]
	private Image m_ImageOmakeMess = null;

	/// <summary>
	/// 金貨イメージ
	/// </summary>
	[SerializeField]
	private Image m_GoldIcon = null;
	
	/// <summary>
	/// 商品名テキスト
	/// </summary>
	[SerializeField]
	private Text m_TextTitle = null;
	
	/// <summary>
	/// 入手数テキスト
	/// </summary>
	[SerializeField]
	private Text m_TextGetCount = null;
	
	/// <summary>
	/// 価格テキスト
	/// </summary>
	[SerializeField]
	private Text m_TextCost = null;

	/// <summary>
	/// 購入完了イメージ
	/// </summary>
	[SerializeField]
	private Image m_BuyCompleteImage = null;

	/// <summary>
	/// 購入通知イメージ
	/// </summary>
	[SerializeField]
	private Image m_BuyNotificationImage = null;

	/// <summary>
	/// 購入通知テキスト
	/// </summary>
	[SerializeField]
	private Text m_BuyNotificationText = null;

	/// <summary>
	/// Scales only R, G and B and keeps alpha; for example, (1, 0.8, 0.4, 1) at rate 0.5 becomes
	/// (0.5, 0.4, 0.2, 1).
	/// </summary>
	Color CreateColorFade( Color color, float rate )
	{
		return new Color( color.r * rate, color.g * rate, color.b * rate, color.a );
	}
	
		/// <summary>
		/// 色の変更設定
		/// </summary>
		/// <param name="opt">透明度係数</param>
	public void SetIconsColor( float opt )
	{
		// 購入数
		if ( m_TextBuyLimit != null )
		{
			// Each call scales the current colors, so two calls at 0.5 leave a quarter of the
			// original brightness. This object needs at least one UiGradation2D, or indexing [0]
			// throws.
			UiGradation2D scriptGradation = m_TextBuyLimit.gameObject.GetComponents<UiGradation2D>()[0];
			scriptGradation.ColorLeft  = CreateColorFade( scriptGradation.ColorLeft , opt );	// グラデ左色
			scriptGradation.ColorRight = CreateColorFade( scriptGradation.ColorRight, opt );	// グラデ右色

			// At least two UiOutline2D components are required here, and only the first two are
			// dimmed.
			UiOutline2D[] scriptOutline = m_TextBuyLimit.gameObject.GetComponents<UiOutline2D>();
			scriptOutline[ 0 ].Color = CreateColorFade( scriptOutline[ 0 ].Color, opt );
			scriptOutline[ 1 ].Color = CreateColorFade( scriptOutline[ 1 ].Color, opt );
		}
		// Same dimming as the buy-limit block, applied to the bonus limit text.
		if ( m_TextBonusLimit != null )
		{
			UiGradation2D scriptGradation = m_TextBonusLimit.gameObject.GetComponents<UiGradation2D>()[0];
			scriptGradation.ColorLeft  = CreateColorFade( scriptGradation.ColorLeft , opt );	// グラデ左色
			scriptGradation.ColorRight = CreateColorFade( scriptGradation.ColorRight, opt );	// グラデ右色

			UiOutline2D[] scriptOutline = m_TextBonusLimit.gameObject.GetComponents<UiOutline2D>();
			scriptOutline[ 0 ].Color = CreateColorFade( scriptOutline[ 0 ].Color, opt );
			scriptOutline[ 1 ].Color = CreateColorFade( scriptOutline[ 1 ].Color, opt );
		}

		// おまけごほうび
		if ( m_ImageOmakeMess != null )
		{
			// The optional parts above are null-checked; the gold icon, title, count and cost
			// texts below are not, so they must be assigned.
			m_ImageOmakeMess.color = CreateColorFade( m_ImageOmakeMess.color, opt );
		}

		// 金貨イメージ
		m_GoldIcon.color = CreateColorFade( m_GoldIcon.color, opt );

		// 商品名テキスト
		m_TextTitle.color = CreateColorFade( m_TextTitle.color, opt );

		// 入手数テキスト
		m_TextGetCount.color = CreateColorFade( m_TextGetCount.color, opt );

		// 価格テキスト
		m_TextCost.color = CreateColorFade( m_TextCost.color, opt );
	}
	
	/// <summary>
	/// ボタン初期色の変更を設定
	/// </summary>
	/// <param name="color">ボタン初期色</param>
	public void SetOriginColor( Color color )
	{
		// This method only stores the color; it does not repaint the button itself.
		m_OrgColor = color;
	}
	
	/// <summary>
	/// ボタン押下時色の変更を設定
	/// </summary>
	/// <param name="color">ボタン押下時色</param>
	public void SetDownColor( Color color )
	{
		// Stores the pressed color into the inherited field without repainting.
		m_DownColor = color;
	}

	/// <summary>
	/// 完売処理
	/// </summary>
	public void SetCompleteActive( bool flag, string text = null  )
	{
		// Nothing happens without m_BuyCompleteImage; when it is assigned, the notification image
		// and text must be assigned too. A null text keeps the previous message.
		if ( m_BuyCompleteImage != null )
		{
			m_BuyCompleteImage.gameObject.SetActive( flag );
			if( text != null ){
				m_BuyNotificationText.text = text;
			}
			m_BuyNotificationImage.	gameObject.SetActive( flag );
		}
	}
}
