using System.Text.RegularExpressions;

/// <summary>
/// 入力・表示する文字列の補正.
/// </summary>
public static class RegexUtil
{
	// リッチテキストのタグ (<color=...>, </b> など).
	private static readonly Regex RICH_TEXT_TAG = new Regex("<[^<>]*>");

	// 表示できない文字 (サロゲートペアの絵文字など).
	private static readonly Regex SURROGATE = new Regex("[\uD800-\uDFFF]");

	// 改行を含む制御文字.
	private static readonly Regex CONTROL = new Regex("[\\p{Cc}]");

	// 改行以外の制御文字.
	private static readonly Regex CONTROL_WITHOUT_NEWLINE = new Regex("[\\p{Cc}-[\\n]]");

	/// <summary>
	/// リッチテキストのタグを除いて, 表示される文字だけにする.
	/// </summary>
	public static string GetCorrectionRichText(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		return RICH_TEXT_TAG.Replace(text, string.Empty);
	}

	/// <summary>
	/// ユーザー名に使えない文字 (タグ, 改行などの制御文字, 絵文字) を除く.
	/// </summary>
	public static string GetCorrectionUserName(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		text = RICH_TEXT_TAG.Replace(text, string.Empty);
		text = CONTROL.Replace(text, string.Empty);
		return SURROGATE.Replace(text, string.Empty);
	}

	/// <summary>
	/// 自己紹介文に使えない文字 (タグ, 改行以外の制御文字, 絵文字) を除く.
	/// </summary>
	public static string GetCorrectionProfile(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		text = RICH_TEXT_TAG.Replace(text, string.Empty);
		text = CONTROL_WITHOUT_NEWLINE.Replace(text, string.Empty);
		return SURROGATE.Replace(text, string.Empty);
	}
}
