/*
 * Grab effect that skips the base full Init: it places itself and registers through Init(null)
 * with no timed end. The first buff animator's completion is routed to BattleAnimationCompleted,
 * and SetEnd triggers every animator's outro.
 */
using UnityEngine;

public class BattleEffectGrab : BattleEffectBase
{
	[SerializeField] private BattleSpineAnimator[] m_BuffAnims;

	private BattleCharacterBase m_Parent;

	public BattleCharacterBase Parent
	{
		get{return m_Parent;}
	}

    public void Init(BattleCharacterBase parent, Vector3 pos, Vector3 angle, Vector3 scale)
    {
		m_Parent = parent;
		m_IsInit = true;
		transform.localPosition = pos;
		transform.localEulerAngles = angle;
		transform.localScale = scale;
        // Zero disables time-based ending until an animator completion or SetEnd sets a time.
        m_CurrentDestroyTime = 0.0f;

        Init(null);
		// m_BuffAnims must hold at least one entry here.
		m_BuffAnims[0].OnComplete += BattleAnimationCompleted;
		for(int cnt = 0; cnt < m_BuffAnims.Length; cnt++)
		{
			m_BuffAnims[cnt].ResetAnim();
		}
    }

	public override void SetEnd()
	{
		if(m_BuffAnims.Length > 0)
	    {
	        for(int cnt = 0; cnt < m_BuffAnims.Length; cnt++)
	        {
				var buffAnim = m_BuffAnims[cnt];
				buffAnim.SetTrigger();
			}
		}
		else
		{
			base.SetEnd();
		}
	}
}
