/*
 * Captures the current screen into a texture, saves it to the Android gallery through MediaStore
 * over JNI, and turns the returned content URI into a file path with a native plugin class. It
 * then asks the media scanner to index that file. Failures are appended to the static m_ErrorLog,
 * which TakeScreenshot clears at its start and passes to DeviceCameraUtil at its end when not
 * empty. The Activity is looked up once and cached for the other JNI calls. PlayShutterSound works
 * on its own and shares no state with the capture path.
 */
using System;

using UnityEngine;

/// <summary> このクラスは、プラグイン「Android Device Camera 2.0」で使用しています。 </summary>
public class AndroidDeviceCamera
{
    // MediaStore.Images.Mediaクラス名
    private const string MediaStoreImagesMediaClassLib = "android.provider.MediaStore$Images$Media";

    // BitmapFactoryクラス名
    private const string BitmapFactoryClassLib = "android.graphics.BitmapFactory";

    // MediaScannerConnectionクラス名
    private const string MediaScannerClassLib = "android.media.MediaScannerConnection";

    // UnityPlayerクラス名
    private const string UnityPlayerClassLib = "com.unity3d.player.UnityPlayer";

    // NativeCamerクラス名
    private const string NativeCameraClass = "jp.co.selnevo.nativecamera.NativeCamera";

    // MediaActionSoundクラス名
    private const string MediaActionSoundObjectLib = "android.media.MediaActionSound";

    /// <summary> エラーメッセージを格納する</summary>
    static string m_ErrorLog;

    /// <summary> 現在のActivityを取得します。 </summary>
    static AndroidJavaObject m_CurrentActivity = null;

    /// <summary> 現在のActivityを取得します。 </summary>
    static AndroidJavaObject Activity
    {
        get {
            // The Activity is fetched from UnityPlayer on first access and reused by every later
            // call.
            if (m_CurrentActivity == null) {
				AndroidJavaClass players = new AndroidJavaClass(UnityPlayerClassLib);
                m_CurrentActivity = players.GetStatic<AndroidJavaObject>("currentActivity");
            }
            return m_CurrentActivity;
        }
    }

    /// <summary> アプリの画面をキャプチャします。 </summary>
    public static void TakeScreenshot() {
        m_ErrorLog = string.Empty;

        // キャプチャします
        Int32 _WIDTH = Screen.width;
        Int32 _HEIGHT = Screen.height;

		// The texture matches the screen size in pixels, has no alpha channel (RGB24) and no
		// mipmaps.
		Texture2D _SrcTexture = new Texture2D(_WIDTH, _HEIGHT, TextureFormat.RGB24, false);
        // ReadPixels copies from the currently active render target, so the result depends on when
        // the caller invokes this method.
        _SrcTexture.ReadPixels(new Rect(0, 0, _WIDTH, _HEIGHT), 0, 0);
        _SrcTexture.Apply();
		
        var _NowDateTime = DateTime.Now;
		// The title is the current time formatted as twelve digits, yyMMddhhmmss, and no
		// description is passed.
		string _ResultStr = SaveImageToGallery(_SrcTexture, _NowDateTime.ToString("yyMMddhhmmss"), null);
        // insertImage gives null when the save fails; on null the method returns before ScanMedia,
        // Destroy and the error hand-off below, so the message stays in m_ErrorLog until the next
        // call clears it.
        if (_ResultStr == null) {
            m_ErrorLog += "SaveImageToGalleryに失敗しました。";
            return;
        }

        // URIからpathを獲得する
        AndroidJavaClass NativeCamera = new AndroidJavaClass(NativeCameraClass);
        // The plugin maps the content URI string returned by MediaStore to a file system path,
        // which the scanner needs.
        var path = NativeCamera.CallStatic<string>("GetRealPathFromURI", _ResultStr);

        // スキャンする
        ScanMedia(path);

        // 作ったTexture2Dを削除する
        UnityEngine.Object.Destroy(_SrcTexture);
		
        // Messages collected by any step above are forwarded once, after the texture has been
        // destroyed.
        if (!m_ErrorLog.IsNullOrNullStringOrEmpty()) {
            DeviceCameraUtil.SetErrorLog(m_ErrorLog);
        }
    }

