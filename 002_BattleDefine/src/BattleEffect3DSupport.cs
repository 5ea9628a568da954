/*
 * Each frame, while the effect's root character is this object's direct parent, turns this object
 * so that its X axis, signed by MoveSign, points along the root's MoveVector.
 */
using UnityEngine;

/// <summary>
/// エフェクトの3D対応
/// </summary>
public class BattleEffect3DSupport : MonoBehaviour
{
	[SerializeField]
	private BattleEffectBase m_EffectComponnet;	// サポート対象のコンポーネント

	private void Start () {
        UpdateAngle();
    }
	
	// Update is called once per frame
	private void Update () {
        UpdateAngle();
    }

	// 角度の更新
	private void UpdateAngle()
	{
		if( m_EffectComponnet == null ){ return; }

		BattleCharacterBase root = m_EffectComponnet.RootParent;
		if( root == null || root.transform != gameObject.transform.parent.transform ){ return; }
	
		//  移動方法から回転軸を取得
		var moveVector = root.MoveVector;
		// E.g. with MoveSign 1 and a move of (0,1,0), the axis is (0,0,-1) and the angle is -90,
		// which turns X onto Y. The world rotation is overwritten.
		var axis = Vector3.Cross( moveVector, Vector3.right * root.MoveSign );
		//  移動方向からy軸で回転する角度を算出
		var angle = Vector3.Angle( moveVector, Vector3.right * root.MoveSign ) * -1;
	
		//  求めた角度軸を基本にした回転量を作り
		var q = Quaternion.AngleAxis( angle, axis );
	
		//  x方向を移動方向に変換
		gameObject.transform.rotation = q;
	}
}
