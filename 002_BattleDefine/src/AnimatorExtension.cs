using UnityEngine;

/// <summary>
/// Animator の再生位置 (レイヤー 0 の今のステートの正規化時間) の読み書き.
/// 別の Animator と点滅などをそろえるのに使う.
/// </summary>
public static class AnimatorExtension
{
	/// <summary>今のステートの正規化時間.</summary>
	public static float GetTime(this Animator animator)
	{
		return animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
	}

	/// <summary>今のステートを正規化時間 time の位置から再生し直す.</summary>
	public static void SetTime(this Animator animator, float time)
	{
		animator.Play(animator.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, time);
	}
}
