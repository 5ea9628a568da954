/// <summary>
/// お問い合わせ (カスタマーサポート) の窓口.
/// </summary>
public static class CSHelper
{
	private const string CS_URL = "https://support.game-server.example/inquiry";

	/// <summary>
	/// ユーザー ID を付けたお問い合わせページの URL.
	/// </summary>
	public static string CsUrl(string userUqid)
	{
		return CS_URL + "?uid=" + System.Uri.EscapeDataString(userUqid ?? string.Empty);
	}
}
