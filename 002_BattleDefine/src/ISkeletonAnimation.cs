/*
 * Exposes a Spine Skeleton, three UpdateBonesDelegate events and a LateUpdate entry point.
 */
using Spine;
using UnityEngine;

/// <summary>
/// Spineのスケルタルを引きずるクラスのインターフェース管理用
/// </summary>
public interface ISkeletonAnimation
{
	event UpdateBonesDelegate UpdateLocal;
	event UpdateBonesDelegate UpdateWorld;
	event UpdateBonesDelegate UpdateComplete;
	void LateUpdate();
	Skeleton Skeleton {get;}
}
