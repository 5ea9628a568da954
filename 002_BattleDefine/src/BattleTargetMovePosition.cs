/*
 * Returns a character's position raised by its DamageBodyHeight, plus the offset stored at the
 * same index as the matching key in m_KeyList; an unknown key, or one without a matching offset
 * entry, logs an error and returns the raised position alone.
 */
using System.Collections.Generic;

using UnityEngine;

//現在地点から移動地点
public class BattleTargetMovePosition : MonoBehaviour
{
    private BaseDebug m_BaseDebug = new BaseDebug();

	[SerializeField] private List<string> m_KeyList;
	[SerializeField] private List<Vector3> m_MovePositionList;
    void Start ()
	{
	}

	public Vector3 GetTargetPositionFromString( string param, BattleCharacterBase battleCharacterBase ){
		Vector3 TargetVect = battleCharacterBase.transform.position;
        TargetVect.y += battleCharacterBase.DamageBodyHeight;
        int index = -1;
		index = m_KeyList.FindIndex(x => x == param);
		if ( index < m_MovePositionList.Count && index >= 0 )
		{
			TargetVect += m_MovePositionList[ index ];
		}
		else
		{
			m_BaseDebug.LogErrorFormat("{0}と一致するkeyが{1}にはありません。", param, battleCharacterBase.name );
			return TargetVect;
		}
		return TargetVect;
	}
}
