/*
 * On Awake, stores itself in SA.m_MaxLvDebugCtrl and deactivates its own GameObject, so it starts
 * hidden.
 */
using UnityEngine;

/// <summary>
/// 最大レベルにするデバッグメニュー
/// </summary>
public class MaxLvDebugCtrl : MonoBehaviour
{
	private void Awake()
	{
		SA.m_MaxLvDebugCtrl = this;
		this.gameObject.SetActive( false );
	}
}
