/// <summary>
/// 高難易度クエストの確認ダイアログ（共通ダイアログで表示する）
/// </summary>
public static class LimitQuestDialogCtrl
{
	/// <summary>
	/// 右ボタンの画像の種類（CommonDialogCtrl.SetRightButtonImageに渡す）
	/// </summary>
	public static class ButtonType
	{
		/// <summary>出撃する（戻ると出撃の2ボタン）</summary>
		public const int TWO_BUTTON = CommonDialogCtrl.BUTTON_TYPE_RED;
		/// <summary>編成へ行く</summary>
		public const int ONLY_GOTO_PARTY_DECK = CommonDialogCtrl.BUTTON_TYPE_BLUE;
	}
}
