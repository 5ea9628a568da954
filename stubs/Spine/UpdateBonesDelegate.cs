// Stand-in for Spine.UpdateBonesDelegate (Spine runtime): the bone update hook of a skeleton component.
namespace Spine
{
	public delegate void UpdateBonesDelegate(Skeleton skeleton);
}
