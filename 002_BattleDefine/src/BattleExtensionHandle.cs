/*
 * Turns a list of special-case battle options chosen in the inspector into one bit mask during
 * Awake, so other code can test an option with a single AND. Each enum value is its own bit, so
 * any set of options can be combined in the mask.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleExtensionHandle : MonoBehaviour
{
	public enum ExceptionHandle
	{
		NON = 0x00,

		[Header("弾の例外処理、Animでnull指定された場合null文字に変換する")]
		ANIM_RESET_IS_NULL = 0x01,

		[Header("ボーン追従の例外処理、追従を開始する前にボーン位置を初期化する")]
		DO_UPDATE_IS_INIT_BONE_TRACE = 0x02,

		[Header("奥義を発動したのが親の場合、時間を止めない(現在弾のみ)")]
		PARENT_SUPER_SKILL_SUCCESS_IS_NO_GAME_TIME_SCALE = 0x04,

		[Header("カウンターのヒットストップ(ゆみ鴉や笠根無)で弾が食らった場合、親に連動させる")]
		COUNTER_HITSTOP_AND_PARENT = 0x08,
	}

#pragma warning disable 0649
	[SerializeField]
	[Header("バトルの例外処理用変数")]
	private List<ExceptionHandle> m_ExceptionHandleList = new List<ExceptionHandle>();
#pragma warning restore 0649

	private ExceptionHandle m_ExceptionHandle;
	public ExceptionHandle GetExceptionHandle
	{
		get { return m_ExceptionHandle; }
	}


	/// <summary>
	/// The mask is built here, so IsExceptionHandle called before Awake sees no options set.
	/// </summary>
	void Awake()
	{
		ConvExceptionHandle();
	}


	/// <summary>
	/// Every listed option is ORed into the mask. NON and any unlisted value fall through the
	/// switch and are ignored. Duplicate entries are harmless because ORing the same bit twice
	/// changes nothing.
	/// </summary>
	private void ConvExceptionHandle()
	{
		for(int index = 0; index < m_ExceptionHandleList.Count; ++index)
		{
			switch(m_ExceptionHandleList[index])
			{
				case ExceptionHandle.ANIM_RESET_IS_NULL:
					m_ExceptionHandle |= ExceptionHandle.ANIM_RESET_IS_NULL;
					break;
				case ExceptionHandle.DO_UPDATE_IS_INIT_BONE_TRACE:
					m_ExceptionHandle |= ExceptionHandle.DO_UPDATE_IS_INIT_BONE_TRACE;
					break;
				case ExceptionHandle.PARENT_SUPER_SKILL_SUCCESS_IS_NO_GAME_TIME_SCALE:
					m_ExceptionHandle |= ExceptionHandle.PARENT_SUPER_SKILL_SUCCESS_IS_NO_GAME_TIME_SCALE;
					break;
				case ExceptionHandle.COUNTER_HITSTOP_AND_PARENT:
					m_ExceptionHandle |= ExceptionHandle.COUNTER_HITSTOP_AND_PARENT;
					break;
			}
		}
	}

	/// <summary>
	/// Returns true only when every bit of the argument is set. Passing NON always returns true
	/// because (mask &amp; 0) == 0.
	/// </summary>
	public bool IsExceptionHandle(ExceptionHandle exceptionHandle)
	{
		return (m_ExceptionHandle & exceptionHandle) == exceptionHandle;
	}
}
