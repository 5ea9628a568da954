/*
 * Sets the parent character's own time scale to the map field time scale while its motion data has
 * the UNAVAILABLE_SUPER_ARMER_AND_BLIND invalid type, and back to 1.0 otherwise. Init must set the
 * parent before any other call; motion changes, motion end and map time scale changes each
 * re-apply the scale.
 */
using UnityEngine;

public class BattleCharacterTimeScaleCtrl
{
	private BattleCharacterBase m_Parent;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BattleCharacterTimeScaleCtrl()
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init( BattleCharacterBase parent )
	{
		m_Parent = parent;
	}

	// モーションが変更されたときのタイムスケール
	public void OnChangeMotion(BattleMotionData oldData, BattleMotionData data)
	{
		// タイムスケール反映
		bool isApply = data != null && data.Invalid == BattleDefine.INVALID_TYPE.UNAVAILABLE_SUPER_ARMER_AND_BLIND;
		bool isApplyOld = oldData != null && oldData.Invalid == BattleDefine.INVALID_TYPE.UNAVAILABLE_SUPER_ARMER_AND_BLIND;
		// Only moving into or out of that type changes the scale; between two such motions the
		// current map scale is kept.
		if( isApply == isApplyOld )
		{
			return;
		}
		float timeScale = isApply ? SQ_BattleCtrl.Instance.Map.FieldParam.TimeScale : 1.0f;
		m_Parent.SetTimeScaleSelf( timeScale );
	}

	public void OnEndMotionData(BattleMotionData oldData)
	{
		bool isApplyOld = oldData != null && oldData.Invalid == BattleDefine.INVALID_TYPE.UNAVAILABLE_SUPER_ARMER_AND_BLIND;
		if( !isApplyOld )
		{
			return;
		}
		// タイムスケール反映
		m_Parent.SetTimeScaleSelf( 1.0f );
	}

	public void OnMapTimeScale(float timeScale)
	{
		// Only a character currently in such a motion follows the new map scale.
		if( m_Parent.BattleMotionData != null && m_Parent.BattleMotionData.Invalid == BattleDefine.INVALID_TYPE.UNAVAILABLE_SUPER_ARMER_AND_BLIND )
		{
			m_Parent.SetTimeScaleSelf( timeScale );
		}
	}
}
