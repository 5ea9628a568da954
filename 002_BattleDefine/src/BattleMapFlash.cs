/*
 * Makes a set of overlay renderers flash on a repeating timeline while dimming a second set of
 * "black" renderers in step. Start gives each renderer its own material copy, so color changes
 * stay on this object and do not reach shared assets; OnDestroy destroys those copies. Update
 * advances a battle-time clock through m_FlashTimePoints. Each time the clock passes a point, the
 * flash jumps to full and fades out over m_FadeTime. Passing the last point restarts the cycle at
 * time 0.
 */
using UnityEngine;

public class BattleMapFlash : MonoBehaviour
{
	[SerializeField]
	private MeshRenderer[] m_FlashTarget;

	[SerializeField]
	private MeshRenderer[] m_BlackTarget;

	/// <summary>
	/// Ascending times in the cycle, with at least two entries. The first is the start, the last
	/// one only ends the loop, and every point in between fires a flash.
	/// </summary>
	[SerializeField]
	private float[] m_FlashTimePoints;

	private int m_FlashTimePointIndex;

	[SerializeField]
	private float m_Time;

	private Material[] m_Materials;

	private Material[] m_BlackMaterials;

	private float m_ModeTime;

	[SerializeField]
	private float m_FadeTime = 1f;

	private void Start()
	{
		m_Materials = new Material[m_FlashTarget.Length];
		int materialIndex = 0;
		for (int i = 0; i < m_FlashTarget.Length; i++)
		{
			MeshRenderer meshRenderer = m_FlashTarget[i];
			m_Materials[materialIndex] = Object.Instantiate(meshRenderer.material);
			meshRenderer.material = m_Materials[materialIndex];
			materialIndex++;
		}
		m_BlackMaterials = new Material[m_BlackTarget.Length];
		materialIndex = 0;
		if (m_BlackTarget != null)
		{
			for (int j = 0; j < m_BlackTarget.Length; j++)
			{
				MeshRenderer meshRenderer = m_BlackTarget[j];
				m_BlackMaterials[materialIndex] = Object.Instantiate(meshRenderer.material);
				meshRenderer.material = m_BlackMaterials[materialIndex];
				materialIndex++;
			}
		}
		for (int k = 0; k < m_Materials.Length; k++)
		{
			Material material = m_Materials[k];
			// Flash overlays start fully transparent and black targets start white (no dimming).
			material.color = new Color(1f, 1f, 1f, 0f);
		}
		for (int l = 0; l < m_BlackMaterials.Length; l++)
		{
			Material material = m_BlackMaterials[l];
			material.color = new Color(1f, 1f, 1f, 1f);
		}
	}

	private void OnDestroy()
	{
		if (m_Materials != null)
		{
			for (int i = 0; i < m_Materials.Length; i++)
			{
				Object.Destroy(m_Materials[i]);
			}
			m_Materials = null;
		}
		if (m_BlackMaterials != null)
		{
			for (int i = 0; i < m_BlackMaterials.Length; i++)
			{
				Object.Destroy(m_BlackMaterials[i]);
			}
			m_BlackMaterials = null;
		}
	}

	private void Update()
	{
		if (!(SQ_BattleCtrl.Instance == null))
		{
			float time = m_Time;
			m_Time += SQ_BattleCtrl.Instance.GameDeltTime;
			// Fires when this frame's step crosses the next time point. Only one point can be
			// crossed per frame.
			if (time <= m_FlashTimePoints[m_FlashTimePointIndex + 1] && m_FlashTimePoints[m_FlashTimePointIndex + 1] < m_Time)
			{
				m_FlashTimePointIndex++;
				// Reaching the final point wraps to time 0, index 0. While the index is 0, no
				// flash is applied.
				if (m_FlashTimePoints.Length <= m_FlashTimePointIndex + 1)
				{
					m_Time = 0f;
					m_FlashTimePointIndex = 0;
				}
			}
			if (0 < m_FlashTimePointIndex)
			{
				float elapsed = m_Time - m_FlashTimePoints[m_FlashTimePointIndex];
				// Example with a point at 2 and m_FadeTime 1: at time 2.5, fadeRate = 0.5. Flash
				// alpha becomes 0.5 and the black targets are tinted to 0.5 grey.
				float fadeRate = (m_FadeTime - elapsed) / m_FadeTime;
				if (0f < fadeRate)
				{
					for (int i = 0; i < m_Materials.Length; i++)
					{
						Material material = m_Materials[i];
						material.color = new Color(1f, 1f, 1f, fadeRate);
					}
					for (int i = 0; i < m_BlackMaterials.Length; i++)
					{
						Material material = m_BlackMaterials[i];
						material.color = new Color(1f - fadeRate, 1f - fadeRate, 1f - fadeRate, 1f);
					}
				}
			}
		}
	}
}
