/*
 * Loads ADX2 cue sheets from two roots, then plays, stops and unloads them by category. Initialize
 * must succeed first: it registers the ACF and fixes the internal path, relative to streaming
 * assets, and the external path, and most public methods refuse to work before it. A load runs as
 * a coroutine that may install missing external files, then either gives the library a path or
 * reads the ACB bytes with WWW and registers them from memory. Each result is stored in a
 * per-category dictionary by key name, while m_LoadAsyncCounter counts loads in flight and backs
 * IsLoading. Play searches a category's sheets for the cue and hands off to PlayFast, which
 * records the playback so Stop and IsPlaying can act on it later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// ADX2マネージャ
/// </summary>
/// <remarks>
/// 管理対象のリソース(acb, awb)はAndroidフォルダに置かれているもの。
/// </remarks>
public class Adx2Manager : MonoBehaviour
{
	#region プロパティ

	/// <summary>
	/// 初期化成功しているか？
	/// </summary>
	public bool IsInitialized { get { return m_Initialized; } }

	/// <summary>
	/// データロード中か？
	/// </summary>
	public bool IsLoading { get { return m_LoadAsyncCounter > 0; } }

	#endregion

	#region メソッド

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="acfFileName">acfファイル名(パスは含まない)</param>
	/// <returns>成功しているか?</returns>
	public bool Initialize(string acfFileName)
	{
		//CriWare初期化チェック
		if(!CriWareInitializer.IsInitialized())
		{
			// Returns without setting m_Initialized, so a later call can try again once the
			// CriWare initializer has run.
			m_BaseDebug.LogError("<Adx2Manager> ADX2初期化前に呼ぶことは出来ません");
			return false;
		}
		
		//二重初期化の場合
		if(m_Initialized)
		{
			// A second call keeps the existing paths and ACF registration and still reports
			// success.
			m_BaseDebug.LogWarning("<Adx2Manager> 二重初期化です");
			return true;
		}

		// Internal acb and awb names are later prefixed with this folder, and the result stays
		// relative to the streaming assets root.
		m_InternalSoundDataPath = "Android/";

		// In local asset mode the external root is the install path; in other modes it is a folder
		// beside the project's Assets folder.
		if(SA.m_AssetBundleManager.LoadMode == AssetBundleManager.enLoadMode.LOCAL_ASSET)
		{
			m_ExternalSoundDataPath = Adx2Const.GetLocalInstallPath();
			
			//最後が/で終わっていなかったら付ける
			if(!m_ExternalSoundDataPath.EndsWith("/"))
			{
				// A trailing slash is needed because file names are later appended by plain
				// concatenation, for example the root plus "a.acb".
				m_ExternalSoundDataPath += "/";
			}
		}
		else
		{
			// Example: with dataPath "/proj/Assets", the result is "/proj/" plus
			// EXTERNAL_SOUND_ASSET_PATH plus "/Android/". Replace changes every "/Assets" in the
			// string, not only the last one.
			m_ExternalSoundDataPath = Application.dataPath.Replace("/Assets", "/" + Adx2Const.EXTERNAL_SOUND_ASSET_PATH) + "/Android/";
		}

		//acfファイルはStreamingAssetsフォルダに置いてあるもの
		string fileFullPath = Path.Combine(CriWare.streamingAssetsPath, m_InternalSoundDataPath) + acfFileName;
		// The ACF is always read from streaming assets, whichever root the load mode chose for
		// external data.
		CriAtomEx.RegisterAcf(null, fileFullPath);
		
		// The flag is set only after the ACF has been registered.
		m_Initialized = true;

		return true;
	}

	/// <summary>
	/// 指定のサウンドデータをロード(StreamingAssetsに置いているもの用)
	/// </summary>
	/// <param name="category">登録するカテゴリ</param>
	/// <param name="keyName">管理用の名前</param>
	/// <param name="acbName">acb名</param>
	/// <param name="awbName">awb名</param>
	/// <param name="isInternalSound">内部サウンド情報か</param>
	public void LoadSoundData(Adx2Const.CATEGORY category, string keyName, string acbName, string awbName, bool isInternalSound)
	{
		if(m_Initialized == false)
		{
			m_BaseDebug.LogWarning("<Adx2Manager> 先に初期化して下さい");
			return;
		}

		// A synchronous load still runs as a coroutine, because missing external files may first
		// have to be installed; only the registration step is immediate.
		StartCoroutine(LoadSoundDataInternal(category, keyName, acbName, awbName, isInternalSound, false));
	}
	
	/// <summary>
	/// 指定のサウンドデータを非同期でロード
	/// </summary>
	/// <param name="category">登録するカテゴリ</param>
	/// <param name="keyName">管理用の名前</param>
	/// <param name="acbName">acb名</param>
	/// <param name="awbName">awb名</param>
	public void LoadSoundDataAsync(Adx2Const.CATEGORY category, string keyName, string acbName, string awbName, bool isInternalSound)
	{
		if(m_Initialized == false)
		{
			m_BaseDebug.LogWarning("<Adx2Manager> 先に初期化して下さい");
			return;
		}
		
		// An async load reads the ACB into a byte array and registers the sheet from memory once
		// the read has finished.
		StartCoroutine(LoadSoundDataInternal(category, keyName, acbName, awbName, isInternalSound, true));
	}

	/// <summary>
	/// 指定のサウンドデータをロード
	/// </summary>
	/// <param name="category">登録するカテゴリ</param>
	/// <param name="keyName">管理用の名前</param>
	/// <param name="acbName">acb名</param>
	/// <param name="awbName">awb名</param>
	/// <param name="isInternalSound">内部サウンドか</param>
	/// <param name="isAsync">非同期ロードか</param>
	private IEnumerator LoadSoundDataInternal(Adx2Const.CATEGORY category, string keyName, string acbName, string awbName, bool isInternalSound, bool isAsync)
	{
		//カテゴリごとの情報を作成
		CategoryData categoryData;
		// The category entry is created before any file is read, so a category can exist with no
		// sheets. Play then reports a missing sound rather than a missing category.
		if(m_SoundDataByCategory.TryGetValue(category, out categoryData) == false)
		{
			categoryData = new CategoryData();
			m_SoundDataByCategory[category] = categoryData;
		}
		
		//登録済みのものは無視
		if(categoryData.CueSheets.ContainsKey(keyName))
		{
			// A key already in this category is skipped before the counter is raised. In an async
			// load the entry is added only after the read, so a second request for the same key
			// made before then passes this check.
			yield break;
		}

		//パスを作成
		string acbFilePath = null;
		// A null awbName leaves this null. The install step skips it, and AddCueSheet receives
		// null.
		string awbFilePath = null;

		if(isInternalSound)
		{
			// Internal paths stay relative here; LoadAsync adds the streaming assets root for
			// async reads. External paths are already absolute.
			acbFilePath = m_InternalSoundDataPath + acbName;
			
			if(awbName != null)
			{
				awbFilePath = m_InternalSoundDataPath + awbName;
			}
		}
		else
		{
			acbFilePath = m_ExternalSoundDataPath + acbName;
			
			if(awbName != null)
			{
				awbFilePath = m_ExternalSoundDataPath + awbName;
			}
		}

		//ロード中のカウンタを増やす
		m_LoadAsyncCounter++;
		
		//ローカルロードの場合はファイルインストールを行う。
		//この処理を行わないと、データがまだ未ダウンロードの場合、
		//ダウンロード完了を待ってから処理を行うことが出来ない。
		if(isInternalSound == false && SA.m_AssetBundleManager.LoadMode == AssetBundleManager.enLoadMode.LOCAL_ASSET)
		{
			//acbのインストール
			if(StringExtension.IsNullOrNullStringOrEmpty(acbFilePath) == false && File.Exists(acbFilePath) == false)
			{
				// The coroutine waits while the installer fetches the missing file by its bare
				// name. A file already on disk starts no install.
				yield return StartCoroutine(SA.m_Adx2Installer.CoInstallOneFile(acbName));
			}
			
			//awbのインストール
			if(StringExtension.IsNullOrNullStringOrEmpty(awbFilePath) == false && File.Exists(awbFilePath) == false)
			{
				// A null awbFilePath fails the first test, so a sheet without an awb installs only
				// its acb.
				yield return StartCoroutine(SA.m_Adx2Installer.CoInstallOneFile(awbName));
			}
		}

		// Both branches decrement the counter that was raised before the install step. If StopLoad
		// stops this coroutine midway, its reset to zero is what balances the counter.
		if(isAsync)
		{
			//非同期ロード
			yield return StartCoroutine(LoadAsync(acbFilePath, isInternalSound,
				(byte[] acbData) =>
				{
					CueSheetData cueSheetData = new CueSheetData();
					cueSheetData.Bytes = acbData;
					// On a failed read, acbData is null and is passed on as is. The awb is still
					// given as a path, while the ACB comes from memory, and Bytes keeps the array
					// referenced for as long as the sheet is registered.
					cueSheetData.CueSheet = CriAtom.AddCueSheet(keyName, acbData, awbFilePath, null);
					categoryData.CueSheets[keyName] = cueSheetData;
					
					//非同期ロード完了
					m_LoadAsyncCounter--;
				}
			));
		}
		else
		{
			//通常ロード
			CueSheetData cueSheetData = new CueSheetData();
			cueSheetData.Bytes = null;
			// Here the library reads the ACB from the path itself, so no byte array is held.
			cueSheetData.CueSheet = CriAtom.AddCueSheet(keyName, acbFilePath, awbFilePath, null);
			categoryData.CueSheets[keyName] = cueSheetData;

			//ロード完了
			m_LoadAsyncCounter--;
		}
	}

	/// <summary>
	/// 非同期でファイルを読む
	/// </summary>
	/// <param name="path">パス名</param>
	/// <param name="isInternalSound">内部サウンドか</param>
	/// <param name="callbackOnFinished">完了後に実行するコールバック</param>
	/// <returns>コルーチン用IEnumerator</returns>
	private IEnumerator LoadAsync(string path, bool isInternalSound, Action<byte[]> callbackOnFinished)
	{
		//ファイルパスを作る
		string fileFullPath;

		if(isInternalSound)
		{
			fileFullPath = Path.Combine(Application.streamingAssetsPath, path);
		}
		else
		{
			fileFullPath = "file://" + path;
		}

		//WWW取得開始
		using(WWW www = new WWW(fileFullPath))
		{
			//終了まで待つ
			yield return www;

			// The callback runs on both outcomes, so the caller always reaches its counter
			// decrement; on error it receives null.
			if(www.error == null)
			{
				//正常に読み終えた場合
				callbackOnFinished(www.bytes);
			}
			else
			{
				//エラーが起きた場合
				m_BaseDebug.LogWarningFormat("<Adx2Manager> ファイル[{0}]の読み込みに失敗しました : {1}", fileFullPath, www.error);

				callbackOnFinished(null);
			}
		}
	}

	/// <summary>
	/// 指定のサウンドデータを解放
	/// </summary>
	/// <param name="category">カテゴリ</param>
	/// <param name="keyName">管理用の名前</param>
	/// <returns>成功したか？(初期化されていない場合や、キー名が不正などの場合は失敗する)</returns>
	public bool UnloadSoundData(Adx2Const.CATEGORY category, string keyName)
	{
		if(m_Initialized == false)
		{
			m_BaseDebug.LogWarning("<Adx2Manager> 先に初期化して下さい");
			return false;
		}

		CategoryData categoryData;
		// Removal from the library is requested whenever the category exists, even for a key never
		// loaded into it, and true is returned in that case too.
		if(m_SoundDataByCategory.TryGetValue(category, out categoryData))
		{
			//Adx2側の登録を解除
			CriAtom.RemoveCueSheet(keyName);
			
			CueSheetData cueSheetData;
			if(categoryData.CueSheets.TryGetValue(keyName, out cueSheetData))
			{
				//バイト配列を物理破棄(GCEnabledをONにしていると、ReadOnlyになってしまう)
				cueSheetData.Bytes = null;
				
				//自分側の管理情報も消す
				categoryData.CueSheets.Remove(keyName);
			}
			return true;
		}

		return false;
	}

	/// <summary>
	/// 指定のサウンドデータを解放
	/// </summary>
	/// <param name="category">解放するカテゴリ</param>
	/// <returns>成功したか？</returns>
	public bool UnloadSoundData(Adx2Const.CATEGORY category)
	{
		if(m_Initialized == false)
		{
			m_BaseDebug.LogWarning("<Adx2Manager> 先に初期化して下さい");
			return false;
		}

		CategoryData categoryData;
		if(m_SoundDataByCategory.TryGetValue(category, out categoryData))
		{
			//1つずつ解放する
			foreach(KeyValuePair<string, CueSheetData> cuePair in categoryData.CueSheets)
			{
				string keyName = cuePair.Key;
				CueSheetData cueSheetData = cuePair.Value;
				
				// Unity's null check is false when no CriAtom was found in Awake or the component
				// has been destroyed. The library call is skipped then, but the local entries are
				// still released below.
				if(m_CriAtomReference != null)
				{
					//Adx2側の登録を解除
					CriAtom.RemoveCueSheet(keyName);
				}
				else
				{
					m_BaseDebug.LogWarning("<Adx2Manager> ADX2は既に終了済みです");
				}

				//バイト配列を物理破棄(GCEnabledをONにしていると、ReadOnlyになってしまう)
				cueSheetData.Bytes = null;
			}

			//自分側の管理情報も消す
			categoryData.CueSheets.Clear();
			// The method returns true whenever the category exists, even if it held no sheets. The
			// category's PlayingCues list is left as it is.
			return true;
		}

		return false;
	}

	/// <summary>
	/// サウンドデータがロード済みか確認
	/// </summary>
	/// <param name="category">カテゴリ</param>
	/// <param name="keyName">キー名</param>
	/// <returns>ロード済みか？</returns>
	public bool IsLoadSoundData(Adx2Const.CATEGORY category, string keyName)
	{
		if(m_Initialized == false)
		{
			m_BaseDebug.LogWarning("<Adx2Manager> 先に初期化して下さい");
			return false;
		}

		CategoryData categoryData;
		if(m_SoundDataByCategory.TryGetValue(category, out categoryData))
		{
			if(categoryData.CueSheets.ContainsKey(keyName))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 指定のサウンドを再生
	/// </summary>
	/// <param name="category">登録するカテゴリ</param>
	/// <param name="soundName">サウンド名</param>
	/// <param name="volume">音量</param>
	/// <param name="source">使用するソース</param>
	public void Play(Adx2Const.CATEGORY category, string soundName, float volume, CriAtomSource source)
	{
		if(m_Initialized == false)
		{
			m_BaseDebug.LogWarning("<Adx2Manager> 先に初期化して下さい");
			return;
		}

		//カテゴリの情報を探す
		CategoryData categoryData;
		if(m_SoundDataByCategory.TryGetValue(category, out categoryData))
		{
			//キューシート(ACBファイル)ごと走査する
			foreach(KeyValuePair<string, CueSheetData> cuePair in categoryData.CueSheets)
			{
				CriAtomEx.CueInfo cueInfo;
				// The first sheet in dictionary order whose ACB defines the cue wins. Sheets whose
				// acb is null are skipped.
				if(cuePair.Value.CueSheet.acb != null && cuePair.Value.CueSheet.acb.GetCueInfo(soundName, out cueInfo))
				{
					// The key of the matching sheet is passed on, so the search cost is paid only
					// in Play.
					PlayFast(category, cuePair.Key, soundName, volume, source);
					return;
				}
			}
			
			//サウンド見つからなかった
			m_BaseDebug.LogWarningFormat("<Adx2Manager> サウンド[{0}]がカテゴリ[{1}]の中に見つかりませんでした", soundName, category);
		}
		else
		{
			m_BaseDebug.LogWarningFormat("<Adx2Manager> カテゴリ[{0}]にデータが読み込まれてません", category);
		}
	}

	/// <summary>
	/// サウンドを高速再生
	/// </summary>
	/// <remarks>
	/// Playと違い、サウンド名から探さずに再生する方法。
	/// 直ぐにでも再生しなければいけない時用に使います。
	/// </remarks>
	/// <param name="category">登録するカテゴリ</param>
	/// <param name="keyName">キーネーム</param>
	/// <param name="soundName">サウンド名</param>
	/// <param name="volume">音量</param>
	/// <param name="source">使用するソース</param>
	public void PlayFast(Adx2Const.CATEGORY category, string keyName, string soundName, float volume, CriAtomSource source)
	{
		if(m_Initialized == false)
		{
			m_BaseDebug.LogWarning("<Adx2Manager> 先に初期化して下さい");
			return;
		}

		CategoryData categoryData;
		if(m_SoundDataByCategory.TryGetValue(category, out categoryData))
		{
			// Finished playbacks are pruned on each play, so PlayingCues does not grow with every
			// sound.
			CleanupPlayingCue(categoryData);

			//再生
			source.cueSheet = keyName;
			source.volume = volume;

			PlaybackData playbackData = new PlaybackData();
			// The playback handle is stored with the cue name, so Stop can halt this instance even
			// after the source has started another sound.
			playbackData.Adx2Playback = source.Play(soundName);
			playbackData.SoundName = soundName;

			categoryData.PlayingCues.Add(playbackData);
		}
		else
		{
			m_BaseDebug.LogWarningFormat("<Adx2Manager> カテゴリ[{0}]にデータが読み込まれてません", category);
		}
	}

	/// <summary>
	/// 指定のサウンドを停止
	/// </summary>
	/// <param name="category">停止するカテゴリ</param>
	/// <param name="soundName">サウンド名</param>
	public void Stop(Adx2Const.CATEGORY category, string soundName)
	{
		if(m_Initialized == false)
		{
			m_BaseDebug.LogWarning("<Adx2Manager> 先に初期化して下さい");
			return;
		}

		CategoryData categoryData;
		if(m_SoundDataByCategory.TryGetValue(category, out categoryData))
		{
			// Every playback with a matching name is stopped, then all of them are removed from
			// the list. A name with no match leaves the list unchanged.
			for(int i = 0; i < categoryData.PlayingCues.Count; ++i)
			{
				PlaybackData cue = categoryData.PlayingCues[i];
				if(cue.SoundName == soundName)
				{
					//指定のものを停止
					cue.Adx2Playback.Stop();
				}
			}

			categoryData.PlayingCues.RemoveAll(x => x.SoundName == soundName);
		}
	}

	/// <summary>
	/// 指定のカテゴリのサウンドを停止
	/// </summary>
	/// <param name="category">カテゴリ名</param>
	public void Stop(Adx2Const.CATEGORY category)
	{
		if(m_Initialized == false)
		{
			m_BaseDebug.LogWarning("<Adx2Manager> 先に初期化して下さい");
			return;
		}

		//カテゴリの情報を探す
		CategoryData categoryData;
		if(m_SoundDataByCategory.TryGetValue(category, out categoryData))
		{
			for(int i = 0; i < categoryData.PlayingCues.Count; ++i)
			{
				PlaybackData cue = categoryData.PlayingCues[i];
				
				//停止する
				cue.Adx2Playback.Stop();
			}

			// Every recorded playback is stopped first, then the list is emptied.
			categoryData.PlayingCues.Clear();
		}
	}

	/// <summary>
	/// サウンドの読み込み停止
	/// </summary>
	public void StopLoad()
	{
		//ロード中カウンタをリセットする
		m_LoadAsyncCounter = 0;

		//全てのコルーチンを停止する
		StopAllCoroutines();
	}

	/// <summary>
	/// 再生中か？
	/// </summary>
	/// <param name="category">カテゴリ</param>
	/// <returns>再生中か？</returns>
	public bool IsPlaying(Adx2Const.CATEGORY category)
	{
		if(m_Initialized == false)
		{
			m_BaseDebug.LogWarning("<Adx2Manager> 先に初期化して下さい");
			return false;
		}

		CategoryData categoryData;
		if(m_SoundDataByCategory.TryGetValue(category, out categoryData))
		{
			//再生が終了しているものを消す
			CleanupPlayingCue(categoryData);

			if(categoryData.PlayingCues.Count > 0)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// カテゴリの音量設定
	/// </summary>
	/// <param name="category">カテゴリ</param>
	/// <param name="volumeRate">音量の倍率(1で100%)</param>
	public void SetCategoryVolume(Adx2Const.CATEGORY category, float volumeRate)
	{
		if(m_Initialized == false)
		{
			m_BaseDebug.LogWarning("<Adx2Manager> 先に初期化して下さい");
			return;
		}
		
		// The enum value is cast to int and used as the library's category index, so enum values
		// have to line up with the category ids in the ACF.
		CriAtom.SetCategoryVolume((int)category, volumeRate);
	}

	/// <summary>
	/// カテゴリの音量を取得
	/// </summary>
	/// <param name="category">カテゴリ</param>
	/// <returns>音量(初期化されていない場合などは0)</returns>
	public float GetCategoryVolume(Adx2Const.CATEGORY category)
	{
		if(m_Initialized == false)
		{
			m_BaseDebug.LogWarning("<Adx2Manager> 先に初期化して下さい");
			// A result of 0 before initialization cannot be told apart from a muted category.
			return 0.0f;
		}
		
		return CriAtom.GetCategoryVolume((int)category);
	}

	/// <summary>
	/// ディレクトリの中にあるファイルを消す
	/// </summary>
	public void ClearLocalData()
	{
		try 
		{
			// Only files are removed and the folder tree stays in place. Any exception is logged
			// rather than thrown.
			if(Directory.Exists(m_ExternalSoundDataPath))
			{
				DeleteAllFiles(m_ExternalSoundDataPath);
				m_BaseDebug.LogFormat("<Adx2Manager> ディレクトリ[{0}]の中身を削除しました", m_ExternalSoundDataPath);
			}
		}
		catch(Exception e)
		{
			m_BaseDebug.LogWarningFormat("<Adx2Installer> ディレクトリ[{0}]の削除に失敗しました ({1})", m_ExternalSoundDataPath, e.ToString());
		}
	}

	/// <summary>
	/// ディレクトリ内のファイルを全て削除する(サブディレクトリ内も含む)
	/// </summary>
	/// <param name="target_dir">削除対象のディレクトリ</param>
	private void DeleteAllFiles(string target_dir)
	{
		// The walk is depth-first: files of this folder first, then each subfolder. No directory
		// is deleted.
		string[] target_files = Directory.GetFiles(target_dir);
		string[] folders = Directory.GetDirectories(target_dir);

		foreach(string target_file in target_files)
		{
			File.Delete(target_file);
		}

		foreach(string folder in folders)
		{
			DeleteAllFiles(folder);
		}
	}

	/// <summary>
	/// 指定のパスのファイルを消す
	/// </summary>
	/// <param name="path">パス</param>
	public void DeleteFile(string path)
	{
		// Outside local asset mode nothing is deleted. path is relative to the external root, for
		// example "Adv/a.acb" beneath it.
		if(SA.m_AssetBundleManager.LoadMode == AssetBundleManager.enLoadMode.LOCAL_ASSET)
		{
			//フルパスを作る
			string delete_file_path = m_ExternalSoundDataPath + path;
			
			if(File.Exists(delete_file_path))
			{
				File.Delete(delete_file_path);
			}
		}
	}

	/// <summary>
	/// ADVのサウンドを全て削除する
	/// </summary>
	public void DeleteAllAdvFiles()
	{
		if(SA.m_AssetBundleManager.LoadMode == AssetBundleManager.enLoadMode.LOCAL_ASSET)
		{
			//ADVサウンドがあるフォルダのパスを作成
			string path = Path.Combine(Adx2Const.EXTERNAL_SOUND_FOLDER_NAME, Adx2Const.ADV_SOUND_FOLDER_NAME);

			//実際にある場所にファイルがあるか確認する
			string check_dir = LocalFileManager.getFilePath(path);
			
			// The folder is resolved through LocalFileManager from the external sound folder name
			// joined with the ADV subfolder.
			if(Directory.Exists(check_dir))
			{
				DeleteAllFiles(check_dir);
			}
		}
	}

	/// <summary>
	/// ADX2ファイル群のインストールパスを取得
	/// </summary>
	/// <param name="folderPath">Content内のサウンドが置いてあるフォルダパス</param>
	/// <returns>ADX2ファイル群のインストールパス</returns>
	public string GetExteranalSoundInstallPath(string folderPath)
	{
		if(SA.m_AssetBundleManager.LoadMode == AssetBundleManager.enLoadMode.LOCAL_ASSET)
		{
			// The return value is a relative folder path, not the absolute
			// m_ExternalSoundDataPath; other load modes get null.
			return Adx2Const.EXTERNAL_SOUND_FOLDER_NAME + "/" + folderPath;
		}

		return null;
	}

	/// <summary>
	/// 再生が終了したサウンドを整理
	/// </summary>
	private void CleanupPlayingCue(CategoryData categoryData)
	{
		// Only the Removed status counts as finished, so playbacks still preparing or playing stay
		// listed.
		categoryData.PlayingCues.RemoveAll(x => x.Adx2Playback.GetStatus() == CriAtomExPlayback.Status.Removed);
	}

	/// <summary>
	/// アウトゲーム用の声が存在するかチェック
	/// </summary>
	public bool IsExistOutgameVoice(string charaId)
	{
		//acbファイルパス
		string acb_full_path = Path.Combine(Adx2Const.EXTERNAL_SOUND_FOLDER_NAME, string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT, charaId));
		//awbファイルパス
		string awb_full_path = Path.Combine(Adx2Const.EXTERNAL_SOUND_FOLDER_NAME, string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT, charaId));
		
		// Both the acb and the awb built from charaId must exist. Any exception while resolving or
		// checking a path counts as absent.
		try{
			//実際にある場所にファイルがあるか確認する
			if(File.Exists(LocalFileManager.getFilePath(acb_full_path)) == false)
			{
				return false;
			}

			//実際にある場所にファイルがあるか確認する
			if(File.Exists(LocalFileManager.getFilePath(awb_full_path)) == false)
			{
				return false;
			}
		}
		catch
		{
			return false;
		}


		return true;
	}

	#endregion


	/// <summary>
	/// CueSheetの管理用クラス
	/// </summary>
	private class CueSheetData
	{
		/// <summary>
		/// The array is held so that a sheet registered from memory keeps its data alive; it stays
		/// null for sheets loaded from a path.
		/// </summary>
		public byte[] Bytes;
		public CriAtomCueSheet CueSheet;
	}

	/// <summary>
	/// 再生中のキュー管理用クラス
	/// </summary>
	private class PlaybackData
	{
		public string SoundName { get; set; }
		public CriAtomExPlayback Adx2Playback { get; set; }
	}

	/// <summary>
	/// カテゴリごとのデータ
	/// </summary>
	private class CategoryData
	{
		//再生中のキュー
		public List<PlaybackData> PlayingCues = new List<PlaybackData>();

		//サウンドデータ(キー名でキャッシュされる)
		public Dictionary<string, CueSheetData> CueSheets = new Dictionary<string, CueSheetData>();
	}


	#region フィールド

	//初期化完了しているか
	private bool		m_Initialized = false;

	//非同期ロードカウンタ
	private int			m_LoadAsyncCounter = 0;

	//内部サウンドデータが置いてあるパス
	private string		m_InternalSoundDataPath = null;

	//外部サウンドデータが置いてあるパス
	private string		m_ExternalSoundDataPath = null;

	//サウンドデータ(カテゴリで分類される)
	private Dictionary<Adx2Const.CATEGORY, CategoryData> m_SoundDataByCategory = new Dictionary<Adx2Const.CATEGORY, CategoryData>();

	//Atom参照
	private CriAtom m_CriAtomReference;
	
	//デバッグ
	private BaseDebug				m_BaseDebug							= new BaseDebug();

	#endregion

	#region 毎フレーム関連

	/// <summary>
	/// Awake assumes a parent whose children include a CriAtom. The reference is later tested
	/// before cue sheets are removed in bulk.
	/// </summary>
	void Awake()
	{
		//サウンドマネージャを設定
		SA.m_Adx2Manager = this;

		//親ObjectからATOMを探して取ってくる (CriAtomはSingletonなのでこれでOK)
		m_CriAtomReference = this.transform.parent.GetComponentInChildren<CriAtom>();
	}
	
	#endregion
}
