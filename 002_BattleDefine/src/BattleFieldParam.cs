/*
 * Holds a battle field's layout settings (movement rectangle, start positions, swappable parts)
 * and drives its look: tinting child mesh materials, swapping shaders, and scaling Spine and
 * particle playback speed. Init must run before any other method, because it collects the
 * materials, Spine animations and particle systems and creates the color object. It also registers
 * SetColor as that color object's callback. The default tint comes from a per-owner stack on the
 * map. SetDefault and ResetDefault add or remove an entry and then fade to whatever the stack
 * currently holds. UpdateManual advances the color object each frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleFieldParam : MonoBehaviour
{
    [SerializeField]
    private Rect m_MoveArea = new Rect(0, 0, 16, 8);
    [SerializeField]
    private Vector3[] m_StartPos = null;
    [SerializeField]
    private GameObject[] m_ChangeParts = null;

    private float m_TimeScale = 1.0f;

    private BattleEventObjectColor m_ColorObj = null;
    /// <summary>
    /// Unique materials of every child MeshRenderer; SetColor writes the tint into each one.
    /// </summary>
    private List<Material> m_ColorMaterials = null;
    BattleEventObjectShader m_ShaderObj = null;
    List<SkeletonAnimation> m_Spines = null;
    List<ParticleSystem> m_Particle = null;

    public BattleEventObjectShader ShaderObj { get { return m_ShaderObj; } }
    public Rect MoveArea { get { return m_MoveArea; } }
    public Vector3[] StartPos { get { return m_StartPos; } }
    public BattleEventObjectColor ColorObj { get { return m_ColorObj; } }
    public GameObject[] ChangeParts { get { return m_ChangeParts; } }
    public float TimeScale { get { return m_TimeScale; } }

    public virtual void Init()
    {
        m_ColorMaterials = new List<Material>();
        m_Spines = new List<SkeletonAnimation>(GetComponentsInChildren<SkeletonAnimation>());

        MeshRenderer[] renders = GetComponentsInChildren<MeshRenderer>();
        for (int ii = 0; ii < renders.Length; ++ii)
        {
			for(int j = 0; j < renders[ii].materials.Length; j++)
			{
				Material mat = renders[ii].materials[j];
				// Materials are compared by reference, so one material reached through several
				// renderers or slots is listed once.
				if (m_ColorMaterials.Exists(x => x == mat))
				{
					continue;
				}
				m_ColorMaterials.Add(mat);
			}
        }
        m_Particle = new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>());

        m_ColorObj = new BattleEventObjectColor();
        m_ColorObj.Init(SetColor);
        {
            // Jumps to the current default color with zero fade time, then applies it directly so
            // the materials start tinted.
            m_ColorObj.ColorToUpdate(SQ_BattleCtrl.Instance.Map.DefaultColorStack.Current, 0);
            SetColor(m_ColorObj.Current);
        }
    }

    public virtual void RunEvent(BattleEffectData data)
    {
        // Moves the field 3 units left on x and puts the map's stage object at the same position.
        Vector3 pos = this.transform.position;
        pos.x -= 3;
        this.transform.position = pos;
        SQ_BattleCtrl.Instance.Map.BattleStageParam.transform.position = pos;
    }

    public void Fade(Color col, float time)
    {
        m_ColorObj.ColorToUpdate(col, time);
    }
    public void FadeDefault(float time)
    {
        m_ColorObj.ColorToUpdate(SQ_BattleCtrl.Instance.Map.DefaultColorStack.Current, time);
    }

    public void SetDefault(BattleCharacterBase owner, BattleEventObjectStackColorCtrl.FunctionGetColor func, Color color, float time)
    {
        // The stack is keyed by owner, so ResetDefault with the same owner undoes this entry; the
        // fade then targets the stack's current color, not necessarily this one.
        SQ_BattleCtrl.Instance.Map.DefaultColorStack.Add(owner, func, color);
        FadeDefault(time);
    }
    public void ResetDefault(BattleCharacterBase owner, float time)
    {
        SQ_BattleCtrl.Instance.Map.DefaultColorStack.Remove(owner);
        FadeDefault(time);
    }

    void SetColor(Color val)
    {
        for (int ii = 0; ii < m_ColorMaterials.Count; ++ii)
        {
            Material mat = m_ColorMaterials[ii];
            mat.color = val;
        }
    }

    public void SetShader(BattleDefine.SHADER_TYPE shaderType)
    {
        // The shader object is created on first use and reused afterwards.
        if (m_ShaderObj == null)
        {
            m_ShaderObj = new BattleEventObjectShader();
            m_ShaderObj.Init(gameObject);
        }
        m_ShaderObj.SetShader(shaderType);
    }

    public void SetTimeScale(float timeScale)
    {
        // Negative scales clamp to 0, so -0.5 pauses Spine and particles instead of reversing
        // them.
        timeScale = Mathf.Max(timeScale, 0);
        m_TimeScale = timeScale;
        for (int ii = 0; ii < m_Spines.Count; ii++)
        {
            m_Spines[ii].timeScale = timeScale;
        }
        for (int ii = 0; ii < m_Particle.Count; ii++)
        {
            m_Particle[ii].playbackSpeed = timeScale;
        }
    }
    public void UpdateManual()
    {
        // Fades advance by the controller's GameDeltTimeNoScale, not by m_TimeScale.
        m_ColorObj.UpdateManual(SQ_BattleCtrl.Instance.GameDeltTimeNoScale);
    }
}
