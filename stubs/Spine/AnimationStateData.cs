// Stand-in for Spine.AnimationStateData (Spine runtime): the skeleton data an AnimationState plays from.
namespace Spine
{
	public class AnimationStateData
	{
		public readonly SkeletonData skeletonData;

		internal AnimationStateData(SkeletonData skeletonData)
		{
			this.skeletonData = skeletonData;
		}
	}
}
