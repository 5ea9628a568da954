/*
 * Keeps world x scale non-negative by negating local x whenever a mirrored parent makes it
 * negative.
 */
using UnityEngine;

public class BattleParticleScale : MonoBehaviour
{
	private void LateUpdate()
	{
		if (base.gameObject.transform.lossyScale.x < 0f)
		{
			Vector3 localScale = base.gameObject.transform.localScale;
			localScale.x *= -1f;
			base.gameObject.transform.localScale = localScale;
		}
	}
}
