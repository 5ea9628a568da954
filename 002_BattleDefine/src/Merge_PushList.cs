/// <summary>
/// プッシュ通知の設定（PlayerPrefs "SETTING_PUSH_NOTIFICATION_SWITCH" の値）
/// </summary>
public enum Merge_PushList
{
	OFF = 0,	// 通知しない
	ON = 1,		// 通知する
}
