/*
 * Builds a row of ground pieces for a breakable field before the base setup runs, with the last
 * piece made from the break prefab. RunEvent moves this field 3 units left on x and moves the
 * stage parameter object to the same position.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleFieldBreakParam : BattleFieldParam {
    [SerializeField]
    public GameObject m_GroundParent;
    [SerializeField]
    public GameObject m_GroundPrefab;
    [SerializeField]
    public GameObject m_BreakGroundPrefab;
    [SerializeField]
    public Vector3 m_GroundPos;
    [SerializeField]
    public Vector3 m_GroundStep;
    [SerializeField]
    public int     m_CreateNum;

    private List<GameObject> m_Grounds;

    public override void Init() {
        ResourceUtil.mfReSetSpineShader( m_BreakGroundPrefab );
        ResourceUtil.mfReSetSpineShader( m_GroundPrefab );
        m_Grounds = new List<GameObject>();

        Vector3 pos = m_GroundPos;
        for( int i = 0; i < m_CreateNum; ++i ) {
            GameObject newObj = null;
            // Example: three pieces starting at (0,0,0) with a step of (2,0,0) sit at 0, 2 and 4
            // on x. The piece at 4 is the break piece.
            if( i == m_CreateNum - 1 ) {
                newObj = GameObject.Instantiate( m_BreakGroundPrefab );
            } else { 
                newObj = GameObject.Instantiate( m_GroundPrefab );
            }
            newObj.transform.SetParent( m_GroundParent.transform, false );
            newObj.transform.localPosition = pos;
            // 位置調整
            pos += m_GroundStep;
            m_Grounds.Add( newObj );
        }

        // The base setup runs only after all pieces have been created.
        base.Init();
    }

    public override void RunEvent(BattleEffectData data ) {
        Vector3 mapPos = transform.position;
        mapPos.x -= 3f;
        transform.position = mapPos;

        // The stage object is moved to this field's new world position, not shifted by the same
        // offset.
        SQ_BattleCtrl.Instance.Map.BattleStageParam.transform.position = mapPos;
    }

    void OnDestroy() {
        m_BreakGroundPrefab = null;
        m_GroundPrefab = null;
    }
}
