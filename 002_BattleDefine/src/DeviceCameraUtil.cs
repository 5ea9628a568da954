using UnityEngine;

/// <summary>
/// 端末のカメラの許可と, 撮影・保存のエラーの受け渡し.
/// </summary>
public static class DeviceCameraUtil
{
	/// <summary>直近の撮影・保存で起きたエラー. 無ければ空.</summary>
	public static string m_ErrorLog = string.Empty;

	/// <summary>端末にカメラがあるか.</summary>
	public static bool HasDeviceCamera
	{
		get { return WebCamTexture.devices.Length > 0; }
	}

	/// <summary>カメラの使用が許可されているか.</summary>
	public static bool IsCameraPermitted()
	{
		return Application.HasUserAuthorization(UserAuthorization.WebCam);
	}

	/// <summary>
	/// カメラの使用許可を求める. 求めたら true (アプリへの復帰を待つ).
	/// </summary>
	public static bool RequestCameraPermission()
	{
		Application.RequestUserAuthorization(UserAuthorization.WebCam);
		return true;
	}

	/// <summary>撮った画像をギャラリー (カメラロール) に保存してよいか.</summary>
	public static bool IsCameraRollPermitted()
	{
		return UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE);
	}

	/// <summary>画面を撮ってギャラリーに保存する. 失敗は m_ErrorLog に入る.</summary>
	public static void TakeScreenshot()
	{
		AndroidDeviceCamera.TakeScreenshot();
	}

	public static void SetErrorLog(string errorLog)
	{
		m_ErrorLog = errorLog;
	}
}
