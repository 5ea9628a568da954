/*
 * Tracks colour requests from several owners as a stack, with one colour getter per owner. Current
 * falls back to white when the stack is empty. When Add is called with an owner already present,
 * it replaces that owner's getter in place without moving it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleEventObjectStackColorCtrl {
    public Color Current { get; private set; }
    private List<FunctionGetColor> m_GetFunctions;
    private List<BattleCharacterBase> m_Owners;

    public void Init() {
        Current = Color.white;
        m_GetFunctions = new List<FunctionGetColor>();
        m_Owners = new List<BattleCharacterBase>();
    }
    public void Add(BattleCharacterBase owner , FunctionGetColor func , Color val) {
        // Current takes the given colour on every Add, whether or not the owner is new.
        Current = val;
        for(int i = 0 ; i < m_Owners.Count; ++i) {
            if(m_Owners[i] == owner) {
                m_GetFunctions[i] = (func);
                return;
            }
        }
        m_Owners.Add(owner);
        m_GetFunctions.Add(func);
    }
    public void Remove(BattleCharacterBase owner) {
        for(int i = 0 ; i < m_Owners.Count; ++i) {
            if(m_Owners[i] != owner) {
                continue;
            }
            m_Owners.RemoveAt(i);
            m_GetFunctions.RemoveAt(i);
        }
        if(m_GetFunctions.Count > 0) {
            // After a removal, the colour comes from calling the most recently added getter that
            // remains.
            Current = m_GetFunctions[m_GetFunctions.Count - 1]();
        } else {
            Current = Color.white;
        }
    }
    public void ResetForRetry() {
        Current = Color.white;
        m_GetFunctions.Clear();
        m_Owners.Clear();
    }

    public delegate Color FunctionGetColor();
}
