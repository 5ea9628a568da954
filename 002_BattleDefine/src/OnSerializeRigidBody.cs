/// <summary>
/// ネットワーク上で情報を送受信するべき情報
/// PERSON_DataCore.csオブジェクトのRigidBodyを参照
/// </summary>
public enum OnSerializeRigidBody
{
	/// <summary>
	/// Implicit values 0 to 2, so the default is OnlyVelocity.
	/// </summary>
	OnlyVelocity,
	OnlyAngularVelocity,
	All,
}
