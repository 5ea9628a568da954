// Stand-in for UniClipboard (device clipboard plugin): keeps the copied text in memory; no device clipboard is touched.
public static class UniClipboard
{
	static string s_Text = "";

	public static void SetText(string text)
	{
		s_Text = text;
	}
}
