/*
 * Keeps a reusable pool of item icon objects under this object. Awake registers the instance and
 * pre-creates inactive icons. Request hands out the first inactive icon, or instantiates a new
 * one, and reparents it. Return hides an icon and puts it back under the pool. IsAlive marks which
 * icons are in use. ReturnAll takes every icon back and destroys those whose Lifetime has reached
 * 3, or all of them when prevSQ is SHOP, CHARACTER_INFO or ACCESSORY.
 */
using System.Collections.Generic;
using UnityEngine;


public class cItemIconPoolManager : MonoBehaviour
{
	[SerializeField]
	private GameObject			m_PrefabGO;

	[SerializeField, Range(0, 200)]
	private int					m_InitialItemCount;
	//	管理オブジェクトリスト
	[SerializeField]
	private List<cItemIconController>	m_ObjectList = new List<cItemIconController>();
	
	
	// ----------------------------------------------
	// system method
	
	//	生成
	void Awake()
	{
		// 唯一のインスタンスを登録する
		SA.m_ItemIconPoolCtrl = this;
		
		// Without the battle flag, Init loads the prefab from Resources if the inspector left it
		// empty, then pre-creates inactive icons.
		Init();
	}
	
	
	//	破棄
	void OnDestroy()
	{
		m_PrefabGO = null;
	}


	// ----------------------------------------------
	// common method
	
	//	初期化
	public void Init(bool isBattle = false)
	{
		if (isBattle == true)
		{
			// Each pooled icon is flagged IsSafeToDestroy before it is destroyed, and the prefab
			// reference is dropped; a later Init without the flag loads it again.
			for (int ii = m_ObjectList.Count - 1; ii >= 0; ii--)
			{
				m_ObjectList[ii].IsSafeToDestroy = true;
				Destroy(m_ObjectList[ii].gameObject);
				m_ObjectList[ii] = null;
			}
			m_ObjectList.Clear();
			m_PrefabGO = null;
		}
		else
		{
			//	prefab取得
			if (m_PrefabGO == null) m_PrefabGO = Resources.Load("CommonUI/ItemIconPoolObjectPrefab") as GameObject;
			
			//	初期生成
			if (m_InitialItemCount != 0)
			{
				// Starts at the current count, so a repeat call only tops the pool up; with 5
				// icons and a target of 20, it creates 15.
				for (int ii = m_ObjectList.Count; ii < m_InitialItemCount; ii++)
				{
					//	生成
					GameObject	go				= Instantiate(m_PrefabGO) as GameObject;
					cItemIconController	newCtrl	= go.GetComponent<cItemIconController>();
					
					//	Active設定
					newCtrl.gameObject.SetActive(false);

					//	流用時情報
					newCtrl.IsAlive			= false;	//	未稼働

					//	Transform設定
					newCtrl.transform.SetParent(transform, false);
					newCtrl.transform.localScale = Vector3.one;
					
					//	登録
					m_ObjectList.Add(newCtrl);
				}
			}
		}
	}
	
	
	//	使用していないものを取得
	private cItemIconController _getSpare()
	{
		if (m_ObjectList == null || m_ObjectList.Count <= 0) return null;
		
		for (int ii = 0; ii < m_ObjectList.Count; ii++)
		{
			// Linear scan that returns the first entry not in use, so low-index icons are reused
			// first.
			if (m_ObjectList[ii].IsAlive == false) return m_ObjectList[ii];
		}
		
		return null;
	}
	
	
	//	要求
	public cItemIconController Request(Transform _parentTransform)
	{
		cItemIconController	reqCtrl	= null;


		//	未使用情報検索
		reqCtrl	= _getSpare();
		
		//------ 未使用がない ------
		
		//	オブジェクト作成
		if (reqCtrl == null)
		{
			// No idle icon exists, so the pool grows by one, and the new icon stays listed for
			// reuse after Return.
			GameObject	go	= Instantiate(m_PrefabGO) as GameObject;
			reqCtrl			= go.GetComponent<cItemIconController>();
			
			//	登録
			m_ObjectList.Add(reqCtrl);
		}

		//------ 未使用情報があった ------
		//	流用時初期化
		reqCtrl.ResetLifetime();
		// The Lifetime reset here and AddLifetime in Return drive the Lifetime >= 3 check in
		// ReturnAll.
		reqCtrl.ResetColors();
		
		//	Active設定
		reqCtrl.gameObject.SetActive(true);

		//	流用時情報
		reqCtrl.IsAlive			= true;	//	稼働中

		//	TransformParent設定
		reqCtrl.transform.SetParent(_parentTransform, false);
		reqCtrl.transform.localScale = Vector3.one;
		
		
		//	取得したcItemIconControllerを返す
		return reqCtrl;
	}
	
	
	//	要求した全アイコンを返す
	public void ReturnAll(SQManager.SQ prevSQ = SQManager.SQ.NONE)
	{
		for (int ii = 0; ii < m_ObjectList.Count; ii++)
		{
			// Icons that are already idle are returned again, so each ReturnAll also advances
			// their Lifetime.
			Return(m_ObjectList[ii]);
		}

		// Iterates backwards so that RemoveAt does not shift entries that have not been visited
		// yet.
		for (int ii = m_ObjectList.Count - 1; ii >= 0; ii--)
		{
			if (m_ObjectList[ii] == null)
			{
				m_ObjectList.RemoveAt(ii);
				continue;
			}

			// When prevSQ is one of these screens, every remaining icon is destroyed whatever its
			// Lifetime.
			if(m_ObjectList[ii].Lifetime >= 3
				|| prevSQ == SQManager.SQ.SHOP
				|| prevSQ == SQManager.SQ.CHARACTER_INFO
				|| prevSQ == SQManager.SQ.ACCESSORY )
			{
				m_ObjectList[ii].IsSafeToDestroy = true;
				Destroy( m_ObjectList[ii].gameObject );
				m_ObjectList[ii] = null;
				m_ObjectList.RemoveAt( ii );
			}
		}
	}
	
	
	//	アイコンを返す
	public void Return(cItemIconController _iconCtrl)
	{
		// A null icon is ignored.
		if (_iconCtrl == null) return;

		_iconCtrl.AddLifetime();
		
		//	Active設定
		_iconCtrl.gameObject.SetActive(false);

		//	流用時情報
		_iconCtrl.IsAlive	= false;	//	未稼働

		//	Transform設定
		_iconCtrl.transform.SetParent(transform, false);
		// Passing false to SetParent keeps local values, so the scale is reset to one explicitly
		// after moving the icon back under the pool.
		_iconCtrl.transform.localScale = Vector3.one;
		
		_iconCtrl.AllSpriteRelease();
	}
}
