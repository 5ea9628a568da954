// Stand-in for Spine.Bone and Spine.BoneData (Spine runtime): a bone in its setup pose, with its world position worked out from its parents.
using System;

namespace Spine
{
	public class BoneData
	{
		public readonly string name;
		internal readonly BoneData parent;
		internal readonly float x, y, rotation, scaleX, scaleY;

		internal BoneData(string name, BoneData parent, float x, float y, float rotation, float scaleX, float scaleY)
		{
			this.name = name;
			this.parent = parent;
			this.x = x;
			this.y = y;
			this.rotation = rotation;
			this.scaleX = scaleX;
			this.scaleY = scaleY;
		}
	}

	public class Bone
	{
		readonly Bone parent;
		float a = 1, b, c, d = 1;

		public BoneData Data { get; private set; }
		public float WorldX { get; private set; }
		public float WorldY { get; private set; }
		// the bone's x axis in the skeleton, in degrees
		public float WorldRotationX => (float)(Math.Atan2(c, a) * 180 / Math.PI);

		internal Bone(BoneData data, Bone parent)
		{
			Data = data;
			this.parent = parent;
		}

		/// <summary>
		/// Always from the setup values in BoneData; a real Spine bone uses its current local
		/// transform, which animations change, and also handles shear and inherited transform
		/// modes.
		/// </summary>
		internal void UpdateWorldTransform(float skeletonX, float skeletonY)
		{
			double radians = Data.rotation * Math.PI / 180;
			float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
			float la = cos * Data.scaleX, lb = -sin * Data.scaleY, lc = sin * Data.scaleX, ld = cos * Data.scaleY;
			if (parent == null)
			{
				a = la; b = lb; c = lc; d = ld;
				WorldX = Data.x + skeletonX;
				WorldY = Data.y + skeletonY;
				return;
			}
			WorldX = parent.a * Data.x + parent.b * Data.y + parent.WorldX;
			WorldY = parent.c * Data.x + parent.d * Data.y + parent.WorldY;
			a = parent.a * la + parent.b * lc;
			b = parent.a * lb + parent.b * ld;
			c = parent.c * la + parent.d * lc;
			d = parent.c * lb + parent.d * ld;
		}
	}
}
