/*
 * Holds the serialized settings of a motion-check debug scene: a private step mode, a
 * BattleDebugMotionCheck reference and a default time scale of 1.
 */
using UnityEngine;

//--------------------------------------------------------------------------
/// <summary>
/// モーション確認
/// </summary>
public class SQ_Debug_MotionCheck : MonoBehaviour 
{
	private enum MODE
	{
		NONE = 0,
		START,
        MASTER_LOAD_INIT,
        MASTER_LOAD_LOOP,
        LOAD_INIT,
		LOAD_LOOP,
		INPUT_INIT,
		INPUT_WAIT,
		EMOTE_LOAD_INIT,
		EMOTE_LOAD_LOOP,
		CLOSE
	};
	[SerializeField]
	private MODE m_Mode;

	[SerializeField]
	private BattleDebugMotionCheck m_Player = null;

	[SerializeField]
	private float m_DefaultTimeScale = 1.0f;
}
