using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面ごとのチュートリアル（説明画像をページ送りで見せるウィンドウ）
/// Initで画像を読み込みながら開き、閉じるボタンで閉じる
/// </summary>
public class TutorialScrollCtrl : BaseUI
{
	[SerializeField] private Image			m_PageImage = null;		// 説明画像
	[SerializeField] private ButtonCtrl		m_PrevButton = null;	// 前のページ
	[SerializeField] private ButtonCtrl		m_NextButton = null;	// 次のページ
	[SerializeField] private ButtonCtrl		m_CloseButton = null;	// 閉じる

	private List<Sprite>	m_PageSprites = new List<Sprite>();
	private int				m_LoadCount = 0;
	private int				m_PageIndex = 0;

	/// <summary>
	/// チュートリアルの画像を読み込んで開く
	/// </summary>
	public void Init(List<tutorial_outgame_mast_VO> a_TutorialList)
	{
		gameObject.SetActive(true);
		m_PageSprites.Clear();
		m_LoadCount = 0;
		m_PageIndex = 0;

		for (int i = 0; i < a_TutorialList.Count; i++)
		{
			m_PageSprites.Add(null);
			int index = i;
			ResourceUtil.LoadTutorialImage(a_TutorialList[i].image, (Sprite sprite) =>
			{
				m_PageSprites[index] = sprite;
				m_LoadCount++;
				if (index == m_PageIndex)
				{
					ShowPage();
				}
			});
		}

		m_PrevButton.SetOnPointerClickCallback(() => ChangePage(-1));
		m_NextButton.SetOnPointerClickCallback(() => ChangePage(1));
		m_CloseButton.SetOnPointerClickCallback(OnCloseButton);
		ShowPage();
		Open();
	}

	/// <summary>
	/// 画像を全て読み込んだか
	/// </summary>
	public bool IsLoadCompleted()
	{
		return m_LoadCount >= m_PageSprites.Count;
	}

	/// <summary>
	/// 閉じるリクエスト中か
	/// </summary>
	public bool IsCloseRq()
	{
		return m_CloseRq;
	}

	private void ChangePage(int a_Add)
	{
		int page = Mathf.Clamp(m_PageIndex + a_Add, 0, Mathf.Max(m_PageSprites.Count - 1, 0));
		if (page == m_PageIndex)
		{
			return;
		}
		m_PageIndex = page;
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_PAGE_CHANGE);
		ShowPage();
	}

	private void ShowPage()
	{
		m_PageImage.sprite = (m_PageIndex < m_PageSprites.Count) ? m_PageSprites[m_PageIndex] : null;
		m_PrevButton.gameObject.SetActive(m_PageIndex > 0);
		m_NextButton.gameObject.SetActive(m_PageIndex < m_PageSprites.Count - 1);
		m_CloseButton.gameObject.SetActive(m_PageIndex >= m_PageSprites.Count - 1);
	}

	private void OnCloseButton()
	{
		if (m_CloseRq)
		{
			return;
		}
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
		CloseRq();
	}
}
