/*
 * Forwards open and close requests and their completion checks to the BasicAnimationCtrl on the
 * same object, which RequireComponent keeps present.
 */
using UnityEngine;

/// <summary>
/// 交換所のUIの継承元
/// </summary>
[RequireComponent(typeof(BasicAnimationCtrl))]
public class ExchangerUIBase : MonoBehaviour
{
	private BasicAnimationCtrl m_BasicAnimationCtrl;

	void Awake()
	{
		// Fetched in Awake, so the forwarding methods work only after this object has been
		// awakened.
		this.m_BasicAnimationCtrl = this.GetComponent<BasicAnimationCtrl>();
	}
	
	private void AllDestroyGameObjectAndCtrl()
	{
	}

	void OnDestroy()
	{
		AllDestroyGameObjectAndCtrl();
	}

	/// <summary>アニメータにOpenリクエストを出す</summary>
	public void OpenRq()
	{
		m_BasicAnimationCtrl.OpenRq();
	}

	/// <summary>リクエストが出て終わったかどうか</summary>
	public bool IsOpen()
	{
		return m_BasicAnimationCtrl.IsOpen();
	}

	/// <summary>アニメーターにCloseリクエストを出す</summary>
	public void CloseRq()
	{
		m_BasicAnimationCtrl.CloseRq();
	}

	/// <summary>リクエストが出て終わったかどうか</summary>
	public bool IsClose()
	{
		return m_BasicAnimationCtrl.IsClose();
	}

}
