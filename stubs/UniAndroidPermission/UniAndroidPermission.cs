// Stand-in for UniAndroidPermission (Android runtime permission plugin): a desktop has no such permissions, so each is granted; a request answers allowed on a later frame.
using System;
using Stubs;

public static class UniAndroidPermission
{
	public static bool IsPermitted(AndroidPermission permission)
	{
		return true;
	}

	public static void RequestPermission(AndroidPermission permission, Action onAllow = null, Action onDeny = null)
	{
		LibraryFrames.Later(() => { if (onAllow != null) onAllow(); });
	}
}
