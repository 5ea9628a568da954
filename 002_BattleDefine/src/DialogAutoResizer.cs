/*
 * Sets a dialog's background, title, button row and message area to one of four fixed layouts
 * picked by ResizeType. Resize looks up a PartsSizeData row by the enum's integer value and writes
 * its sizes and anchored positions onto each serialized RectTransform that is assigned, skipping
 * any left null. The S layout hides the title; the other three show it and also fix the title
 * text's font size and offset. Manual dialogs keep their scene layout and only log a warning.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ダイアログのサイズを自動サイズ調整するクラス
/// </summary>
public class DialogAutoResizer : MonoBehaviour
{
	[SerializeField, Header("ダイアログ背景")]
	private RectTransform m_Background;

	[SerializeField, Header("ダイアログタイトル部")]
	private RectTransform m_DialogTitleRoot;

	[SerializeField, Header("ダイアログタイトルの背景")]
	private RectTransform m_DialogTitleBackground;
	
	[SerializeField, Header("ダイアログタイトルのテキスト")]
	private Text m_DialogTitleText;

	[SerializeField, Header("ボタン部")]
	private RectTransform m_ButtonRoot;

	[SerializeField, Header("メッセージ部")]
	private RectTransform m_MessageRoot;

	[SerializeField, Header("メッセージ本体")]
	private RectTransform m_Message;

	private BaseDebug m_BaseDebug = new BaseDebug();

	/// <summary>
	/// ダイアログのリサイズタイプ
	/// </summary>
	public enum ResizeType
	{
		/// <summary>
		/// The enum's integer values index m_PartsSizeDataList, so Manual must stay 0 (its row is
		/// null) and a new type needs a table row at the same position.
		/// </summary>
		Manual,		// 手動調整
		S,			// 小
		M,			// 中
		L,			// 大
		S_PLUS,     // 小 + α
	}

	/// <summary>
	/// 各パーツごとの情報
	/// </summary>
	private class PartsSizeData
	{
		// 背景のサイズ
		public Vector2 BackGroundSize;

		// ダイアログタイトル部のY座標
		public Vector2 TitleRootPos;

		// ダイアログタイトル部の背景幅
		public float TitleBackgroundWidth;

		// ボタン部のY座標
		public Vector2 ButtonRootPos;

		// メッセージ部のY座標
		public Vector2 MessageRootPos;

		// メッセージのサイズ
		public Vector2 MessageSize;
	}

	// 各パーツごとの情報リスト
	private static readonly PartsSizeData[] m_PartsSizeDataList =
	{
		null,
		// S(ResizeType.S)
		new PartsSizeData()
		{
			BackGroundSize = new Vector2(884, 424),
			TitleRootPos = new Vector2(0, 0),
			TitleBackgroundWidth = 0f,
			ButtonRootPos = new Vector2(0, -103),
			MessageRootPos = new Vector2(0, 33f),
			MessageSize = new Vector2(700f, 226f)
		},
		// M(ResizeType.M)
		new PartsSizeData()
		{
			BackGroundSize = new Vector2(1072, 656),
			TitleRootPos = new Vector2(0, 260),
			TitleBackgroundWidth =1012f,
			ButtonRootPos = new Vector2(0, -213),
			MessageRootPos = new Vector2(0, 15f),
			MessageSize = new Vector2(905f, 364f)
		},
		// L(ResizeType.L)
		new PartsSizeData()
		{
			BackGroundSize = new Vector2(1310, 740),
			TitleRootPos = new Vector2(0, 302),
			TitleBackgroundWidth = 1251f,
			ButtonRootPos = new Vector2(0, -257),
			MessageRootPos = new Vector2(0, 17),
			MessageSize = new Vector2(1100, 400f)
		},
		// S_PLUS(ResizeType.S_PLUS)
		new PartsSizeData()
		{
			BackGroundSize = new Vector2(884, 424),
			TitleRootPos = new Vector2(0, 145),
			TitleBackgroundWidth = 826f,
			ButtonRootPos = new Vector2(0, -103),
			MessageRootPos = new Vector2(0, 0),
			MessageSize = new Vector2(700f, 160f)
		}
	};

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
	}

	/// <summary>
	/// リサイズ
	/// </summary>
	public void Resize(ResizeType resizeType)
	{
		if (resizeType == ResizeType.Manual)
		{
			m_BaseDebug.LogWarningFormat(this.name + "のダイアログは手動調整です、自動でリサイズ出来ません");
			return;
		}

		// The row is picked by the enum value, e.g. ResizeType.M is 2 and gives the row with
		// background 1072 x 656. Only non-Manual types reach this line, so the null row at index 0
		// is never read here.
		PartsSizeData partsSizeData = m_PartsSizeDataList[(int)resizeType];

		if (m_Background != null)
		{
			m_Background.sizeDelta = partsSizeData.BackGroundSize;
		}
		if (m_DialogTitleRoot != null)
		{
			// The S row has a zero title position and width; the title root is hidden instead of
			// being resized.
			if (resizeType == ResizeType.S)
			{
				m_DialogTitleRoot.gameObject.SetActive(false);
			}
			else
			{
				m_DialogTitleRoot.gameObject.SetActive(true);
				// When both vertical anchors sit at the top edge (y at least 1), the title is
				// already placed relative to the top, so the table's Y position is not applied.
				if (m_DialogTitleRoot.anchorMin.y >= 1.0f && m_DialogTitleRoot.anchorMax.y >= 1.0f)// 上端アンカーの場合は調整しない
				{
					// 処理なし
				}
				else
				{
					m_DialogTitleRoot.anchoredPosition = partsSizeData.TitleRootPos;
				}

				if (m_DialogTitleBackground != null)
				{
					// Only the width is replaced; the background's height from the scene is kept.
					Vector2 sizeDelta = m_DialogTitleBackground.sizeDelta;
					sizeDelta.x = partsSizeData.TitleBackgroundWidth;
					m_DialogTitleBackground.sizeDelta = sizeDelta;
				}
				if (m_DialogTitleText != null)
				{
					// These title text values are the same for every layout that shows a title.
					m_DialogTitleText.fontSize = 52;
					m_DialogTitleText.rectTransform.anchoredPosition = new Vector2(0f, 3f);
				}
			}
		}
		if (m_ButtonRoot != null)
		{
			// The button row is pinned to the center with a center pivot, so ButtonRootPos is an
			// offset from the dialog's center, e.g. -103 for S.
			m_ButtonRoot.anchorMin = new Vector2(0.5f, 0.5f);
			m_ButtonRoot.anchorMax = new Vector2(0.5f, 0.5f);
			m_ButtonRoot.pivot = new Vector2(0.5f, 0.5f);
			m_ButtonRoot.anchoredPosition = partsSizeData.ButtonRootPos;
		}
		if (m_MessageRoot != null)
		{
			m_MessageRoot.anchoredPosition = partsSizeData.MessageRootPos;
		}
		if (m_Message != null)
		{
			m_Message.sizeDelta = partsSizeData.MessageSize;
		}
	}
}
