/*
 * Opens one icon per unit of the player's WOODEN_DUMMY buff parameter sum, truncated and clamped
 * to the icon count, so a sum of 2.7 opens icons 0 and 1. An icon beyond that count is closed only
 * once its animator is in OpenLoop; in any other state it keeps its flag until a later call.
 */
using System;
using UnityEngine;

public class BattleWoodenDummyUICtrl : MonoBehaviour
{
	[SerializeField]
	private Animator[] m_Icons;

	public void DisplayUpdate()
	{
		int openIconCount = 0;
		BattlePlayer player = SQ_BattleCtrl.Instance.Player;
		if (player.Buff.IsBuff(BattleDefine.BUFF_ID.WOODEN_DUMMY))
		{
			openIconCount = (int)player.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.WOODEN_DUMMY, 1f);
		}
		openIconCount = Mathf.Clamp(openIconCount, 0, this.m_Icons.Length);
		for (int i = 0; i < this.m_Icons.Length; i++)
		{
			AnimatorStateInfo currentAnimatorStateInfo = this.m_Icons[i].GetCurrentAnimatorStateInfo(0);
			if (i < openIconCount)
			{
				this.m_Icons[i].SetBool("Open", true);
			}
			else if (currentAnimatorStateInfo.IsName("OpenLoop"))
			{
				this.m_Icons[i].SetBool("Open", false);
			}
		}
	}

	/// <summary>
	/// Destroys the Animator components, not their game objects.
	/// </summary>
	private void OnDestroy()
	{
		for (int i = 0; i < this.m_Icons.Length; i++)
		{
			if (this.m_Icons[i] != null)
			{
				UnityEngine.Object.Destroy(this.m_Icons[i]);
				this.m_Icons[i] = null;
			}
		}
	}
}
