// Stand-in for Spine.Skeleton (Spine runtime): bones and alpha of one skeleton instance; a skin is checked, not kept.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class Skeleton
	{
		readonly SkeletonData data;
		readonly List<Bone> bones = new List<Bone>();

		public float A = 1;
		public List<Bone> Bones { get { return bones; } }

		internal Skeleton(SkeletonData data)
		{
			this.data = data;
			for (int i = 0; i < data.bones.Count; i++)
			{
				BoneData boneData = data.bones[i];
				Bone parent = boneData.parent == null ? null : bones[data.bones.IndexOf(boneData.parent)];
				bones.Add(new Bone(boneData, parent));
			}
		}

		internal void UpdateWorldTransform()
		{
			for (int i = 0; i < bones.Count; i++) bones[i].UpdateWorldTransform(0, 0);
		}

		// An unknown name throws, as the real runtime does.
		public void SetSkin(string skinName)
		{
			if (data.FindSkin(skinName) == null) throw new ArgumentException("Skin not found: " + skinName);
		}
	}
}
