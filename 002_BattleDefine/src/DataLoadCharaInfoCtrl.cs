/*
 * Shows one character's profile. Init hides the portrait; each UpdateInfomationByIndex call then
 * uses one index to pick a sprite and a proxy record, fills the name, voice, illustrator and
 * description texts, shifts the kanji name along its line and resets the portrait's position and
 * size.
 */
using UnityEngine;
using UnityEngine.UI;

public class DataLoadCharaInfoCtrl : MonoBehaviour
{
	//利用するスプライト（キャラ）
	[SerializeField] private Sprite[] m_DefaultSprites;
	[SerializeField] private RectTransform m_CharaNameLine;
	[SerializeField] private Text m_CharaKanaNameText;
	[SerializeField] private Text m_CharaKanjiNameText;
	[SerializeField] public Text m_CVText;
	[SerializeField] public Text m_IllustratorText;
	[SerializeField] public Text m_DescText;
	//キャラ設定用の画像
	[SerializeField] private HyphenationJpn m_HyphenationJpn;
	[SerializeField] private Image m_CharaImage;
	[SerializeField] private RectTransform ScalePanel;
	private readonly Vector2 DEFAULT_CHARA_POSITION = new Vector2(110.0f, 35.0f);
	private BaseDebug m_baseDebug = new BaseDebug();

	private void OnDestroy()
	{
		for (int i = 0; i < m_DefaultSprites.Length; i++)
		{
			m_DefaultSprites[i] = null;
		}
		m_CharaImage.sprite = null;
	}

	void Awake()
	{
	}

	public void Init()
	{
		m_CharaImage.gameObject.SetActive(false);

		m_baseDebug.on = true;
	}

	/// <summary>
	/// The index must be valid for both m_DefaultSprites and the proxy's records, because the same
	/// value selects both.
	/// </summary>
	public void UpdateInfomationByIndex(int index)
	{
		//設定の画像を変更
		m_CharaImage.sprite = m_DefaultSprites[index];
		m_CharaImage.gameObject.SetActive(true);

		var _data = internal_chara_info_load_Proxy.GetByIndex(index);

		//キャラの情報を書き込む
		m_CharaKanaNameText.text = _data.chara_kana;
		m_CharaKanjiNameText.text = _data.chara_name;
		m_CVText.text = _data.cv;
		m_IllustratorText.text = _data.illustrator;

		// Stored descriptions contain a literal backslash followed by n, which is turned into a
		// real line break before display.
		string desc = _data.chara_desc.Replace("\\n", "\n");
		m_DescText.text = desc;
		m_HyphenationJpn.GetText(desc);

		//名前の位置調整
		UpdateNamePosition();

		//キャラの位置調整
		m_CharaImage.rectTransform.anchoredPosition = DEFAULT_CHARA_POSITION;
		m_CharaImage.SetNativeSize();
	}

	private void UpdateNamePosition()
	{
		float offset = 36.0f;
		float size = m_CharaNameLine.sizeDelta.x;
		float windth = m_CharaKanjiNameText.fontSize * m_CharaKanjiNameText.text.Length;
		var localPos = m_CharaKanjiNameText.transform.localPosition;
		// Text width is estimated as font size times character count. For example, 4 characters at
		// size 30 give 120; with a line width of 400 and the 36 offset, x = (-400 + 120) * 0.5 +
		// 36 = -104.
		localPos.x = (-size + windth) * 0.5f + offset;
		m_CharaKanjiNameText.transform.localPosition = localPos;
	}
}