    /// <summary>
    /// Textre2Dを、スマホのギャラリーに保存します。
    /// Texture2D texture2d = new Texture2D(640, 960, TextureFormat.RGB24, false);
    /// </summary>
    /// <param name = "texture2D">ギャラリーに保存するTexture2D。</param>
    /// <param name = "title">保存したときに表示されるタイトル。</param>
    /// <param name = "description">保存したときに表示される説明。</param>
    /// <returns>保存したメディアへのアドレスが返ってきます。</returns>
	private static string SaveImageToGallery(Texture2D texture2D, string title, string description) {
		// The using blocks release the Java class and ContentResolver references after the return
		// value is read.
		using (AndroidJavaClass MediaStoreImagesMedia = new AndroidJavaClass(MediaStoreImagesMediaClassLib)) {
			using (AndroidJavaObject ContentResolver = Activity.Call<AndroidJavaObject>("getContentResolver")) {
				var bmp = Texture2DToAndroidBitmap(texture2D);
                // A null bitmap only adds a message; the insert below still runs and passes the
                // null bitmap on.
                if (bmp == null) {
                    m_ErrorLog += "Texture2DToAndroidBitmapに失敗しました。";
                }

				//android.provider.MediaStore.Images.Media.insertImage (ContentResolver cr, Bitmap source, String title, String description);
				var _retVal = MediaStoreImagesMedia.CallStatic<string>("insertImage", ContentResolver, bmp, title, description);
				// Holds the content URI string of the saved image, or null if the insert failed.
				return _retVal;
			}
		}
	}

	// Texture2DからAndroidBitmapへ変換する
	private static AndroidJavaObject Texture2DToAndroidBitmap(Texture2D texture2D) 
	{
		// The pixels go through JPEG bytes at quality 100 because BitmapFactory.decodeByteArray
		// builds a Bitmap from compressed image data, not raw pixels.
		byte[] encoded = texture2D.EncodeToJPG(100);

		// android.graphics.BitmapFactoryクラスのdecodeByteArray(byte配列、オフセット、長さ)メソッドをコールして、戻り値のBitmapオブジェクトを返す
		using (AndroidJavaClass BitmapFactory = new AndroidJavaClass(BitmapFactoryClassLib)) {
			return BitmapFactory.CallStatic<AndroidJavaObject>("decodeByteArray", encoded, 0, encoded.Length);
		}
	}

    /// <summary> シャッター音を再生する(ロリポップ以降のデバイスのみ成功する)。 </summary>
    public static void PlayShutterSound() {
        // new android.media.MediaActionSound();
        using (AndroidJavaObject MediaActionSound = new AndroidJavaObject(MediaActionSoundObjectLib)) {
            // SHUTTER_CLICK is read from the instance and passed to play; the using block then
            // releases the Java reference.
            MediaActionSound.Call("play", MediaActionSound.GetStatic<int>("SHUTTER_CLICK"));
        }
    }

    // スキャンする
	private static void ScanMedia(string path) {
	    // Exceptions from the JNI calls are caught here and become messages, so TakeScreenshot
	    // continues.
	    try
	    {
			// scanFile gets the application context, a one-element path array, and null for MIME
			// types and the completion callback.
			using (AndroidJavaObject _Context = Activity.Call<AndroidJavaObject>("getApplicationContext")) {
				using (AndroidJavaClass _Scanner = new AndroidJavaClass(MediaScannerClassLib)) {
					_Scanner.CallStatic("scanFile", _Context, new string[] { path }, null, null);
                    // The activity indicator is stopped as soon as the scan has been requested;
                    // this code never started it.
                    Handheld.StopActivityIndicator();
	            }
	        }
        }
        catch (Exception e)
        {
            // The full exception text is appended after the short message so the log keeps the
            // Java-side cause.
            m_ErrorLog += "ScanMediaに失敗しました。";
            m_ErrorLog += e.ToString();
        }
	}
}
