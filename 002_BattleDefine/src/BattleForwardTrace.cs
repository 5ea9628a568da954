/*
 * Each late update aims the object at where it stood the previous frame, with world right as the
 * up hint.
 */
using UnityEngine;

public class BattleForwardTrace : MonoBehaviour
{
	private Vector3 m_Pos;

	private void LateUpdate()
	{
		base.transform.LookAt(this.m_Pos, Vector3.right);
		this.m_Pos = base.transform.position;
	}
}
