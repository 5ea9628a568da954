// Stand-in for SkeletonExtensions.SetColor (spine-unity runtime): tints a whole skeleton with a Unity colour.
using Spine;
using UnityEngine;

public static class SkeletonExtensions
{
	public static void SetColor(this Skeleton skeleton, Color color)
	{
		skeleton.A = color.a;
		skeleton.R = color.r;
		skeleton.G = color.g;
		skeleton.B = color.b;
	}
}
