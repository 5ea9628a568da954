// Stand-in for Crittercism (crash reporting SDK): keeps the breadcrumbs it is given; nothing is sent.
using System.Collections.Generic;

public static class Crittercism
{
	static readonly List<string> s_breadcrumbs = new List<string>();

	public static void LeaveBreadcrumb(string breadcrumb)
	{
		s_breadcrumbs.Add(breadcrumb);
	}
}
