// Stand-in for SkeletonUtilityBone (spine-unity runtime): a GameObject that follows a named bone; only the name is kept.
using UnityEngine;

public class SkeletonUtilityBone : MonoBehaviour
{
	public string boneName;
}
