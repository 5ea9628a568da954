/*
 * Links a bullet's AnimEventObjectColor to its parent character's through AddSync in Init.
 * OnDestroy removes that link, skipping removal if Init never ran.
 */
using UnityEngine;

public class BattleSyncBodyColor : MonoBehaviour
{
    private BattleEventObjectColor m_Anim;
    private BattleEventObjectColor m_Parent;

    public void Init(BattleBullet target, BattleCharacterBase parent)
    {
        m_Anim = target.AnimEventObjectColor;
        m_Parent = parent.AnimEventObjectColor;
        m_Parent.AddSync(m_Anim);
    }

    void OnDestroy()
    {
        if(m_Parent != null && m_Anim != null)
        {
            m_Parent.RemoveSync(m_Anim);
        }
    }
}
