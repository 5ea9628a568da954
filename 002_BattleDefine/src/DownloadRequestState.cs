using UnityEngine;

/// <summary>
/// リクエストの状態を協会で使うよ
/// </summary>
public enum DownloadRequestState {
	/// <summary>
	/// Values run 0 to 3 in declared order, and the default is Ready.
	/// </summary>
	Ready,
	Downloading,
	Success,
	Error
}
