// Stand-in for SkeletonExtensions.SetColor (spine-unity runtime): sets a whole skeleton's alpha from a Unity colour (nothing is drawn, so the tint is not kept).
using Spine;
using UnityEngine;

public static class SkeletonExtensions
{
	public static void SetColor(this Skeleton skeleton, Color color)
	{
		skeleton.A = color.a;
	}
}
