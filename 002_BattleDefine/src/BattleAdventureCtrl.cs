/*
 * Runs an adventure scenario during battle. Play stores the scenario and BGM settings in SVO,
 * loads the adventure scene additively and starts it once loading finishes, and only then does
 * IsStarted turn true. Overlay mode skips the battle fade and wipe.
 */
using UnityEngine;
using System.Collections;

public class BattleAdventureCtrl : MonoBehaviour {

	private SQ_AdventureCtrl m_SqAdventureCtrl = null;
	private bool m_IsStarted = false;
	public bool IsStarted {
		get{
			return m_IsStarted;
		}
	}
	private bool m_IsOverlay = false;
	/// <summary>
	/// Cached 0.666-second wait given to the asset unload in CoLoadAdv before the scene load.
	/// </summary>
	private WaitForSeconds m_WaitUnloadUnusedAssets = new WaitForSeconds(666.0f / 1000.0f);

	/// <summary>
	/// アドベンチャ―開始
	/// </summary>
	public void Play(string scenarioName, string bgmID, bool isOverlay = false)
	{
		// Normal speed keeps the WaitForSeconds steps below from being stretched by a changed
		// battle speed.
		Time.timeScale = 1f;

		m_IsStarted = false;
		m_IsOverlay = isOverlay;

		// バトルマネージャからの呼び出しの場合
		if (null != BattleUI.Instance && !isOverlay)
		{
			BattleUI.Instance.Fade(false, 0f, false, true);
		}

		// スクリプト解析済み情報の初期化
		SVO._AdventureScriptParsed = null;

		SVO._AdventureIsReady = true;
		
		// キャラへの置き換えなし
		SVO._AdventureCharaID = string.Empty;
		SVO._AdventureScenarioID = scenarioName;
		
		SVO._AdventureCallCsRead = false;
		SVO._AdventureRestorerStageBgmID = bgmID;

		StartCoroutine(CoLoadAdv(isOverlay));
	}

	/*-------------------------------------------------------------------------------------------
		読み込み処理
	-------------------------------------------------------------------------------------------*/
	private IEnumerator CoLoadAdv(bool isOverlay)
	{
		// メモリ破棄
		MemUtil.CollectAsset();
		yield return m_WaitUnloadUnusedAssets;
		
		// If no SQ_AdventureCtrl instance exists after the load, nothing further starts and
		// IsStarted stays false.
		SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.ADVENTURE, () => {
			m_SqAdventureCtrl = SQ_AdventureCtrl.Instance;
			if (null != m_SqAdventureCtrl)
			{
				if (null != BattleUI.Instance)
				{
					m_SqAdventureCtrl.SetCanvasPlaneDistance(BattleUI.Instance.GetCanvasPlaneDistance());
				}

				// GoToNext はコールしない
				m_SqAdventureCtrl.Run(false, true, isOverlay);
				StartCoroutine(CoPrepare());
			}
		});
	}

	private System.Collections.IEnumerator CoPrepare()
	{
		BattleUI.Instance.Fade (false, 0, false, true);

		// Polls every 0.1 seconds until the adventure reports its load finished.
		while (!m_SqAdventureCtrl.IsLoadFinish())
		{
            m_BaseDebug.Log(".");
			yield return new WaitForSeconds(0.1f);
		}

		if (!m_IsOverlay)
		{
			SA.m_CommonCanvasCtrl.Fade2DOut();
			BattleUI.Instance.PlayWipeAnimation(SQ_BattleCtrl.Instance.OpenWipeType, false);
		}

		yield return new WaitForSeconds(1.0f);

		// After a further one-second pause the adventure starts and IsStarted flips to true.
		m_SqAdventureCtrl.StartAdv(true);
		m_IsStarted = true;
		yield break;
	}

	/// <summary>
	/// アドベンチャー終了判定
	/// </summary>
	/// <returns></returns>
	public bool IsFinished()
	{
		if(null != m_SqAdventureCtrl && m_SqAdventureCtrl.IsFinish())
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 解放
	/// </summary>
	public void Release()
	{
		if (m_SqAdventureCtrl != null)
		{
			// Runs only when a controller was obtained, so a second Release call does nothing.
			Destroy(m_SqAdventureCtrl.gameObject);
			m_SqAdventureCtrl = null;

			SA.m_SQManager.Unload(SQManager.SQ.ADVENTURE);
		}
	}

    // NOTE : アドベンチャ―用デバッグ
    private BaseDebug m_BaseDebug = new BaseDebug();
}
