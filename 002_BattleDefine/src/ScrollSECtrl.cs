/*
 * Plays a tap sound effect while the parent ScrollRect scrolls fast, with throttling. Nothing
 * happens unless m_OnScrollSE is set. The first OnScroll call only starts a 0.8-second warm-up,
 * and after that at most one speed check runs per 0.1-second window.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ScrollSECtrl : MonoBehaviour
{
	private bool m_OnScrollSE = false;

	private bool m_IsFirst = false;
	private bool m_IsFirst2 = false;
	private bool m_IsScroll = false;

	private ScrollRect ParentScrollRect;

	private const float SOUNDCRITERION = 100;

	public ScrollSECtrl()
	{
	}

	public void Start()
	{
		this.ParentScrollRect = this.GetComponentInParent<ScrollRect>();
	}

	public void OnScroll()
	{
		if (this.m_OnScrollSE == false)
		{
			return;
		}

		// だめだったら抜ける
		if( !this.m_IsFirst || !this.m_IsFirst2 )
		{
			if( !this.m_IsFirst )
			{
				this.m_IsFirst = true;
				this.StartCoroutine( this.CoOnScrollFirst() );
			}

			return;
		}

		// スクロールの移動速度が早ければ音をならす

		float OldY = 0;

		if( ParentScrollRect != null )
		{
			// Only vertical speed counts, and without a parent ScrollRect it stays 0, so no sound
			// plays. Example: velocity.y of -150 gives 150, which is at or above SOUNDCRITERION
			// (100), so the sound plays.
			OldY = Mathf.Abs( ParentScrollRect.velocity.y );
		}

		if (m_IsScroll == false)
		{
			// Set before the speed check and cleared by CoOnScroll after 0.1 seconds, so calls in
			// between are ignored even when no sound played.
			m_IsScroll = true;

			if(OldY >= SOUNDCRITERION )
			{
				SA.m_SoundManagerCtrl.PlayCommonSE( SoundManagerCtrl.COMMON_SE_TAB_TAP );
			}

			this.StartCoroutine( this.CoOnScroll() );
		}
	}

	private IEnumerator CoOnScrollFirst()
	{
		yield return new WaitForSeconds( 0.8f );

		this.m_IsFirst2 = true;
	}

	private IEnumerator CoOnScroll()
	{
		yield return new WaitForSeconds(0.1f);

		m_IsScroll = false;
	}
}
