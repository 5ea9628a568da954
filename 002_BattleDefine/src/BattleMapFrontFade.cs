/*
 * Fades a foreground object that stands between the battle camera and the player, with an optional
 * cross-fade partner. Each frame, Update casts a ray from the camera to the player against this
 * object's collider. A hit counts down a fade timer and a clear view counts it back up. The timer
 * gives an alpha between m_FadeOutAlpha and 1. That alpha is combined with how deep the player
 * stands in the map's move area, and the result is applied on top of the field's current color.
 * Start must run first, because it creates the material copies that Update writes.
 */
using UnityEngine;

public class BattleMapFrontFade : MonoBehaviour
{
	private enum MODE
	{
		IN = 0,
		OUT = 1
	}

	[SerializeField]
	private MeshRenderer m_CrossFadeTarget;

	[SerializeField]
	private Color m_CurrentColor;

	private Collider m_Collider;

	private Material m_Material;

	private Material m_MaterialCrossFadeTarget;

	private MODE m_Mode;

	private float m_ModeTime;

	[SerializeField]
	private float m_FadeTime = 0.2f;

	[SerializeField]
	private float m_FadeOutAlpha = 0.2f;

	public MeshRenderer CrossFadeTarget
	{
		get
		{
			return m_CrossFadeTarget;
		}
	}

	public Material Material
	{
		get
		{
			return m_Material;
		}
	}

	public Material MaterialCrossFadeTarget
	{
		get
		{
			return m_MaterialCrossFadeTarget;
		}
	}

	private Color CurrentColor
	{
		get
		{
			return m_CurrentColor;
		}
	}

	private void Start()
	{
		m_Collider = GetComponent<Collider>();
		MeshRenderer component = GetComponent<MeshRenderer>();
		m_Material = Object.Instantiate(component.material);
		CheckShader(m_Material);
		component.material = m_Material;
		if (m_CrossFadeTarget != null)
		{
			m_MaterialCrossFadeTarget = Object.Instantiate(m_CrossFadeTarget.material);
			CheckShader(m_MaterialCrossFadeTarget);
			m_CrossFadeTarget.material = m_MaterialCrossFadeTarget;
		}
	}

	private void CheckShader(Material mat)
	{
		// Swaps in the newer front-fade shader only when the material uses the old one, matched by
		// shader name. Without the battle controller or its shader manager, the material is left
		// as is.
		if (!(SQ_BattleCtrl.Instance == null) && !(SQ_BattleCtrl.Instance.ShaderManager == null) && (mat.shader).name == (SQ_BattleCtrl.Instance.ShaderManager.FrontFadeShaderOld).name)
		{
			mat.shader = SQ_BattleCtrl.Instance.ShaderManager.FrontFadeShader;
		}
	}

	private void OnDestroy()
	{
		Object.Destroy(m_Material);
	}

	private void Update()
	{
		if (SQ_BattleCtrl.Instance == null)
		{
			return;
		}
		if (SQ_BattleCtrl.Instance.Map == null || SQ_BattleCtrl.Instance.Map.FieldParam == null)
		{
			new BaseDebug().LogError("BattleMapFrontFade :Invalid Update: Parent Map is Null");
			return;
		}
		Rect moveArea = SQ_BattleCtrl.Instance.Map.MoveArea;
		float z = SQ_BattleCtrl.Instance.Player.transform.position.z;
		float edgeMargin = 1f;
		// Maps the player's Z to 1 near the front edge and 0 near the back, with a margin of 1 on
		// each side. Example: yMin -4, height 8, z 0 gives 1 - 3/6 = 0.5. Clamped to 0..1 below.
		float depthRate = 1f - (z - moveArea.yMin - edgeMargin) / (moveArea.height - edgeMargin * 2f);
		depthRate = Mathf.Min(depthRate, 1f);
		depthRate = Mathf.Max(depthRate, 0f);
		Vector3 cameraPos = SQ_BattleCtrl.Instance.BattleCamera.TargetCamera.transform.position;
		Vector3 playerPos = SQ_BattleCtrl.Instance.Player.transform.position;
		Ray ray = new Ray(cameraPos, playerPos - cameraPos);
		RaycastHit hitInfo;
		// The ray length is the camera-to-player distance, so colliders behind the player do not
		// trigger the fade.
		if (m_Collider.Raycast(ray, out hitInfo, (playerPos - cameraPos).magnitude))
		{
			m_Mode = MODE.OUT;
		}
		else
		{
			m_Mode = MODE.IN;
		}
		// m_ModeTime rises to m_FadeTime while the view is clear and falls to 0 while it is
		// blocked, at battle game speed.
		if (m_Mode == MODE.IN)
		{
			if (m_ModeTime + SQ_BattleCtrl.Instance.GameDeltTime < m_FadeTime)
			{
				m_ModeTime += SQ_BattleCtrl.Instance.GameDeltTime;
			}
			else
			{
				m_ModeTime = m_FadeTime;
			}
		}
		else if (SQ_BattleCtrl.Instance.GameDeltTime < m_ModeTime)
		{
			m_ModeTime -= SQ_BattleCtrl.Instance.GameDeltTime;
		}
		else
		{
			m_ModeTime = 0f;
		}
		float fadeAlpha;
		if (m_ModeTime < m_FadeTime)
		{
			// Linear from m_FadeOutAlpha to 1. With defaults 0.2 and 0.2 and m_ModeTime 0.1: 0.2 +
			// 0.8 * 0.5 = 0.6.
			fadeAlpha = m_FadeOutAlpha + (1f - m_FadeOutAlpha) * m_ModeTime / m_FadeTime;
		}
		else
		{
			fadeAlpha = 1f;
		}
		Color current = SQ_BattleCtrl.Instance.Map.FieldParam.ColorObj.Current;
		// The main object is fully visible while depthRate is 0.5 or more, then fades toward 0 as
		// the player moves to the back. The partner in the branch below is the opposite: full at
		// 0.5 or less, fading toward the front. At 0.5 both are opaque.
		current.a = fadeAlpha * Mathf.Min(depthRate * 2f, 1f);
		m_Material.color = current;
		m_CurrentColor = current;
		if (m_MaterialCrossFadeTarget != null)
		{
			current.a = fadeAlpha * Mathf.Min(2f - depthRate * 2f, 1f);
			m_MaterialCrossFadeTarget.color = current;
		}
	}

	private void OnDrawGizmos()
	{
		// Editor-only debug during play: red when this collider blocks the camera-to-player line,
		// yellow when it does not. The line is drawn to this object's position.
		if (!Application.isPlaying || !base.gameObject.activeSelf || !base.enabled || SQ_BattleCtrl.Instance == null)
		{
			return;
		}
		if (SQ_BattleCtrl.Instance.Player == null)
		{
			return;
		}
		Vector3 cameraPos = SQ_BattleCtrl.Instance.BattleCamera.TargetCamera.transform.position;
		Vector3 playerPos = SQ_BattleCtrl.Instance.Player.transform.position;
		Ray ray = new Ray(cameraPos, playerPos - cameraPos);
		RaycastHit hitInfo;
		if (m_Collider.Raycast(ray, out hitInfo, (playerPos - cameraPos).magnitude))
		{
			Gizmos.color = Color.red;
			Gizmos.DrawLine(cameraPos, base.transform.position);
		}
		else
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine(cameraPos, base.transform.position);
		}
	}
}
