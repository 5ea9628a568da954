/*
 * Holds per-enemy values set in the Unity inspector: a skeleton animation reference, body and
 * mini-HP sizes, shadow size and hide height, an attached object, an appear X offset, homing shot
 * X offsets, and the weight, ground adhesion and float limit used when moving.
 */
using UnityEngine;

public class BattleEnemyImageParam : MonoBehaviour
{
	//以下アニメーション
#pragma warning disable 0649
	[SerializeField]
	public SkeletonAnimation m_Anim;
#pragma warning restore 0649
	//本体の横幅
	[SerializeField]
	public float m_BodySize = 0.5f;
	//本体の縦幅
	[SerializeField]
	public float m_BodyHeight = 0.5f;

	//ミニHPの縦幅
	[SerializeField]
	public float m_MiniHpHeight;
	//影の大きさ
	[SerializeField]
	public float m_ShadowSize = 0.5f;
	//影の出現している時、どのくらい本体が浮いたら非表示になるか
	[SerializeField]
	public float m_ShadowHideHeight = 2f;
	//こいつにくっついているもの
	[SerializeField]
	public GameObject m_AttachObj;
	//出現オフセット位置：Xが負
	[SerializeField]
	public float m_AppearOffsetX;
	//HomingShotのOffset：要素数3
	[SerializeField]
	public float[] m_HomingOffsetXList;

	//Moveで重力を受けるか
	[SerializeField]
	public float m_Weight = 3.0f;
	//地面にはり付く力
	[SerializeField]
	public float m_Adhesion = 0.5f;
	//地面から浮く限界値
	[SerializeField]
	public float m_Height = 0.5f;
}
