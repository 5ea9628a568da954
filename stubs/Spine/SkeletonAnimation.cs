// Stand-in for SkeletonAnimation (spine-unity runtime): a skeleton and its AnimationState, moved on each frame by Update; raises the state's callbacks; nothing is drawn.
using System;
using Spine;
using UnityEngine;

public delegate void SkeletonRendererDelegate(SkeletonAnimation skeletonRenderer);

// The skeleton's materials sit on the renderer beside it (BattleEventObjectShader takes them from there).
[RequireComponent(typeof(MeshRenderer))]
public class SkeletonAnimation : MonoBehaviour
{
	// Where the skeleton's data comes from, as the prefab sets it.
	public SkeletonDataAsset skeletonDataAsset;
	public string initialSkinName;
	public float timeScale = 1;
	public bool loop;
	public Spine.AnimationState state;
	public Skeleton skeleton;

	[SerializeField]
	string _animationName;

	public Skeleton Skeleton { get { return skeleton; } }

	// Raised at the end of each Reset, with the rebuilt skeleton and its renderer's materials.
	public event SkeletonRendererDelegate OnReset;
	public event Action<Material[]> OnResetMaterial;

	public string AnimationName
	{
		get
		{
			if (state == null) return _animationName;
			TrackEntry entry = state.GetCurrent(0);
			return entry == null ? null : entry.Animation.Name;
		}
		set
		{
			if (_animationName == value) return;
			_animationName = value;
			if (state == null) return;
			if (string.IsNullOrEmpty(value)) state.ClearTrack(0);
			else state.SetAnimation(0, value, loop);
		}
	}

	// A copy made by Instantiate starts with no subscribers, and a missing data asset gets a blank one, as the Unity stand-in does for serialized references.
	void Awake()
	{
		OnReset = null;
		OnResetMaterial = null;
		if (skeletonDataAsset == null)
		{
			skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
			skeletonDataAsset.name = "skeletonDataAsset";
		}
		Reset();
	}

	// Builds the skeleton and state anew from the data asset, then poses the start animation.
	public void Reset()
	{
		skeleton = null;
		state = null;
		if (skeletonDataAsset == null) return;
		SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
		skeleton = new Skeleton(data);
		if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default") skeleton.SetSkin(initialSkinName);
		skeleton.UpdateWorldTransform();
		state = new Spine.AnimationState(skeletonDataAsset.GetAnimationStateData());
		if (!string.IsNullOrEmpty(_animationName))
		{
			state.SetAnimation(0, _animationName, loop);
			Update(0);
		}
		if (OnReset != null) OnReset(this);
		if (OnResetMaterial != null)
		{
			MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
			if (meshRenderer != null) OnResetMaterial(meshRenderer.materials);
		}
	}

	void Update()
	{
		Update(Time.deltaTime);
	}

	public void Update(float deltaTime)
	{
		if (state == null) return;
		deltaTime *= timeScale;
		state.Update(deltaTime);
		state.Apply(skeleton);
		skeleton.UpdateWorldTransform();
	}
}
