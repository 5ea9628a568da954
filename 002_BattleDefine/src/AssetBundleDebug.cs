/*
 * Registers itself in SA.m_AssetBundleDebug on Awake and does nothing else.
 */
using UnityEngine;

/// <summary>
/// アセットバンドルのデバッグ（常駐オブジェクト）
/// </summary>
public class AssetBundleDebug : MonoBehaviour
{
	void Awake()
	{
		SA.m_AssetBundleDebug = this;
	}
}
