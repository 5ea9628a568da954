/*
 * Drives Adx2Manager from a test scene. Start initializes it and queues async loads of three
 * internal cue sheets, one per category. Once initialization has succeeded, Update writes each
 * category's playing state, the installer's progress and the loading flag into UI texts every
 * frame. The install button repeats the installer until its finish callback fires, retrying after
 * errors, then queues external sheets for the same three categories. The other handlers send play
 * requests through an Adx2Player and send stop and volume requests straight to the manager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// ADX2の動作テスト
/// </summary>
public class Adx2ManagerTest : MonoBehaviour
{
	#region フィールド

	//ADXのインストール管理クラス

	[SerializeField]
	private Adx2Installer m_Adx2Installer;

	//サウンドプレイヤー
	[SerializeField]
	private Adx2Player m_SoundPlayer;

	[SerializeField]
	private Text m_InstallProgressText;

	[SerializeField]
	private Text m_IsPlayingSeText;

	[SerializeField]
	private Text m_IsPlayingBgmText;

	[SerializeField]
	private Text m_IsPlayingVoiceText;

	[SerializeField]
	private Text m_LoadingText;

	#endregion
	
	#region メソッド

	// Use this for initialization
	IEnumerator Start()
	{
		{
			//内部データを読み込む
			SA.m_Adx2Manager.Initialize("kendama.acf");

			// Only the BGM sheet comes with an awb; the SE and voice sheets pass null.
			SA.m_Adx2Manager.LoadSoundDataAsync(Adx2Const.CATEGORY.SE, "internal_se", "internal_se.acb", null, true);
			SA.m_Adx2Manager.LoadSoundDataAsync(Adx2Const.CATEGORY.BGM, "internal_bgm", "internal_bgm.acb", "internal_bgm.awb", true);
			SA.m_Adx2Manager.LoadSoundDataAsync(Adx2Const.CATEGORY.VOICE, "internal_voice", "internal_voice.acb", null, true);
		}
		yield break;
	}

	// Update is called once per frame
	void Update()
	{
		if(SA.m_Adx2Manager.IsInitialized)
		{
			m_IsPlayingSeText.text = SA.m_Adx2Manager.IsPlaying(Adx2Const.CATEGORY.SE).ToString();
			m_IsPlayingBgmText.text = SA.m_Adx2Manager.IsPlaying(Adx2Const.CATEGORY.BGM).ToString();
			m_IsPlayingVoiceText.text = SA.m_Adx2Manager.IsPlaying(Adx2Const.CATEGORY.VOICE).ToString();
			// The progress value is scaled by 100 and shown with two decimals, so 0.5 displays as
			// "Install 50.00%".
			m_InstallProgressText.text = "Install " + (m_Adx2Installer.GetProgress() * 100.0f).ToString("F2") + "%";
			m_LoadingText.text = "Loading " + SA.m_Adx2Manager.IsLoading;
		}
	}

	/// <summary>
	/// インストールボタンが押された
	/// </summary>
	public void OnClickInstallButton()
	{
		StartCoroutine(CoInstall());
	}
	
	/// <summary>
	/// インストール
	/// </summary>
	private IEnumerator CoInstall()
	{
		bool installFinished = false;
		
		// Each pass runs the installer coroutine to its end; an error calls Retry and leads to
		// another pass, until the finish callback sets the flag.
		while(installFinished == false)
		{
			yield return StartCoroutine(m_Adx2Installer.CoExecuteTest("http://data.example/asset/4cee1af59e31e678f5c5d9a0a2392dfc1786c372/",

			//エラーが起こった場合
			(errorDetail) =>
			{
				//リトライ
				m_Adx2Installer.Retry();
			},

			//インストール完了
			() =>
			{
				//フラグを立てる
				installFinished = true;
			}));
		}

		SA.m_Adx2Manager.LoadSoundDataAsync(Adx2Const.CATEGORY.SE, "external_se_common", "external_se_common.acb", null, false);
		SA.m_Adx2Manager.LoadSoundDataAsync(Adx2Const.CATEGORY.BGM, "external_bgm", "external_bgm.acb", "external_bgm.awb", false);
		// The voice name includes a subfolder, which is appended to the external root as is.
		SA.m_Adx2Manager.LoadSoundDataAsync(Adx2Const.CATEGORY.VOICE, "external_voice", "Battle/battle_chara_voice1.acb", null, false);

	}

	/// <summary>
	/// クリアボタンが押された
	/// </summary>
	public void OnClickClearData()
	{
		SA.m_Adx2Manager.ClearLocalData();
	}

	/// <summary>
	/// SE再生
	/// </summary>
	public void OnClickPlaySeButton(string cueName)
	{
		// Playing goes through the player, which also applies the loop setting and records the
		// last sound name.
		m_SoundPlayer.PlayNormal(Adx2Const.CATEGORY.SE, cueName, 1.0f);
	}

	/// <summary>
	/// SE停止
	/// </summary>
	public void OnClickStopSeButton(string cueName)
	{
		SA.m_Adx2Manager.Stop(Adx2Const.CATEGORY.SE, cueName);
	}

	/// <summary>
	/// SE全部停止
	/// </summary>
	public void OnClickStopAllSeButton()
	{
		SA.m_Adx2Manager.Stop(Adx2Const.CATEGORY.SE);
	}

	/// <summary>
	/// SEボリューム設定
	/// </summary>
	public void OnClickSetSeVolumeButton(float volume)
	{
		// The volume is a rate in which 1 means 100%.
		SA.m_Adx2Manager.SetCategoryVolume(Adx2Const.CATEGORY.SE, volume);
	}




	/// <summary>
	/// BGM再生
	/// </summary>
	public void OnClickPlayBgmButton(string cueName)
	{
		m_SoundPlayer.PlayNormal(Adx2Const.CATEGORY.BGM, cueName, 1.0f);
	}

	/// <summary>
	/// BGM停止
	/// </summary>
	public void OnClickStopBgmButton(string cueName)
	{
		SA.m_Adx2Manager.Stop(Adx2Const.CATEGORY.BGM, cueName);
	}

	/// <summary>
	/// BGM全部停止
	/// </summary>
	public void OnClickStopAllBgmButton()
	{
		SA.m_Adx2Manager.Stop(Adx2Const.CATEGORY.BGM);
	}

	/// <summary>
	/// BGMボリューム設定
	/// </summary>
	public void OnClickSetBgmVolumeButton(float volume)
	{
		SA.m_Adx2Manager.SetCategoryVolume(Adx2Const.CATEGORY.BGM, volume);
	}

	
	
	


	/// <summary>
	/// voice再生
	/// </summary>
	public void OnClickPlayVoiceButton(string cueName)
	{
		m_SoundPlayer.PlayNormal(Adx2Const.CATEGORY.VOICE, cueName, 1.0f);
	}

	/// <summary>
	/// voice停止
	/// </summary>
	public void OnClickStopVoiceButton(string cueName)
	{
		SA.m_Adx2Manager.Stop(Adx2Const.CATEGORY.VOICE, cueName);
	}

	/// <summary>
	/// voice全部停止
	/// </summary>
	public void OnClickStopAllVoiceButton()
	{
		SA.m_Adx2Manager.Stop(Adx2Const.CATEGORY.VOICE);
	}
	
	/// <summary>
	/// voiceボリューム設定
	/// </summary>
	public void OnClickSetVoiceVolumeButton(float volume)
	{
		SA.m_Adx2Manager.SetCategoryVolume(Adx2Const.CATEGORY.VOICE, volume);
	}

	#endregion

}
