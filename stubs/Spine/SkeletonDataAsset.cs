// Stand-in for SkeletonDataAsset (spine-unity runtime): the asset holding a skeleton's JSON text; reads it once into SkeletonData.
using Spine;
using UnityEngine;

public class SkeletonDataAsset : ScriptableObject
{
	public TextAsset skeletonJSON;

	SkeletonData m_skeletonData;
	AnimationStateData m_stateData;

	internal SkeletonData GetSkeletonData(bool quiet)
	{
		if (m_skeletonData == null) m_skeletonData = SkeletonData.ReadJson(skeletonJSON != null ? skeletonJSON.text : null);
		return m_skeletonData;
	}

	internal AnimationStateData GetAnimationStateData()
	{
		if (m_stateData == null) m_stateData = new AnimationStateData(GetSkeletonData(false));
		return m_stateData;
	}
}
