/*
 * Registers itself in Awake as SA.m_GoogleLoginFlag and holds a bool flag and an integer ID that
 * are set through its properties.
 */
using UnityEngine;

public class GoogleLoginFlag : MonoBehaviour
{
    private bool m_Flag;
    private int m_ID;

    public bool Flag { get { return m_Flag; } set { m_Flag = value; } }
    public int ID { get { return m_ID; } set { m_ID = value; } }

    void Awake()
    {
        SA.m_GoogleLoginFlag = this;
    }

    void Update()
    {
    }
}
