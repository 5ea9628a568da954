/*
 * Fills one row of the follow list from a FollowDataVO and wires the row's button to hand the
 * row's user ID to the caller. UpdateInfo runs before the row is shown. The slide methods send
 * Animator triggers and keep m_IsSlideOut in step, so the list owner can ask IsSlideOut whether
 * the row is out of view. A row whose object is inactive always counts as slid out, whatever the
 * flag holds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フォロー画面の一覧の1行 (ユーザー1人).
/// 名前・レベル・最終ログイン・コメントを出し、押されたらユーザーIDを渡す. 行はスライドで出入りする.
/// </summary>
public class FollowContentCtrl : MonoBehaviour
{
	[SerializeField]
	private Animator m_Animator;

	[SerializeField]
	private ButtonCtrl m_Button;

	[SerializeField, Header("ユーザー名")]
	private Text m_UserName;

	[SerializeField, Header("プレイヤーレベル")]
	private Text m_PlayerLv;

	[SerializeField, Header("最終ログイン")]
	private Text m_LastLogin;

	[SerializeField, Header("コメント")]
	private Text m_Profile;

	[SerializeField, Header("フォローした日 (フォロー・フォロワー一覧だけ)")]
	private Text m_FollowDate;

	// スライドアウトしているか
	private bool m_IsSlideOut = true;

	/// <summary>
	/// 行の表示を更新する
	/// </summary>
	/// <param name="a_ViewType">表示中の一覧</param>
	/// <param name="a_FollowData">ユーザー</param>
	/// <param name="a_ButtonCallback">押された時にユーザーIDを受け取る</param>
	public void UpdateInfo(FollowUICtrl.FollowViewType a_ViewType, FollowDataVO a_FollowData, Action<long> a_ButtonCallback)
	{
		m_UserName.text = a_FollowData.user_name;
		m_PlayerLv.text = a_FollowData.rank.ToString();
		m_Profile.text = a_FollowData.user_profile;

		// The server gives last login as Unix time. It is converted to local time, and the span up
		// to the server-based now is turned into display text by TimeUtil.
		DateTime lastLoginTime = TimeUtil.UnixTimeToDateTime(a_FollowData.last_login_dt).ToLocalTime();
		m_LastLogin.text = TimeUtil.GetLoginTimeString(TimeUtil.GetNowDateTimeForSv() - lastLoginTime);

		// フォロー・フォロワーの一覧だけフォローした日を出す
		bool isFollowList = (a_ViewType == FollowUICtrl.FollowViewType.Follow || a_ViewType == FollowUICtrl.FollowViewType.Follower);
		// The date object is hidden for the other list types, so a reused row never keeps a follow
		// date from an earlier fill.
		m_FollowDate.gameObject.SetActive(isFollowList);
		if (isFollowList)
		{
			m_FollowDate.text = TimeUtil.UnixTimeToDateTime(a_FollowData.follow_dt).ToLocalTime().ToString("yyyy/MM/dd");
		}

		// The ID is read once here, so a click reports the value at update time even if the VO's
		// field changes later.
		long userId = a_FollowData.user_id;
		m_Button.SetOnPointerClickCallback(() =>
		{
			a_ButtonCallback(userId);
		});
	}

	public void SlideInRq()
	{
		m_Animator.SetTrigger("SlideIn");
		// The flag changes when the trigger is sent, not when the animation ends, so IsSlideOut
		// reports the requested state.
		m_IsSlideOut = false;
	}

	/// <summary>
	/// スライドインし終わった状態にする
	/// </summary>
	public void SetAnimationToSlideInLoop()
	{
		// Play jumps straight to the looping state with no transition, for a row that must appear
		// already in place.
		m_Animator.Play("SlideInLoop");
		m_IsSlideOut = false;
	}

	public void SlideOutRq()
	{
		m_Animator.SetTrigger("SlideOut");
		m_IsSlideOut = true;
	}

	/// <summary>
	/// スライドアウトしているか (非表示の行もスライドアウト扱い)
	/// </summary>
	public bool IsSlideOut()
	{
		if (!gameObject.activeSelf)
		{
			return true;
		}
		return m_IsSlideOut;
	}
}
