/*
 * Loads an event's normal and boss backgrounds from the server one after the other and switches
 * which one is shown. LoadBGImage clears the ready flag and starts the coroutine; callers poll
 * IsReady and then read ErrorUrlList. Init resets the flag and the error list and shows the normal
 * background.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベントクエスト画面の背景（通常の背景とボスの背景）
/// 背景画像はサーバーからダウンロードする。読み込めなかったURLはErrorUrlListに残る。
/// </summary>
public class QuestEventBGCtrl : BaseUI
{
	private const string BG_IMAGE_PATH		= "Server_Asset/Event/BG";
	private const string BOSS_IMAGE_PATH	= "Server_Asset/Event/Boss";

	[SerializeField] private Image	m_BGImage = null;		// 通常の背景
	[SerializeField] private Image	m_BossBGImage = null;	// ボスの背景
	[SerializeField] private Sprite	m_NonSprite = null;		// 読み込めなかった時の背景

	private List<string>	m_ErrorUrlList = new List<string>();
	/// <summary>
	/// Starts true, so IsReady reports done before any load has been started.
	/// </summary>
	private bool			m_IsReady = true;

	/// <summary>読み込めなかったURL</summary>
	public List<string> ErrorUrlList { get { return m_ErrorUrlList; } }

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		m_ErrorUrlList.Clear();
		m_IsReady = true;
		SetActiveBG(false);
	}

	/// <summary>
	/// 背景画像の読み込みが終わったか
	/// </summary>
	public bool IsReady()
	{
		return m_IsReady;
	}

	/// <summary>
	/// ボスの背景にするか
	/// </summary>
	public void SetActiveBG(bool a_IsBoss)
	{
		m_BGImage.gameObject.SetActive(!a_IsBoss);
		m_BossBGImage.gameObject.SetActive(a_IsBoss);
	}

	/// <summary>
	/// イベントの背景画像を読み込む
	/// </summary>
	/// <param name="a_EventType">イベント種別</param>
	/// <param name="a_EventId">イベントID（画像の保存名）</param>
	/// <param name="a_BGImageUrl">背景画像</param>
	/// <param name="a_BossImageUrl">ボスの背景画像</param>
	/// <param name="a_DataUpdateTime">イベントの更新日時</param>
	/// <param name="a_BGUpdateTime">背景画像の更新日時</param>
	public void LoadBGImage(string a_EventType, string a_EventId, string a_BGImageUrl, string a_BossImageUrl, long a_DataUpdateTime, long a_BGUpdateTime)
	{
		// Errors accumulate across loads until Init clears them.
		m_IsReady = false;
		StartCoroutine(CoLoadBGImage(a_EventId, a_BGImageUrl, a_BossImageUrl));
	}

	private IEnumerator CoLoadBGImage(string a_EventId, string a_BGImageUrl, string a_BossImageUrl)
	{
		// The boss download starts only after this one finishes, so IsReady stays false through
		// both.
		yield return StartCoroutine(SA.m_ServerResourceManager.DownloadBanner(a_EventId, SVO.m_SakashoAssetBaseUrl + a_BGImageUrl, BG_IMAGE_PATH,
			(sprite, id, errorString) => { SetSprite(m_BGImage, sprite, errorString); }));

		// Events without a boss image keep whatever sprite the boss Image already had.
		if (!string.IsNullOrEmpty(a_BossImageUrl))
		{
			yield return StartCoroutine(SA.m_ServerResourceManager.DownloadBanner(a_EventId, SVO.m_SakashoAssetBaseUrl + a_BossImageUrl, BOSS_IMAGE_PATH,
				(sprite, id, errorString) => { SetSprite(m_BossBGImage, sprite, errorString); }));
		}

		m_IsReady = true;
	}

	private void SetSprite(Image a_Image, Sprite a_Sprite, string a_ErrorString)
	{
		// A failed download still gets the placeholder sprite, and its error string is collected
		// for the caller.
		a_Image.sprite = (a_Sprite != null) ? a_Sprite : m_NonSprite;
		if (!string.IsNullOrEmpty(a_ErrorString))
		{
			m_ErrorUrlList.Add(a_ErrorString);
		}
	}
}
