using UnityEngine;

/// <summary>
/// スレッド管理（常駐オブジェクト）
/// </summary>
public class ThreadManager : MonoBehaviour
{
	void Awake()
	{
		SA.m_ThreadManager = this;
	}
}
