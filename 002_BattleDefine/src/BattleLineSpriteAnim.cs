/*
 * Switches the line renderer to the next material each frame and wraps to 0. With two or more
 * materials, the first call shows index 1.
 */
using UnityEngine;

public class BattleLineSpriteAnim : MonoBehaviour
{
	[SerializeField]
	private LineRenderer m_LineRenderer;

	[SerializeField]
	private Material[] m_Materials;

	private int m_MaterialIndex;

	private void Update()
	{
		this.UpdateManual();
	}

	public void UpdateManual()
	{
		this.m_MaterialIndex++;
		if (this.m_MaterialIndex >= this.m_Materials.Length)
		{
			this.m_MaterialIndex = 0;
		}
		this.m_LineRenderer.material = this.m_Materials[this.m_MaterialIndex];
	}
}
