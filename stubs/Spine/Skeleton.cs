// Stand-in for Spine.Skeleton (Spine runtime): bones, current skin and tint of one skeleton instance.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class Skeleton
	{
		readonly SkeletonData data;
		readonly List<Bone> bones = new List<Bone>();
		Skin skin;

		public float R = 1, G = 1, B = 1, A = 1;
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
			Skin newSkin = data.FindSkin(skinName);
			if (newSkin == null) throw new ArgumentException("Skin not found: " + skinName);
			skin = newSkin;
		}
	}
}
