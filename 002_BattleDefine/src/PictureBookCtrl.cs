/*
 * Pages through loading stories. Awake caches each story and its scenario pages, and Start wires
 * the buttons and shows story 0. Switching story fades the text out, rewrites the title, subtitle
 * and page, fades the text back in, and loads the story image through WebImage. m_iCursorArray
 * remembers each story's page, and both stories and pages wrap around.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PictureBookCtrl : MonoBehaviour
{
	[SerializeField] private WebImage m_Image;
	[SerializeField] private ButtonCtrl m_ButtonPrev;
	[SerializeField] private ButtonCtrl m_ButtonNext;
	[SerializeField] private ClickAllCtrl m_MessageWindow;
	[SerializeField] private Text m_Page;
	[SerializeField] private Text m_Text;
	[SerializeField] private Text m_Title;
	[SerializeField] private Text m_SubTitle;
	[SerializeField] private GoNextCtrl m_NextCursor;
	[SerializeField] private Animator m_TextAnimator;

	private int m_iCurrent;
	private int m_iNum;
	private int[] m_iCursorArray;
	private List<load_main_mast_VO> m_loadList;
	private Dictionary<string, List<load_scenario_mast_VO>> m_scenarioDictionary;

	void Awake()
	{
		m_iNum = internal_load_main_Proxy.GetCount();
		Debug.Log("load story num = " + m_iNum);
		m_iCurrent = 0;
		m_iCursorArray = new int[m_iNum];
		m_loadList = new List<load_main_mast_VO>();
		m_scenarioDictionary = new Dictionary<string, List<load_scenario_mast_VO>>();
		for (int i = 0; i < m_iNum; i++)
		{
			var _load = internal_load_main_Proxy.GetByIndex(i);
			m_loadList.Add(_load);
			Debug.Log("story(" + (i + 1) + "):" + _load.id);
			// Story ids are the keys of the scenario lookup, so a duplicate id makes
			// Dictionary.Add throw.
			m_scenarioDictionary.Add(_load.id, internal_load_scenario_Proxy.GetById(_load.id));
		}
	}

	void Start()
	{
		//ボタンに関数をつける
		m_ButtonPrev.SetOnPointerClickCallback(OnPrevious);
		m_ButtonNext.SetOnPointerClickCallback(OnNext);
		m_MessageWindow.SetOnPointerClickCallback(OnNextPage);
		SetupPicture(0);
	}

	public void Activate()
	{
		m_NextCursor.mfOpenRq();
		GetComponent<Animator>().SetTrigger("Open");
		m_TextAnimator.SetTrigger("Open");
		m_Image.Activate();
	}

	private void SetupPicture(int num)
	{
		// Prev appears only after the first story and Next only before the last, even though
		// OnPrevious and OnNext can wrap.
		m_ButtonPrev.gameObject.SetActive(num > 0);
		m_ButtonNext.gameObject.SetActive(num + 1 < m_iNum);

		m_iCurrent = num;
		var _load = m_loadList[num];

		StartCoroutine(CoSetupText(string.Format(internal_text_mast_Proxy.Get_string("DATA_DOWNLOAD_PICTURE_TITLE"), _load.title), _load.character, m_iCursorArray[m_iCurrent]));

		LoadImage(_load.img);
	}

	/// <summary>
	/// テキストが消えてから再設定する
	/// 設定後、テキストを出す
	/// </summary>
	/// <params name="title">つづきものとしてのタイトル</params>
	/// <params name="subtitle">絵本タイトル</params>
	/// <params name="page"></params>
	/// <returns></returns>
	private IEnumerator CoSetupText(string title, string subtitle, int page)
	{
		m_TextAnimator.SetTrigger("Close");
		AnimatorStateInfo info;

		// Waits at least one frame before checking, so the Close trigger has time to take effect
		// before CloseLoop is tested.
		do
		{
			yield return null;
			info = m_TextAnimator.GetCurrentAnimatorStateInfo(0);
		}
		while (!info.IsName("CloseLoop"));

		m_Title.text = title;
		m_SubTitle.text = subtitle.Replace("\\n", "\n");
		SetupPage(page);
		m_TextAnimator.SetTrigger("Open");
	}

	private void SetupPage(int pageNum)
	{
		var _load = m_loadList[m_iCurrent];
		var _scenarioList = m_scenarioDictionary[_load.id];
		// Wraps the page number. For example, with 3 pages a request for page 3 shows page 0 as
		// (1/3). Each story needs at least one scenario page.
		pageNum %= _scenarioList.Count;
		m_iCursorArray[m_iCurrent] = pageNum;
		var _scenario = _scenarioList[pageNum];
		m_Page.text = string.Format("({0}/{1})", pageNum + 1, _scenarioList.Count);
		m_Text.text = _scenario.text.Replace("\\n", "\n");
	}

	private void OnPrevious()
	{
		// Ignores clicks while the image is still loading or fading out, so story changes cannot
		// overlap.
		if (!m_Image.IsReady()) return;
		if (m_Image.IsClosing()) return;
		SA.m_SoundManagerCtrl.PlayCommonSE(9);
		// Adding m_iNum before subtracting keeps the index non-negative: from story 0 of 5 it goes
		// to (0 + 5 - 1) % 5 = 4.
		SetupPicture((m_iCurrent + m_iNum - 1) % m_iNum);
	}

	private void OnNext()
	{
		if (!m_Image.IsReady()) return;
		if (m_Image.IsClosing()) return;
		SA.m_SoundManagerCtrl.PlayCommonSE(9);
		SetupPicture((m_iCurrent + 1) % m_iNum);
	}

	private void OnNextPage()
	{
		SetupPage(m_iCursorArray[m_iCurrent] + 1);
	}

	private void LoadImage(string url)
	{
		// Absolute URLs are used as given; any other value is treated as a path relative to the
		// asset base URL.
		if (url.StartsWith("http://") || url.StartsWith("https://") || url.StartsWith("file://"))
		{
			//含んでる場合何もしない
		}
		else
		{
			url = SVO.m_SakashoAssetBaseUrl + url;
		}

		m_Image.LoadImage(url);
	}
}
