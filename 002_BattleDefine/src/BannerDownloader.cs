/*
 * Loads a banner image as a Sprite, trying a locally saved copy first and the server second, then
 * reports once through the callback with the sprite, the caller's id and an error text. Each
 * asynchronous step signals completion by setting a captured local flag, and the coroutine checks
 * that flag once per frame. Server downloads go through the shared SA.m_ServerResourceManager
 * queue. A download that decodes and is accepted is written to the save directory under the same
 * file name, so later calls can take the local path.
 */
using UnityEngine;    // MonoBehaviour Vector2
using System.Collections;    // IEnumerator
using System.Collections.Generic;    // List<>
using System;
using UnityEngine.UI;
using System.IO;

//バナー専用ダウンローダー
public class BannerDownloader
{
	/// <summary>
	/// バナーをダウンロードし、スプライトとして返却する。
	/// </summary>
	public IEnumerator DownloadBanner(string id,string url, string saveImageDirectoryPath, Action<Sprite,string, string> loadEndCallback)
	{
		//エラー文字列
		string errorString = string.Empty;
		Sprite loadedSprite = null;

		// An empty or null url ends at once with a null sprite and empty error text, without
		// touching disk or network.
		if( StringExtension.IsNullOrNullStringOrEmpty( url ) )
		{
			loadEndCallback( null, id, string.Empty );
			yield break;
		}

		// The same derived file name is used both to look up the local copy and to save the
		// download.
		string fileName = OutGameUtility.GetFileName( url );

		bool isLocalLoadEnd = false;
		bool isLocalLoadSuccess = false;
		ResourceUtil.LoadServerAssetImage(url, fileName, saveImageDirectoryPath, texture =>
		{
			if ( null != texture )
			{
				Sprite sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				loadedSprite = sprite;

				isLocalLoadSuccess = true;
			}

			isLocalLoadEnd = true;
		});


		// Yielding any non-null value waits one frame, so this loop holds the coroutine until the
		// local-load callback sets the flag.
		while( !isLocalLoadEnd )
		{
			yield return true;
		}

		if( !isLocalLoadSuccess )
		{
			ServerResourceManager.ErrorType resultErrorType = ServerResourceManager.ErrorType.None;
			bool isServerLoadEnd = false;

			byte[] bytes = null;

			//サーバーからバナーをダウンロード
			Action<WWW, ServerResourceManager.ErrorType> callback =
			( WWW www, ServerResourceManager.ErrorType errorType ) =>
			{
				// Kept so the save step below runs only for error-free downloads; on an error the
				// url itself becomes the error text handed to the caller.
				resultErrorType = errorType;

				if(errorType != ServerResourceManager.ErrorType.None )
				{
					errorString = url;
				}else if( null != www.bytes )
				{
					// The raw downloaded bytes are what gets saved; the PNG re-encode below is
					// used only for the size check.
					bytes = www.bytes;

					Texture2D texture = OutGameUtility.GetTexture2DPlaneForWebImage( www.bytes );
					byte[] pngBytes = texture.EncodeToPNG();
					// A decoded image becomes the sprite only when its PNG byte length differs
					// from that of OutGameConst.questionMarkPNG; on equal length the sprite stays
					// null, which also skips the save.
					if (pngBytes.Length != OutGameConst.questionMarkPNG.Length )
					{
						Sprite sprite = Sprite.Create( texture, new Rect( 0.0f, 0.0f, texture.width, texture.height ), new Vector2( 0.5f, 0.5f ) );
						loadedSprite = sprite;	// ?スプライトは含まない
					}
				}

				isServerLoadEnd = true;
			};

			SA.m_ServerResourceManager.DownloadResourceAsync( url, callback );

			while( !isServerLoadEnd )
			{
				yield return true;
			}

			//◆ 画像をローカルに保存する

			bool isWriteLocalEnd = true;
			// isWriteLocalEnd starts true, so the wait is skipped when nothing is written. For
			// example, a download with no error that fails the length check saves nothing and
			// reports a null sprite with empty error text.
			if( ( ServerResourceManager.ErrorType.None == resultErrorType ) && null != loadedSprite )
			{
				isWriteLocalEnd = false;
				WriteByteAsync( fileName, bytes, saveImageDirectoryPath, () =>
				{
					isWriteLocalEnd = true;
				} );
			}

			while( !isWriteLocalEnd )
			{
				yield return true;
			}
		}

		// Every path with a non-empty url reaches this call once, with the local sprite, the
		// server sprite, or null.
		loadEndCallback( loadedSprite, id, errorString );

		yield return null;
	}

	/// <summary>
	/// データをファイルへ非同期出力
	/// </summary>
	/// <param name="sFileName">書き出すファイル名</param>
	/// <param name="bBytes">書き出すデータ</param>
	private void WriteByteAsync( string sFileName, byte[] bBytes, string directoryPass, Action writeEndCallback )
	{
		//書きだすファイル名
		string path = System.IO.Path.Combine( directoryPass, sFileName );

		// The parent directory of the combined path is created if LocalFileManager reports it
		// missing, then the write is handed off with the completion callback.
		string dir = System.IO.Path.GetDirectoryName( path );
		if( !LocalFileManager.DirectoryExists( dir ) )
		{
			LocalFileManager.DirectoryMake( dir );
		}
		//ファイル書き込み
		LocalFileManager.WriteByteAsyncSafeMultiple( path, bBytes, writeEndCallback );
	}
}
