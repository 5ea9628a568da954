using UnityEngine;

/// <summary>
/// 値が変わる際にPhotonStreamに追加することで変更の監視を自動で行ってくれるインターフェイス
/// 値のセットはOnPhotonSerializeView関数の中で行う事。
/// これによって、ネットワーク同期をしたいユーザー(boolを使うPhotonNetwork.isWriting)と
/// ネットワーク同期を受け取る必要のあるユーザー(!PhotonNetwork.isWriting)で処理を分けることができる
/// 
/// 記述テンプレート
/// 
/// using UnityEngine;
/// 
/// public class Score : MonoBehaviour, IPunObservable
/// {
/// 	public int Value {get;set;}
/// 	
/// 	
/// 	public void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info) 
/// 	{
/// 		if (stream.isWriting)
/// 		{
///         	stream.SendNext(this.Value);
/// 		}
/// 		else
/// 		{
/// 			this.Value = (int) stream.ReceiveNext();
/// 		}
/// 	}
/// }
/// </summary>
public interface IPunObservable
{
	/// <summary>
	/// Called in both directions, so branch on stream.isWriting. Read values back in the same order
	/// and with the same types they were sent.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
