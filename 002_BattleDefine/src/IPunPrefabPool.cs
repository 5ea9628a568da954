using UnityEngine;

/// <summary>
/// オブジェクトの生成と破壊をカスタムしたい場合に使う
/// *詳しくはPhoton Multi Play Demos内のPunBasics-Tutorial-6_CustomPoolingを見て理解してください
/// 
/// 記述テンプレート
/// 
/// using UnityEngine;
/// 
/// public class CustomPrefabPool : IPunPrefabPool
/// {
/// 	public GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation)
/// 	{
/// 		GameObject gameObject;
/// 		gameObject = Instantiate(gameObject, position, rotation) as GameObject;//オブジェクトを生成する処理
/// 		MonoBehaviour.print ("Instantiate");
/// 		return gameObject;
/// 	}
/// 	
/// 	public void Destroy(GameObject gameObject)
/// 	{
/// 		//オブジェクトを破棄する処理
/// 		MonoBehaviour.print ("Destroy");
/// 	}
/// }
/// 
/// オブジェクトの生成と破壊を行うクラスよりこのインターフェイスの拡張クラスのインスタンスを生成して
/// PhotonNetwork.NetworkingClient.LoadBalancingPeer.ObjectPool = customPrefabPool;
/// とすることで、Instantiate();とDestroy();を呼び出した際にこのクラスのInstantiate();とDestroy();が呼ばれるようになる
/// </summary>
public interface IPunPrefabPool
{
	/// <summary>
	/// Must return a GameObject for prefabId at the given position and rotation. A pool may reuse
	/// an inactive one.
	/// </summary>
	GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
	/// <summary>
	/// Counterpart to Instantiate. A pool may deactivate and keep the object rather than destroy
	/// it.
	/// </summary>
	void Destroy(GameObject gameObject);
}
