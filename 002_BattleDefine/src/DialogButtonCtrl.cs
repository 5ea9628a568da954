/*
 * Drives a pressable dialog button that shows one of three colored variants: red, blue or gray.
 * SelectType activates one variant and records its transform, image and resting color as the
 * current button. Pointer down shrinks that button and its label to 95% and tints the image.
 * Pointer up or click restores the scale and the color saved in Awake, and click also invokes the
 * callback set through SetOnPointerClickCallback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// ダイアログのボタンを制御するクラス
/// </summary>
public class DialogButtonCtrl : MonoBehaviour,
								IPointerClickHandler,
								IPointerDownHandler,
								IPointerUpHandler
{
	/// <summary>ボタンが無い</summary>
	public const int TYPE_NONE = 0;

	/// <summary>赤色ボタン</summary>
	public const int TYPE_RED = 1;

	/// <summary>青色ボタン</summary>
	public const int TYPE_BLUE = 2;

	/// <summary>灰色ボタン</summary>
	public const int TYPE_GRAY = 3;

	[SerializeField]
	private RectTransform m_RRectTransform;

	[SerializeField]
	private RectTransform m_BRectTransform;

	[SerializeField]
	private RectTransform m_GRectTransform;

	[SerializeField]
	private RectTransform m_TextRectTransform;

	[SerializeField]
	private Image m_RImage;

	[SerializeField]
	private Image m_BImage;

	[SerializeField]
	private Image m_GImage;

	[SerializeField]
	private Text m_Text;

	/// <summary>
	/// Tint used on the current image while it is pressed; it replaces the image color outright
	/// rather than being combined with it.
	/// </summary>
	[SerializeField]
	private Color m_DownColor = new Color(0.8627451f, 0.8627451f, 0.8627451f);

	private Color m_RColor = new Color(1f, 1f, 1f);

	private Color m_BColor = new Color(1f, 1f, 1f);

	private Color m_GColor = new Color(1f, 1f, 1f);

	private Vector3 m_NormalScale = new Vector3(1.0f, 1.0f, 1.0f);

	private Vector3 m_DownScale = new Vector3(0.95f, 0.95f, 0.95f);

	private System.Action m_OnPointerClickCallback;

	private RectTransform m_CurrentRectTransform;

	private Image m_CurrentImage;

	private Color m_CurrentDefaultColor;

	void Awake()
	{
		// Each image's color as set in the scene is captured here, before any press, so pointer up
		// and click can restore it after the down tint has overwritten it.
		m_RColor.r = m_RImage.color.r;
		m_RColor.g = m_RImage.color.g;
		m_RColor.b = m_RImage.color.b;
		m_RColor.a = m_RImage.color.a;

		m_BColor.r = m_BImage.color.r;
		m_BColor.g = m_BImage.color.g;
		m_BColor.b = m_BImage.color.b;
		m_BColor.a = m_BImage.color.a;

		m_GColor.r = m_GImage.color.r;
		m_GColor.g = m_GImage.color.g;
		m_GColor.b = m_GImage.color.b;
		m_GColor.a = m_GImage.color.a;

		// Starts with all three variants hidden.
		SelectType(TYPE_NONE);
	}

	/// <summary>
	/// ラベルを設定
	/// </summary>
	public void SetLabel(string a_text)
	{
		m_Text.text = a_text;
	}

	/// <summary>
	/// ボタン種別を選択
	/// </summary>
	public void SelectType(int a_Type)
	{
		// All variants are hidden first, so at most one is visible. For TYPE_NONE or any other
		// unmatched value none is shown, and the current transform, image and color keep their
		// previous values.
		m_RRectTransform.gameObject.SetActive(false);
		m_BRectTransform.gameObject.SetActive(false);
		m_GRectTransform.gameObject.SetActive(false);

		if (a_Type == TYPE_RED)
		{
			m_RRectTransform.gameObject.SetActive(true);
			m_CurrentRectTransform = m_RRectTransform;
			m_CurrentImage = m_RImage;
			m_CurrentDefaultColor = m_RColor;
		}
		if (a_Type == TYPE_BLUE)
		{
			m_BRectTransform.gameObject.SetActive(true);
			m_CurrentRectTransform = m_BRectTransform;
			m_CurrentImage = m_BImage;
			m_CurrentDefaultColor = m_BColor;
		}
		if (a_Type == TYPE_GRAY)
		{
			m_GRectTransform.gameObject.SetActive(true);
			m_CurrentRectTransform = m_GRectTransform;
			m_CurrentImage = m_GImage;
			m_CurrentDefaultColor = m_GColor;
		}
	}

	/// <summary>
	/// Clickコールバック設定
	/// </summary>
	public void SetOnPointerClickCallback(System.Action a_OnPointerClickCallback)
	{
		m_OnPointerClickCallback = a_OnPointerClickCallback;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// Restores the pressed state exactly as OnPointerUp does, then invokes the callback.
		m_CurrentRectTransform.localScale = m_NormalScale;
		m_TextRectTransform.localScale = m_NormalScale;
		m_CurrentImage.color = m_CurrentDefaultColor;

		if (m_OnPointerClickCallback != null)
		{
			m_OnPointerClickCallback();
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// The label follows the active variant's scale, e.g. both go to 0.95 on press and back to
		// 1 on release.
		m_CurrentRectTransform.localScale = m_DownScale;
		m_TextRectTransform.localScale = m_DownScale;
		m_CurrentImage.color = m_DownColor;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		m_CurrentRectTransform.localScale = m_NormalScale;
		m_TextRectTransform.localScale = m_NormalScale;
		m_CurrentImage.color = m_CurrentDefaultColor;
	}
}
