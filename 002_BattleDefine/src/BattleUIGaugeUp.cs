/*
 * Plays a particle burst at a world position when a gauge gains value, with the burst count scaled
 * by the amount gained. It then passes a 0.6 delay to the matching battle UI element. m_Particles
 * and m_ValueParNum are indexed by UP_TYPE, so both need one entry per enum value, in enum order.
 * Init must run first to cache the RectTransform used for the position conversion.
 */
using UnityEngine;

public class BattleUIGaugeUp : MonoBehaviour
{
    public enum UP_TYPE
    {
        HP,
        SPECIAL,
        CHAR_SKILL,
        ACCE_SKILL,
    }

    [SerializeField]
    private ParticleSystem[] m_Particles;
    [SerializeField]
    private int[] m_ValueParNum;

    private RectTransform m_RectTransForm;
    ParticleSystem.Burst[] m_Bursts = new ParticleSystem.Burst[1];

    public void Init()
    {
        m_RectTransForm = transform.GetComponent<RectTransform>();
    }

    public void PlayGaugeUp(UP_TYPE upType, float val, Vector3 pos)
    {
        var localPos = CameraUtil.WorldPosToCanvasLocalPosForBattle(SQ_BattleCtrl.Instance.BattleCamera.TargetCamera,
                                                                    SQ_BattleCtrl.Instance.CanvasScaler, pos, m_RectTransForm);
        m_Particles[(int)upType].transform.localPosition = localPos;
        var burstCount = m_Particles[(int)upType].emission.GetBursts(m_Bursts);
        for (int i = 0; i < burstCount; i++)
        {
            // The count is the value divided by the value per particle, at least 1, and truncated
            // by the cast: 250 with 100 per particle gives 2.5, so 2.
            var num = (short)Mathf.Max(1f, val / m_ValueParNum[(int)upType]);
            m_Bursts[i].maxCount = num;
            m_Bursts[i].minCount = num;
        }
        m_Particles[(int)upType].emission.SetBursts(m_Bursts);
        m_Particles[(int)upType].Play();
        if (upType == UP_TYPE.HP)
        {
            BattleUI.Instance.CharacterFace.m_HpGauge.SetHealDelay(0.6f);
        }
        else if (upType == UP_TYPE.SPECIAL)
        {
            BattleUI.Instance.SuperSkilllButton.SetDelay(0.6f);
        }
        else if (upType == UP_TYPE.CHAR_SKILL)
        {
            BattleUI.Instance.SkillButtons[0].SetDelay(0.6f);
        }
        else if (upType == UP_TYPE.ACCE_SKILL)
        {
            BattleUI.Instance.SkillButtons[1].SetDelay(0.6f);
        }
    }

    /// <summary>
    /// Switches every effect object on or off together with the fade.
    /// </summary>
    public void OnFade( bool isIn )
    {
        for( int i = 0; i < m_Particles.Length; i++ )
        {
            m_Particles[i].gameObject.SetActive( isIn );
        }
    }
}
