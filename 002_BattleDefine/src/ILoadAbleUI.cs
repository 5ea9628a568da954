using UnityEngine;

/// <summary>
/// 画像ロードインターフェース
/// </summary>
public interface ILoadAbleUI
{
	// ロード完了したフラグ
	bool m_IsLoadCompleted { get; }

	// ロード完了後に呼ばれるコールバック
	void LoadCompleteCallback(Texture2D tex);
}
