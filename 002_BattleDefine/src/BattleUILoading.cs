/*
 * Loading panel that shows a user name and a progress gauge. LoadingRate reads and writes the
 * gauge, and Init initialises the gauge before applying the starting rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleUILoading : MonoBehaviour
{
    [SerializeField]
    private RectMaskGaugeCtrl m_Gauge;
    [SerializeField]
    private Text m_UserName;

    public float LoadingRate
    {
        get { return m_Gauge.FillRate; }
        set { m_Gauge.SetGaugeRate( value ); }
    }

    public void Init( string userName, float loadingRate = 0f )
    {
        m_UserName.text = userName;
        m_Gauge.Init();
        LoadingRate = loadingRate;
    }
}
