/// <summary>
/// 配列の操作
/// </summary>
public static class ArrayExtension
{
	/// <summary>
	/// 並びをランダムに入れ替える (Fisher-Yates)
	/// </summary>
	public static void Shuffle<T>(this T[] array)
	{
		for (int i = array.Length - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T tmp = array[i];
			array[i] = array[j];
			array[j] = tmp;
		}
	}
}
