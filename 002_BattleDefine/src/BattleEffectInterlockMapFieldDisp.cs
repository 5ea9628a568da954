/*
 * Each LateUpdate makes every listed object's active state match the map's FieldDisp flag,
 * skipping null entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleEffectInterlockMapFieldDisp : MonoBehaviour
{
    [SerializeField] private List<GameObject> m_ObjList;

    private void LateUpdate()
    {
        foreach(var gameObject in m_ObjList)
        {
            if(gameObject == null)
            {
                continue;
            }
            if(SQ_BattleCtrl.Instance.Map.FieldDisp != gameObject.activeSelf)
            {
                gameObject.SetActive(!gameObject.activeSelf);
            }
        }
    }
}
