/// <summary>
/// 入力された文字列 (プレイヤー名など) の検査.
/// </summary>
public static class TextChecker
{
	/// <summary>
	/// 使えない文字列か.
	/// 空白だけ・空のもの、制御文字 (改行・タブなど) や絵文字などのサロゲート文字を含むものは使えない.
	/// </summary>
	/// <param name="a_Text">検査する文字列</param>
	/// <returns>true:使えない false:使える</returns>
	public static bool Check(string a_Text)
	{
		if (string.IsNullOrEmpty(a_Text) || a_Text.Trim().Length == 0)
		{
			return true;
		}
		for (int i = 0; i < a_Text.Length; i++)
		{
			if (char.IsControl(a_Text[i]) || char.IsSurrogate(a_Text[i]))
			{
				return true;
			}
		}
		return false;
	}
}
