namespace UnityEngine.UI
{
	/// <summary>
	/// ゲーム用のScrollRect（各画面のリストはこの型で持つ）
	/// </summary>
	public class CustomScrollRect : ScrollRect
	{
	}
}
