// Stand-in for UniClipboard (device clipboard plugin): takes the copied text; no device clipboard is touched.
public static class UniClipboard
{
	public static void SetText(string text)
	{
	}
}
