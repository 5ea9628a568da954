/*
 * Wraps Unity's Social API for sign-in and achievements. SignInGpgs does nothing until
 * ActivateGpgs has run, and it allows only one attempt at a time: m_IsBusy stays set until the
 * Authenticate callback fires. That callback also records whether the next launch should skip
 * automatic sign-in, so callers poll IsBusy and then read IsAuthenticated.
 */
using UnityEngine;

/// <summary>
/// Google Play ゲームサービス (ログインと実績). Social API を通す.
/// ログインに失敗したら次回からは自動ログインしない.
/// </summary>
public static class KGpgsUtil
{
	private static bool m_IsActive = false;
	private static bool m_IsBusy = false;

	public static void ActivateGpgs()
	{
		m_IsActive = true;
	}

	/// <summary>自動ログインをしない設定か.</summary>
	public static bool IsAutologinSkip()
	{
		return PlayerPrefsEx.GetInt(OutGameConst.key_GpgsIsAutologinSkip, 0) != 0;
	}

	/// <summary>ログインを始める. 始められたら true, 結果は IsBusy が false になってから IsAuthenticated で見る.</summary>
	public static bool SignInGpgs()
	{
		if (!m_IsActive || m_IsBusy)
		{
			return false;
		}
		m_IsBusy = true;
		Social.localUser.Authenticate((bool success) =>
		{
			m_IsBusy = false;
			// A failed attempt stores 1, which makes IsAutologinSkip return true; a success stores
			// 0 and clears it.
			PlayerPrefsEx.SetInt(OutGameConst.key_GpgsIsAutologinSkip, success ? 0 : 1);
			PlayerPrefsEx.Save();
		});
		return true;
	}

	public static bool IsBusy()
	{
		return m_IsBusy;
	}

	public static bool IsAuthenticated()
	{
		return Social.localUser.authenticated;
	}

	public static void ShowAchievementsUI()
	{
		if (IsAuthenticated())
		{
			Social.ShowAchievementsUI();
		}
	}

	public static void UnlockAchievement(string achievementId)
	{
		if (IsAuthenticated())
		{
			Social.ReportProgress(achievementId, 100.0, (bool success) => { });
		}
	}
}
