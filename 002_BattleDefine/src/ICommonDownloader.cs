/// <summary>
/// ダウンローダー用インターフェース
/// </summary>
public interface ICommonDownloader
{
	/// <summary>
	/// ワーカー側からの更新通知を受け取る
	/// </summary>
	void OnWorkerDownloading(int index, float progress);
	// ワーカー側からの成功通知を受け取る
	void OnWorkerSuccess(int index, int leftCount, float elapsedTime);
	// ワーカー側からのエラー通知を受け取る
	void OnWorkerError(string errorCode);
	// ワーカー側からの完了通知を受け取る
	void OnFinished(int errorCount);
}
