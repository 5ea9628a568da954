using UnityEngine;

/// <summary>
/// ADX2再生用クラス
/// </summary>
public class Adx2Player : CriAtomSource
{
	#region プロパティ

	/// <summary>
	/// 最後に再生したSE名
	/// </summary>
	public string LastSoundName { get; set; }

	#endregion

	#region フィールド

	//標準再生カテゴリ
	private Adx2Const.CATEGORY m_DefaultCategory;

	#endregion
	
	#region unityから使用するメソッド


	/// <summary>
	/// サウンドを再生する (キー名と再生キー名が同じ場合)
	/// </summary>
	/// <param name="category">登録するカテゴリ</param>
	/// <param name="soundName">サウンド名</param>
	/// <param name="volume">音量</param>
	public void PlayNormal(Adx2Const.CATEGORY category, string soundName, float volume, bool isLoop = false)
	{
		if(SA.m_Adx2Manager.IsInitialized)
		{
			//ループ設定
			SetLoop(isLoop);

			// The loop flag is set on the source before Play so the new playback picks it up.
			SA.m_Adx2Manager.Play(category, soundName, volume, this);
			// Recorded even when Play found no cue, so this holds the last requested name, not the
			// last one heard.
			LastSoundName = soundName;
		}
	}
	
	/// <summary>
	/// サウンドを高速再生 (キー名と再生キー名が同じ場合)
	/// </summary>
	/// <remarks>
	/// 直ぐにでも再生しなければいけない時用に使います。
	/// </remarks>
	/// <param name="category">登録するカテゴリ</param>
	/// <param name="sourceName">キー名</param>
	/// <param name="soundName">サウンド名</param>
	/// <param name="volume">音量</param>
	public void PlayFast(Adx2Const.CATEGORY category, string sourceName, string soundName, float volume, bool isLoop = false)
	{
		if(SA.m_Adx2Manager.IsInitialized)
		{
			//ループ設定
			SetLoop(isLoop);

			SA.m_Adx2Manager.PlayFast(category, sourceName, soundName, volume, this);
			LastSoundName = soundName;
		}
	}

	/// <summary>
	/// 標準のカテゴリを設定
	/// </summary>
	/// <param name="category">設定するカテゴリ</param>
	public void SetDefaultCategory(Adx2Const.CATEGORY category)
	{
		m_DefaultCategory = category;

		//BGMの場合はフェードを有効にする
		//BGM以外に無効にするとSEが止まらなくなる
		if(category == Adx2Const.CATEGORY.BGM)
		{
			// The fader is attached only for BGM so Stop fades out over 500 ms; without the fader,
			// SE stops immediately.
			player.AttachFader();
			player.SetFadeOutTime(500);
		}
	}
	
	#endregion

	#region メソッド

	/// <summary>
	/// サウンドを再生する
	/// </summary>
	/// <param name="soundName">サウンド名</param>
	/// <param name="volume">音量</param>
	public void PlayNormal(string soundName, float volume, bool isLoop = false)
	{
		PlayNormal(m_DefaultCategory, soundName, volume, isLoop);
	}
	
	/// <summary>
	/// サウンドを高速再生
	/// </summary>
	/// <remarks>
	/// 直ぐにでも再生しなければいけない時用に使います。
	/// </remarks>
	/// <param name="sourceName">キー名</param>
	/// <param name="soundName">サウンド名</param>
	/// <param name="volume">音量</param>
	public void PlayFast(string sourceName, string soundName, float volume, bool isLoop = false)
	{
		PlayFast(m_DefaultCategory, sourceName, soundName, volume, isLoop);
	}

	/// <summary>
	/// 再生中か？
	/// </summary>
	/// <remarks>
	/// よく分からないが、this.status=Status.Prep(準備中)の時がある。
	/// そのため、再生中か確認するにはこの関数を使って欲しい。
	/// (公式では状態が取れるStatusは再生中のみ)
	/// </remarks>
	/// <returns>再生中か？</returns>
	public bool IsPlaying()
	{
		Status status = this.status;
		// Prep is counted as playing because status can report Prep just after Play starts.
		return status == Status.Playing || status == Status.Prep;
	}

	/// <summary>
	/// ループ設定
	/// </summary>
	/// <remarks>再生中の場合にも効果を発揮する</remarks>
	/// <param name="isLoop">ループか</param>
	private void SetLoop(bool isLoop)
	{
		loop = isLoop;
		// The player can be null before the source is set up; the loop field alone then applies to
		// later plays.
		if(this.player != null)
		{
			this.player.Loop(isLoop);
		}
	}
	#endregion
}
