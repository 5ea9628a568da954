/*
 * Base for tweens that are started together by group number: PlayGroup finds every tween on the
 * root and its children whose GroupId matches and plays each one without a completion callback.
 */
using System;
using UnityEngine;

/// <summary>
/// グループ番号でまとめて再生するトゥイーンの基底.
/// PlayGroup で子も含めて同じグループ番号のトゥイーンを全て再生する.
/// </summary>
public abstract class TweenInterface : MonoBehaviour
{
	[SerializeField]
	private int groupId;

	// 再生開始までの待ち時間
	[SerializeField]
	protected float delay;

	// ループの仕方
	[SerializeField]
	protected iTween.LoopType loopType = iTween.LoopType.none;

	public int GroupId { get { return groupId; } }

	public abstract void Play(Action onComplete);

	/// <summary>
	/// root と子のうち、グループ番号が groupId のトゥイーンを再生する
	/// </summary>
	public static void PlayGroup(GameObject root, int groupId)
	{
		// By default this lookup skips inactive objects, so tweens on disabled children are not
		// started.
		foreach (TweenInterface tween in root.GetComponentsInChildren<TweenInterface>())
		{
			if (tween.GroupId == groupId)
			{
				tween.Play(null);
			}
		}
	}
}
