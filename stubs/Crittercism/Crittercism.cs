// Stand-in for Crittercism (crash reporting SDK): takes the breadcrumbs it is given; nothing is sent.
public static class Crittercism
{
	public static void LeaveBreadcrumb(string breadcrumb)
	{
	}
}
