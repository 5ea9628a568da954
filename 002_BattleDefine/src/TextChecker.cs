/// <summary>
/// 入力された文字列（ユーザー名など）の確認
/// </summary>
public static class TextChecker
{
	/// <summary>
	/// 使えない文字列か（空・空白だけ・制御文字や絵文字（サロゲートペア）を含む）
	/// </summary>
	/// <returns>使えなければtrue</returns>
	public static bool Check(string a_Text)
	{
		if (string.IsNullOrEmpty(a_Text) || a_Text.Trim().Length == 0)
		{
			return true;
		}
		foreach (char c in a_Text)
		{
			if (char.IsControl(c) || char.IsSurrogate(c))
			{
				return true;
			}
		}
		return false;
	}
}
