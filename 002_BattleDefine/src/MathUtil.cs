/// <summary>
/// 数の計算.
/// </summary>
public static class MathUtil
{
	/// <summary>
	/// count 件を 1 ページ onePageNum 件で並べた時のページ数. 0 件でも 1 ページ.
	/// </summary>
	public static int GetPageNum(int count, int onePageNum)
	{
		if (count <= 0 || onePageNum <= 0)
		{
			return 1;
		}
		return (count + onePageNum - 1) / onePageNum;
	}
}
