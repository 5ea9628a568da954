/*
 * Displays one buff: its icon sprite, an optional capped stack count, and an animator driven by
 * the buff's parameter and remaining time. BattleUIBuff binds it through Reset, forwards parameter
 * changes to ChangeBuffParam, and waits on IsTrigger before rebuilding the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleUIBuffIcon : MonoBehaviour
{
	[SerializeField]
	private Image m_Icon;

	[SerializeField]
	private Image m_AnimIcon;

	[SerializeField]
	private Text m_CountParam;

	[SerializeField]
	private Text m_CountParamPlus;

	[SerializeField]
	private Animator m_Anim;

	public BattleBuffData BuffData
	{
		get;
		private set;
	}

	/// <summary>
	/// True from ChangeBuffParam's trigger until the animator is in neither the Trigger nor the
	/// EndTrigger state.
	/// </summary>
	public bool IsTrigger
	{
		get;
		private set;
	}

	private void OnDestroy()
	{
		this.m_Icon.sprite = null;
		this.m_Icon.material = null;
		if (this.m_AnimIcon != null)
		{
			this.m_AnimIcon.sprite = null;
			this.m_AnimIcon.material = null;
		}
	}

	public void Reset(BattleBuffData buffData, Sprite icon)
	{
		this.BuffData = buffData;
		this.m_Icon.sprite = icon;
		if (this.m_AnimIcon != null)
		{
			this.m_AnimIcon.sprite = icon;
		}
		if (this.m_CountParam != null)
		{
			if (this.BuffData != null && this.BuffData.IsViewParam)
			{
				this.m_CountParam.gameObject.SetActive(true);
				this.m_CountParamPlus.gameObject.SetActive(true);
				// The count shows min(Param, 9) only when it is above 1, plus "+" when Param is
				// above 9: Param 12 gives "9+", and Param 1 gives nothing.
				int shownCount = Mathf.Min((int)this.BuffData.Param, 9);
				this.m_CountParam.text = ((shownCount > 1) ? shownCount.ToString() : string.Empty);
				this.m_CountParamPlus.text = ((this.BuffData.Param <= 9f) ? string.Empty : "+");
			}
			else
			{
				this.m_CountParam.gameObject.SetActive(false);
				this.m_CountParamPlus.gameObject.SetActive(false);
			}
		}
		// UpdateManual reads BuffData, so it is skipped when unbinding.
		if (this.BuffData != null)
		{
			this.UpdateManual();
		}
	}

	public void UpdateManual()
	{
		if (this.m_Anim != null)
		{
			this.m_Anim.SetInteger("param", (int)this.BuffData.Param);
			// count is -1 when EffectTime is zero or negative.
			this.m_Anim.SetInteger("count", (this.BuffData.EffectTime <= 0f) ? -1 : ((int)this.BuffData.EffectTime));
		}
		if (this.IsTrigger)
		{
			AnimatorStateInfo currentAnimatorStateInfo = this.m_Anim.GetCurrentAnimatorStateInfo(0);
			if (!currentAnimatorStateInfo.IsName("Trigger"))
			{
				if (!currentAnimatorStateInfo.IsName("EndTrigger"))
				{
					this.IsTrigger = false;
				}
			}
		}
	}

	public void ChangeBuffParam()
	{
		if (this.m_CountParam == null || !this.BuffData.IsViewParam)
		{
			return;
		}
		if (this.m_Anim != null)
		{
			this.m_Anim.SetInteger("param", (int)this.BuffData.Param);
			this.m_Anim.SetTrigger("trigger");
			// IsTrigger is set only here and only with an animator present, which UpdateManual
			// relies on when it reads m_Anim state.
			this.IsTrigger = true;
		}
		int shownCount = Mathf.Min((int)this.BuffData.Param, 9);
		this.m_CountParam.text = ((shownCount <= 1) ? string.Empty : shownCount.ToString());
		this.m_CountParamPlus.text = ((this.BuffData.Param <= 9f) ? string.Empty : "+");
	}
}
