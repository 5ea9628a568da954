/*
 * Drives a colour toward a target over time and passes each result to a setter callback, after
 * multiplying it by a second tint colour. ColorToUpdate records the start, end, duration and
 * exponent, UpdateManual advances the time, ForceUpdate computes the eased colour, and Set applies
 * it. After AddSync links an object as a child, the child ignores its own Set calls and only takes
 * the colour its parent passes down.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleEventObjectColor {
    public Color Current{ get; private set; }
    public Color SecondCurrent {
        get {
            return m_SecondColor;
        }

        // Changing the tint reapplies the colour at the current point of the fade, so the new
        // multiplier shows at once.
        set {
            if(m_SecondColor != value) {
                m_SecondColor = value;
                ForceUpdate();
            }
        }
    }
    private float m_Time;
    private float m_EndTime;
    private float m_Accele;
    private Color m_Start = Color.white;
    private Color m_End = Color.white;
    private Color m_SecondColor = Color.white;

    private System.Action<Color> SetFunction;

    private BattleEventObjectColor m_SyncParent;
    private List<BattleEventObjectColor> m_SyncChild;
    public void Init( System.Action<Color> setFunc ) {
        Init(setFunc, Color.white);
    }
    public void Init(System.Action<Color> setFunc, Color color) {
        Current = color;
        SetFunction = setFunc;
    }

    /// <summary>
    /// The components are looked up once, here. The callback writes the full colour to the skeleton
    /// and only the alpha to the canvas group, and skips whichever is absent.
    /// </summary>
    public void Init(GameObject self) {
        SkeletonAnimation anim = self.GetComponent<SkeletonAnimation>();
        CanvasGroup canvas = self.GetComponent<CanvasGroup>();
        Init((val) => {
            if(anim != null && anim.skeleton != null) {
                anim.skeleton.SetColor(val);
            }

            if(canvas != null) {
                canvas.alpha = val.a;
            }
        });
    }

    public void Reset() {
        SecondCurrent = Color.white;
        Set(Color.white);
    }

    public void UpdateManual(float deltTime) {
        if( m_Time < m_EndTime ) {
            m_Time += deltTime;
            ForceUpdate();
        }
    }
    /// <summary>
    /// A duration of zero or less goes to the first branch, so the division never runs with
    /// m_EndTime at zero. Example: m_Time 0.5, m_EndTime 1 and m_Accele 2 give a rate of 0.25.
    /// </summary>
    public void ForceUpdate() {
        if( m_Time >= m_EndTime ) {
            Set(m_End);
        } else {
            float rate = m_Time / m_EndTime;
            rate = Mathf.Pow(rate, m_Accele);
            Set(m_Start + (m_End - m_Start) * rate);
        }
    }
    public void Set(Color val, bool setInParent = false) {
        // While linked, calls from anywhere but the parent are ignored.
        if(m_SyncParent != null && setInParent == false) {
            return;
        }

        Current = val * m_SecondColor;
        SetFunction.Invoke(Current);
        if(m_SyncChild != null) {
            for(int i = 0; i < m_SyncChild.Count; ++i) {
                if(m_SyncChild[i] != null) {
                    m_SyncChild[i].Set(Current, true);
                }
            }
        }
    }


    public void ColorToUpdate(Color val, float time, float accele = 1f) {
        m_Time = 0;
        m_EndTime = time;
        m_Accele = accele;
        m_Start = Current;
        m_End = val;

        // For a positive time nothing is applied here. The colour moves only when UpdateManual is
        // called.
        if(time <= 0) {
            m_Time = 0;
            Set(val);
            return;
        }
    }

    public void AddSync(BattleEventObjectColor target) {
        if(m_SyncChild == null) {
            m_SyncChild = new List<BattleEventObjectColor>();
        }
        m_SyncChild.Add(target);
        target.m_SyncParent = this;
        target.Set(Current, true);
    }

    public void RemoveSync(BattleEventObjectColor target) {
        if(m_SyncChild == null) {
            return;
        }
        m_SyncChild.Remove(target);
        if(target != null) {
            target.m_SyncParent = null;
        }
    }
}
